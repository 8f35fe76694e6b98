/*
 * Wraps one address entity as a grid-row view model, with nested contact rows of the same type and
 * a list of document holders. Most of the bound properties read and write fields of Adr directly,
 * so Adr must be set before any of them are read. Activ, Sammelrechnung and EmailG save to
 * DBService.BDE as soon as they change. AddrNr and AddrBemerkung only change the entity and wait
 * for row validation. The two validating commands save an edited or inserted row and undo the
 * pending change when the save fails.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    public class Adressen : BaseViewModel
    {
        #region Ansprechspersonen Property

        /// <summary>
        /// Contact rows use this same view-model type, so each row can hold its own nested
        /// collection; it starts empty.
        /// </summary>
        public ObservableCollection<Adressen> Ansprechspersonen { get; set; }

        #endregion

        #region Dokumente Property

        public ObservableCollection<AddressdokHolder> Dokumente { get; set; }

        #endregion

        #region AdrRowValidating Property

        public RelayCommand<GridViewRowValidatingEventArgs> AdrRowValidating { get; set; }

        #endregion

        #region DokRowValidating Property

        public RelayCommand<GridViewRowValidatingEventArgs> DokRowValidating { get; set; }

        #endregion

        #region HasChanges property

        /// <summary>
        /// Set to false by the constructor; no code in this class changes it afterwards.
        /// </summary>
        public bool HasChanges { get; set; }
        #endregion

        #region Adr Property

        private adr _adr;
        /// <summary>
        /// The setter raises no change notification, so views bound to AddrNr, ForegroundBrush and
        /// the other properties do not refresh when Adr is replaced.
        /// </summary>
        public adr Adr
        {
            get { return _adr; }
            set { _adr = value; }
        }
        #endregion

        #region Parent Property

        public Adressen Parent { get; set; }

        #endregion

        #region GridRow Property

        public GridViewRow GridRow { get; set; }

        #endregion

        #region IsAdrNrEnabled Property
        public bool IsAdrNrEnabled { get; set; }

        #endregion

        public Adressen()
        {
            Ansprechspersonen = new ObservableCollection<Adressen>();
            Dokumente = new ObservableCollection<AddressdokHolder>();

            AdrRowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(AdrRowValidatingExecute);
            DokRowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(DokRowValidatingExecute);

            HasChanges = false;
            Adr = null;
            IsAdrNrEnabled = true;
        }

        #region OldAddrNr Property

        /// <summary>
        /// Holds the number from before the latest real AddrNr change: changing 5 to 7 leaves 5
        /// here. It stays null until the first change.
        /// </summary>
        public int? OldAddrNr { get; set; }

        #endregion

        #region IsPrirero property

        /// <summary>
        /// Reads the static flag on every get, so it always matches TableTxt's current value.
        /// </summary>
        public bool IsPrirero => TableTxt.Prirero;

        #endregion

        /// <summary>
        /// Runs a new database query on every read, filtered on Adr.adr_id and sorted by gui_name,
        /// and returns a fresh list each time.
        /// </summary>
        public System.Collections.Generic.List<v_adressprojekte> Projekte
        {
            get
            {
                return DBService.BDE.v_adressprojekte
                    .Where(o => o.adr_id == Adr.adr_id)
                    .OrderBy(o => o.gui_name)
                    .ToList();
            }
        }

        #region ForegroundBrush Property

        /// <summary>
        /// Black for an active address and red for an inactive one; the Activ setter raises a
        /// change for this property.
        /// </summary>
        public Brush ForegroundBrush => Adr.adr_activ ? Brushes.Black : Brushes.Red;

        #endregion

        #region Prototyp Properties

        #region AddrNr Property

        public int? AddrNr
        {
            get { return Adr.adr_nr; }
            set
            {
                // The equality check keeps OldAddrNr from being overwritten when the same number
                // is set again. The new number is not saved here; row validation saves it.
                if (Adr.adr_nr != value)
                {
                    OldAddrNr = Adr.adr_nr;
                    Adr.adr_nr = value;
                    OnPropertyChanged(() => AddrNr);
                }
            }
        }

        #endregion

        #region AddrBemerkung Property

        public string AddrBemerkung
        {
            get { return Adr.adr_bemerkung; }
            set
            {
                if (Adr.adr_bemerkung != value)
                {
                    Adr.adr_bemerkung = value;
                    OnPropertyChanged(() => AddrBemerkung);
                    // Runs only after the entity already holds the new remark.
                    UpdateEvents.ChangeAdrBemerkung(Adr);
                }
            }
        }

        #endregion

        #region Activ Property

        public bool Activ
        {
            get { return Adr.adr_activ; }
            set
            {
                if (Adr.adr_activ != value)
                {
                    Adr.adr_activ = value;
                    OnPropertyChanged(() => Activ);
                    OnPropertyChanged(() => ForegroundBrush);
                    // Saved at once, without waiting for the row to be committed in the grid.
                    DBService.BDE.UpdateObject(Adr);
                    DBService.BDE.SaveChanges();
                }
            }
        }

        #endregion

        #region Sammelrechnung Property

        public bool Sammelrechnung
        {
            // A null column reads as false.
            get { return Adr.adr_sammelrechnung ?? false; }
            set
            {
                // The nullable field is compared with a plain bool, so null != false is true.
                // Setting false on a null column therefore stores false and saves it.
                if (Adr.adr_sammelrechnung != value)
                {
                    Adr.adr_sammelrechnung = value;
                    OnPropertyChanged(() => Sammelrechnung);
                    DBService.BDE.UpdateObject(Adr);
                    DBService.BDE.SaveChanges();
                }
            }
        }

        #endregion

        #region EmailG Property

        public string EmailG
        {
            get { return Adr.adr_emailG; }
            set
            {
                if (Adr.adr_emailG != value)
                {
                    // When the check fails, the message is shown and nothing is stored. The change
                    // notification below still fires, so the bound editor reads the old value back
                    // and reverts.
                    if (!value.CheckInternetAdress())
                    {
                        BDEMessage.ShowInfo("Diese Emailadresse wird bereits verwendet, bitte wählen Sie eine andere.");
                    }
                    else
                    {
                        Adr.adr_emailG = value;
                        DBService.BDE.UpdateObject(Adr);
                        DBService.BDE.SaveChanges();
                    }
                    OnPropertyChanged(() => EmailG);
                }
            }
        }

        #endregion

        #endregion

        #region RelayCommand execution

        private void AdrRowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var newAdr = args.Row.Item as Adressen;
            // Rows that are not Adressen, or that have no entity, are ignored.
            if (newAdr?.Adr == null) return;
            try
            {
                // An adr_id of 0 marks a row that has not been stored yet. Such a row is added;
                // any other row is updated.
                var InsertNew = newAdr.Adr.adr_id == 0;
                if (InsertNew) DBService.BDE.AddToadr(newAdr.Adr);
                else DBService.BDE.UpdateObject(newAdr.Adr);
                DBService.BDE.SaveChanges();
                // Runs only after SaveChanges succeeded, so a failed insert never reaches
                // TableAdr.
                if (InsertNew) TableAdr.InsertNewAdr(newAdr.Adr);
            }
            catch (System.Exception ex)
            {
                BDEMessage.ShowError("Die Adresse konnte nicht gespeichert werden", ex);
                // Detaching (and reattaching stored rows) clears the pending add or update so later SaveChanges
                // calls do not retry the failed entity; the in-memory edits stay on the object.
                DBService.BDE.Detach(newAdr.Adr);
                // A new row stays detached with id 0, so the next validation of that row tries to
                // add it again.
                if (newAdr.Adr.adr_id != 0) DBService.BDE.AttachTo("adr", newAdr.Adr);
            }
        }

        /// <summary>
        /// Document rows are always treated as already stored: they are updated and never inserted.
        /// </summary>
        private void DokRowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var dok = args.Row.Item as AddressdokHolder;
            if (dok?.AdressDok == null) return;
            try
            {
                DBService.BDE.UpdateObject(dok.AdressDok);
                DBService.BDE.SaveChanges();
            }
            catch (System.Exception ex)
            {
                BDEMessage.ShowError("Die Änderung konnte nicht gespeichert werden", ex);
                DBService.BDE.Detach(dok.AdressDok);
                // Reattached without an id check, unlike the address handler, because every
                // document row counts as stored.
                DBService.BDE.AttachTo("addressdok", dok.AdressDok);
            }
        }

        #endregion

    }
}
