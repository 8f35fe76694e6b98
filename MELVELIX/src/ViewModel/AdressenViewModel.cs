/*
 * Manages the address grid of the address module. The view picks a category in the outlook bar
 * tree, and Update loads the top-level addresses of that category into Adressen, each with its
 * contact persons and documents. The menu builders and menu action handlers create, delete,
 * categorise, filter, import and export addresses. These write to the BDE data context and keep
 * the TableAdr, TableKat and TableAddressdok caches in step. _katId and _katName record which
 * category is loaded, and ReloadAddressenExecute and UpdateKategorieInhalt force a reload by
 * changing _katId. _isMultiselection is set while a menu is built or a grid deletion starts, and
 * it is read later by the action methods, so a menu must be built before its action runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
	public class AdressenViewModel : BaseViewModel
	{
		/// <summary>
		/// barItems is kept as the outlook bar tree; its first entry's MenuItems become the main
		/// categories of the "Kategorisieren" submenu. The two profile flags are read once here, so
		/// rights changed later only take effect in a new view model instance.
		/// </summary>
		public AdressenViewModel(ObservableCollection<OutlookBarItem> barItems)
		{
			Adressen = new ObservableCollectionExt<Adressen>();
			Found = new ObservableCollectionExt<Adressen>();
			_adressenOutlookItems = barItems;

			RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
			RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(DeletingRowExecute);
			ReloadAddressen = new RelayCommand(ReloadAddressenExecute);

			NewFolderCommand = new RelayCommand(NewFolderExecute, CanNewFolderExecute);
			DeleteFolderCommand = new RelayCommand(DeleteFolderExecute, CanDeleteFolderExecute);
			NewAddressCommand = new RelayCommand(NewAddressExecute, CanNewAddressExecute);
			DeleteAddressCommand = new RelayCommand(DeleteAddressExecute, CanDeleteAddressExecute);
			SearchAddressCommand = new RelayCommand(SearchAddressExecute, CanSearchAddressExecute);
			NewAddressMenuCommand = new DelegateCommand(NewAddressMenuExecute, CanNewAddressMenuExecute);
			DeleteAddressMenuCommand = new DelegateCommand(DeleteAddressMenuExecute, CanDeleteAddressMenuExecute);

			ExportToExcelRibbonCommand = new RelayCommand(ExecuteExcel);
			ImportFromExcelRibbonCommand = new RelayCommand(ExecuteExcelImport);
			UmsatzFilterCommand = new RelayCommand(ExecuteUmsatzFilter);
			CancelUmsatzFilterCommand = new RelayCommand(ExecuteCancelUmsatzFilter);
			UpdateOutlookContactsCommand = new RelayCommand(UpdateOutlookContactsExcel);
			ShrinkWidthCommand = new RelayCommand(ShrinkWidth);
			ExpandWidthCommand = new RelayCommand(ExpandWidth);

			KreditorenUpdateRibbonCommand = new RelayCommand(KreditorenUpdate);

			ExecuteFilter = new RelayCommand(ExectuteFilterAction);
			RedoFilter = new RelayCommand(RedoFilterAction);
			CancelFilter = new RelayCommand(CancelFilterAction);

			ViewModelSecName = "AdressenViewModel";
			LoadSecurity();

			//Diese Variable liefert nur true wenn in der Personalansicht das Recht "Readonly" anstatt "InsertUpdateDelete" gesetzt ist
			_readOnlyPersonal =
				Utils.ProfileList.Where(o => o.profileaction_itemname == "Adr_Adressen_Personal" && o.profiledetail_right == ProfileRight.read.ToString())
					.FirstOrDefault() != null;

			// Stays true unless the profile list holds a ChangeLieferantennummer entry with right
			// "none". It is copied into every Adressen row built by Update and NewAddress.
			_isAdrNrEnabled =
				Utils.ProfileList.Where(o => o.profileaction_itemname == "ChangeLieferantennummer" && o.profiledetail_right == ProfileRight.none.ToString())
					.FirstOrDefault() == null;
		}

		/// <summary>
		/// Raised to create a project for an address; the handler returns the new project id, which
		/// the Internet category stores in adr.proj_id_internet.
		/// </summary>
		public event CreateNewProjectDelegate CreateNewProject;

		public delegate int CreateNewProjectDelegate(int adrId, int? subEinteilungId, bool open, string projName, int? zahlungsfrist);

		/// <summary>
		/// Raised with a project id taken from a "Projekte" submenu entry so the host can open that
		/// project.
		/// </summary>
		public event GoToProjectDelegate GoToProject;

		public delegate void GoToProjectDelegate(int projId);

		#region Commands

		/// <summary>
		/// When true, the next Update reloads even if the category and filters are unchanged;
		/// Update resets it to false.
		/// </summary>
		public bool Reload { get; set; }

		/// <summary>
		/// Set to true by SetSelectedAdress for the view to read; it is never reset here.
		/// </summary>
		public bool ScrollIntoView { get; set; }

		public DelegateCommand NewAddressMenuCommand { get; set; }

		public DelegateCommand DeleteAddressMenuCommand { get; set; }

		public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }

		public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

		public RelayCommand ReloadAddressen { get; set; }

		public RelayCommand NewFolderCommand { get; set; }

		public RelayCommand DeleteFolderCommand { get; set; }

		public RelayCommand NewAddressCommand { get; set; }

		public RelayCommand DeleteAddressCommand { get; set; }

		public RelayCommand SearchAddressCommand { get; set; }

		/// <summary>
		/// Set by the view; ShrinkWidth uses its ActualWidth, and both width commands do nothing
		/// while it is null.
		/// </summary>
		public System.Windows.Controls.Grid AddressContainer { get; set; }

		/// <summary>
		/// Set by the view; every use here checks it for null first, so filtering and new-address
		/// editing still work without a grid.
		/// </summary>
		public RadGridView AddressGrid { get; set; }

		//RIBBON
		public RelayCommand ExportToExcelRibbonCommand { get; set; }

		public RelayCommand ImportFromExcelRibbonCommand { get; set; }
		
		public RelayCommand UmsatzFilterCommand { get; set; }

		public RelayCommand CancelUmsatzFilterCommand { get; set; }

		//FILTER

		public RelayCommand CancelFilter { get; set; }

		public RelayCommand ExecuteFilter { get; set; }

		public RelayCommand RedoFilter { get; set; }

		public RelayCommand UpdateOutlookContactsCommand { get; set; }

		public RelayCommand ShrinkWidthCommand { get; set; }

		public RelayCommand ExpandWidthCommand { get; set; }

		public RelayCommand KreditorenUpdateRibbonCommand { get; set; }
		#endregion Commands

		#region Properties

		public bool IsPrirero
		{
			get { return TableTxt.Prirero; }
		}

		public string AdrNrLabel
		{
			get { return _adrNrLabel; }
			set
			{
				if (_adrNrLabel != value)
				{
					_adrNrLabel = value;
					OnPropertyChanged(() => AdrNrLabel);
				}
			}
		}

		/// <summary>
		/// Height of the row that shows the Found list: 0 pixels hides it, and DoFilterExecute sets
		/// 0.2 star when matches outside the category exist.
		/// </summary>
		public GridLength WinHeight
		{
			get { return _winHeight; }
			set
			{
				if (_winHeight != value)
				{
					_winHeight = value;
					OnPropertyChanged(() => WinHeight);
				}
			}
		}

		public string Filter
		{
			get { return _filter; }
			set
			{
				if (_filter != value)
				{
					_filter = value;
					OnPropertyChanged(() => Filter);
				}
			}
		}

		public DateTime? UmsatzfilterVon
		{
			get { return _umsatzfilterVon; }
			set
			{
				if (_umsatzfilterVon != value)
				{
					_umsatzfilterVon = value;
					OnPropertyChanged(() => UmsatzfilterVon);
				}
			}
		}

		public DateTime? UmsatzfilterBis
		{
			get { return _umsatzfilterBis; }
			set
			{
				if (_umsatzfilterBis != value)
				{
					_umsatzfilterBis = value;
					OnPropertyChanged(() => UmsatzfilterBis);
				}
			}
		}

		/// <summary>
		/// Kept as text and parsed with double.TryParse in ExecuteUmsatzFilter. A non-empty value
		/// also makes Update reload, which is how ExecuteCancelUmsatzFilter restores the list.
		/// </summary>
		public string UmsatzfilterWert
		{
			get { return _umsatzfilterWert; }
			set
			{
				if (_umsatzfilterWert != value)
				{
					_umsatzfilterWert = value;
					OnPropertyChanged(() => UmsatzfilterWert);
				}
			}
		}

		/// <summary>
		/// The other ribbon visibility properties are derived from this flag, so the setter raises
		/// change notifications for them as well.
		/// </summary>
		public bool IsRibbonVisible
		{
			get
			{
				return _isRibbonVisible;
			}
			set
			{
				if (_isRibbonVisible != value)
				{
					_isRibbonVisible = value;
					OnPropertyChanged(() => IsRibbonVisible);
					OnPropertyChanged(() => IsRibbonKategorieVisible);
					OnPropertyChanged(() => IsRibbonAdressdatenVisible);
					OnPropertyChanged(() => IsRibbonKundenfilterVisible);
					OnPropertyChanged(() => IsUpdateKreditorenVisible);
				}
			}
		}

		/// <summary>
		/// Needs both the ribbon flag and Utils.isBDE; it has no setter and is refreshed only
		/// through IsRibbonVisible.
		/// </summary>
		public bool IsRibbonKategorieVisible
		{
			get { return _isRibbonVisible && Utils.isBDE; }
		}

		public override void DisableRibbonCommands()
		{
			IsRibbonVisible = false;
		}

		public override void EnableRibbonCommands()
		{
			IsRibbonVisible = true;
		}

		/// <summary>
		/// Hidden when the profile list holds a "Ribbon_Adressen_Adressdaten" entry with right
		/// "none", even while the ribbon is visible.
		/// </summary>
		public bool IsRibbonAdressdatenVisible
		{
			get
			{
				return IsRibbonVisible && Utils.isBDE && 
				            Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Adressen_Adressdaten" && o.profiledetail_right == ProfileRight.none.ToString()).FirstOrDefault() == null;
			}
		}

		/// <summary>
		/// Visible only when the selected category is the customer category itself or a direct
		/// child of it, and no "none" right is set for Ribbon_Adressen_Kundenfilter. Deeper levels
		/// are not checked.
		/// </summary>
		public bool IsRibbonKundenfilterVisible
		{
			get
			{
				return IsRibbonVisible && SelectedEinteilung != null && 
				       Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Adressen_Kundenfilter" && o.profiledetail_right == ProfileRight.none.ToString()).FirstOrDefault() == null &&
				       (SelectedEinteilung.Sys == TableKat.KundeKatName ||
				        SelectedEinteilung != null && SelectedEinteilung.Parent != null && SelectedEinteilung.Parent.Sys == TableKat.KundeKatName);
			}
		}

		public bool IsUpdateKreditorenVisible
		{
			get
			{
				return IsRibbonVisible && 
				       Utils.ProfileList.Where(o => o.profileaction_itemname == "UpdateKreditorenRibbon" && o.profiledetail_right == ProfileRight.none.ToString()).FirstOrDefault() == null;
			}
		}

		public bool IsAdrNrVisible
		{
			get { return _isAdrNrVisible; }
			set
			{
				if (_isAdrNrVisible != value)
				{
					_isAdrNrVisible = value;
					OnPropertyChanged(() => IsAdrNrVisible);
				}
			}
		}

		/// <summary>
		/// Top-level rows shown in the grid; contacts live in each row's Ansprechspersonen, so
		/// filters and selection lookups here only see top-level addresses.
		/// </summary>
		public ObservableCollectionExt<Adressen> Adressen { get; set; }

		/// <summary>
		/// Addresses from the whole cache that match the text filter but are not in Adressen;
		/// filled by DoFilterExecute and emptied row by row by FoundMenuAction.
		/// </summary>
		public ObservableCollectionExt<Adressen> Found { get; set; }
		
		/// <summary>
		/// Set by the view. Multi-selection actions copy it with ToList, and IsMultiSelection
		/// checks it against the clicked row.
		/// </summary>
		public ObservableCollection<object> SelectedAdressItems { get; set; }

		public Adressen SelectedAdresse
		{
			get { return _selectedAdresse; }
			set
			{
				if (_selectedAdresse != value)
				{
					_selectedAdresse = value;
					OnPropertyChanged(() => SelectedAdresse);
				}
			}
		}

		/// <summary>
		/// Changing the category also changes whether the customer filter ribbon applies, so that
		/// notification is raised as well.
		/// </summary>
		public OutlookBarItem SelectedEinteilung
		{
			get { return _selectedEinteilung; }
			set
			{
				if (_selectedEinteilung != value)
				{
					_selectedEinteilung = value;
					OnPropertyChanged(() => SelectedEinteilung);
					OnPropertyChanged(() => IsRibbonKundenfilterVisible);
				}
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Reloads only when the category differs from _katId, a text or revenue filter is active,
		/// or Reload is set. With the same katId, an empty Filter and UmsatzfilterWert, and Reload
		/// false, nothing happens. Pending edits are saved before the rows are replaced.
		/// </summary>
		public void Update(int katId, string katName)
		{
			if (_katId != katId || !string.IsNullOrEmpty(Filter) || !string.IsNullOrEmpty(UmsatzfilterWert) || Reload)
			{
				BusyIndicator.SetBusy();
				DBService.BDE.SaveChanges();
				Reload = false;

				//Prüfen, ob die Einteilung zu Kunden oder Lieferanten gehört
				var einteilung = SelectedEinteilung;
				// Walks up from the selected category until it finds the supplier or customer main
				// category; the number column is shown only inside those trees.
				while (einteilung != null && einteilung.Sys != TableKat.LieferantKatName && einteilung.Sys != TableKat.KundeKatName)
					einteilung = einteilung.Parent;
				IsAdrNrVisible = einteilung != null;

				_katId = katId;
				_katName = katName;
				Adressen.Clear();
				// Resetting the filter fields here means a later Update with the same katId
				// returns at once; ExectuteFilterAction saves and restores Filter around this
				// call.
				Filter = "";
				UmsatzfilterVon = null;
				UmsatzfilterBis = null;
				UmsatzfilterWert = null;
				_umsatzListe = null;

				List<BDEModel.adr> adrList;
				// katId 0 stands for all addresses: every cached address without a parent
				// (adr_idto null or 0), sorted by firma, then nachname, then vorname.
				if (_katId == 0)
					adrList = TableAdr.AlleAdressen.Where(o => o.adr_idto == null || o.adr_idto == 0)
						.OrderBy(o => o.adr_firma).ThenBy(o => o.adr_nachname).ThenBy(o => o.adr_vorname).ToList();
				else
					adrList = TableAdr.GetKatAdressen(_katId);

				// Rows are collected in a plain list and added with one AddRange at the end
				// instead of one Add per row.
				var adrData = new List<Adressen>();
				foreach (var item in adrList)
				{
					var newAdr = new Adressen { Adr = item, Sec = Sec, IsAdrNrEnabled = _isAdrNrEnabled };
					adrData.Add(newAdr);
					// Contacts are the cached addresses whose adr_idto is this address's id; they
					// become child rows with Parent set.
					var id = item.adr_id;
					//Kontakte der Adresse
					foreach (var kontakt in TableAdr.AlleAdressen.Where(o => o.adr_idto == id)
						.OrderBy(o => o.adr_firma).ThenBy(o => o.adr_nachname).ThenBy(o => o.adr_vorname))
					{
						newAdr.Ansprechspersonen.Add(new Adressen { Adr = kontakt, Parent = newAdr, Sec = Sec, IsAdrNrEnabled = _isAdrNrEnabled });
					}
					//Dokumente der Adresse
					List<addressdok> doks;
					// Addresses without documents have no dictionary entry, so their Dokumente
					// stay empty.
					if (TableAddressdok.AddressDoksDic.TryGetValue(item.adr_id, out doks))
					{
						var dokList = new List<AddressdokHolder>();
						foreach (var dok in doks)
							dokList.Add(new AddressdokHolder { AdressDok = dok, Parent = newAdr, Sec = Sec });
						newAdr.Dokumente.AddRange(dokList);
					}
				}
				Adressen.AddRange(adrData);
				// A reload always hides the Found pane, because the filter that filled it has just
				// been cleared.
				WinHeight = new GridLength(0, GridUnitType.Pixel);
			}
		}

		public void SetSelectedAdress(int? adrId)
		{
			// Matches only top-level rows; a contact id or an id outside the loaded category gives
			// null.
			SelectedAdresse = Adressen.Where(o => o.Adr.adr_id == adrId).FirstOrDefault();
			ScrollIntoView = true;
		}

		/// <summary>
		/// When item's parent has an Id, item is a sub-category and the new category goes into that
		/// parent directly after item. Otherwise item is a main category, becomes the parent, and
		/// the new entry goes in at index 0. item.Parent must be non-null, which
		/// CanNewFolderExecute ensures. Returns null when the input dialog is cancelled.
		/// </summary>
		public OutlookBarItem NewKategorie(OutlookBarItem item)
		{
			int index = 0; //Default
			var parent = item;
			if (parent.Parent.Id.HasValue)
			{
				parent = parent.Parent;
				index = parent.MenuItems.IndexOf(item) + 1; //Neue Kategorie unter der aktuell richten einfügen
			}

			var name = "NEU..";
			if (BDEMessage.ShowInput("Neue Kategorie", "Bitte geben Sie den neuen Namen ein:", ref name))
			{
				// kat_sys takes at most the first 10 characters of the name, e.g. "Grosskunden
				// Nord" gives "Grosskunde". The tree item copies Sys from its parent, not from
				// kat_sys.
				var kat = new kat() { kat_name = name, kat_sys = name.Substring(0, Math.Min(name.Length, 10)), kat_idto = parent.Id };
				DBService.BDE.AddTokat(kat);
				DBService.BDE.SaveChanges();
				// SaveChanges runs before AddNewKat and before the tree item is built, so
				// kat.kat_id already holds the value from the save.
				TableKat.AddNewKat(kat);

				var newItem = new OutlookBarItem { Action = OutlookBarActions.Adr_Adressen, Data = kat, Id = kat.kat_id, Name = kat.kat_name, Parent = parent, Sys = parent.Sys };
				parent.MenuItems.Insert(index, newItem);
				newItem.PropertyChanged += OutlookKatHierarchyConverter.OutlookBarItemPropertyChanged;
				SelectedEinteilung = newItem;
				// The new category has no addresses yet, so the grid is emptied instead of being
				// reloaded.
				Adressen.Clear();
				return newItem;
			}
			return null;
		}

		/// <summary>
		/// Deletes all adr_kat links of the category and saves, then deletes the category row
		/// itself. The tree entry is removed only when it has a parent with an Id. The address
		/// category cache is reloaded only if at least one link was removed.
		/// </summary>
		public void DeleteFolder(OutlookBarItem actItem)
		{
			if (BDEMessage.ShowQuestion("Wollen Sie wirklich die Kategorie '" + actItem.Name + "' löschen?"))
			{


				BusyIndicator.SetBusy();
				bool delAdrKat = false;
				//KatAdr löschen
				foreach (adr_kat adrKat in DBService.BDE.adr_kat.Where(o => o.kat_id == actItem.Id))
				{
					DBService.BDE.DeleteObject(adrKat);
					delAdrKat = true;
				}
				DBService.BDE.SaveChanges();

				var kat = DBService.BDE.kat.Where(o => o.kat_id == actItem.Id).FirstOrDefault();
				if (kat != null)
				{
					TableKat.RemoveKat(kat);
					DBService.BDE.DeleteObject(kat);
					DBService.BDE.SaveChanges();
				}

				//auswahl löschen (var ist die Kategorie, vom wenn man selektiert hat)
				if (actItem.Parent.Id.HasValue)
				{
					actItem.Parent.MenuItems.Remove(actItem);
				}
				if (delAdrKat)
					TableAdr.ReloadAdrKat();
			}
		}

		/// <summary>
		/// Returns null, meaning no menu, when the model is read-only or a read-only user is in the
		/// personal category. A single right-clicked contact (Parent set) gets only the contact
		/// entries. Everything else gets the address menu, whose entries depend on single or
		/// multiple selection. Any exception is shown and null is returned.
		/// </summary>
		public IEnumerable GetAdressenContextMenuItems(Adressen adressen)
		{
			try
			{
				var items = new List<ContextMenuItem>();

				if (Sec.IsModelReadOnly)
					return null;

				if (SelectedEinteilung != null && SelectedEinteilung.Sys == TableKat.PersonalKatName && _readOnlyPersonal)
					return null;

				// Stored in the field because AdressenMenuAction and the methods it calls decide
				// later between the clicked row and SelectedAdressItems.
				_isMultiselection = IsMultiSelection(adressen);
				if (adressen != null && !_isMultiselection && adressen.Parent != null)
				{
					items.Add(new ContextMenuItem()
				{
						Text = "Neuer Kontakt einfügen",
						IconPath = "/MELVELIX;component/images/user_add.ico",
						Action = ContextMenuActions.Adr_NeuerKontakt
					});
					if (adressen.Activ)
					{
						items.Add(new ContextMenuItem()
				{
							Text = "Kontakt deaktivieren",
							IconPath = "/MELVELIX;component/images/user_stop.ico",
							Action = ContextMenuActions.Adr_KontaktDeaktivieren
						});
					}
					else
					{
						items.Add(new ContextMenuItem()
{
							Text = "Kontakt aktivieren",
							IconPath = "/MELVELIX;component/images/user_preferences.ico",
							Action = ContextMenuActions.Adr_KontaktAktivieren
						});
					}

					items.Add(new ContextMenuItem()
{
						Text = "Kontakt löschen",
						IconPath = "/MELVELIX;component/images/user_delete.ico",
						Action = ContextMenuActions.Adr_KontaktLöschen
					});
					return items;

				}
                
				// "Neue Adresse" is offered even when no row was clicked (adressen null), so the
				// menu also works on empty grid space.
				items.Add(new ContextMenuItem()
				{
					Text = "Neue Adresse",
					IconPath = "/MELVELIX;component/images/id_card_add.ico",
					Action = ContextMenuActions.Adr_NeueAdresse
				});
				if (adressen != null && !_isMultiselection)
				{
					var menu = new ContextMenuItem()
				{
						Text = "Neuer Kontakt einfügen",
						IconPath = "/MELVELIX;component/images/user_add.ico",
						Action = ContextMenuActions.Adr_NeuerKontakt
					};
					if (Utils.isBDE)
						items.Add(menu);
					if (Utils.isBDE)
						items.Add(new ContextMenuItem()
			{
						Text = "Dokument einfügen",
						IconPath = "/MELVELIX;component/images/document_add.ico",
						Action = ContextMenuActions.Adr_NewDok
					});

					if (adressen.Adr.adr_activ)
					{
						items.Add(new ContextMenuItem()
				{
							Text = "Adresse deaktivieren",
							IconPath = "/MELVELIX;component/images/id_card_stop.ico",
							Action = ContextMenuActions.Adr_AdresseDeaktivieren
						});
					}
					else
					{
						items.Add(new ContextMenuItem()
				{
							Text = "Adresse aktivieren",
							IconPath = "/MELVELIX;component/images/id_card_preferences.ico",
							Action = ContextMenuActions.Adr_AdresseAktivieren
						});
					}

					// The access-data mail entry appears only while the Internet category itself
					// is selected.
					if (SelectedEinteilung != null && SelectedEinteilung.Id == TableAdr.InternetId)
					{
						items.Add(new ContextMenuItem()
				{
							Text = "Zugriffsdaten fürs Internet senden",
							IconPath = "/MELVELIX;component/images/mail.png",
							Action = ContextMenuActions.Adr_SendZugriffsdaten
						});
					}
				}
				if (adressen != null || _isMultiselection)
				{
					items.Add(new ContextMenuItem()
				{
						Text = "Adresse löschen",
						IconPath = "/MELVELIX;component/images/id_card_delete.ico",
						Action = ContextMenuActions.Adr_AdresseLöschen
					});
					items.Add(new ContextMenuItem()
{
						Text = "Kategorisieren",
						IconPath = "/MELVELIX;component/images/colors_rgb.ico",
						Action = ContextMenuActions.Adr_Kategorisieren
					});
					// The "Kategorisieren" item was just added, so Last() returns it and its
					// SubItems receive the category entries.
					var katMenu = items.Last().SubItems;
					if (_adressenOutlookItems.Any())
					{
						foreach (var kat in _adressenOutlookItems[0].MenuItems)
						{
							var enabled = true;
							string icon;
							// Entries whose Sys is the customer category name are left out when
							// _readOnlyPersonal is set; the other branches only choose an icon.
							if (kat.Sys == TableKat.KundeKatName)
							{
								icon = "/MELVELIX;component/images/users.ico";
								enabled = !_readOnlyPersonal;
							}
							else if (kat.Sys == TableKat.PersonalKatName)
								icon = "/MELVELIX;component/images/worker.ico";
							else
								icon = "/MELVELIX;component/images/shopping_cart.ico";
								
							Brush color = Brushes.Black;
							// With a single clicked address, entries for categories the address
							// already belongs to are drawn in blue; with multi-selection every
							// entry stays black.
							if (!_isMultiselection && adressen != null)
							{
								//Farbe setzen
								var adrKat = TableAdr.AlleAdrKat.Where(o => o.adr_id == adressen.Adr.adr_id && o.kat_id == kat.Id).FirstOrDefault();
								if (adrKat != null)
								{
									color = Brushes.Blue;
								}
							}
							var item = new ContextMenuItem() { Text = kat.Name, IconPath = icon, Action = ContextMenuActions.Adr_SetHaupkategorie, Id = kat.Id, TextColor = color};
							// The item is always built but is added, along with its
							// sub-categories, only when enabled.
							if(enabled)
							{
							katMenu.Add(item);
							foreach (var ukat in kat.MenuItems)
								{
									color = Brushes.Black;
									if (!_isMultiselection && adressen != null)
									{
										//Farbe setzen
										var adrKat = TableAdr.AlleAdrKat.Where(o => o.adr_id == adressen.Adr.adr_id && o.kat_id == ukat.Id).FirstOrDefault();
										if (adrKat != null)
										{
											color = Brushes.Blue;
										}
									}
									// Sub-category entries carry their main category in Parent;
									// SetNewKategorie uses it to assign both levels.
									var subItem = new ContextMenuItem() { Text = ukat.Name, Action = ContextMenuActions.Adr_SetTeilkategorie, Id = ukat.Id, Parent = item, TextColor = color };
							item.SubItems.Add(subItem);
								}
							}
						}
					}
					items.Add(new ContextMenuItem()
			{
						Text = "Kategorie aufheben",
						IconPath = "/MELVELIX;component/images/shape_circle.ico",
						Action = ContextMenuActions.Adr_RemoveKategorie
					});
					items.Add(new ContextMenuItem()
					{
						Text = "Adressen exportieren",
						IconPath = "/MELVELIX;component/images/excel.png",
						Action = ContextMenuActions.Adr_ExportExcel
					});

				}
				// Projekte
				if (SelectedEinteilung != null && SelectedEinteilung.Parent != null &&
				    (SelectedEinteilung.Parent.Id ?? SelectedEinteilung.Id) == TableAdr.KundenId &&
				    adressen != null && !_isMultiselection)
				{
					items.Add(new ContextMenuItem()
			{
						Text = "Projekte",
						IconPath = "/MELVELIX;component/images/gears.ico",
						Action = ContextMenuActions.Adr_Projekte
					});
					var projMenu = items.Last().SubItems;

					foreach (var p in adressen.Projekte)
					{
						// Testen, ob onlyPL - dann prüfen, ob User das projekt in seiner Panelbar hat,
						// denn nur in diesem Fall darf er sehen / öffnen
						if (!p.proj_onlyPl ||
						    TableProj.AllePanelbarProjekte.Where(
						            o => o.proj_id == p.proj_id && o.user_id == Utils.UserId)
						        .FirstOrDefault() != null)
						{
							projMenu.Add(new ContextMenuItem()
				{
								Text = p.gui_name,
								Action = ContextMenuActions.Adr_GoToProjekt,
								Id = p.proj_id
							});
						}
					}
					projMenu.Add(new ContextMenuItem()
			{
						Text = "Neues Projekt",
						IconPath = "/MELVELIX;component/images/add.ico",
						Action = ContextMenuActions.Adr_NeuesProjekt
					});
				}
				return items;
			}
			catch (global::System.Exception ex)
			{
				BDEMessage.ShowError("GetAdressenContextMenuItems(): System Error", ex);
			}
			return null;
		}

		/// <summary>
		/// Runs the action of a chosen address menu entry. Multi-selection handling relies on
		/// _isMultiselection as last set by GetAdressenContextMenuItems or DeletingRowExecute.
		/// </summary>
		public void AdressenMenuAction(ContextMenuItem menu, Adressen adressen)
		{
			switch (menu.Action)
			{
				// This entry only opens its submenu; assignments arrive through the sub-entries'
				// SetHaupkategorie and SetTeilkategorie actions.
				case ContextMenuActions.Adr_Kategorisieren:
					break;

				case ContextMenuActions.Adr_AdresseDeaktivieren:
					adressen.Activ = false;
					break;

				case ContextMenuActions.Adr_AdresseAktivieren:
					adressen.Activ = true;
					break;

				case ContextMenuActions.Adr_AdresseLöschen:
					DeleteAdress(adressen);
					break;

				case ContextMenuActions.Adr_NeueAdresse:
					NewAddress(adressen);
					break;

				case ContextMenuActions.Adr_ExportExcel:
					// With multi-selection all selected rows are exported, otherwise only the
					// clicked row.
					var items = _isMultiselection ? SelectedAdressItems.ToList() : new List<object> { adressen };
					Office.ExportAdressenToExcel(items);
					break;

				case ContextMenuActions.Adr_SetHaupkategorie:
					SetNewKategorie(menu, adressen);
					break;

				case ContextMenuActions.Adr_SetTeilkategorie:
					SetNewKategorie(menu, adressen);
					break;

				case ContextMenuActions.Adr_RemoveKategorie:
					RemoveKategorie(adressen);
					break;

				case ContextMenuActions.Adr_NeuerKontakt:
					NewKontakt(adressen);
					break;

				case ContextMenuActions.Adr_NewDok:
					NewDokument(adressen);
					break;

				case ContextMenuActions.Adr_KontaktDeaktivieren:
					adressen.Activ = false;
					break;

				case ContextMenuActions.Adr_KontaktAktivieren:
					adressen.Activ = true;
					break;

				case ContextMenuActions.Adr_KontaktLöschen:
					DeleteKontakt(adressen);
					break;

				case ContextMenuActions.Adr_NeuesProjekt:
					if (CreateNewProject != null)
					{
							//aus der Liste Kunden/Lieferanten --> Angebot/Bestellung
							var open = SelectedEinteilung.Id == TableAdr.InternetId && adressen.Adr.proj_id_internet == null;
							var projName = open ? TableTxt.GetTxt("config", "dfsProjektName").txt_name : null;
							// The parent category's Id is passed as subEinteilungId, so
							// SelectedEinteilung must have a Parent here.
							var projId = CreateNewProject(adressen.Adr.adr_id, SelectedEinteilung.Parent.Id, true, projName, adressen.Adr.adr_DefaultZahlungsfrist);
							if (open)
							{
								adressen.Adr.proj_id_internet = projId;
								DBService.BDE.UpdateObject(adressen.Adr);
								DBService.BDE.SaveChanges();
							}
					}
					break;

				case ContextMenuActions.Adr_GoToProjekt:
					if (GoToProject != null)
					{
							// menu.Id holds the project id set while building the projects
							// submenu; a missing Id becomes 0.
							GoToProject(menu.Id.GetValueOrDefault());
					}
					break;
				
				case ContextMenuActions.Adr_SendZugriffsdaten:
					SendZugriffsdaten(adressen);
					break;
			}
		}

		/// <summary>
		/// Shares the read-only rules of the address menu and otherwise offers one entry, taking
		/// the Found addresses into the selected category. _selectedEinteilung must not be null
		/// because its Name goes into the text.
		/// </summary>
		public IEnumerable GetFoundMenuItems(bool multi)
		{
			if (Sec.IsModelReadOnly)
				return null;

			if (SelectedEinteilung != null && SelectedEinteilung.Sys == TableKat.PersonalKatName && _readOnlyPersonal)
				return null;

			var items = new ObservableCollection<ContextMenuItem>();

			var menu = new ContextMenuItem
			{
				Text = string.Format("{0} in die Einteilung '{1}' übernehmen", multi ? "Selektierte Adressen" : "Adresse", _selectedEinteilung.Name),
				IconPath = "/MELVELIX;component/images/add.ico",
				Action = ContextMenuActions.Adr_NeueEinteilung
			};
			items.Add(menu);

			return items;
		}

		/// <summary>
		/// For each chosen Found address, builds a menu item carrying the selected category and its
		/// parent so SetNewKategorie writes both links. The row then moves from Found to the top of
		/// Adressen.
		/// </summary>
		public void FoundMenuAction(ContextMenuItem menu, List<Adressen> selAdrList)
		{
			switch (menu.Action)
			{
				case ContextMenuActions.Adr_NeueEinteilung:
					// Forces single-selection mode so SetNewKategorie works on the address passed
					// in, not on SelectedAdressItems, which belong to the main grid.
					_isMultiselection = false;
					foreach (var adr in selAdrList)
					{

						var ctm = new ContextMenuItem { Id = _selectedEinteilung.Id };
						if (_selectedEinteilung.Parent != null)
							ctm.Parent = new ContextMenuItem { Id = _selectedEinteilung.Parent.Id };
						SetNewKategorie(ctm, adr);
						Found.Remove(adr);
						Adressen.Insert(0, adr);
					}
					break;
			}
		}

		/// <summary>
		/// Clears grid column filters and reloads the full category before filtering, so each
		/// search starts from all category members. Filter is saved first because Update clears it.
		/// </summary>
		public void ExectuteFilterAction()
		{
			if (AddressGrid != null)
				AddressGrid.FilterDescriptors.Clear();
			var filter = Filter;
			Update(_katId, _katName);
			Filter = filter;
			DoFilterExecute();
		}

		/// <summary>
		/// Filters the rows already in Adressen without reloading, so a second search narrows the
		/// previous result.
		/// </summary>
		public void RedoFilterAction()
		{
			if (AddressGrid != null)
				AddressGrid.FilterDescriptors.Clear();
			DoFilterExecute();
		}

		/// <summary>
		/// Reloads only when filter text was entered; either way the Found pane is hidden.
		/// </summary>
		private void CancelFilterAction()
		{
			if (Filter.Any())
			{
				//Addressautsgangstatus wiederherstellen
				Update(_katId, _katName); 
			}
			WinHeight = new GridLength(0, GridUnitType.Pixel);
		}

		/// <summary>
		/// Returns no menu for an empty document row or a read-only model; otherwise the same three
		/// entries every time.
		/// </summary>
		public IEnumerable GetDokMenu(AddressdokHolder dh)
		{
			if (dh == null || Sec.IsModelReadOnly)
				return null;
			var items = new List<ContextMenuItem>();
			var item = new ContextMenuItem
			{
				Text = "Dokument öffnen",
				Action = ContextMenuActions.Adr_OpenDok,
				IconPath = "../images/book_blue_open2.ico"
			};
			items.Add(item);

			item = new ContextMenuItem
			{
				Text = "Dokument einfügen",
				Action = ContextMenuActions.Adr_NewDok,
				IconPath = "../images/add.ico"
			};
			items.Add(item);

			item = new ContextMenuItem
			{
				Text = "Dokument löschen",
				Action = ContextMenuActions.Adr_DokLöschen,
				IconPath = "../images/delete.ico"
			};
			items.Add(item);

			return items;
		}

		public void DokMenuAction(ContextMenuItem menu, AddressdokHolder dh)
		{
			switch (menu.Action)
			{
				case ContextMenuActions.Adr_OpenDok:
					OpenDokument(dh);
					break;

				case ContextMenuActions.Adr_NewDok:
			
					// The file is imported into the document's owning address (dh.Parent), not as
					// a reply to the clicked document.
					var openFileDlg = new OpenFileDialog
					{
						DefaultExt = ".*",
						Filter = "Alle Dateien (*.*)|*.*"
					};

					var result = openFileDlg.ShowDialog();
					if (result == true)
					{
						Import(openFileDlg.FileName, dh.Parent);
					}
					break;

				case ContextMenuActions.Adr_DokLöschen:
					if (BDEMessage.ShowQuestion(string.Format("Wollen Sie wirklich das Dokument {0} löschen?", dh.AdressDok.addressdok_name)))
					{
						try
						{
							// The address id is read before the delete because it keys the
							// document dictionary.
							var adrId = dh.AdressDok.adr_id;
							DBService.BDE.DeleteObject(dh.AdressDok);
							DBService.BDE.SaveChanges();
							//Aktualisieren TableAddressdok.AddressDoks
							List<addressdok> doks;
							// Keeps TableAddressdok.AddressDoksDic in step with the database; when
							// the last document goes, the key is removed so Update finds no entry
							// for the address.
							if (TableAddressdok.AddressDoksDic.TryGetValue(adrId, out doks))
							{
								doks.Remove(dh.AdressDok);
								//Wenn keine Dokumente mehr dann Eintrag entfernen
								if (!doks.Any())
									TableAddressdok.AddressDoksDic.Remove(adrId);
							}
							dh.Parent.Dokumente.Remove(dh);
							//Ist kein Dokument mehr vorhenden, Expander schliessen
							if (!dh.Parent.Dokumente.Any())
							{
								if (dh.Parent.GridRow != null)
								{
									dh.Parent.GridRow.IsExpanded = false;
									dh.Parent.GridRow.IsExpandable = false;
								}
							}
						}
						catch (Exception ex)
						{
							BDEMessage.ShowError("Das Dokument konnte nicht gelöscht werden", ex);
							// Detaches the document so the pending delete is not sent again by a
							// later SaveChanges.
							DBService.BDE.Detach(dh.AdressDok);
						}
					}
					break;
			}
		}

		public void OpenDokument(AddressdokHolder dh)
		{
			// The file is written to the temp folder as document name plus stored extension,
			// overwriting any earlier copy of the same name; nothing is opened when no image row
			// exists.
			var file = Path.Combine(System.IO.Path.GetTempPath(), dh.AdressDok.addressdok_name + dh.AdressDok.addressdok_endung);
			var image = DBService.BDE.addressdokimage.Where(o => o.addressdok_id == dh.AdressDok.addressdok_id).FirstOrDefault();
			if (image != null)
			{
				File.WriteAllBytes(file, image.addressdokimage_value);
				DbDokument.OpenAdrDokument(image.addressdokimage_id, file);
			}
		}

		/// <summary>
		/// Imports each dropped file into adr and deletes the source file afterwards when
		/// deleteFile is set. Import reports its own errors, so the delete step runs after every
		/// file. The row is expanded so the new documents show.
		/// </summary>
		public void DragAndDropArtikel(Adressen adr, StringCollection fileList, bool deleteFile)
		{
			foreach (string file in fileList)
			{
				Import(file, adr);
				if (deleteFile) File.Delete(file);
			}

            if (adr.GridRow != null)
            {
                adr.GridRow.IsExpandable = true;
                adr.GridRow.IsExpanded = true;
            }
		}
		#endregion Methods

		#region Private Methods

		/// <summary>
		/// Makes category katId contain exactly the addresses returned by v_projadrfilter for the
		/// filter. Existing links found in the view are kept, missing ones are created, and links
		/// not in the view are deleted. The caches are updated and the category is reloaded.
		/// </summary>
		public void UpdateKategorieInhalt(int katId, string katName, string[] filter)
		{
			var dic = new Dictionary<int, KatHelper>();
			foreach (var adrKat in TableAdr.AlleAdrKat.Where(o => o.kat_id == katId))
			{
				if(!dic.ContainsKey(adrKat.adr_id))
					dic.Add(adrKat.adr_id, new KatHelper() { AdrKat = adrKat});
			}

			var projAdrFilter = new List<v_projadrfilter>();
			int artId;
			// filter[0] is the object type id; text that does not parse gives 0. Example: {"5"}
			// matches type 5, {"5","X"} adds txt_art "X", and {"5","X","12"} matches txt_id 12 and
			// ignores filter[1].
			int.TryParse(filter[0], out artId);
			if (filter.Length == 1)
			{
				projAdrFilter = DBService.BDE.v_projadrfilter.Where(o => o.txt_objart_id == artId && o.adr_id != 0).ToList();
			}
			else if (filter.Length == 2)
			{
				projAdrFilter =
					DBService.BDE.v_projadrfilter.Where(
						o => o.txt_objart_id == artId && o.txt_art == filter[1] && o.adr_id != 0).ToList();
			}
			else if (filter.Length == 3)
			{
				int txtId;
				int.TryParse(filter[2], out txtId);
				projAdrFilter =
					DBService.BDE.v_projadrfilter.Where(
						o => o.txt_objart_id == artId && o.txt_id == txtId && o.adr_id != 0).ToList();
			}
			// Any other array length leaves the list empty, so every existing link of the category
			// is deleted below.
			foreach (var paf in projAdrFilter)
			{
				KatHelper helper;
				if (dic.TryGetValue(paf.adr_id, out helper))
				{
					helper.Exists = true;
				}
				else
				{
					var newAdrKat = new adr_kat { adr_id = paf.adr_id, kat_id = katId };
					DBService.BDE.AddToadr_kat(newAdrKat);
					dic.Add(paf.adr_id, new KatHelper() { AdrKat = newAdrKat, Exists = true });
					TableAdr.AlleAdrKat.Add(newAdrKat);
				}
			}

			foreach (var adrExists in dic.Where(o => !o.Value.Exists))
			{
				DBService.BDE.DeleteObject(adrExists.Value.AdrKat);
				TableAdr.AlleAdrKat.Remove(adrExists.Value.AdrKat);
			}

			DBService.BDE.SaveChanges();
			// Setting _katId to 0 makes Update reload for any non-zero katId even though the
			// category did not change.
			_katId = 0; //Force update
			Update(katId, katName);



		}

		/// <summary>
		/// Passes every address of the supplier category to Topal.UpdateKreditorenAdressen.
		/// </summary>
		private void KreditorenUpdate()
		{
			BusyIndicator.SetBusy();
			Topal.UpdateKreditorenAdressen(TableAdr.GetKatAdressen(TableKat.LieferantId));
		}

		/// <summary>
		/// Stores a file as a document of address p: the addressdok row is saved first so its
		/// generated id can key the image row, which is saved in a second step. Then the document
		/// cache and p.Dokumente are updated. Any failure, including an unreadable file, is shown
		/// and nothing more happens.
		/// </summary>
		private void Import(string fileName, Adressen p)
		{
			try
			{
				var docName = Path.GetFileNameWithoutExtension(fileName) ?? "";
				var docEndung = Path.GetExtension(fileName) ?? "";
				var bytes = File.ReadAllBytes(fileName);
				var newDok = new addressdok { adr_id = p.Adr.adr_id, addressdok_name = docName, addressdok_endung = docEndung };
				DBService.BDE.AddToaddressdok(newDok);
				DBService.BDE.SaveChanges();
				var newImg = new addressdokimage { addressdokimage_value = bytes, addressdok_id = newDok.addressdok_id };
				DBService.BDE.AddToaddressdokimage(newImg);
				DBService.BDE.SaveChanges();

				//Neues add in TableAddressdok.AddressDoks einfügen
				List<addressdok> doks;
				if (!TableAddressdok.AddressDoksDic.TryGetValue(p.Adr.adr_id, out doks))
				{
					doks = new List<addressdok>();
					TableAddressdok.AddressDoksDic.Add(p.Adr.adr_id, doks);
				}
				doks.Add(newDok);
				p.Dokumente.Add(new AddressdokHolder { Parent = p, AdressDok = newDok });
			}
			catch (Exception ex)
			{
				BDEMessage.ShowError("DIe Datei konnte nicht eingefügt werden", ex);
			}
		}

		/// <summary>
		/// Reloads the address cache, then sets _katId to -1 so Update treats the current category
		/// as new and rebuilds the grid from the fresh data.
		/// </summary>
		private void ReloadAddressenExecute()
		{
			BusyIndicator.SetBusy();
			TableAdr.ReloadAdressen();
			var katId = _katId;
			_katId = -1; //force update
			Update(katId, _katName);
		}

		/// <summary>
		/// Mails internet access data to the address's business email. Without that email it only
		/// informs the user. Otherwise it makes sure a password exists, activates the address, and
		/// creates the internet project if there is none. The body is formatted with the email as
		/// {0} and the password as {1}.
		/// </summary>
		private void SendZugriffsdaten(Adressen adr)
		{
			if (string.IsNullOrEmpty(adr.Adr.adr_emailG))
			{
				BDEMessage.ShowInfo(
					"Die Zugriffsdaten konnten nicht gesendet werden, da keine geschäftliche Emailadresse vorhanden ist! Bitte geben Sie eine Mailadresse ein und wiederholen Sie den Vorgang.");
				return;
			}
			BusyIndicator.SetBusy();
			//Zugriffspasswort automatisch generieren falls noch keines vorhanden ist, damit
			//der User mit einem Zugriffsdaten ihr Kennwort über die Einstellungen ändern kann.
			if (string.IsNullOrEmpty(adr.Adr.adr_internetpwd))
			{
				adr.Adr.adr_internetpwd = GetTempPasswd();
				DBService.BDE.UpdateObject(adr.Adr);
				DBService.BDE.SaveChanges();
			}
			//Aktiv geschalten falls der Kontakt nicht aktiv sein sollte
			if (!adr.Activ)
			{
				adr.Activ = true;
			}
			//Ist kein Code vorhanden, so müssen zuerst  Kunde, Angebot und Projekt generiert werden
			if (adr.Adr.proj_id_internet == null)
			{
				if (CreateNewProject != null)
				{
					var zf = TableTxt.GetTxt("config", "dfsProjektName").txt_name;
					// The project is created unopened and its id stored; if no handler is
					// attached, proj_id_internet stays null and the mail is still sent.
					adr.Adr.proj_id_internet = CreateNewProject(adr.Adr.adr_id, SelectedEinteilung.Parent.Id, false, zf, adr.Adr.adr_DefaultZahlungsfrist);
					DBService.BDE.UpdateObject(adr.Adr);
					DBService.BDE.SaveChanges();
				}
			}
			//Damit die Texeingabe "Anschreiben" im Logincontrol toogeln von Visible auf Hidden kann muss
			//eine Änderung hier vorgenommen werden, damit der Context auf Changed gesetzt wird.
			adr.OnPropertyChanged(() => adr.Adr);
			var subject = TableTxt.GetTxt("config", "dfsSubject").txt_name;
			var body = string.Format(TableTxt.GetTxt("config", "dfsBody").txt_name, adr.Adr.adr_emailG, adr.Adr.adr_internetpwd);
			var sender = TableTxt.GetTxt("config", "dfsSender").txt_name;
			OutlookMail.SendEMail(adr.Adr.adr_emailG, subject, body, "", "", sender);
		}

		/// <summary>
		/// Builds an eight-character password from GetRandom, using a cryptographic random number
		/// generator that is disposed afterwards.
		/// </summary>
		private string GetTempPasswd()
		{
			var passwd = "";
			using (var rng = RandomNumberGenerator.Create())
			{
				for (var i = 0; i < 8; i++)
					passwd += GetRandom(rng);
			}
			return passwd;
		}

		/// <summary>
		/// Rejection sampling: only bytes below 246 (6 × 41) are used, so each of the 41 characters
		/// from '1' to 'Y' is equally likely. Example: byte 100 gives 100 % 41 = 18, which is 'C'.
		/// Byte 30 gives 'O', which is rejected. Byte 250 is rejected before the modulo. The start
		/// value '0' forces the first pass.
		/// </summary>
		private char GetRandom(RandomNumberGenerator rng)
		{
			var ch = '0';
			var buffer = new byte[1];
			while (ch == '0' || ch == 'O')
			{
				rng.GetBytes(buffer);
				//Nur Werte ohne Verzerrung verwenden (41 Zeichen von '1' bis 'Y')
				if (buffer[0] < 246)
					ch = (char)('1' + buffer[0] % 41);
			}
			return ch;
		}

		/// <summary>
		/// The grid's own delete is cancelled up front; DeleteAdress removes rows itself. Cancel is
		/// cleared only when DeleteAdress reports success, so a read-only model or a non-address
		/// item keeps the row.
		/// </summary>
		private void DeletingRowExecute(GridViewDeletingEventArgs args)
		{
			args.Cancel = true; //Löschen wird in der DeleteAdress ausgeführt (einfacher)
			if (Sec.IsModelReadOnly)
				return;

			if (args.Items.Any())
			{
				var current = args.Items.FirstOrDefault() as Adressen;
				if (current == null) return;
				_isMultiselection = args.Items.Count() > 1; //Prüfen, ob multiselection
				args.Cancel = !DeleteAdress(current);
			}
		}

		/// <summary>
		/// True only when more than one row is selected and the clicked item is one of them.
		/// Example: three rows selected and a right-click on one of them gives true; a right-click
		/// on an unselected row gives false. Comparison is by reference.
		/// </summary>
		private bool IsMultiSelection(Adressen item)
		{
			if (SelectedAdressItems == null || item == null || SelectedAdressItems.Count == 1)
				return false;

			foreach (var element in SelectedAdressItems)
			{
				if (element == item)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Matching is a case-insensitive substring test over the text fields, using the
		/// upper-cased filter. adr_nr must equal the raw Filter exactly, so "12" finds number 12
		/// but not 123. The grid keeps only matching top-level rows.
		/// </summary>
		private void DoFilterExecute()
		{
			BusyIndicator.SetBusy();
			var filter = Filter.ToUpper();
			var adrData = Adressen.Where(o => 
				(o.Adr.adr_anrede != null && o.Adr.adr_anrede.ToUpper().Contains(filter)) ||
				(o.Adr.adr_emailG != null && o.Adr.adr_emailG.ToUpper().Contains(filter)) ||
				(o.Adr.adr_emailP != null && o.Adr.adr_emailP.ToUpper().Contains(filter)) ||
				(o.Adr.adr_fax != null && o.Adr.adr_fax.ToUpper().Contains(filter)) ||
				(o.Adr.adr_firma != null && o.Adr.adr_firma.ToUpper().Contains(filter)) ||
				(o.Adr.adr_homepage != null && o.Adr.adr_homepage.ToUpper().Contains(filter)) ||
				(o.Adr.adr_mobil != null && o.Adr.adr_mobil.ToUpper().Contains(filter)) ||
				(o.Adr.adr_nachname != null && o.Adr.adr_nachname.ToUpper().Contains(filter)) ||
				(o.Adr.adr_nr.HasValue && o.Adr.adr_nr.ToString() == Filter) ||
				(o.Adr.adr_plz != null && o.Adr.adr_plz.ToUpper().Contains(filter)) ||
				(o.Adr.adr_position != null && o.Adr.adr_position.ToUpper().Contains(filter)) ||
				(o.Adr.adr_postfach != null && o.Adr.adr_postfach.ToUpper().Contains(filter)) ||
				(o.Adr.adr_strasse != null && o.Adr.adr_strasse.ToUpper().Contains(filter)) ||
				(o.Adr.adr_telefonG != null && o.Adr.adr_telefonG.ToUpper().Contains(filter)) ||
				(o.Adr.adr_telefonI != null && o.Adr.adr_telefonI.ToUpper().Contains(filter)) ||
				(o.Adr.adr_telefonP != null && o.Adr.adr_telefonP.ToUpper().Contains(filter)) ||
				(o.Adr.adr_vorname != null && o.Adr.adr_vorname.ToUpper().Contains(filter)) ||
				(o.Adr.adr_wohnort != null && o.Adr.adr_wohnort.ToUpper().Contains(filter))).ToList();

			Adressen.Clear();
			Adressen.AddRange(adrData);

			Found.Clear();

			// The same test runs over the whole address cache so that matches outside the loaded
			// category can be offered.
			var query = TableAdr.AlleAdressen.Where(o =>
				(o.adr_anrede != null && o.adr_anrede.ToUpper().Contains(filter)) ||
				(o.adr_emailG != null && o.adr_emailG.ToUpper().Contains(filter)) ||
				(o.adr_emailP != null && o.adr_emailP.ToUpper().Contains(filter)) ||
				(o.adr_fax != null && o.adr_fax.ToUpper().Contains(filter)) ||
				(o.adr_firma != null && o.adr_firma.ToUpper().Contains(filter)) ||
				(o.adr_homepage != null && o.adr_homepage.ToUpper().Contains(filter)) ||
				(o.adr_mobil != null && o.adr_mobil.ToUpper().Contains(filter)) ||
				(o.adr_nachname != null && o.adr_nachname.ToUpper().Contains(filter)) ||
				(o.adr_nr.HasValue && o.adr_nr.ToString() == Filter) ||
				(o.adr_plz != null && o.adr_plz.ToUpper().Contains(filter)) ||
				(o.adr_position != null && o.adr_position.ToUpper().Contains(filter)) ||
				(o.adr_postfach != null && o.adr_postfach.ToUpper().Contains(filter)) ||
				(o.adr_strasse != null && o.adr_strasse.ToUpper().Contains(filter)) ||
				(o.adr_telefonG != null && o.adr_telefonG.ToUpper().Contains(filter)) ||
				(o.adr_telefonI != null && o.adr_telefonI.ToUpper().Contains(filter)) ||
				(o.adr_telefonP != null && o.adr_telefonP.ToUpper().Contains(filter)) ||
				(o.adr_vorname != null && o.adr_vorname.ToUpper().Contains(filter)) ||
				(o.adr_wohnort != null && o.adr_wohnort.ToUpper().Contains(filter))).ToList();	
	
			// Addresses already shown in the grid are removed from the cache matches so they do
			// not appear twice.
			foreach (var d in adrData)
			{
				query.Remove(d.Adr);
			}

			var list = new List<Adressen>();
			foreach(var adr in query)
			{
				// Only top-level matches go into Found; matching contacts are skipped. These rows
				// are built without Sec or IsAdrNrEnabled.
				if(adr.adr_idto==null || adr.adr_idto==0)
					list.Add(new Adressen { Adr = adr });
			}
			Found.AddRange(list);

			if (Found.Any())
				WinHeight = new GridLength(0.2, GridUnitType.Star);
			else
				WinHeight = new GridLength(0, GridUnitType.Pixel);
		}


		/// <summary>
		/// Sums v_kundenUmsatz per address and keeps shown rows whose total reaches the entered
		/// value. Both dates set give an inclusive range, only Von gives "from", and only Bis
		/// applies no date limit. Example: invoices of 100 and 250 for one address give 350, which
		/// passes a value of "300".
		/// </summary>
		private void ExecuteUmsatzFilter()
		{
			BusyIndicator.SetBusy();
			var query =
				from a in MELVELIX.Service.DBService.BDE.v_kundenUmsatz
				select a;
			if(UmsatzfilterVon!=null && UmsatzfilterBis != null)
			    query = query.Where(o=>o.rechnungsDatum >= UmsatzfilterVon && o.rechnungsDatum <= UmsatzfilterBis);
			else if(UmsatzfilterVon!=null)
				query = query.Where(o => o.rechnungsDatum >= UmsatzfilterVon);
			//Daten laden
			var umsatzListe = query.ToList();
			//Sammeln nach Adressen
			_umsatzListe = 
				(from o in umsatzListe
				group o by new { adr_id = o.adr_id } into g
				select new UmsatzRow { AdrId = g.Key.adr_id, Umsatz = g.Sum(s=>s.umsatz) }).ToList();

			double umsatz;
			// The value is parsed with the current culture after the totals are computed; if it is
			// not a number, the grid stays as it was.
			if (!double.TryParse(UmsatzfilterWert, out umsatz))
			{
				BDEMessage.ShowInfo("Bitte geben Sie einen gültigen Wert für den Umsatz ein.");
				return;
			}

			// Totals that are null never pass the comparison. The result follows the order of the
			// grouped totals, not the previous grid order.
			var filterList = _umsatzListe.Where(o => o.Umsatz >= umsatz).ToList();
			//Filterung
			var cacheAdressen = Adressen.ToList();
			Adressen.Clear();
			var adrData = new List<Adressen>();
			foreach (var item in filterList)
			{
				var adrList = cacheAdressen.Where(o => o.Adr.adr_id == item.AdrId).FirstOrDefault();
				if (adrList != null)
					adrData.Add(adrList);
			}
			Adressen.AddRange(adrData);
		}

		/// <summary>
		/// Reload works because a non-empty UmsatzfilterWert makes Update reload even for the same
		/// category.
		/// </summary>
		private void ExecuteCancelUmsatzFilter()
		{
			Update(_katId, _katName);
		}

		private bool CanNewAddressMenuExecute(object obj)
		{
			return SelectedEinteilung != null;
		}

		private void NewAddressMenuExecute(object obj)
		{
			NewAddressExecute();
		}

		private bool CanDeleteAddressMenuExecute(object obj)
		{
			var adr = obj as Adressen;
			return adr != null;
		}

		private void DeleteAddressMenuExecute(object obj)
		{
			var adr = obj as Adressen;
			if (adr != null)
				DeleteAdress(adr);
		}

		private bool CanDeleteAddressExecute()
		{
			return SelectedAdresse != null;
		}

		private void DeleteAddressExecute()
		{
			DeleteAdress(SelectedAdresse);
		}

		private bool CanSearchAddressExecute()
		{
			return SelectedAdresse != null;
		}

		/// <summary>
		/// Opens a non-modal search window for the selected address and gives the view model a
		/// reference to its window.
		/// </summary>
		private void SearchAddressExecute()
		{
			BusyIndicator.SetBusy();

			var vm = new TelSearchViewModel(SelectedAdresse);
			var telWindow = new TelSearchWindow() {DataContext = vm};
			vm.Window = telWindow;

			telWindow.Show();
		}

		private bool CanNewAddressExecute()

		{
			return
				SelectedEinteilung != null;
		}

		/// <summary>
		/// Deletes a contact after confirmation. adr_id 0 marks a contact created by NewKontakt
		/// that was never saved, so only the row is removed. An emptied parent row is collapsed and
		/// made non-expandable. A failed delete is reported as a reference problem and the entity
		/// is detached.
		/// </summary>
		private void DeleteKontakt(Adressen adresse)
		{
			if (BDEMessage.ShowQuestion("Wollen Sie wirklich den Kontakt '" + adresse.Adr.adr_vorname + " " + adresse.Adr.adr_nachname + "' löschen?"))
			{
				try
				{
					if (adresse.Adr.adr_id != 0)
					{
						DBService.BDE.DeleteObject(adresse.Adr);
						DBService.BDE.SaveChanges();
						TableAdr.DeleteAdr(adresse.Adr);
					}
					if (adresse.Parent != null)
					{
						adresse.Parent.Ansprechspersonen.Remove(adresse);
						//Ist kein Kind mehr vorhenden, Expander schliessen
						if (adresse.Parent.Ansprechspersonen.Count == 0)
						{
							if (adresse.Parent.GridRow != null)
							{
								adresse.Parent.GridRow.IsExpanded = false;
								adresse.Parent.GridRow.IsExpandable = false;
							}
						}
					}

				}
				catch (Exception)
				{
					BDEMessage.ShowInfo("Der Kontakt konnte nicht gelöscht werden, da er referenziert wird. Alternativ können Sie den Kontakt deaktivieren.");
					DBService.BDE.Detach(adresse.Adr);
				}

			}
		}

		/// <summary>
		/// Creates the contact only in memory under the top-level address (a contact's Parent, or
		/// the address itself); no data context call happens here.
		/// </summary>
		private void NewKontakt(Adressen adresse)
		{
			var parent = adresse.Parent ?? adresse; //Ist null wenn der Sender schon der Parent ist, sonst übergeordnetes Element
			var adr = new adr { adr_nachname = "Neuer Kontakt", adr_idto = parent.Adr.adr_id, adr_activ = true, adr_activatecodeauthenticate = false};
			var newAddr = new Adressen { Adr = adr, Parent = parent };
			parent.Ansprechspersonen.Add(newAddr);
			if (parent.GridRow != null)
			{
				parent.GridRow.IsExpandable = true;
				parent.GridRow.IsExpanded = true;
			}
		}

		/// <summary>
		/// Imports the chosen file into address p and expands its grid row so the new document
		/// shows; a cancelled dialog does nothing.
		/// </summary>
		private void NewDokument(Adressen p)
		{
			var openFileDlg = new OpenFileDialog
			{
				DefaultExt = ".*",
				Filter = "Alle Dateien (*.*)|*.*"
			};

			var result = openFileDlg.ShowDialog();
			if (result == true)
			{
				Import(openFileDlg.FileName, p);
				if (p.GridRow != null)
				{
					p.GridRow.IsExpandable = true;
					p.GridRow.IsExpanded = true;
				}
			}
		}

		private void NewAddressExecute()
		{
			NewAddress(null);
		}

		/// <summary>
		/// Creates and saves a new address so it gets an id, then links it to the selected category
		/// and its parent. The row goes in at the position of adresse, or at the top when adresse
		/// is null, and is opened for editing. SelectedEinteilung must not be null, which the Can
		/// methods ensure.
		/// </summary>
		private void NewAddress(Adressen adresse)
		{
			try
			{
				BusyIndicator.SetBusy();
				string name = "";
				// In BDE mode the company name starts as a placeholder; otherwise it stays empty.
				if (Utils.isBDE) name = "NEU...";
				var na = new BDEModel.adr { adr_firma = name, adr_activ = true, adr_activatecodeauthenticate = false };
				if (Utils.isKiKartei)
				{
					na.kunde_id = Utils.KundeId;
				}
				DBService.BDE.AddToadr(na);
				DBService.BDE.SaveChanges();
				if (SelectedEinteilung.Id != null)
				{
					var adr_kat = new BDEModel.adr_kat()
				{
						kat_id = SelectedEinteilung.Id.Value,
						adr_id = na.adr_id
					};
					DBService.BDE.AddToadr_kat(adr_kat);
					TableAdr.AlleAdrKat.Add(adr_kat);
				}
				if (SelectedEinteilung.Parent != null && SelectedEinteilung.Parent.Id != null)
				{
					var adr_kat = new BDEModel.adr_kat()
				{
						kat_id = SelectedEinteilung.Parent.Id.Value,
						adr_id = na.adr_id
					};
					DBService.BDE.AddToadr_kat(adr_kat);
					TableAdr.AlleAdrKat.Add(adr_kat);
				}
				// The second save writes the adr_kat links, which need the id produced by the
				// first save.
				DBService.BDE.SaveChanges();

				var newAddr = new Adressen() { Adr = na, IsAdrNrEnabled = _isAdrNrEnabled};
				var idx = 0;
				if (adresse != null)
				    idx = Adressen.IndexOf(adresse);
				Adressen.Insert(idx, newAddr);
				SelectedAdresse = newAddr;

				if (AddressGrid != null)
				{
					// Grid filters and sorting are cleared so the new row stays visible where it
					// was inserted before editing starts.
					AddressGrid.FilterDescriptors.Clear();
					AddressGrid.SortDescriptors.Clear();
					AddressGrid.CurrentItem = newAddr;
					AddressGrid.BeginEdit();
				}

				TableAdr.InsertNewAdr(na);

				TableAdr.ReloadAdressen(SelectedEinteilung.Sys);

				// In the personal category or one of its children, a per row is created for the
				// address and the personal module is notified.
				if (SelectedEinteilung.Id == TableAdr.PersonalId ||
					(SelectedEinteilung.Parent != null && SelectedEinteilung.Parent.Id == TableAdr.PersonalId))
				{
					var p = new per { adr_id = na.adr_id };
					DBService.BDE.AddToper(p);
					DBService.BDE.SaveChanges();
					UpdateEvents.NewPersonal(p);
				}
			}
			catch (Exception ex)
			{
				BDEMessage.ShowError("Es konnte keine neue Adressen erzeugt werden. NewAddressExecute()", ex);
			}
		}

		/// <summary>
		/// Takes the clicked address, or all selected rows, out of the selected category after a
		/// confirmation in the personal and Internet categories. The Internet case also deletes
		/// personal entries and clears the address's internet password and project. Everything is
		/// saved once at the end.
		/// </summary>
		private void RemoveKategorie(Adressen adresse)
		{
			try
			{
				BusyIndicator.SetBusy();
				List<object> selectedAdressList;
				if (_isMultiselection)
				{
					selectedAdressList = SelectedAdressItems.ToList();
				}
				else
				{
					selectedAdressList = new List<object> { adresse };
				}
				bool personalDel = false;
				bool internetDel = false;
				if (SelectedEinteilung.Id == TableKat.PersonalId)
				{
					// The confirmation text uses the clicked address's name; with more than one
					// address a general text replaces it.
					var text = string.Format("Wollen Sie wirklich den Personaleintrag von '{0} {1}' löschen?", adresse.Adr.adr_vorname, adresse.Adr.adr_nachname);
					if (selectedAdressList.Count > 1)
						text = "Wollen Sie wirklich die Personaleinträge der selektieren Adressen löschen?";
					if (!BDEMessage.ShowQuestion(text))
						return;
					personalDel = true;
				}
				//Lösschfrage für Internetkontakte
				if (SelectedEinteilung.Id == TableKat.InternetId)
				{
					var text = string.Format("Wollen Sie wirklich '{0} {1}' aus '{2}' löschen?", adresse.Adr.adr_vorname, adresse.Adr.adr_nachname, SelectedEinteilung.Name);
					if (selectedAdressList.Count > 1)
						text = string.Format("Wollen Sie wirklich die selektieren Adressen aus '{0}' löschen?", SelectedEinteilung.Name); 
					if (!BDEMessage.ShowQuestion(text))
						return;
					personalDel = true;
					internetDel = true;
				}

				foreach (Adressen adr in selectedAdressList)
				{
					bool delOk = true;
					if (personalDel)
					{
						//Personaleintrag löschen falls er existiert
						var per =
							DBService.BDE.per.Where(o => o.adr_id == adr.Adr.adr_id).FirstOrDefault();
						if (per != null)
						{
							Exception err;
							var perId = per.per_id;
							if (!DBService.DeleteObject(per, out err))
							{
								BDEMessage.ShowError(
									string.Format("Der Personaleintrag von '{0} {1}' konnte nicht gelöscht werden",
									adr.Adr.adr_vorname, adr.Adr.adr_nachname), err);
								delOk = false;
							}
							UpdateEvents.DeletePersonal(perId);
						}
					}
					if (delOk)
					{
						// The link to the selected category is removed, and the row leaves the
						// grid, only when TableAdr.RemoveHauptKategorie returns true. Links to the
						// category's children are removed in either case.
						if(TableAdr.RemoveHauptKategorie(adr.Adr, SelectedEinteilung))
						{
							RemoveKategorieHelp(adr.Adr.adr_id, SelectedEinteilung.Id);
							Adressen.Remove(adr);
						}
						foreach (var sub in SelectedEinteilung.MenuItems)
						{
							RemoveKategorieHelp(adr.Adr.adr_id, sub.Id);
						}
					}
					if (internetDel)
					{
						adr.Adr.adr_internetpwd = null;
						adr.Adr.proj_id_internet = null;
						DBService.BDE.UpdateObject(adr.Adr);
					}
				}


				DBService.BDE.SaveChanges();

			}
			catch (Exception ex)
			{
				BDEMessage.ShowError("Die Adressen konnten nicht aus der gewünschten Kategorie ausgetragen werden. RemoveKategorie()", ex);
			}

		}

		/// <summary>
		/// Deletes the link in the context and in the cache; saving is left to the caller's
		/// SaveChanges.
		/// </summary>
		private void RemoveKategorieHelp(int adrId, int? katId)
		{
			var adrKat = TableAdr.AlleAdrKat.Where(o => o.adr_id == adrId && o.kat_id == katId).FirstOrDefault();
			if (adrKat != null)
			{
				DBService.BDE.DeleteObject(adrKat);
				//Update TableAdr.AlleAdrKat
				TableAdr.AlleAdrKat.Remove(adrKat);
			}
		}

		/// <summary>
		/// Assigns the clicked address, or all selected rows, to the menu entry's category and, for
		/// a sub-category entry, to its main category too. When the main category is the personal
		/// one, each address without a per row gets one with the next number from v_newPerNr, or 0
		/// when the view returns nothing.
		/// </summary>
		private void SetNewKategorie(ContextMenuItem artikelMenu, Adressen adresse)
		{
			try
			{
				BusyIndicator.SetBusy();
				List<object> selectedAdressList;
				if (_isMultiselection)
				{
					selectedAdressList = SelectedAdressItems.ToList();
				}
				else
				{
					selectedAdressList = new List<object> { adresse };
				}
				bool createProjekte = false;
				var id = artikelMenu.Id;
				if(artikelMenu.Parent != null)
					id = artikelMenu.Parent.Id;
				if (id == MELVELIX.Service.TableAdr.PersonalId)
					createProjekte = true;

				foreach (Adressen adr in selectedAdressList)
				{
					if (artikelMenu.Id != null)
						SetNewKategorieHelp(adr.Adr, artikelMenu.Id.Value, artikelMenu.Text);
					if (artikelMenu.Parent != null && artikelMenu.Parent.Id != null)
						SetNewKategorieHelp(adr.Adr, artikelMenu.Parent.Id.Value, artikelMenu.Parent.Text);
					if (createProjekte)
					{
						// The lock covers the check for an existing per row and its insert, so two
						// callers in this process do not create two rows for one address.
						lock (TableLock.per_lock)
						{
							//Testen ob Person in tabelle PER eingetragen ist
							var per = DBService.BDE.per.Where(o => o.adr_id == adr.Adr.adr_id).FirstOrDefault();
							if (per == null)
							{
								//per_nr ermitteln
								var maxPerNr = DBService.BDE.v_newPerNr.FirstOrDefault();
								var perNr = maxPerNr == null ? 0 : maxPerNr.NewPerNr.GetValueOrDefault();
								var newPer = new per { adr_id = adr.Adr.adr_id, per_nr = perNr };
								DBService.BDE.AddToper(newPer);
								DBService.BDE.SaveChanges();
								UpdateEvents.NewPersonal(newPer);
							}
						}
					}
				}
				DBService.BDE.SaveChanges();
			}
			catch (Exception ex)
			{
				BDEMessage.ShowError(
					"Die Adressen konnten nicht in die gewünschte Kategorie eingetragen werden. SetNewKategorie()", ex);
			}
		}

		/// <summary>
		/// Adds a link only when the cache has none, so assigning an address twice causes no
		/// duplicate. For the Internet category, the business email must pass
		/// Utils.CheckInternetAdress; otherwise the user is told and nothing is added. Saving is
		/// left to the caller.
		/// </summary>
		private void SetNewKategorieHelp(BDEModel.adr item, int katId, string katName)
		{
			//Prüfen, ob Adresse bereits im Internet oder Lieferanten vorhanden ist
			if (katId == TableKat.InternetId)
			{
				if (!Utils.CheckInternetAdress(item.adr_emailG))
				{
					BDEMessage.ShowInfo(string.Format(
							"Die Adresse kann nicht der Kategorie '{0}' zugewiesen werden, da die Mailadresse '{1}' bereits verwendet wird.", katName, item.adr_emailG));
					return;
				}
			}

			var adrkat = TableAdr.AlleAdrKat.Where(o => o.adr_id == item.adr_id && o.kat_id == katId).FirstOrDefault();
			if (adrkat == null)
			{
				adrkat = new adr_kat { adr_id = item.adr_id, kat_id = katId };
				DBService.BDE.AddToadr_kat(adrkat);
				TableAdr.InsertHauptKategorie(item, katId);
				//Update TableAdr.AlleAdrKat
				TableAdr.AlleAdrKat.Add(adrkat);
			}
		}

		/// <summary>
		/// Deletes the clicked address, or all selected rows, after one confirmation. An address
		/// used as personnel is kept unless the user also agrees to delete its per row and that
		/// delete succeeds. Returns false on cancel or on the first failure; addresses deleted
		/// before it stay deleted.
		/// </summary>
		private bool DeleteAdress(Adressen adresse)
		{
			try
			{
				List<object> selectedAdressList;
				if(_isMultiselection)
				{
					if (!BDEMessage.ShowQuestion("Wollen Sie wirklich die selektierten Adressen löschen?"))
						return false;
					selectedAdressList = SelectedAdressItems.ToList();				
				}
				else
				{
					if (!BDEMessage.ShowQuestion("Wollen Sie wirklich die Adresse '" + adresse.Adr.adr_vorname + " " + adresse.Adr.adr_nachname + "' löschen?"))
						return false;
					selectedAdressList = new List<object>() { adresse };
				}
				BusyIndicator.SetBusy();
				foreach (Adressen adr in selectedAdressList)
				{
					bool delOk = true;
					lock (TableLock.per_lock)
					{
						//Testen ob Adresse als Personal verwendet wird
						var pers = DBService.BDE.per.Where(o => o.adr_id == adr.Adr.adr_id).FirstOrDefault();
						if (pers != null)
						{
							delOk = false;
							//Eine Frage stellen ob Personal gelöscht werden soll (Mitarbeiter wird seine Firma verlassen)
							var msg = "Die Adresse '" + adr.Adr.adr_vorname + " " + adr.Adr.adr_nachname +
							          "' wird als Personaladresse verwendet. Soll sowohl der Personaleintrag so wie auch die Adresse gelöscht werden?";
							if (BDEMessage.ShowQuestion(msg))
							{
								Exception err;
								var perId = pers.per_id;
								if (DBService.DeleteObject(pers, out err))
								{
									delOk = true;
									UpdateEvents.DeletePersonal(perId);
								}
								else
								{
									BDEMessage.ShowError("Der Personaleintrag konnte nicht gelöscht werden", err);
								}
							}
							// The busy indicator is set again after the extra question dialog.
							BusyIndicator.SetBusy();
						}
					}
					if (delOk)
					{
						//Kategorien löschen
						foreach (var adrKat in DBService.BDE.adr_kat.Where(o => o.adr_id == adr.Adr.adr_id))
						{
							DBService.DeleteList(adrKat);
							TableAdr.AlleAdrKat.Remove(adrKat);
						}
                        if (!DBService.DeleteListSave())
						{
							BDEMessage.ShowError("Die Kategorien konnten nicht gelöscht werden!");
							return false;
						}
							Exception err;
							if (!DBService.DeleteObject(adr.Adr, out err)) //Löschen der Adresse löscht auch die Personaladresse
							{
								BDEMessage.ShowError("Die Adresse '" + adresse.Adr.adr_vorname + " " + adresse.Adr.adr_nachname + "' konnte nicht gelöscht werden", err);
								return false;
							}
							Adressen.Remove(adr);
							TableAdr.AlleAdressen.Remove(adr.Adr);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				BDEMessage.ShowError("Die Adresse '" + adresse.Adr.adr_vorname + " " + adresse.Adr.adr_nachname +
						"' konnte nicht gelöscht werden. DeleteAdress()" + ex);
				return false;
			}
		}

		/// <summary>
		/// Only categories whose parent has an Id, meaning sub-categories, can be deleted.
		/// </summary>
		private bool CanDeleteFolderExecute()
		{
			return SelectedEinteilung != null && SelectedEinteilung.Parent != null && SelectedEinteilung.Parent.Id != null;
		}

		void DeleteFolderExecute()
		{
			DeleteFolder(SelectedEinteilung);
		}

		/// <summary>
		/// Any category with a parent enables it; NewKategorie then decides whether to insert
		/// beside it or under it.
		/// </summary>
		private bool CanNewFolderExecute()
		{
			return SelectedEinteilung != null && SelectedEinteilung.Parent != null;
		}

		private void NewFolderExecute()
		{
			NewKategorie(SelectedEinteilung);
		}

		/// <summary>
		/// Exports the selected rows, or every shown row when nothing is selected.
		/// </summary>
		private void ExecuteExcel()
		{
			BusyIndicator.SetBusy();
			var selectedItems = SelectedAdressItems.ToList();
			if (!selectedItems.Any())
				selectedItems = Adressen.Cast<object>().ToList();
			Office.ExportAdressenToExcel(selectedItems);
		}

		/// <summary>
		/// Syncs the cache with an Excel file keyed by adr_nr. Cached addresses found in the file
		/// are updated; all others are deactivated. Remaining file rows are inserted as new
		/// top-level addresses. Customers and suppliers get their category link, and the grid is
		/// reloaded.
		/// </summary>
		private void ExecuteExcelImport()
		{
			var openFileDlg = new OpenFileDialog
			{
				DefaultExt = ".xlsx",
				Filter = "Excel (*.xlsx)|*.xlsx"
			};
			if (openFileDlg.ShowDialog() == true)
			{
				BusyIndicator.SetBusy();
				var adrData = Office.ImportRecAdresses(openFileDlg.FileName);
				//Vergleichen von Vorhandene mit importierte Datei
				BDEModel.adr updateAdr;
				foreach (var item in TableAdr.AlleAdressenDic)
				{
					// Addresses without a number are looked up under key 0; each matched key is
					// removed, so what remains are the new addresses.
					if (adrData.TryGetValue(item.Value.adr_nr.GetValueOrDefault(), out updateAdr))
					{
						UpdateAddress(item.Value, updateAdr);
						adrData.Remove(item.Value.adr_nr.GetValueOrDefault());
					}
					else
					{
						item.Value.adr_activ = false;
						DBService.BDE.UpdateObject(item.Value);
					}
				}

				//Adressen die noch nicht vorhanden sind in entsprehende Liste aufteilen
				var newAdr = new List<BDEModel.adr>();
				var newKd = new List<BDEModel.adr>();
				var newLf = new List<BDEModel.adr>();
				foreach (var item in adrData)
				{
					// adr_idto carries a type marker from the import; it is cleared below so every
					// imported address is stored as top level.
					if (item.Value.adr_idto == 1) //Kunde
						newKd.Add(item.Value);
					else if (item.Value.adr_idto == 2) //Lieferant
						newLf.Add(item.Value);
					else
						newAdr.Add(item.Value);
					item.Value.adr_idto = null; //Oberste Ebene
					DBService.BDE.AddToadr(item.Value);
				}

				// The new addresses are saved before their adr_kat links are built, so adr_id
				// holds the value set by the save.
				DBService.BDE.SaveChanges();
				//Neue Kunden in adr_kat einfügen
				foreach (var item in newKd)
				{
					var adr_kat = new BDEModel.adr_kat
						{
							adr_id = item.adr_id,
							kat_id = MELVELIX.Service.TableAdr.KundenId
						};
					DBService.BDE.AddToadr_kat(adr_kat);
					TableAdr.AlleAdrKat.Add(adr_kat);
					TableAdr.InsertNewAdr(item);
					TableAdr.InsertHauptKategorie(item, TableAdr.KundenId);
				}

				//Neue Lieferanten in adr_kat einfügen
				foreach (var item in newLf)
				{
					var adr_kat = new BDEModel.adr_kat
						{
							adr_id = item.adr_id,
							kat_id = MELVELIX.Service.TableAdr.LieferantId
						};
					DBService.BDE.AddToadr_kat(adr_kat);
					TableAdr.AlleAdrKat.Add(adr_kat);
					TableAdr.InsertNewAdr(item);
					TableAdr.InsertHauptKategorie(item, TableAdr.LieferantId);
				}
				foreach (var item in newAdr)
				{
					TableAdr.InsertNewAdr(item);
				}

				DBService.BDE.SaveChanges();

				ReloadAddressenExecute();
			}
		}

		/// <summary>
		/// Lets every column size itself to its content; does nothing until the view has set both
		/// the container and the grid.
		/// </summary>
		private void ExpandWidth()
		{
			if (AddressContainer == null || AddressGrid == null)
				return;
			foreach (var column in AddressGrid.Columns)
			{
				column.Width = GridViewLength.Auto;
			}
		}

		/// <summary>
		/// Fits the grid to the container width. Five named columns start at fixed widths (535 in
		/// total) and are reduced when the space is too small. Otherwise the leftover space is
		/// shared equally among the other visible columns. The default width also applies to hidden
		/// columns.
		/// </summary>
		private void ShrinkWidth()
		{
			if (AddressContainer == null || AddressGrid == null)
				return;

			var mainWidth = AddressContainer.ActualWidth - 40;
			var adrFirma = 150.0;
			var adrNachname = 80.0;
			var adrStrasse = 150.0;
			var adrPlz = 55.0;
			var adrWohnor = 100.0;

			var usedWidth = adrFirma + adrNachname + adrStrasse + adrPlz + adrWohnor;
			var visibleColumns = 0;
			var otherWidth = 0.0;

			foreach (var column in AddressGrid.Columns)
			{
				if (column.IsVisible)
					visibleColumns++;
			}

			if (usedWidth > mainWidth)
			{
				//Prozentuale Berechnung der einzelnen Spaltenweite 
				var toMuchWidth = usedWidth - mainWidth;
				// Worked example: 8 visible columns and 60 px too wide give diff = 15 and wPart =
				// 15. Each of the five known columns is then reduced by 15 (not below 0), and
				// every other column gets 5.
				var diff = (visibleColumns - 5) * 5; //Die bekannten Spalten auf 0 setzen wegen dem Rechnen
				var wPart = (toMuchWidth + diff) / 5;

				adrFirma = Math.Max(0, adrFirma - wPart);
				adrNachname = Math.Max(0, adrNachname - wPart);
				adrStrasse = Math.Max(0, adrStrasse - wPart);
				adrPlz = Math.Max(0, adrPlz - wPart);
				adrWohnor = Math.Max(0, adrWohnor - wPart);
				otherWidth = 5;
			}
			else
			{
				// Example: a container 1000 wide gives mainWidth 960 and 425 free; with 10 visible
				// columns the 5 others get 85 each, truncated to whole pixels.
				var freeWidth = mainWidth - usedWidth;
				var elemWidth = freeWidth / (visibleColumns - 5); //Die bekannten Spalten auf 0 setzen wegen dem Rechnen
				otherWidth = (int)elemWidth;
			}
			foreach (var column in AddressGrid.Columns)
			{
				switch (column.UniqueName)
				{
					case "Adr.adr_firma":
						column.Width = adrFirma;
						break;
					case "Adr.adr_nachname":
						column.Width = adrNachname;
						break;
					case "Adr.adr_strasse":
						column.Width = adrStrasse;
						break;
					case "Adr.adr_plz":
						column.Width = adrPlz;
						break;
					case "Adr.adr_wohnort":
						column.Width = adrWohnor;
						break;
					default:
						column.Width = otherWidth;
						break;
				}
			}
		}

		private void UpdateOutlookContactsExcel()
		{
			BusyIndicator.SetBusy();
			var oc = new OutlookKontakt();
			oc.UpdateContacts();
		}

		/// <summary>
		/// Copies the fourteen compared fields from the import only when at least one differs, so
		/// unchanged addresses are not marked modified. Saving is left to the caller. Articles
		/// linked to the address are notified so their displayed name refreshes.
		/// </summary>
		private void UpdateAddress(BDEModel.adr orig, BDEModel.adr update)
		{
			if( orig.adr_firma != update.adr_firma ||
				orig.adr_nachname != update.adr_nachname ||
				orig.adr_vorname != update.adr_vorname ||
				orig.adr_strasse != update.adr_strasse ||
				orig.adr_postfach != update.adr_postfach ||
				orig.adr_plz != update.adr_plz ||
				orig.adr_wohnort != update.adr_wohnort ||
				orig.adr_telefonG != update.adr_telefonG ||
				orig.adr_telefonI != update.adr_telefonI ||
				orig.adr_fax != update.adr_fax ||
				orig.adr_mobil != update.adr_mobil ||
				orig.adr_emailG != update.adr_emailG ||
				orig.adr_homepage != update.adr_homepage ||
				orig.adr_anrede != update.adr_anrede )
			{
				orig.adr_firma = update.adr_firma;
				orig.adr_nachname = update.adr_nachname;
				orig.adr_vorname = update.adr_vorname;
				orig.adr_strasse = update.adr_strasse;
				orig.adr_postfach = update.adr_postfach;
				orig.adr_plz = update.adr_plz;
				orig.adr_wohnort = update.adr_wohnort;
				orig.adr_telefonG = update.adr_telefonG;
				orig.adr_telefonI = update.adr_telefonI;
				orig.adr_fax = update.adr_fax;
				orig.adr_mobil = update.adr_mobil;
				orig.adr_emailG = update.adr_emailG;
				orig.adr_homepage = update.adr_homepage;
				orig.adr_anrede = update.adr_anrede;
				DBService.BDE.UpdateObject(orig);
				//Lösen der Events im Artikel Fall der Adresse geändert wird
				foreach(var item in TableArt.ArtikelDictionary.Where(o=>o.Value.Art.adr_id == orig.adr_id))
				{
					item.Value.OnPropertyChanged(item.Value.RecName);
				}
			}
		}

		/// <summary>
		/// Saves the edited row when the grid validates it and tells the personal module about name
		/// changes. If the number differs from OldAddrNr, the user may push the change to Topal. A
		/// duplicate key error restores the old number from the row's old values and saves again.
		/// Other errors detach the address so the failed change is not sent again.
		/// </summary>
		private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
		{
			var adr = (args.Row).Item as Adressen;
			if (adr == null || adr.Adr == null) return;
			try
			{
				DBService.BDE.UpdateObject(adr.Adr);
				DBService.BDE.SaveChanges();
				UpdateEvents.ChangePersonalName(adr.Adr.adr_id, adr.Adr.adr_vorname, adr.Adr.adr_nachname);
				//Nachfrage, ob Topal Kreditorennummer auch gewünscht wird
				if (adr.OldAddrNr != null && adr.OldAddrNr != adr.AddrNr)
				{
					if (BDEMessage.ShowQuestion("Soll die Lieferantennummer auch im Topal aktualisiert werden?"))
					{
						BusyIndicator.SetBusy();
						Topal.ChangeAdrNr(adr, adr.OldAddrNr.GetValueOrDefault());
					}
				}
			}
			catch (Exception ex)
			{
				if (ex.InnerException?.Message.Contains("duplicate key value") ?? false)
				{
					BDEMessage.ShowError("Die Lieferantennummer existiert bereits!");
					//Alte Lieferantennummer wieder einsetzen
					adr.Adr.adr_nr = args.OldValues["Adr.adr_nr"] as int?;
					DBService.BDE.SaveChanges();
					
				}
				else
				{
					BDEMessage.ShowError("Die Adresse konnte nicht gespeichert werden", ex);
					DBService.BDE.Detach(adr.Adr);
				}
			}
		}

		#endregion Private Methods

		#region private Fields

		private Adressen _selectedAdresse;
		private OutlookBarItem _selectedEinteilung;
		/// <summary>
		/// The outlook bar tree passed to the constructor; the categorisation menu reads its first
		/// entry.
		/// </summary>
		private readonly ObservableCollection<OutlookBarItem> _adressenOutlookItems;
		private bool _isRibbonVisible;
		private string _filter;
		private string _katName;
		/// <summary>
		/// Starts at -1 so the first Update also loads when katId is 0.
		/// </summary>
		private int _katId = -1;
		/// <summary>
		/// Set by menu building, row deletion and FoundMenuAction, and read by the action methods
		/// that follow.
		/// </summary>
		private bool _isMultiselection;
		private readonly bool _readOnlyPersonal;
		private bool _isAdrNrVisible;
		private DateTime? _umsatzfilterVon;
		private DateTime? _umsatzfilterBis;
		private string _umsatzfilterWert;
		/// <summary>
		/// Per-address revenue totals from the last revenue filter; Update clears it.
		/// </summary>
		private List<UmsatzRow> _umsatzListe;
		private GridLength _winHeight;
		private string _adrNrLabel;
		private readonly bool _isAdrNrEnabled;
		#endregion private Fields

		/// <summary>
		/// One revenue total per address id, built by grouping v_kundenUmsatz rows in
		/// ExecuteUmsatzFilter.
		/// </summary>
		public class UmsatzRow
		{
			public int AdrId { get; set; }
			public Double? Umsatz { get; set; }
		}

		/// <summary>
		/// Used by UpdateKategorieInhalt: pairs an address's link to the category with a flag set
		/// when v_projadrfilter also returns that address; links still unflagged at the end are
		/// deleted.
		/// </summary>
		public class KatHelper
		{
			public adr_kat AdrKat { get; set; }
			public bool Exists { get; set; }
		}


	}
}
