/*
 * View models for a bill of materials: StuecklisteHeadHolder wraps one stuecklistehead entity
 * together with its article rows (StuecklisteHolder) and its cost split across sections
 * (StuecklisteEinteilungHolder), and StuecklisteHolder wraps one stueckliste row. A change to a
 * row's quantity or returns updates that row's total, then the parent moves the difference into
 * its first section allocation and raises Totalbetrag and Regie. Both holders may start with an
 * entity that the context does not track. On the first save or change, the holder looks the row up
 * in DBService.BDE by id, copies the edited fields onto it, switches to it and sets DbObjIsLoaded;
 * every save ends with UpdateObject and SaveChanges. The head holder subscribes to the head
 * entity's PropertyChanged, so each property change on it triggers Save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using MELVELIX.Service;
using MELVELIX.Utilities;
using BDEModel;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Parent row of the grid: one head entity, its detail rows, its section allocations, the
    /// available sections, and the margin used to compute Regie.
    /// </summary>
    public class StuecklisteHeadHolder : BaseViewModel
    {
        public StuecklisteHeadHolder()
        {
            // All collections start empty and are filled from outside. The delete command is bound
            // here so the grid's row-deleting event goes through the confirmation in DeleteDetail.
            this.StuecklisteDetail = new ObservableCollection<StuecklisteHolder>();
            this.StuecklisteEinteilung = new ObservableCollection<StuecklisteEinteilungHolder>();
            this.DetailRowDeleting = new RelayCommand<GridViewDeletingEventArgs>(DetailDeletingExecute);
        }

        private stuecklistehead _stuecklisteHead;
        public stuecklistehead StuecklisteHead
        {
            get { return this._stuecklisteHead; }
            set
            {
                // The handler is moved from the old entity to the new one, so only the current
                // head saves on change. Save assigns fields to the newly loaded head before it
                // passes through this setter, so those assignments do not start another Save.
                if (!ReferenceEquals(this._stuecklisteHead, value))
                {
                    if (this._stuecklisteHead != null)
                        this._stuecklisteHead.PropertyChanged -= StuecklisteHeadChanged;
                    this._stuecklisteHead = value;
                    if (this._stuecklisteHead != null)
                        this._stuecklisteHead.PropertyChanged += StuecklisteHeadChanged;
                    OnPropertyChanged(() => this.StuecklisteHead);
                }
            }
        }
        public List<v_projab> AlleAbschnitte { get; set; }
        public List<v_projab> Abschnitte
        {
            get
            {
                // Sections of the current structure, sorted by art_name. After them comes each
                // section that an allocation refers to but the structure does not contain, so
                // every allocation's AbschnittId has a matching entry.
                List<v_projab> list = this.AlleAbschnitte.Where(o => o.projstrukt_id == this.StuecklisteHead.projstrukt_id).OrderBy(o => o.art_name).ToList();
                foreach (StuecklisteEinteilungHolder stueckliste in this.StuecklisteEinteilung)
                {
                    if (list.Where(a => a.art_abschnitt_id == stueckliste.AbschnittId).Count()==0)
                    {
                        list.Add(this.AlleAbschnitte.Where(a => a.art_abschnitt_id == stueckliste.AbschnittId).FirstOrDefault());
                    }
                }
                return list;

            }
        }

        public double? Totalbetrag
        {
            get
            {
                // Sum of the row totals, with null rows counted as 0, so the result is never null.
                // Example: rows 120.5, null and 30 give 150.5.
                double ret = 0;
                foreach (StuecklisteHolder stueckHolder in this.StuecklisteDetail)
                {
                    ret += stueckHolder.Totalbetrag.GetValueOrDefault();
                }
                return ret;
            }
        }

        private double? _marge=0;
        public double? Marge
        {
            // The backing field holds a fraction and the getter returns a percentage (0.15 reads
            // as 15); the setter takes a percentage and stores it as a fraction.
            get { return this._marge*100; }
            set	
            {
                // The incoming percentage is compared as a fraction. Setting 15 stores 0.15 and
                // raises both Marge and Regie, because Regie depends on the margin. A null value
                // stays null.
                if(this._marge != value / 100)
                {
                    this._marge = value / 100;
                    OnPropertyChanged(() => this.Marge);
                    OnPropertyChanged(() => this.Regie);
                }
            }
        }

        public double? Regie
        {
            // Marge is a percentage here, so the multiplier is 1 + Marge/100. A null total or null
            // margin counts as 0. Example: total 200 and margin 15 give 200 * 1.15 = 230 before
            // Utils.Round05.
            get { return Utils.Round05(Totalbetrag.GetValueOrDefault() * (1 + Marge.GetValueOrDefault() / 100)); }
        }


        /// <summary>
        /// False until Save or Delete has replaced StuecklisteHead with the entity that
        /// DBService.BDE tracks.
        /// </summary>
        public bool DbObjIsLoaded { get; set; }

		public void UpdateAbschnittkosten()
		{
			// Keeps the allocations summing to the article total by putting the whole difference
			// on the first allocation. Example: total 500 with allocations 300 and 150 makes the
			// first one 350. With no allocations nothing changes, and the first value can go
			// negative if the allocations exceed the total.
			var totalKostenDerAbschnitte = 0.0;
			foreach (StuecklisteEinteilungHolder einteilung in StuecklisteEinteilung)
			{
				totalKostenDerAbschnitte += einteilung.Value;
			}

			var totalkostenDerArtikel = this.Totalbetrag.GetValueOrDefault();
			if (StuecklisteEinteilung.Any())
				StuecklisteEinteilung[0].Value += (totalkostenDerArtikel - totalKostenDerAbschnitte);
		}

        public void Delete()
        {
            // With the handler removed, the head entity no longer saves on change. If the head is
            // not yet loaded, it is swapped for the tracked entity, and the setter attaches the
            // handler to that entity.
            this.StuecklisteHead.PropertyChanged -= StuecklisteHeadChanged;
            if (!this.DbObjIsLoaded)
                this.StuecklisteHead = DBService.BDE.stuecklistehead.Where(o => o.stuecklistehead_id == this.StuecklisteHead.stuecklistehead_id).FirstOrDefault();
            // Rows are deleted before the head. The first row that fails to delete ends the
            // method, and the head is left in place.
            foreach (StuecklisteHolder stuecklisteHolder in this.StuecklisteDetail)
            {
                if (!stuecklisteHolder.Delete())
                    return;
            }
            
            if (this.StuecklisteHead != null)
            {
                try
                {
                    DBService.BDE.DeleteObject(this.StuecklisteHead);
                    DBService.BDE.SaveChanges();
                }
                catch (Exception ex)
                {
                    // After a failed delete, the head is detached from the context so a later
                    // SaveChanges does not try the delete again.
                    BDEMessage.ShowError("Die Stücklist konnte nicht gelöscht werden", ex);
                    DBService.BDE.Detach(this.StuecklisteHead);
                }
            }
        }


        public List<projstrukt> Projstruktur { get; set; }
        public ObservableCollection<StuecklisteHolder> StuecklisteDetail { get; set; }
        public ObservableCollection<StuecklisteEinteilungHolder> StuecklisteEinteilung { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> DetailRowDeleting { get; set; }

        /// <summary>
        /// Reads 0 when the head has no structure id.
        /// </summary>
        public int ProjstruktId
        {
            get { return this.StuecklisteHead.projstrukt_id.GetValueOrDefault(); }
            set
            {
                if (this.StuecklisteHead.projstrukt_id != value)
                {
                    BusyIndicator.SetBusy();
                    // The id must be set before Abschnitte is read, because that list filters on
                    // the head's structure id.
                    this.StuecklisteHead.projstrukt_id = value;
                    projstrukt projstrukt = this.Projstruktur.Where(o => o.projstrukt_id == value).FirstOrDefault();
                    if (projstrukt != null)
                        this.ProjStruktName = projstrukt.projstrukt_name;

					// After a structure change all allocations collapse into one. The first
					// allocation gets the first section of the new list and the full article
					// total, and the rest are removed and deleted. The loop runs over a copy so
					// that removing items does not disturb the iteration.
					var erstesAbschnitt = this.Abschnitte.FirstOrDefault();
					if (erstesAbschnitt != null)
					{
						bool isFirst = true;
						foreach (StuecklisteEinteilungHolder einteilung in StuecklisteEinteilung.ToList())
						{
							if (isFirst)
							{
								einteilung.AbschnittId = erstesAbschnitt.art_abschnitt_id;
								einteilung.Value = this.Totalbetrag.GetValueOrDefault();
								isFirst = false;
							}
							else
							{
								StuecklisteEinteilung.Remove(einteilung);
								einteilung.Delete();
							}
						}
					}

                    OnPropertyChanged(() => this.ProjstruktId);
                    OnPropertyChanged(() => this.Abschnitte);

                }
            }
        }

        private string _projStruktName;
        public string ProjStruktName
        {
            get { return this._projStruktName; }
            set
            {
                if (this._projStruktName != value)
                {
                    this._projStruktName = value;
                    OnPropertyChanged(() => this.ProjStruktName);
                }
            }
        }



        /// <summary>
        /// Detaches the save-on-change handler so that later edits to the head entity are no longer
        /// written to the database.
        /// </summary>
        public void RemoveEvent()
        {
            if (this._stuecklisteHead != null)
                this._stuecklisteHead.PropertyChanged -= StuecklisteHeadChanged;
        }

        /// <summary>
        /// The grid row showing this head, set from outside. DeleteDetail uses it to collapse the
        /// row once its last detail row is gone.
        /// </summary>
        public Telerik.Windows.Controls.GridView.GridViewRow GridRow { get; set; }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set
            {
                if (this._isEnabled != value)
                {
                    this._isEnabled = value;
                    OnPropertyChanged(() => this.IsEnabled);
                }
            }
        }

        public void Save()
        {
            // On the first save, the tracked head is loaded and name, date, template and structure
            // id are copied onto it. If no row with this id exists, the current object is updated
            // as it is and DbObjIsLoaded stays false.
            BusyIndicator.SetBusy();
            if(!this.DbObjIsLoaded)
            {
                var newHead = DBService.BDE.stuecklistehead.Where(o => o.stuecklistehead_id == this.StuecklisteHead.stuecklistehead_id).FirstOrDefault();
                if(newHead != null)
                {
                    this.DbObjIsLoaded = true;
                    newHead.projstrukt_id = this.StuecklisteHead.projstrukt_id;
                    newHead.stuecklistehead_datum = this.StuecklisteHead.stuecklistehead_datum;
                    newHead.stuecklistehead_name = this.StuecklisteHead.stuecklistehead_name;
                    newHead.stuecklistehead_vorlage = this.StuecklisteHead.stuecklistehead_vorlage;
                    this.StuecklisteHead = newHead;
                }
            }
            DBService.BDE.UpdateObject(this.StuecklisteHead);
            DBService.BDE.SaveChanges();
        }

        private void DetailDeletingExecute(GridViewDeletingEventArgs args)
        {
            ((CancelRoutedEventArgs)args).Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                StuecklisteHolder stueckHolder = args.Items.FirstOrDefault() as StuecklisteHolder;
                if(stueckHolder == null || !stueckHolder.IsEnabled)
                    return;
                ((CancelRoutedEventArgs)args).Cancel = !this.DeleteDetail(stueckHolder);
            }
        }

        public bool DeleteDetail(StuecklisteHolder sh)
        {
            // Returns false with nothing changed if the user declines. After confirmation it
            // returns true even if the database delete fails, because the result of sh.Delete is
            // not checked.
            if (!BDEMessage.ShowQuestion(string.Format("Wollen Sie wirklich den Artikel '{0}' löschen?", sh.ArtikelName)))
                return false;
            sh.Delete();
            // The row's own parent is updated rather than this holder. Once its last row is gone,
            // the grid row is collapsed and made non-expandable. The allocations are then
            // rebalanced before the totals are raised.
            if (sh.Parent != null)
            {
                sh.Parent.StuecklisteDetail.Remove(sh);
                if (sh.Parent.StuecklisteDetail.Count == 0 && sh.Parent.GridRow != null)
                {
                    sh.Parent.GridRow.IsExpanded = false;
                    sh.Parent.GridRow.IsExpandable = false;
                }
                sh.Parent.UpdateAbschnittkosten();
                sh.Parent.OnPropertyChanged(() => sh.Parent.Totalbetrag);
                sh.Parent.OnPropertyChanged(() => sh.Parent.Regie);
            }
            return true;
        }

        /// <summary>
        /// Runs for each property change on the head entity, so every edit is saved immediately.
        /// </summary>
        private void StuecklisteHeadChanged(object sender, PropertyChangedEventArgs e)
        {
			this.Save();
		}
    }

    /// <summary>
    /// One article row. Quantity, returns, stamm and remark live on the stueckliste entity and are
    /// saved on each change. Names, unit and cost are display values held only in this holder.
    /// </summary>
    public class StuecklisteHolder : BaseViewModel
    {
        private stueckliste _stueckliste;
        public stueckliste Stueckliste
        {
            get
            {
                return this._stueckliste;
            }

            set
            {
                if (!ReferenceEquals(this._stueckliste, value))
                {
                    this._stueckliste = value;
                    OnPropertyChanged(() => this.Stueckliste);
                }
            }
        }

        public double? Totalbetrag
        {
            // Cost times net quantity, with null returns counted as 0. The result is null when
            // cost or quantity is null. Example: cost 12.5, quantity 10 and returns 2 give 12.5 *
            // 8 = 100.
            get { return this.Selbstkosten * (this.Stueckliste.stueckliste_anzahl - this.Stueckliste.stueckliste_retouren.GetValueOrDefault()); }
        }

        public string StuecklisteStamm
        {
            get { return this.Stueckliste.stueckliste_stamm; }
            set
            {
                if (this.Stueckliste.stueckliste_stamm != value)
                {
                    this.Stueckliste.stueckliste_stamm = value;
                    OnPropertyChanged(() => this.StuecklisteStamm);
                    // Text fields pass false: the row is saved but no totals are recomputed.
                    this.StuecklisteChanged(false);
                }
            }
        }

        public double? StuecklisteAnzahl
        {
            get { return this.Stueckliste.stueckliste_anzahl; }
            set
            {
                if (this.Stueckliste.stueckliste_anzahl != value)
                {
                    this.Stueckliste.stueckliste_anzahl = value;
                    OnPropertyChanged(() => this.StuecklisteAnzahl);
                    // Quantity and returns pass true, so the row total, the parent's allocation
                    // and the parent's totals are refreshed before saving.
                    this.StuecklisteChanged(true);
                }
            }
        }

        public double? StuecklisteRetouren
        {
            get { return this.Stueckliste.stueckliste_retouren; }
            set
            {
                if (this.Stueckliste.stueckliste_retouren != value)
                {
                    this.Stueckliste.stueckliste_retouren = value;
                    OnPropertyChanged(() => this.StuecklisteRetouren);
                    this.StuecklisteChanged(true);
                }
            }
        }

        public string StuecklisteBemerkung
        {
            get { return this.Stueckliste.stueckliste_bemerkung; }
            set 
            {
                if(this.Stueckliste.stueckliste_bemerkung != value)
                {
                    this.Stueckliste.stueckliste_bemerkung = value;
                    OnPropertyChanged(() => this.StuecklisteBemerkung);
                    this.StuecklisteChanged(false);
                }
            }
        }



        private string _stammName;
        public string StammName
        {
            get { return this._stammName; }
            set
            {
                if(this._stammName != value)
                {
                    this._stammName = value;
                    OnPropertyChanged(() => this.StammName);
                }
            }
        }

        public string ArtikelNr { get; set; }
        private string _artikelName;
        public string ArtikelName
        {
            get { return this._artikelName; }
            set
            {
                if(this._artikelName != value)
                {
                    this._artikelName = value;
                    OnPropertyChanged(() => this.ArtikelName);
                }
            }
        }

        private string _verpackungseinheit;
        public string Verpackungseinheit
        {
            get { return this._verpackungseinheit; }
            set 
            {
                if(this._verpackungseinheit != value)
                {
                    this._verpackungseinheit = value;
                    OnPropertyChanged(() => this.Verpackungseinheit);
                }
            }
        }

        private string _einheitName;
        public string EinheitName
        {
            get { return this._einheitName; }

            set 
            {
                if(this._einheitName != value)
                {
                    this._einheitName = value;
                    OnPropertyChanged(() => this.EinheitName);
                }
            }
        }

        private double? _selbskosten;
        public double? Selbstkosten
        {
            get { return this._selbskosten; }
            set
            {
                // Cost is not stored on the entity, so nothing is saved here. The row and parent
                // totals are raised, but the allocations are not rebalanced.
                if (this._selbskosten != value)
                {
                    this._selbskosten = value;
                    OnPropertyChanged(() => this.Selbstkosten);
                    OnPropertyChanged(() => this.Totalbetrag);
                    if (Parent != null)
                    {
                        Parent.OnPropertyChanged(() => this.Parent.Totalbetrag);
                        Parent.OnPropertyChanged(() => this.Parent.Regie);
                    }
                        
                }
            }
        }


        public bool DbObjIsLoaded { get; set; }

        /// <summary>
        /// May be null; every use is null-checked.
        /// </summary>
        public StuecklisteHeadHolder Parent { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Returns false only when the database delete throws. In that case the entity is detached
        /// and an error is shown. If no row with this id is found, nothing is deleted and true is
        /// returned.
        /// </summary>
        public bool Delete()
        {
            if (!this.DbObjIsLoaded)
                this.Stueckliste = DBService.BDE.stueckliste.Where(o => o.stueckliste_id == this.Stueckliste.stueckliste_id).FirstOrDefault();
            if (this.Stueckliste != null)
            {
                try
                {
                    DBService.BDE.DeleteObject(this.Stueckliste);
                    DBService.BDE.SaveChanges();
                }
                catch (Exception ex)
                {
                    DBService.BDE.Detach(this.Stueckliste);
                    BDEMessage.ShowError("Der Stücklisteneintrag konnte nicht gelöscht werden", ex);
                    return false;
                }
            }
            return true;
        }

        public void Increase()
        {
            // Like Delete, this loads the tracked row first but does not set DbObjIsLoaded.
            if (!this.DbObjIsLoaded)
            {
                this.Stueckliste = DBService.BDE.stueckliste.Where(o => o.stueckliste_id == this.Stueckliste.stueckliste_id).FirstOrDefault();
            }

            if (this.Stueckliste != null)
            {

                // Adds one directly on the entity and bypasses the StuecklisteAnzahl setter, so
                // there is no notification, no total update and no save here. A null quantity
                // stays null.
                this.Stueckliste.stueckliste_anzahl += 1.0;

            }
        }

        private void StuecklisteChanged(bool anzahl)
        {
            BusyIndicator.SetBusy();
            if (!this.DbObjIsLoaded)
            {
                // On the first change the tracked row is loaded and quantity, remark, returns and
                // stamm are copied onto it.
                stueckliste saveStueckliste = DBService.BDE.stueckliste.Where(o => o.stueckliste_id == this.Stueckliste.stueckliste_id).FirstOrDefault();
                if (saveStueckliste != null)
                {
                    this.DbObjIsLoaded = true;
                    saveStueckliste.stueckliste_anzahl = this.Stueckliste.stueckliste_anzahl;
                    saveStueckliste.stueckliste_bemerkung = this.Stueckliste.stueckliste_bemerkung;
                    saveStueckliste.stueckliste_retouren = this.Stueckliste.stueckliste_retouren;
                    saveStueckliste.stueckliste_stamm = this.Stueckliste.stueckliste_stamm;
                    this.Stueckliste = saveStueckliste;
                }
            }
            // The order matters. The row total is raised first, then UpdateAbschnittkosten reads
            // the new parent total through the rows, then the parent's Totalbetrag and Regie are
            // raised.
            if (anzahl)
            {
                OnPropertyChanged(() => this.Totalbetrag);
                if (Parent != null)
                {
                    Parent.UpdateAbschnittkosten();
                    Parent.OnPropertyChanged(() => this.Parent.Totalbetrag);
                    Parent.OnPropertyChanged(() => this.Parent.Regie);
                }
            }
            // Runs for every change, whether or not the quantity changed.
            DBService.BDE.UpdateObject(this.Stueckliste);
            DBService.BDE.SaveChanges();
        }
    }

    public partial class ProjektOfferteViewModel
    {
        /// <summary>
        /// Parameterless delegate types declared on the offer view model; nothing in this class
        /// uses them.
        /// </summary>
        public delegate void CollapseAll();
        public delegate void ExpandAll();
    }
}
