/*
 * Edits the price history of one article in a grid. PreislisteViewModel wraps each preis of the
 * article in a PreisHolder, ordered by valid-from date and then by change date, and marks the
 * current price with a check icon. The PreisHolder setters write directly into the preis entity
 * and set Changed. Value and WährungId also refresh the exchange rate and the converted price. On
 * row validation a duplicate valid-from date rejects the row. Otherwise a changed price is saved
 * with a log line and the prices of derived articles are refreshed. PlAdresse just pairs an adr
 * with a projektleiteradr.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

#endregion

namespace MELVELIX.ViewModel
{
    public class PlAdresse
    {
        public adr Adr { get; set; }
        public projektleiteradr PlAdr { get; set;}

    }
    public class PreisHolder : BaseViewModel
    {
        public preis Preis { get; set; }

        public string CheckImage { get; set; }

        /// <summary>
        /// Set by any setter when the value really changes, and cleared after a successful save.
        /// Only holders with this flag are written.
        /// </summary>
        public bool Changed { get; set; }

        public DateTime GültigAb
        {
            get { return Preis.preis_datumVon; }
            set
            {
                if (Preis.preis_datumVon != value)
                {
                    Preis.preis_datumVon = value;
                    Changed = true;
                    OnPropertyChanged(() => GültigAb);
                }
            }
        }

        /// <summary>
        /// A row can be edited when it is the current price or when its valid-from date is after
        /// today. A past price that is not current is locked: valid from tomorrow is enabled, and a
        /// non-current price from yesterday is not.
        /// </summary>
        public bool IsEnabled => !string.IsNullOrEmpty(CheckImage) || GültigAb > DateTime.Today;

        public double? Value
        {
            get { return Preis.preis_value; }
            set
            {
                if (Preis.preis_value != value)
                {
                    Preis.preis_value = value;
                    // Takes the currency's current rate at the time of the edit, so the converted
                    // price is value × rate. For example, 100 at a rate of 0.95 gives 95, and a
                    // null value gives null.
                    Preis.preis_kurs = TableKurs.GetActualKurs(Preis.txt_id_waehrung);
                    Preis.preis_bereinigt = Preis.preis_value * Preis.preis_kurs;
                    Changed = true;
                    OnPropertyChanged(() => Value);
                }
            }
        }
        public double? Anzahl
        {
            get { return Preis.preis_anz; }
            set
            {
                if (Preis.preis_anz != value)
                {
                    Preis.preis_anz = value;
                    Changed = true;
                    OnPropertyChanged(() => Anzahl);
                }
            }
        }

        public int WährungId
        {
            get { return Preis.txt_id_waehrung; }
            set
            {
                if (Preis.txt_id_waehrung != value)
                {
                    Preis.txt_id_waehrung = value;
                    // Same recalculation as in Value, using the existing value with the new
                    // currency's rate.
                    Preis.preis_kurs = TableKurs.GetActualKurs(Preis.txt_id_waehrung);
                    Preis.preis_bereinigt = Preis.preis_value * Preis.preis_kurs;
                    Changed = true;
                    OnPropertyChanged(() => WährungId);
                }
            }
        }

        public DateTime ChangeDate
        {
            get { return Preis.preis_changeDate; }
            set
            {
                if (Preis.preis_changeDate != value)
                {
                    Preis.preis_changeDate = value;
                    Changed = true;
                    OnPropertyChanged(() => ChangeDate);
                }
            }
        }
    }

    public class PreislisteViewModel : BaseViewModel
    {
        readonly Artikel _art;

        public List<PreisHolder> Preisliste { get; set; }

        public string Title { get; set; }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public PreislisteViewModel(Artikel art)
        {
            _art = art;
            Title = art.ArtName;
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(ValidatingExecute);
            Preisliste = new List<PreisHolder>();
            foreach (var p in art.Preis.PreisList.OrderBy(o => o.preis_datumVon).ThenBy(o => o.preis_changeDate))
            {
                PreisHolder pLst = new PreisHolder
                {
                    Preis = p,
                    CheckImage = art.Preis?.ActualPreis == p ? @"..\images\check.ico" : ""
                };
                Preisliste.Add(pLst);
            }
        }

        public List<txt> Währungen => TableTxt.GetWährungen();

        private void ValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var ph = ((RadRowItem)args.Row).Item as PreisHolder;
            try
            {
                //Double-Datum check
                if (ph != null)
                {
                    // The list also holds ph itself, so a count above 1 means another row has
                    // exactly the same DateTime, including its time part.
                    var doublePreis = Preisliste.Where(o => o.GültigAb == ph.GültigAb).ToList();
                    if (doublePreis.Count > 1)
                    {
                        args.IsValid = false;
                        return;
                    }
                }
                args.IsValid = true;

                if (ph?.Preis != null)
                {
                    if (ph.Changed)
                    {
                        // The object is marked before the log line is appended, and both reach the
                        // database in the same SaveChanges.
                        DBService.BDE.UpdateObject(ph.Preis);
                        ph.Preis.preis_log += "\n" + Utils.GetPreisLog(ph.Preis.preis_value, ph.Preis.preis_kurs);

                        DBService.BDE.SaveChanges();
                        ph.Changed = false;
                        // Refreshes the customer prices of every article whose art_idfrom equals
                        // this article's id. A parent that is not a RecAbnehmerArtikelItem is
                        // passed on as null.
                        foreach (var art in from artKvp in TableArt.ArtikelDictionary let id = artKvp.Value.Art.art_idfrom where id != null && id == _art.Art.art_id select artKvp.Value)
                        {
                            Utils.UpdateAbnehmerArtikelPreise(art.Parent as RecAbnehmerArtikelItem);
                        }
                        (_art as RecAbnehmerRohpreisItem)?.ShowInput();
                        (_art as RecAbnehmerTransportItem)?.ShowInput();
                        (_art as RecBereitstellung)?.ShowInput();
                    }
                }
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Änderungen konnte nicht gespeichert werden", ex);
                // The entity is detached and Changed stays true, so the edits remain on the holder
                // but no longer in the context.
                if (ph?.Preis != null)
                    DBService.BDE.Detach(ph.Preis);
                args.IsValid = false;
            }

        }

    }
}
