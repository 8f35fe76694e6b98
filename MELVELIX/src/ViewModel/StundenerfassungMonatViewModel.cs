/*
 * A view model for a grid of hour entries belonging to the current person, loaded from v_std_alle
 * either as all unapproved entries, as one year or as one month. Each UpdateTab overload resets
 * the period fields _year and _month and then rebuilds Stunden. Those fields later bound the dates
 * of new entries, decide whether the context menu may create entries, and set each row's StartDate
 * and EndDate. Every row is subscribed to StdHolderPropertyChanged, which recalculates its target
 * hours, and ClearStunden unsubscribes the rows before it empties the list. Context menu items
 * come from GetContextMenuItems and run through ContextMenuAction, while the grid commands save or
 * remove rows and the UpdateEvents handlers keep project structure and Mobilie names current.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Windows;

namespace MELVELIX.ViewModel
{
	public class StundenerfassungMonatViewModel : BaseViewModel
	{
		/// <summary>
		/// The last day of the shown period: 31 December in year view, the month's last day in
		/// month view, and null in the unapproved view.
		/// </summary>
		private DateTime? _month;
		private StdHolder _selectedItem;
		/// <summary>
		/// Nonzero only in year view, where it holds the year; the other views set it to 0.
		/// </summary>
		private int _year;

		/// <summary>
		/// Global admins get the list unchanged. Other users keep only rows whose person is in
		/// KundeMitarbeiter and whose project appears in AllePanelbarProjekte.
		/// </summary>
		private List<v_std_alle> filterStunden(List<v_std_alle> stunden)
		{
			if (Utils.isGlobalAdmin)
			{
				return stunden;
			}

			return stunden.Where(s => Utils.KundeMitarbeiter.Contains((int)s.per_id) &&
			                          TableProj.AllePanelbarProjekte.Any(p => p.proj_id == s.proj_id)).ToList();
		}

		public StundenerfassungMonatViewModel()
		{
			// Stunden is created before the event handlers are attached, because those handlers
			// iterate it.
			Stunden = new ObservableCollectionExt<StdHolder>();

			RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
			RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);

			UpdateEvents.ChangeProjektStruktEvent += ChangeProjektStrukt;
			UpdateEvents.ChangeProjektStruktNameEvent += ChangeProjektStruktName;
			UpdateEvents.DeleteMobilienEvent += DeleteMobilien;

			ViewModelSecName = "StundenerfassungMonatViewModel";
			LoadSecurity();
		}

		public void UpdateTab()
		{
			ClearStunden();
			_year = 0;
			_month = null;
			// Loads every unapproved entry of the current person across all dates, sorted by date
			// and then by project name; _month stays null, so no period limit applies.
			InitStunden(filterStunden(DBService.BDE.v_std_alle.Where(o => o.per_id == Utils.PerId && !o.std_freigabe)
				.OrderBy(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList()));
		}

		public void UpdateTab(int year)
		{
			ClearStunden();
			_year = year;
			// In year view, _month is set to the year's end so that the booking check in
			// GetContextMenuItems tests that date.
			_month = new DateTime(year, 12, 31);
			InitStunden(filterStunden(DBService.BDE.v_std_alle.Where(o => o.per_id == Utils.PerId && o.std_datum.Year == year)
				.OrderBy(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList()));
		}

		public void UpdateTab(DateTime month)
		{
			ClearStunden();
			_year = 0;
			// For a month passed as its first day, AddMonths(1) gives the first of the next month
			// and AddDays(-1) the last day of this one, for example the 31st; the query covers the
			// half-open range from month up to, but not including, the next month.
			_month = month.AddMonths(1).AddDays(-1);
			InitStunden(filterStunden(DBService.BDE.v_std_alle
				.Where(o => o.per_id == Utils.PerId && o.std_datum >= month && o.std_datum < month.AddMonths(1))
				.OrderBy(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList()));
		}

		public RadGridView Grid { get; set; }

		public ObservableCollectionExt<StdHolder> Stunden { get; set; }

		public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }

		public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

		public StdHolder SelectedItem
		{
			get => _selectedItem;
			set
			{
				if (_selectedItem == value)
					return;

				_selectedItem = value;

				OnPropertyChanged(() => SelectedItem);
			}
		}

		public System.Collections.IEnumerable GetContextMenuItems(StdHolder stdHolder, ObservableCollection<object> selectedItems)
		{
			ObservableCollection<ContextMenuItem> menu = new ObservableCollection<ContextMenuItem>();
			// A read-only model returns null rather than an empty menu.
			if (Sec.IsModelReadOnly)
				return null;

			var isEnabled = true;
			// The "new" and "multiply" items need booking to be allowed on the period's last day;
			// the unapproved view (_month null) always allows it.
			if (_month != null)
			{
				if (!Utils.IsBuchungErlaubt((DateTime)_month))
				{
					isEnabled = false;
				}
			}

			var item = new ContextMenuItem
			{
				Text = "Neuer Stundeneintrag",
				Action = Constants.ContextMenuActions.StdErf_New,
				IconPath = "/MELVELIX;component/images/add.ico"
			};
			if (isEnabled)
				menu.Add(item);

			var multiSel = IsMultiSelection(stdHolder, selectedItems);

			if (isEnabled && !multiSel)
			{
				item = new ContextMenuItem
				{
					Text = "Stundeneintrag vervielfachen",
					Action = Constants.ContextMenuActions.Std_Multi,
					IconPath = "/MELVELIX;component/images/open.ico"
				};
				menu.Add(item);
			}

			// Deleting a single row is offered only while that row is not approved.
			if (stdHolder != null && !multiSel)
			{
				if (!stdHolder.Std.std_freigabe)
				{
					item = new ContextMenuItem
					{
						Text = "Stundeneintrag löschen",
						Action = Constants.ContextMenuActions.StdErf_Delete,
						IconPath = "/MELVELIX;component/images/delete.ico"
					};
					menu.Add(item);
				}
			}
			else if (multiSel)
			{
				// selectedItems must contain only StdHolder objects, or this cast throws. A single
				// approved entry among them returns the menu without the delete item.
				foreach (StdHolder tmpStdHolder in selectedItems)
				{
					if (tmpStdHolder.Std.std_freigabe)
						return menu;
				}

				item = new ContextMenuItem
				{
					Text = "Selektierte Stundeneinträge löschen",
					Action = Constants.ContextMenuActions.StdErf_Delete,
					IconPath = "/MELVELIX;component/images/delete.ico"
				};
				menu.Add(item);
			}

			return menu;
		}

		public void ContextMenuAction(ContextMenuItem artikelMenu, StdHolder sh, ObservableCollection<object> selectedItems)
		{
			// The busy indicator is switched on before the chosen action runs.
			BusyIndicator.SetBusy();

			switch (artikelMenu.Action)
			{
				// Only the in-memory approval flag is set; this case calls no save.
				case Constants.ContextMenuActions.StdFreigabe_Free:
				{
					if (IsMultiSelection(sh, selectedItems))
					{
						foreach (var obj in selectedItems)
						{
							var tmpstd = obj as StdHolder;
							if (tmpstd != null)
								tmpstd.Std.std_freigabe = true;
						}
					}
					else
					{
						sh.Std.std_freigabe = true;
					}
				}
					break;
				case Constants.ContextMenuActions.StdErf_New:
				{
					// The new row goes directly below the clicked row, or at the top when no row
					// was clicked.
					var index = 0;
					if (sh != null)
						index = Stunden.IndexOf(sh) + 1;

					var date = DateTime.Today;
					// Today's date is clamped into the period. The period starts on 1 January in
					// year view and on the first of the month in month view, and it ends at
					// _month; for example, a day after the shown month becomes that month's last
					// day.
					if (_month != null)
					{
						var monthStart = _year != 0
							? new DateTime(_year, 1, 1)
							: new DateTime(((DateTime)_month).Year, ((DateTime)_month).Month, 1);
						if (date < monthStart)
							date = monthStart;
						else if (date > _month)
							date = (DateTime)_month;
					}

					// Booked hours for the day reduce the target. With a target of 8 and 6 hours
					// booked the default is 2; with 8 or more booked it falls to 0.25. The max is
					// reduced the same way.
					Utils.GetSollArbeitsstunden(date, out var stdSoll, out var stdMax);
					var stdAnzExist = Stunden.Where(o => o.Datum == date).Sum(o => o.Std.std_anz);
					if (stdAnzExist < stdSoll)
						stdSoll -= stdAnzExist;
					else
						stdSoll = 0.25;

					if (stdAnzExist < stdMax)
						stdMax -= stdAnzExist;
					else
						stdMax = 0.25;

					// Reaching the person's daily limit, or the weekly limit inside the date's
					// week, sets the default hours to 0.
					if (stdAnzExist >= Utils.PerMaxAnzahlStd)
						stdSoll = 0;

					if (Utils.PerMaxAnzahlWeekStd != null)
					{
						Utils.GetWeekRange(date, out var von, out var bis);
						stdAnzExist = Stunden.Where(o => o.Datum >= von && o.Datum <= bis).Sum(o => o.Std.std_anz);
						if (stdAnzExist >= Utils.PerMaxAnzahlWeekStd)
							stdSoll = 0;
					}

					var newStd = new StdHolder
					{
						Std = new std
						{
							per_id = Utils.PerId,
							std_datum = date,
							std_anz = stdSoll,
							std_freigabe = false,
							std_kmgeschaeft = 0,
							std_kmprivat = 0,
							std_mittagessen = false,
							std_regie = false
						},
						StdAnzSoll = stdSoll,
						StdAnzCalc = stdMax,
						DefaultStdEingabe = true,
						ProjektAuswahl = TableStundenerfProj.UserBuchungsProjekteComboAuswahl,
						IsLoaded = true
					};
					if (_year != 0)
					{
						newStd.StartDate = Utils.GetBuchungDate();
						newStd.EndDate = new DateTime(_year, 12, 31);
					}
					else if(_month != null)
					{
						newStd.StartDate = Utils.GetBuchungDate();
						newStd.EndDate = (DateTime)_month;
					}
					else
					{
						newStd.StartDate = Utils.GetBuchungDate();
						newStd.EndDate = DateTime.MaxValue;
					}
					// The handler is attached before insertion, so later date changes recompute
					// the hours.
					newStd.PropertyChanged += StdHolderPropertyChanged;
					Stunden.Insert(index, newStd);
					// Grid must already be assigned by the view; the new row opens for editing in
					// its first column.
					Grid.CurrentItem = newStd;
					Grid.CurrentColumn = Grid.Columns[0];
					Grid.BeginEdit();
				}
					break;
				case Constants.ContextMenuActions.Std_Multi:
				{
					// Copies the clicked entry onto every day of a chosen range, using each day's
					// calculated hours at the person's location.
					if (sh != null)
					{
						var vonbisViewModel = new VonBisAuswahlViewModel();
						var vonbisView = new VonBisAuswahlWindow { DataContext = vonbisViewModel };
						vonbisView.ShowDialog();

						var von = vonbisViewModel.Von;
						// A Von still at DateTime's default (year 1) is treated as a cancelled
						// dialog.
						if (von.Year == 1)
							return;

						// Picks the person's registration that is active at Von; the start of the
						// registration must lie strictly before Von, and an open end counts as
						// active.
						var perreg = DBService.BDE.perreg.Where(o =>
								o.per_id == sh.PerId &&
								o.perreg_von < vonbisViewModel.Von &&
								(o.perreg_bis > vonbisViewModel.Von || o.perreg_bis == null))
							.FirstOrDefault();
						if (perreg == null)
						{
							BDEMessage.ShowError("Für diesen Mitarbeiter ist kein Standort hinterlegt!");
							return;
						}

						var standortId = perreg.standort_id;
						var datum = vonbisViewModel.Von;
						while (datum <= vonbisViewModel.Bis)
						{
							// MaxValue marks a day that has no stdpt row or no calculated hours
							// for the location.
							double stdSoll = double.MaxValue;
							var stdpt = DBService.BDE.stdpt
								.Where(o => o.stdpt_datum == datum.Date && o.standort_id == standortId).FirstOrDefault();
							if (stdpt != null && stdpt.stdpt_calcstd.HasValue)
							{
								stdSoll = (double)stdpt.stdpt_calcstd.Value;
							}

							if (stdSoll == double.MaxValue)
							{
								BDEMessage.ShowError($"Für den {datum.ToShortDateString()} sind keine Sollstunden hinterlegt!");
								datum = datum.AddDays(1);
								continue;
							}

							// Days whose calculated hours are zero are skipped without any
							// message.
							if (stdSoll == 0)
							{
								datum = datum.AddDays(1);
								continue;
							}

							var newStd = sh.CopyStd(stdSoll, Stunden);
							newStd.Datum = datum.Date;

							// When the copy's section matches the configured holiday section,
							// hours, target and max are all fixed at 8.4.
							if (newStd.ProjabschnittId.ToString() == TableTxt.GetTxt("config", "projAbschnittFerien").txt_name)
							{
								newStd.Anzahl = 8.4;
								newStd.StdAnzSoll = 8.4;
								newStd.StdAnzCalc = 8.4;
							}

							// Copies whose absence approval status is 1 or 3 are reset to 2 before
							// UpdateStd saves them.
							if (newStd.Std.std_absenzfreigabe == 1 || newStd.Std.std_absenzfreigabe == 3)
							{
								newStd.Std.std_absenzfreigabe = 2;
							}

							newStd.UpdateStd();

							datum = datum.AddDays(1);
						}
					}
				}
					break;
				case Constants.ContextMenuActions.StdErf_Delete:
					// Deletes the whole selection only when the clicked row belongs to it;
					// otherwise it deletes just the clicked row.
					DeleteStunden(IsMultiSelection(sh, selectedItems) ? (IEnumerable<object>)selectedItems : new List<object> { sh });
					break;
				case Constants.ContextMenuActions.StdFreigabe_AllFree:
				{
					// Sets the approval flag on every loaded row in memory only.
					foreach (var std in Stunden)
					{
						std.Std.std_freigabe = true;
					}
				}
					break;
			}
		}

		private void DeleteMobilien(int id)
		{
			// Every entry referencing the removed item is cleared.
			foreach (var found in Stunden.Where(o => o.MobilieId == id).ToList())
			{
				found.MobilieId = null;
				found.MobilieName = null;
				found.MobilieArtikelId = null;
				OnPropertyChanged(() => found.MobilieName);
			}
		}

		private void ChangeProjektStrukt(projstrukt item, bool insert)
		{
			foreach (var stdHolder in Stunden)
			{
				if (stdHolder.ProjId == item.proj_id)
				{
					// Each row of the affected project is flagged to reload its structure choices.
					stdHolder.ReloadProjStrukt = true;
					if (insert && item.projstrukt_id == stdHolder.ProjId)
					{
						stdHolder.ProjstruktName = item.projstrukt_name;
					}
				}
			}
		}

		private void ChangeProjektStruktName(int projstruktid, string oldname, string newname, int projId = 0)
		{
			foreach (var stdHolder in Stunden)
			{
				if (stdHolder.ProjstruktId == projstruktid)
				{
					// Rows that reference the renamed structure take the new name and reload their
					// structure choices.
					stdHolder.ReloadProjStrukt = true;
					stdHolder.ProjstruktName = newname;
				}
			}
		}

		private bool IsMultiSelection(StdHolder stdHolder, ObservableCollection<object> selectedItems)
		{
			// A single selected item, or no clicked row, counts as a single selection. More than
			// one item counts as a multi-selection only when the clicked row is among them.
			if (selectedItems == null || stdHolder == null || selectedItems.Count == 1)
				return false;

			foreach (StdHolder tmpStdHolder in selectedItems)
			{
				if (tmpStdHolder == stdHolder)
					return true;
			}

			return false;
		}

		private void StdHolderPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var holder = sender as StdHolder;
			if (holder == null)
				return;

			// This repeats the default-hour calculation used for new entries, but leaves the
			// edited row out of the day's total by StdId and also overwrites Anzahl. The daily and
			// weekly limits are not applied here.
			if (e.PropertyName == "Datum")
			{
				Utils.GetSollArbeitsstunden(holder.Datum, out var stdSoll, out var stdMax);
				var stdAnzExist = Stunden.Where(o => o.Datum == holder.Datum && o.StdId != holder.StdId).Sum(o => o.Std.std_anz);
				if (stdAnzExist < stdSoll)
					stdSoll -= stdAnzExist;
				else
					stdSoll = 0.25;

				holder.Anzahl = stdSoll;
				holder.StdAnzSoll = stdSoll;
				if (stdAnzExist < stdMax)
					stdMax -= stdAnzExist;
				else
					stdMax = 0.25;

				holder.StdAnzCalc = stdMax;
			}

			if (e.PropertyName == "ProjabschnittId")
			{
				// Selecting the configured holiday section forces 8.4 hours, just as in the
				// multiply action.
				if (holder.ProjabschnittId.ToString() == TableTxt.GetTxt("config", "projAbschnittFerien").txt_name)
				{
					holder.Anzahl = 8.4;
					holder.StdAnzSoll = 8.4;
					holder.StdAnzCalc = 8.4;
				}
			}
		}

		private void ClearStunden()
		{
			foreach (var stdHolder in Stunden)
			{
				// Each row is unsubscribed before clearing, so rows that are dropped no longer
				// call back into this view model.
				stdHolder.PropertyChanged -= StdHolderPropertyChanged;
			}

			Stunden.Clear();
		}

		private void InitStunden(IEnumerable<v_std_alle> list)
		{
			var stdList = new List<StdHolder>();
			foreach (var item in list)
			{
				// Init stays true while the holder is built and is set to false after
				// subscription. The approval control is collapsed for productive default-section
				// entries and for entries whose absence status is above 1.
				var std = new StdHolder
				{
					Init = true,
					Std = new std
					{
						std_id = item.std_id,
						std_von = item.std_von,
						std_bis = item.std_bis,
						std_pause = item.std_pause,
						std_anz = item.std_anz,
						std_bemerkungen = item.std_bemerkungen,
						std_datum = item.std_datum,
						std_freigabe = item.std_freigabe,
						std_kmgeschaeft = item.std_kmgeschaeft,
						std_kmprivat = item.std_kmprivat,
						std_mittagessen = item.std_mittagessen,
						per_id = item.per_id,
						art_id_projabschnitt = item.art_id_projabschnitt,
						art_id_arbeitsart = item.art_id_arbeitsart,
						projstrukt_id = item.projstrukt_id,
						std_rejected = item.std_rejected,
						projartikel_id_regie = item.projartikel_id_regie,
						std_absenzfreigabe = item.std_absenzfreigabe,
					},
					ProjId = item.proj_id,
					PersonalName = Utils.GetPerGuiName(item.per_nr, item.adr_name),
					ProjektName = item.proj_guiname,
					ProjstruktName = item.projstrukt_name,
					ProjabName = item.abschnitt_name,
					ArbeitsartName = item.arbeitsart_name,
					RegieArtikelName = item.projartikel_name,
					ProjektAuswahl = TableStundenerfProj.UserBuchungsProjekteComboAuswahl,
					IsLoaded = false,
					IsFreigabeVisible = (item.txt_abschnitt_sys == "defaultabschnitt" &&
										 item.txt_produktiv_sys == "produktiv") ||
										!(item.std_absenzfreigabe <= 1) ? Visibility.Collapsed : Visibility.Visible,
					KommentarErzwingen = item.art_kommentarErzwingen.GetValueOrDefault(),
					Sec = Sec,
					StdAnzCalc = item.stdpt_calcstd.GetValueOrDefault(),
					StdAnzSoll = item.stdpt_sollstd.GetValueOrDefault(),
					Regie = item.art_regie.GetValueOrDefault(),
					MobilieName = item.mobilie_name,
					MobilieId = item.mobilie_id,
					MobilieArtikelId = item.art_id_mobilie,
				};

				// The StartDate and EndDate bounds follow the same rule as for new rows: year end,
				// month end, or no upper limit.
				if (_year != 0)
				{
					std.StartDate = Utils.GetBuchungDate();
					std.EndDate = new DateTime(_year, 12, 31);
				}
				else if (_month != null)
				{
					std.StartDate = Utils.GetBuchungDate();
					std.EndDate = (DateTime)_month;
				}
				else
				{
					std.StartDate = Utils.GetBuchungDate();
					std.EndDate = DateTime.MaxValue;
				}

				std.PropertyChanged += StdHolderPropertyChanged;
				stdList.Add(std);
				std.Init = false;
			}

			// Rows are collected first and then added in one AddRange call.
			Stunden.AddRange(stdList);
		}

		private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
		{
			var sh = args.Row.Item as StdHolder;
			if (sh != null)
			{
				// An invalid row gets no approval status and is not saved by UpdateStd.
				if (!sh.DataChecked(args))
				{
					args.IsValid = false;
					return;
				}

				// When the work type is found, its art_freigabe sets the absence status to 2 if
				// true and 0 otherwise. When no matching type is found, the status is left
				// unchanged.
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
			if (Sec.IsModelReadOnly)
				return;

			// The grid's own delete is cancelled when the user declines the confirmation.
			args.Cancel = !DeleteStunden(args.Items);
		}

		private bool DeleteStunden(IEnumerable<object> stunden)
		{
			// The user is asked once for the whole batch. Approved rows are skipped silently, and
			// the method returns true after confirmation even if it skipped rows.
			if (BDEMessage.ShowQuestion("Wollen Sie die selektierten Stunden wirklich löschen?"))
			{
				// ToList takes a snapshot, because removing rows from Stunden can change a
				// selection collection that is being enumerated.
				foreach (StdHolder std in stunden.ToList())
				{
					if (std.Std.std_freigabe)
						continue;

					std.Delete();
					Stunden.Remove(std);
				}

				return true;
			}

			return false;
		}
	}
}
