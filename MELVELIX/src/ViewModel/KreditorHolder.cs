/*
 * Wraps one kreditor database row for data binding. It exposes the row's gross amount, a net
 * amount derived from it, a section reference and a remark, and raises change notifications for
 * each. Setting the gross amount rounds it, saves it right away through Save and then notifies the
 * parent KreditorHeadHolder. When IsLoaded is false, Save and Delete first fetch the row with the
 * same id from DBService.BDE. Parent must be set before AbschnittName is read, and before
 * IsPriceEnabled is read while IsEnabled is true.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Linq;

namespace MELVELIX.ViewModel
{
    public class KreditorHolder : BaseViewModel
    {
        #region Variables
        private bool _isEnabled;
        private bool _changeKreditorBetrag;
        #endregion

        #region Properties
        /// <summary>
        /// Zeigt an, ob die Kreditorenunterteilung vollständig aus der DB bezogen wurde
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Referenz auf den Kreditor in der DB
        /// </summary>
        public kreditor Kreditor { get; set; }

        /// <summary>
        /// Löscht den Kredior
        /// </summary>
        /// <returns>true = erfolgreich; false=gescheitert</returns>
        public bool Delete(bool showDialog)
        {
            if (showDialog && !BDEMessage.ShowQuestion("Wollen Sie die Kreditorenunterteilung wirklich löschen?"))
                return false;

            // Replaces the held instance with the row fetched by id. If no row matches, Kreditor
            // becomes null, nothing is deleted and the method returns false.
            if (!IsLoaded)
                Kreditor = DBService.BDE.kreditor.Where(o => o.kreditor_id == Kreditor.kreditor_id).FirstOrDefault();

            if (Kreditor != null)
            {
                try
                {
                    DBService.BDE.DeleteObject(Kreditor);
                    DBService.BDE.SaveChanges();

                    return true;
                }
                catch (Exception ex)
                {
                    // Removes the entity from the context's tracking, so the failed deletion is
                    // not sent again with a later SaveChanges.
                    DBService.BDE.Detach(Kreditor);
                    BDEMessage.ShowError("Der Kreditor konnte nicht gelöscht werden", ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Referenz auf den KreditorHead
        /// </summary>
        public KreditorHeadHolder Parent { get; set; }

        public void Save()
        {
            BusyIndicator.SetBusy();

            if (!IsLoaded)
            {
                // The held Kreditor may not be the instance the context returns for this id. The
                // values edited on it are copied onto the fetched row, which then replaces it. If
                // no row is found, the held instance is updated as it is and IsLoaded stays false.
                var tmp = DBService.BDE.kreditor.Where(o => o.kreditor_id == Kreditor.kreditor_id).FirstOrDefault();

                if (tmp != null)
                {
                    IsLoaded = true;

                    //Referenzen richtig setzen
                    tmp.kreditorhead_id = Kreditor.kreditorhead_id;
                    tmp.kreditor_bruttobetrag = Kreditor.kreditor_bruttobetrag;
                    // A section id of 0 is stored as null. For example, 0 becomes null and 12
                    // stays 12.
                    tmp.art_id_projabschnitt = Kreditor.art_id_projabschnitt != 0 ? Kreditor.art_id_projabschnitt : null;
                    tmp.kreditor_bemerkung = Kreditor.kreditor_bemerkung;

                    Kreditor = tmp;
                }
            }

            DBService.BDE.UpdateObject(Kreditor);
            DBService.BDE.SaveChanges();
        }

        /// <summary>
        /// Gets or sets the referenced Artikel Id
        /// </summary>
        public int? AbschnittId
        {
            get { return Kreditor.art_id_projabschnitt; }
            set
            {
                // AbschnittName is derived from this id, so it is notified as well.
                if (Kreditor.art_id_projabschnitt != value)
                {
                    Kreditor.art_id_projabschnitt = value;
                    OnPropertyChanged(() => AbschnittId);
                    OnPropertyChanged(() => AbschnittName);
                }
            }
        }

        //Referenzierter Artikel
        public string AbschnittName
        {
            // Returns an empty string when no section in Parent.Abschnitte has this id, or when
            // the matching name is null.
            get { return Parent.Abschnitte.Where(o => o.art_abschnitt_id == AbschnittId).FirstOrDefault()?.projartikel_name ?? ""; }
        }

        /// <summary>
        /// Gets or sets the Kreditorennettobetrag
        /// </summary>
        public double? Nettobetrag
        {
            // A null gross amount counts as 0. Example: with MWST 8 and a gross of 108, the net is
            // Round05(108 / 1.08) = Round05(100). In the setter, a null net gives a gross of 0,
            // and the Bruttobetrag setter then rounds the value a second time.
            get { return Utils.Round05(Kreditor.kreditor_bruttobetrag.GetValueOrDefault() / (1 + (MWST / 100))); }
            set { Bruttobetrag = Utils.Round05(((value) * (1 + (MWST / 100))).GetValueOrDefault()); }
        }

        public double? Bruttobetrag
        {
            get { return Kreditor.kreditor_bruttobetrag; }
            set
            {
                // The comparison uses the unrounded incoming value. Every change is saved to the
                // database at once, before the notifications go out.
                if (Kreditor.kreditor_bruttobetrag != value)
                {
                    Kreditor.kreditor_bruttobetrag = Utils.Round05(value);
                    Save();

                    OnPropertyChanged(() => Bruttobetrag);
                    OnPropertyChanged(() => Nettobetrag);

                    // Passes this holder as the sender so the parent knows which amount changed.
                    if (Parent != null)
                        Parent.KreditorenBetragChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Kreditorenbeschreibung
        /// </summary>
        public string Bemerkungen
        {
            get { return Kreditor.kreditor_bemerkung; }
            set
            {
                if (Kreditor.kreditor_bemerkung != value)
                {
                    // The remark is only written to the database by a later Save, for example one
                    // triggered by a change to the gross amount.
                    Kreditor.kreditor_bemerkung = value;
                    OnPropertyChanged(() => Bemerkungen);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Mehrwertsteuer
        /// </summary>
        public double MWST { get; set; }

        /// <summary>
        /// Schaltet die Editierbarkeit ein/aus
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(() => IsEnabled);
                    OnPropertyChanged(() => IsPriceEnabled);
                }
            }
        }

        /// <summary>
        /// Schaltet die Editierbarine des Kreditorennettobetrags ein/aus
        /// </summary>
        public bool IsPriceEnabled
        {
            get
            {
                // && binds tighter than ||. The result is true when editing is enabled and the
                // head is marked manual (null counts as false). It is also true whenever
                // ChangeKreditorBetrag is set, even if IsEnabled is false.
                return _isEnabled && Parent.KreditorHead.kreditorhead_manuel.GetValueOrDefault() || ChangeKreditorBetrag;
            }
        }

        public bool ChangeKreditorBetrag
        {
            get { return _changeKreditorBetrag; }
            set
            {
                if (_changeKreditorBetrag != value)
                {
                    _changeKreditorBetrag = value;
                    // ChangeKreditorBetrag alone can switch IsPriceEnabled on, so only that
                    // property is notified.
                    OnPropertyChanged(() => IsPriceEnabled);
                }
            }
        }

        #endregion
    }
}
