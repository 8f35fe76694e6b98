/*
 * Backs a grid of the current person's hour entries for one project. UpdateTab picks a default
 * sub-project, loads the person's rows from v_std_alle into StdHolder wrappers and subscribes each
 * one to StdHolderPropertyChanged, so changing a row's date or section recomputes its default
 * hours. The context menu can create an entry, copy one across a date range, release entries or
 * delete them, and row validation saves an edited row through UpdateStd. Grid must be assigned
 * before the new-entry action runs, because that action moves the grid's editor to the inserted
 * row.
 */
using BDEModel;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using MELVELIX.Service;
using MELVELIX.View;
using System.ComponentModel;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
	public class StundenerfassungProjektViewModel: BaseViewModel
	{
		/// <summary>
		/// Project and default sub-project of the current tab; a _projStruktId of 0 means the
		/// project has no sub-project, and the new-entry action then refuses to run.
		/// </summary>
		private int _projektId;
		private int _projStruktId;
		private string _projstruktName;

		public StundenerfassungProjektViewModel()
		{
			Stunden = new ObservableCollectionExt<StdHolder>();
			RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            // Handles the static mobilie-deleted event, so that deleting a mobilie elsewhere
            // clears it from every loaded row here.
            Utilities.UpdateEvents.DeleteMobilienEvent += DeleteMobilien;

            ViewModelSecName = "StundenerfassungProjektViewModel";
			LoadSecurity();
        }

		/// <summary>
		/// Resets the sub-project fields first, so a project without any projstrukt rows leaves
		/// them at 0 and "" rather than keeping the previous project's values.
		/// </summary>
		public void UpdateTab(int projektId)
		{
			_projektId = projektId;
			_projStruktId = 0;
			_projstruktName = "";
			var ps = DBService.BDE.projstrukt.Where(o => o.proj_id == _projektId).ToList();

			// Prefers the sub-project whose status is the active order status and otherwise falls
			// back to the first one found; for example, if none is active, the first row in query
			// order wins.
			var psAktiv = ps.Where(o => o.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId()).FirstOrDefault();
			if (psAktiv == null) psAktiv = ps.FirstOrDefault();
			if (psAktiv != null)
			{
				_projStruktId = psAktiv.projstrukt_id;
				_projstruktName = psAktiv.projstrukt_name;
			}

			// Detaches the handlers of the old rows before the list is refilled.
			ClearStunden();

			var listStunden = new List<StdHolder>();
			// Only the logged-in person's entries for this project are shown, newest date first
			// and then by project display name.
			var stdAlle = DBService.BDE.v_std_alle.Where(o => o.per_id == Utils.PerId && o.proj_id == _projektId).OrderByDescending(o=>o.std_datum).ThenBy(o=>o.proj_guiname).ToList();
			foreach (var v in stdAlle)
			{
				// Init stays true while the wrapper is built and is reset once the handler is
				// attached. Loaded rows get IsLoaded = false, while rows created from the menu get
				// true. The release column shows for productive entries in the default section, or
				// when std_absenzfreigabe is above 1.
				var std = new StdHolder
				{
					Init = true,
					Std = new std
					{
						std_id = v.std_id,
						std_von = v.std_von,
						std_bis = v.std_bis,
						std_pause = v.std_pause,
						std_anz = v.std_anz,
						std_bemerkungen = v.std_bemerkungen,
						std_datum = v.std_datum,
						std_freigabe = v.std_freigabe,
						std_kmgeschaeft = v.std_kmgeschaeft,
						std_kmprivat = v.std_kmprivat,
						std_mittagessen = v.std_mittagessen,                      
						per_id = v.per_id,
						art_id_projabschnitt = v.art_id_projabschnitt,
						art_id_arbeitsart = v.art_id_arbeitsart,
						projstrukt_id = v.projstrukt_id,
						std_rejected = v.std_rejected,
						projartikel_id_regie = v.projartikel_id_regie,
						std_absenzfreigabe = v.std_absenzfreigabe
					},
					ProjId = v.proj_id,
					PersonalName = Utils.GetPerGuiName(v.per_nr, v.adr_name),
					ProjektName = v.proj_guiname,
					ProjstruktName = v.projstrukt_name,
					ProjabName = v.abschnitt_name,
					ArbeitsartName = v.arbeitsart_name,
					RegieArtikelName = v.projartikel_name,
					ProjektAuswahl = TableStundenerfProj.AdminBuchungsProjekteComboAuswahl,
					IsLoaded = false,
					StartDate = Utils.GetBuchungDate(),
					EndDate = DateTime.MaxValue,
					IsFreigabeVisible = ((v.txt_abschnitt_sys == "defaultabschnitt" && v.txt_produktiv_sys == "produktiv") || v.std_absenzfreigabe > 1) ? Visibility.Visible : Visibility.Collapsed,
					KommentarErzwingen = v.art_kommentarErzwingen.GetValueOrDefault(),
					Sec = Sec,
					StdAnzCalc = v.stdpt_calcstd.GetValueOrDefault(),
					StdAnzSoll = v.stdpt_sollstd.GetValueOrDefault(),
					Regie = v.art_regie.GetValueOrDefault(),
					MobilieName = v.mobilie_name,
					MobilieId = v.mobilie_id,
					MobilieArtikelId = v.art_id_mobilie
				};
				std.PropertyChanged += StdHolderPropertyChanged;
				listStunden.Add(std);
				std.Init = false;
			}

			// All rows are added in one AddRange call once the loop has finished, rather than one
			// at a time.
			Stunden.AddRange(listStunden);
		}

		public RadGridView Grid { get; set; }
		public ObservableCollectionExt<StdHolder> Stunden { get; set; }

		public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        /// <summary>
        /// Returns null, not an empty list, in read-only mode. "New" is always offered, and copying
        /// only when the click is not part of a multi-selection. A single row offers delete only
        /// while it is unreleased. A multi-selection offers delete only if no selected entry is
        /// released; if one is, the list returns early without it.
        /// </summary>
        public IEnumerable GetContextMenuItems(StdHolder stdHolder, ObservableCollection<object> selectedItems)
        {
            var menuItems = new ObservableCollection<ContextMenuItem>();
			if (Sec.IsModelReadOnly) return null;

			var item = new ContextMenuItem { Text = "Neuer Stundeneintrag", Action = Constants.ContextMenuActions.StdErf_New, IconPath = "/MELVELIX;component/images/add.ico" };
			menuItems.Add(item);

            bool isMulti = IsMultiSelection(stdHolder, selectedItems);
            if (!isMulti)
            {
                item = new ContextMenuItem { Text = "Stundeneintrag vervielfachen", Action = Constants.ContextMenuActions.Std_Multi, IconPath = "/MELVELIX;component/images/open.ico" };
                menuItems.Add(item);
            }
            
            if (stdHolder != null && !isMulti)
			{
				if (stdHolder.Std.std_freigabe == false)
				{
					item = new ContextMenuItem { Text = "Stundeneintrag löschen", Action = Constants.ContextMenuActions.StdErf_Delete, IconPath = "/MELVELIX;component/images/delete.ico" };
					menuItems.Add(item);
				}
			}
            else if(isMulti)
            {
                foreach (StdHolder item2 in selectedItems)
                {
                    if (item2.Std.std_freigabe == true) return menuItems;
                }
                item = new ContextMenuItem { Text = "Selektierte Stundeneinträge löschen", Action = Constants.ContextMenuActions.StdErf_Delete, IconPath = "/MELVELIX;component/images/delete.ico" };
                menuItems.Add(item);
            }

            return menuItems;
        }

        /// <summary>
        /// Dispatches on the menu action. The rows it changes are in Stunden; the new-entry and
        /// copy actions also read the database for default hours.
        /// </summary>
        public void ContextMenuAction(ContextMenuItem artikelMenu, StdHolder sh, ObservableCollection<object> selectedItems)
        {
            BusyIndicator.SetBusy();

            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.StdErf_New:
                    {
                        // A new entry needs a sub-project, because it is booked on _projStruktId.
                        if (_projStruktId == 0)
                        {
                            BDEMessage.ShowInfo("Bitte richten Sie zuerst ein Teilprojekt ein!");
                            return;
                        }

                        int index = 0;
                        // Inserts below the clicked row, or at the top when there is none; a click
                        // on the row at index 3 inserts at index 4.
                        if (sh != null) index = Stunden.IndexOf(sh) + 1;

                        var datum = DateTime.Today;
                        double anz, anzCalc;
                        // Starts from today's target hours and reduces them by what is already
                        // booked today. Passing stdId 0 means no saved entry is left out of that
                        // sum.
                        Utils.GetSollArbeitsstunden(datum, out anz, out anzCalc);
                        UpdateAnzahl(datum, 0, ref anz, ref anzCalc);

                        var newStd = new StdHolder
                        {
                            ProjId = _projektId,
                            Std = new std
                            {
                                per_id = Utils.PerId,
                                projstrukt_id = _projStruktId,
                                std_datum = datum,
                                std_anz = anz,
                                std_freigabe = false,
                                std_kmgeschaeft = 0,
                                std_kmprivat = 0,
                                std_mittagessen = false,
                                std_regie = false
                            },
                            StdAnzSoll = anz,
                            StdAnzCalc = anzCalc,
                            DefaultStdEingabe = true,
                            ProjstruktName = _projstruktName,
                            StartDate = Utils.GetBuchungDate(),
                            EndDate = DateTime.MaxValue,
                            IsLoaded = true
                        };
                        newStd.PropertyChanged += StdHolderPropertyChanged;
                        Stunden.Insert(index, newStd);
                        // Focuses the new row, selects the first column and opens the editor, so
                        // the user can type at once.
                        Grid.CurrentItem = newStd;
                        Grid.CurrentColumn = Grid.Columns[0];
                        Grid.BeginEdit();
                    }
                    break;
                case Constants.ContextMenuActions.StdErf_Delete:                
                    // Deletes the whole selection when the clicked row belongs to it, otherwise
                    // only the clicked row.
                    DeleteStunden(IsMultiSelection(sh, selectedItems) ? (IEnumerable<object>)selectedItems : new List<object> { sh }); 
                    break;
                // Sets the release flag on every loaded row in memory; nothing is saved here.
                case Constants.ContextMenuActions.StdFreigabe_AllFree:
                    {
                        foreach (var item in Stunden)
                        {
                            item.Std.std_freigabe = true;
                        }
                    }
                    break;
				case Constants.ContextMenuActions.Std_Multi:
					if (sh != null)
					{
						var vonbisViewModel = new VonBisAuswahlViewModel();
						var w = new VonBisAuswahlWindow { DataContext = vonbisViewModel };
						w.ShowDialog();
						// A year of 1 is the default DateTime, which the dialog leaves when no
						// start date was chosen.
						if (vonbisViewModel.Von.Year == 1)
							break;

						// Finds the person's location assignment valid on the start date: it began
						// before Von and has no end or ends after Von. That one location is used
						// for every day of the range.
						var perreg = DBService.BDE.perreg.Where(o => o.per_id == sh.PerId && o.perreg_von < vonbisViewModel.Von && (o.perreg_bis > vonbisViewModel.Von || o.perreg_bis == null)).FirstOrDefault();
						if (perreg == null)
						{
							BDEMessage.ShowError("Für diesen Mitarbeiter ist kein Standort hinterlegt!");
							break;
						}

						var standortId = perreg.standort_id;
						var datum = vonbisViewModel.Von;
						// Walks the range day by day, both ends included. A day with no
						// target-hours row, or with a null calculated value, reports an error and
						// is skipped. A day with 0 target hours is skipped silently.
						while (datum <= vonbisViewModel.Bis)
						{
							double sollStd = double.MaxValue;
							var stdpt = DBService.BDE.stdpt.Where(o => o.stdpt_datum == datum.Date && o.standort_id == standortId).FirstOrDefault();
							if (stdpt != null && stdpt.stdpt_calcstd != null)
								sollStd = stdpt.stdpt_calcstd.Value;

							if (sollStd == double.MaxValue)
							{
								BDEMessage.ShowError("Für den " + datum.ToShortDateString() + " sind keine Sollstunden hinterlegt!");
								datum = datum = datum.AddDays(1);
								continue;
							}
							else if (sollStd == 0)
							{
								datum = datum.AddDays(1);
								continue;
							}


							// Copies the clicked entry with that day's target hours and then moves
							// the copy to the day.
							var copy = sh.CopyStd(sollStd, Stunden);
							copy.Datum = datum.Date;
							// The holiday section is recognised by comparing its id with the text
							// of the config entry projAbschnittFerien, and it always books a fixed
							// 8.4 hours.
							if (copy.ProjabschnittId.ToString() == TableTxt.GetTxt("config", "projAbschnittFerien").txt_name)
							{
								copy.Anzahl = 8.4;
								copy.StdAnzSoll = 8.4;
								copy.StdAnzCalc = 8.4;
							}
							// Absence release states 1 and 3 are reset to 2 on each copy.
							if (copy.Std.std_absenzfreigabe == 1 || copy.Std.std_absenzfreigabe == 3)
							{
								copy.Std.std_absenzfreigabe = 2;
							}
							// Each copy is saved on its own, so an error partway through leaves
							// the earlier days already booked.
							copy.UpdateStd();
							datum = datum.AddDays(1);
						}
					}
					break;
                case Constants.ContextMenuActions.StdFreigabe_Free:
				{
                    if (IsMultiSelection(sh, selectedItems))
                    {
                        foreach (var item in selectedItems)
                        {
                            var s = item as StdHolder;
                            if(s != null) s.Std.std_freigabe = true;
                        }
                    }
                    else{
                        sh.Std.std_freigabe = true;
                    } 

                    break;
				}
			}
			
        }

        /// <summary>
        /// Works on a snapshot taken with ToList and clears the mobilie id, name and article id of
        /// every row that used the deleted mobilie.
        /// </summary>
        private void DeleteMobilien(int id)
        {
            foreach (var found in Stunden.Where(o => o.MobilieId == id).ToList())
            {
                found.MobilieId = null;
                found.MobilieName = null;
                found.MobilieArtikelId = null;
                OnPropertyChanged(() => found.MobilieName);
            }
        }

        /// <summary>
        /// True only when more than one item is selected and the clicked row is among them. For
        /// example, right-clicking an unselected row while three others are selected gives false,
        /// so single-row actions apply. An empty selection also gives false.
        /// </summary>
        private bool IsMultiSelection(StdHolder stdHolder, ObservableCollection<object> selectedItems)
        {
            if (selectedItems == null || stdHolder == null || selectedItems.Count == 1) return false;

            foreach (StdHolder item in selectedItems)
            {
                if (item == stdHolder) return true;
            }
            return false;
        }

        /// <summary>
        /// Reduces the target hours by the hours already saved for that day. For example, 8.4 minus
        /// entries of 3 and 2 gives 3.4, while 8.4 minus 9 gives -0.6, which becomes 0.25. If a
        /// daily or weekly maximum is set and already used up, anz becomes 0, but anzCalc is left
        /// unchanged.
        /// </summary>
        private void UpdateAnzahl(DateTime date, int stdId, ref double anz, ref double anzCalc)
        {
            double? dayLimit = Utils.PerMaxAnzahlStd;
            double? weekLimit = Utils.PerMaxAnzahlWeekStd;
            var von = date;
            var bis = date;
            // With a weekly limit the query covers the whole week, but only that day's entries
            // reduce anz and the daily limit. Without a weekly limit, weekLimit stays null and its
            // comparison below is false.
            if (weekLimit != null) Utils.GetWeekRange(date, out von, out bis);
            var stds = DBService.BDE.std.Where(o => o.std_datum >= von && o.std_datum <= bis && o.per_id == Utils.PerId && o.std_id != stdId).ToList();
            foreach (var s in stds)
            {
                if (s.std_datum.Date == date)
                {
                    anz -= s.std_anz;
                    anzCalc -= s.std_anz;
                    dayLimit = dayLimit - s.std_anz;
                }

                weekLimit = weekLimit - s.std_anz;
            }

            if (anz <= 0) anz = 0.25;
            if (anzCalc <= 0) anzCalc = 0.25;
            if (dayLimit <= 0) anz = 0;
            if (weekLimit <= 0) anz = 0;
        }

        /// <summary>
        /// A date change resets the default hours to the target for that day minus the hours of the
        /// other in-memory rows on the same date. For example, a target of 8.4 with 6 already
        /// entered gives 2.4, and with 9 entered gives 0.25. Unlike UpdateAnzahl, this uses the
        /// loaded rows rather than the database and ignores the limits.
        /// </summary>
        private void StdHolderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var stdHolder = sender as StdHolder;
            if (stdHolder == null) return;
            if (e.PropertyName == "Datum")
            {
                double anz, anzCalc;
                Utils.GetSollArbeitsstunden(stdHolder.Datum, out anz, out anzCalc);
                double sum = Stunden.Where(o => o.Datum == stdHolder.Datum && o.StdId != stdHolder.StdId).Select(o => o.Std.std_anz).Sum();
                if (sum < anz)
                    anz -= sum;
                else
                    anz = 0.25;

                stdHolder.Anzahl = anz;
                stdHolder.StdAnzSoll = anz;
                if (sum < anzCalc)
                    anzCalc -= sum;
                else
                    anzCalc = 0.25;

                stdHolder.StdAnzCalc = anzCalc;
            }

			// Switching to the holiday section sets the hours, the target and the calculated value
			// to the fixed 8.4.
			if (e.PropertyName == "ProjabschnittId")
			{
                
                if (stdHolder.ProjabschnittId.ToString() == TableTxt.GetTxt("config", "projAbschnittFerien").txt_name)
				{
                    stdHolder.Anzahl = 8.4;
                    stdHolder.StdAnzSoll = 8.4;
                    stdHolder.StdAnzCalc = 8.4;
                }
                
            }
        }

        private void ClearStunden()
		{
			foreach (var item in Stunden)
			{
				item.PropertyChanged -= StdHolderPropertyChanged;
			}
			Stunden.Clear();
		}

		/// <summary>
		/// Failing DataChecked marks the row invalid and nothing is saved. Otherwise the work
		/// type's art_freigabe sets the absence release to 2 (true) or 0 (false); if the work type
		/// is not found, the value is left as it is. The row is then saved.
		/// </summary>
		private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
		{
            var sh = ((RadRowItem)args.Row).Item as StdHolder;
            if (sh != null)
			{
				// Invalid data marks the row invalid, and the entry is then not saved.
				if (!sh.DataChecked(args))
				{
					args.IsValid = false;
					return;
				}

				var art = DBService.BDE.art.Where(o => o.art_id == sh.Std.art_id_arbeitsart).FirstOrDefault();
				if (art != null)
				{
					if (art.art_freigabe == true)
					{
						sh.Std.std_absenzfreigabe = 2;
					}
					else
					{
						sh.Std.std_absenzfreigabe = 0;
					}
				}
				sh.UpdateStd();
			}
		}

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
			// In read-only mode the handler returns before the confirmation prompt.
			if (Sec.IsModelReadOnly) return;

			args.Cancel = !(DeleteStunden(args.Items));
        }

		/// <summary>
		/// Asks once for the whole batch. Released entries are skipped without a message, yet the
		/// method still returns true. The items are copied with ToList first, because Stunden is
		/// changed while they are being handled.
		/// </summary>
		private bool DeleteStunden(IEnumerable<object> stunden)
		{
			if (BDEMessage.ShowQuestion("Wollen Sie die selektierten Stunden wirklich löschen?"))
			{	
				foreach (var item in stunden.ToList())
				{
					var sh = item as StdHolder;
					if (!sh.Std.std_freigabe)
					{
						// Deletes the entry from storage first, then removes it from the grid's
						// collection.
						sh.Delete();
						Stunden.Remove(sh);
					}
				}
				return true;
			}
			else
				return false;
		}
    }
}
