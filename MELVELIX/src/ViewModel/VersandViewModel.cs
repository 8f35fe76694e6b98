/*
 * Loads every shipping entry (versand) together with its price tiers (versanditem) into a
 * two-level tree of holders for Telerik grids. VersandViewModel owns the top-level list and the
 * context menus. Each VersandHolder handles validation and deletion for its own nested tier grid.
 * Every add, edit or delete goes straight to DBService.BDE and is saved with SaveChanges at once.
 * The list is changed only after a save succeeds. The Sec object is handed from the view model to
 * every holder, and its read-only flag blocks deletes and context menus.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;
using BDEModel;
using MELVELIX.Service;
using System.Collections.Generic;

namespace MELVELIX.ViewModel
{
	#region Holder Classes

	/// <summary>
	/// Wraps one versand entity and its tiers. It also answers the row commands of the nested grid
	/// that shows those tiers.
	/// </summary>
	public class VersandHolder : BaseViewModel
	{
		public VersandHolder()
		{
			VersandItems = new ObservableCollection<VersandItemHolder>();
			RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
			RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
		}

		public ObservableCollection<VersandItemHolder> VersandItems { get; set; }
		public versand Versand { get; set; }
		public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
		public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

		/// <summary>
		/// Set from outside this class. NeueVersandstufe uses it, when it is present, to expand the
		/// row so that a newly added tier is visible.
		/// </summary>
		public GridViewRow GridRow { get; set; }
		/// <summary>
		/// Reads and writes straight through the entity, so Versand must be set before this
		/// property is bound or read.
		/// </summary>
		public string VersandName
		{
			get { return Versand.versand_name; }
			set
			{
				if (Versand.versand_name != value)
				{
					Versand.versand_name = value;
					OnPropertyChanged(() => VersandName);
				}
			}
		}

		bool _isSelected = false;
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					OnPropertyChanged(() => IsSelected);
				}
			}
		}

		bool _isInEditMode = false;
		public bool IsInEditMode
		{
			get
			{
				return _isInEditMode;
			}
			set
			{
				if (_isInEditMode != value)
				{
					_isInEditMode = value;
					OnPropertyChanged(() => IsInEditMode);
				}
			}
		}

		private void RowDeletingExecute(GridViewDeletingEventArgs args)
		{
			// Cancel is set to true first. Read-only mode, a selection of more than one row, a
			// declined question and a failed delete therefore all keep the rows. Only a true
			// result from DeleteVersandItem lets the grid remove the row.
			args.Cancel = true;
			if (Sec.IsModelReadOnly) return;
			if (args.Items.Count() == 1)
			{
				VersandItemHolder h = args.Items.FirstOrDefault() as VersandItemHolder;
				args.Cancel = !DeleteVersandItem(h);
			}
		}

		private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
		{
			// Rows whose item is not a VersandItemHolder are skipped, and IsValid is left as the
			// grid set it.
			VersandItemHolder h = (args.Row as RadRowItem).Item as VersandItemHolder;
			if (h == null) return;

			args.IsValid = true;
			// Both checks run, so one row can report two errors. Von -1 fails here. Von 10 with
			// Bis 5 fails the next check. A null Bis skips the second check.
			if (h.Von < 0)
			{
				args.ValidationResults.Add(new GridViewCellValidationResult()
				{
					ErrorMessage = "Von muss grösser oder gleich 0 sein!",
					PropertyName = "Von"
				});
				args.IsValid = false;
			}
			if (h.Bis != null && h.Von > h.Bis)
			{
				args.ValidationResults.Add(new GridViewCellValidationResult()
				{
					ErrorMessage = "Bis muss grösser oder gleich Von sein!",
					PropertyName = "Bis"
				});
				args.IsValid = false;
			}
			// Only a valid row is written, through UpdateObject and SaveChanges. An invalid row is
			// not sent to the database.
			if (args.IsValid)
			{
				DBService.BDE.UpdateObject(h.VersandItem);
				DBService.BDE.SaveChanges();
			}
		}

		private bool DeleteVersandItem(VersandItemHolder h)
		{
			if (h == null) return false;

			// A tier without Bis shows as "10-", because ToString on an empty nullable returns an
			// empty string.
			if (BDEMessage.ShowQuestion("Wollen Sie die Versandstufe '" + h.Von.ToString() + "-" + h.Bis.ToString() + "' wirklich löschen?"))
			{
				try
				{
					DBService.BDE.DeleteObject(h.VersandItem);
					DBService.BDE.SaveChanges();
					// The holder leaves VersandItems only after SaveChanges has succeeded.
					h.Parent.VersandItems.Remove(h);
				}
				catch (Exception ex)
				{
					BDEMessage.ShowError("Die Versandstufe konnte nicht gelöscht werden", ex);
					// Detaching drops the pending delete from the context, so later SaveChanges
					// calls do not send it again. The holder stays in VersandItems.
					DBService.BDE.Detach(h.VersandItem);
					return false;
				}
				return true;
			}
			else
				return false;
		}


	}


	/// <summary>
	/// Wraps one versanditem entity. Von, Bis and Preis read and write the entity fields directly,
	/// so VersandItem must be set first. Parent is used to remove the holder from its list and to
	/// add sibling tiers.
	/// </summary>
	public class VersandItemHolder : BaseViewModel
	{
		public VersandItemHolder()
		{
		}
		public versanditem VersandItem { get; set; }
		public VersandHolder Parent { get; set; }

		bool _isSelected = false;
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					OnPropertyChanged(() => IsSelected);
				}
			}
		}

		bool _isInEditMode = false;
		public bool IsInEditMode
		{
			get
			{
				return _isInEditMode;
			}
			set
			{
				if (_isInEditMode != value)
				{
					_isInEditMode = value;
					OnPropertyChanged(() => IsInEditMode);
				}
			}
		}

		public double Von
		{
			get { return VersandItem.versanditem_von; }
			set
			{
				if (VersandItem.versanditem_von != value)
				{
					VersandItem.versanditem_von = value;
					OnPropertyChanged(() => Von);
				}
			}
		}


		public double? Bis
		{
			get { return VersandItem.versanditem_bis; }
			set
			{
				if (VersandItem.versanditem_bis != value)
				{
					VersandItem.versanditem_bis = value;
					OnPropertyChanged(() => Bis);
				}
			}
		}

		public double Preis
		{
			get { return VersandItem.versanditem_preis; }
			set
			{
				if (VersandItem.versanditem_preis != value)
				{
					VersandItem.versanditem_preis = value;
					OnPropertyChanged(() => Preis);
				}
			}
		}

	}
	#endregion

	/// <summary>
	/// Owns the list of all shipping entries, their grid commands and the context menus for both
	/// entry rows and tier rows.
	/// </summary>
	public class VersandViewModel : BaseViewModel
	{
		bool _isRibbonVisible = false;
		ObservableCollection<VersandHolder> _versandList;

		public VersandViewModel()
		{
			RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
			RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
			ViewModelSecName = "VersandViewModel";
			LoadSecurity();
		}

		public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
		public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }

		/// <summary>
		/// Loaded on the first read and cached afterwards, with no reload. All tiers are fetched
		/// once, ordered by Von, and then matched in memory to the entries, which are ordered by
		/// name. Each tier list therefore keeps Von ascending. Tiers whose versand_id matches no
		/// entry are not shown.
		/// </summary>
		public ObservableCollection<VersandHolder> VersandList
		{
			get
			{
				if (_versandList == null)
				{
					_versandList = new ObservableCollection<VersandHolder>();
					List<versanditem> vs = DBService.BDE.versanditem.OrderBy(o => o.versanditem_von).ToList();
					foreach (versand item in DBService.BDE.versand.OrderBy(o => o.versand_name).ToList())
					{
						VersandHolder h = new VersandHolder() { Versand = item, Sec = Sec };
						foreach (versanditem i in vs.Where(o => o.versand_id == item.versand_id).ToList())
						{
							h.VersandItems.Add(new VersandItemHolder() { VersandItem = i, Parent = h, Sec = Sec });
						}
						// _versandList is already assigned at this point, so this read of
						// VersandList returns the same collection instead of loading again.
						VersandList.Add(h);
					}
				}
				return _versandList;
			}

		}

		public bool IsRibbonVisible
		{
			get { return _isRibbonVisible; }
			set
			{
				if (_isRibbonVisible != value)
				{
					_isRibbonVisible = value;
					OnPropertyChanged(() => IsRibbonVisible);
				}
			}
		}

		public override void DisableRibbonCommands()
		{
			IsRibbonVisible = false;
		}
		public override void EnableRibbonCommands()
		{
			IsRibbonVisible = true;
		}

		public IEnumerable GetMenuItems(VersandHolder holder)
		{
			// In read-only mode no menu is built. Without a holder, only "Neuer Versand" is
			// offered.
			if (Sec.IsModelReadOnly) return null;
			ObservableCollection<ContextMenuItem> cmd = new ObservableCollection<ContextMenuItem>();
			cmd.Add(new ContextMenuItem() { Text = "Neuer Versand", Action = Constants.ContextMenuActions.New, IconPath = "../images/add.ico" });
			if (holder != null)
			{
				cmd.Add(new ContextMenuItem() { Text = "Neue Versandstufe", Action = Constants.ContextMenuActions.Add, IconPath = "../images/add2.ico" });
				cmd.Add(new ContextMenuItem() { Text = "Versand löschen", Action = Constants.ContextMenuActions.Delete, IconPath = "../images/delete.ico" });
			}
			return cmd;
		}

		public void MenuAction(ContextMenuItem menu, VersandHolder holder)
		{
			BusyIndicator.SetBusy();
			switch (menu.Action)
			{
				case Constants.ContextMenuActions.New:
					// The new entry is shown and saved at once with an empty name. Its row opens
					// selected and in edit mode so the name can be typed. RowValidatingExecute
					// then requires a non-empty name before it updates the entry.
					VersandHolder vh = new VersandHolder()
					{
						Versand = new versand { versand_name = "" },
						Sec = Sec,
						IsSelected = true,
						IsInEditMode = true
					};
					VersandList.Add(vh);
					DBService.BDE.AddToversand(vh.Versand);
					DBService.BDE.SaveChanges();
					break;
				case Constants.ContextMenuActions.Add:
					NeueVersandstufe(holder);
					break;
				case Constants.ContextMenuActions.Delete:
					// GetMenuItems offers Delete only when a holder exists, so holder is expected
					// to be non-null here.
					if (BDEMessage.ShowQuestion(string.Format("Wollen Sie wirklich den Versand '{0}' löschen?", holder.VersandName)))
					{
						// As in DeleteVersand, the list entry is removed only after SaveChanges
						// succeeds.
						try
						{
							DBService.BDE.DeleteObject(holder.Versand);
							DBService.BDE.SaveChanges();
							VersandList.Remove(holder);
						}
						catch (Exception ex)
						{
							BDEMessage.ShowError("Der Versand konnte nicht gelöscht werden", ex);
							// Detach drops the failed delete. AttachTo then tracks the entity
							// again as unchanged, so the holder that stays in VersandList can
							// still be updated later through UpdateObject.
							DBService.BDE.Detach(holder.Versand);
							DBService.BDE.AttachTo("versand", holder.Versand);
						}
					}
					break;
			}
		}

		/// <summary>
		/// In read-only mode this returns null. Without a holder it returns an empty collection, so
		/// no item menu appears.
		/// </summary>
		public IEnumerable GetItemMenuItems(VersandItemHolder holder)
		{
			if (Sec.IsModelReadOnly) return null;
			ObservableCollection<ContextMenuItem> cmd = new ObservableCollection<ContextMenuItem>();
			if (holder != null)
			{
				cmd.Add(new ContextMenuItem() { Text = "Neue Versandstufe", Action = Constants.ContextMenuActions.New, IconPath = "../images/add2.ico" });
				cmd.Add(new ContextMenuItem() { Text = "Versandstufe löschen", Action = Constants.ContextMenuActions.Delete, IconPath = "../images/delete.ico" });
			}
			return cmd;
		}


		public void ItemMenuAction(ContextMenuItem menu, VersandItemHolder holder)
		{
			switch (menu.Action)
			{
				case Constants.ContextMenuActions.New:
					// A new tier is added to the entry that owns the clicked tier.
					NeueVersandstufe(holder.Parent);
					break;
				case Constants.ContextMenuActions.Delete:
					// A missing Bis is formatted as an empty string, giving "10-" in the question.
					if (BDEMessage.ShowQuestion(string.Format("Wollen Sie wirklich die Versandstufe '{0}-{1}' löschen?", holder.Von, holder.Bis)))
					{
						DBService.BDE.DeleteObject(holder.VersandItem);
						DBService.BDE.SaveChanges();
						holder.Parent.VersandItems.Remove(holder);
					}
					break;
			}
		}


		/// <summary>
		/// Creates a tier with Von 0, linked by versand_id to the holder's entry, and saves it
		/// before showing it. Bis stays null and Preis keeps the entity default until the row is
		/// edited.
		/// </summary>
		private void NeueVersandstufe(VersandHolder holder)
		{
			VersandItemHolder h = new VersandItemHolder()
			 {
				 VersandItem = new versanditem { versanditem_von = 0, versand_id = holder.Versand.versand_id },
				 IsSelected = true,
				 IsInEditMode = true,
				 Parent = holder,
				 Sec = Sec
			 };
			DBService.BDE.AddToversanditem(h.VersandItem);
			DBService.BDE.SaveChanges();

			holder.VersandItems.Add(h);
			// Marking the row expandable and expanded makes the new tier visible at once in the
			// nested grid.
			if (holder.GridRow != null)
			{
				holder.GridRow.IsExpandable = true;
				holder.GridRow.IsExpanded = true;
			}
		}


		#region Private

		/// <summary>
		/// The only rule is a non-empty name. A valid row is written at once, and an invalid one is
		/// not saved.
		/// </summary>
		private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
		{
			VersandHolder h = (args.Row as RadRowItem).Item as VersandHolder;
			if (h == null) return;

			args.IsValid = true;
			if (string.IsNullOrEmpty(h.VersandName))
			{
				args.ValidationResults.Add(new GridViewCellValidationResult()
				{
					ErrorMessage = "Der Name des Versandes darf nicht leer sein!",
					PropertyName = "VersandName"
				});
				args.IsValid = false;
			}
			if (args.IsValid)
			{
				DBService.BDE.UpdateObject(h.Versand);
				DBService.BDE.SaveChanges();
			}
		}


		private void RowDeletingExecute(GridViewDeletingEventArgs args)
		{
			// Same pattern as tier deletion: cancel first, and let the grid remove the row only
			// after a confirmed delete has been saved.
			args.Cancel = true;
			if (Sec.IsModelReadOnly) return;
			if (args.Items.Count() == 1)
			{
				VersandHolder h = args.Items.FirstOrDefault() as VersandHolder;
				args.Cancel = !DeleteVersand(h);
			}
		}


		private bool DeleteVersand(VersandHolder h)
		{
			if (h == null) return false;

			if (BDEMessage.ShowQuestion("Wollen Sie den Versand '" + h.VersandName + "' wirklich löschen?"))
			{
				try
				{
					DBService.BDE.DeleteObject(h.Versand);
					DBService.BDE.SaveChanges();
					// The entry leaves VersandList only after SaveChanges has succeeded. On
					// failure, the catch below detaches the entity and keeps the holder in the
					// list.
					VersandList.Remove(h);
				}
				catch (Exception ex)
				{
					BDEMessage.ShowError("Der Versand konnte nicht gelöscht werden", ex);
					DBService.BDE.Detach(h.Versand);
					return false;
				}
				return true;
			}
			else
				return false;
		}
		#endregion

	}
}
