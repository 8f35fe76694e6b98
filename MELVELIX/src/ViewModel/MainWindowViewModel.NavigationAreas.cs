/*
 * Drives the main window's navigation areas: it exposes item collections for each area, builds the
 * fixed project nodes from profile rights, and switches the active area by index.
 * ChangedOutlookBarMainItems saves the project offer context and disables ribbon commands on the
 * page being left. It then stores the new index, raises change notifications for every ribbon
 * visibility property, and shows the new page's frame with its commands enabled. The visibility
 * getters combine that index with Utils.ProfileList, where an entry whose right is "none" for a
 * named action hides the matching ribbon part.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Built on the first get and cached in _exportLohndatenMenu, so the months stay those of
        /// the first access for as long as this instance lives.
        /// </summary>
        public List<ContextMenuItem> ExportLohndatenMenu
        {
            get
            {
                if (_exportLohndatenMenu == null)
                {
                    _exportLohndatenMenu = new List<ContextMenuItem>();
                    // For m from 0 to 11 the offset m - 11 runs from -11 to 0, giving the current
                    // month and the eleven before it; Reverse puts the current month first, so in
                    // March the items run Mar, Feb, … down to the April of the previous year.
                    var Month = Enumerable.Range(0, 12).Select(m => DateTime.Now.AddMonths(m - 11)).Reverse();
                    foreach (var d in Month)
                    {
                        // Data holds the whole shifted DateTime, day and time of day included;
                        // AddMonths clamps the day, so the 31st becomes the 30th in a 30-day
                        // month. The "MMM yy" text follows the current culture.
                        var item = new ContextMenuItem()
                        {
                            Text = d.ToString("MMM yy"),
                            Data = d
                        };
                        _exportLohndatenMenu.Add(item);
                    }
                }
                return _exportLohndatenMenu;
            }
        }
        public ObservableCollection<OutlookBarItem> ProjektOutlookItems
        {
            get { return _projektOutlookItems; }
        }

        /// <summary>
        /// The fixed nodes of the project area, shown above the project list; the list itself is
        /// cleared and refilled, these stay.
        /// </summary>
        public ObservableCollection<OutlookBarItem> ProjektStartOutlookItems { get; } = new ObservableCollection<OutlookBarItem>();

        /// <summary>
        /// Builds the fixed project nodes once; a node is shown unless the user's profile holds a
        /// "none" right for its action.
        /// </summary>
        private void GenerateProjektStartItems()
        {
            // The project and ticket nodes are kept in properties because other members compare
            // against them, for example IsProjektSchnellfilterVisible against
            // TicketOutlookBarItem.
            ProjektOutlookBarItem = new OutlookBarItem { Name = "Projekte", Action = Constants.OutlookBarActions.Proj_StartKnoten };
            TicketOutlookBarItem = new OutlookBarItem { Name = "Tickets", Action = Constants.OutlookBarActions.Proj_Ticketübersicht };
            foreach (var item in new[] { ProjektOutlookBarItem, TicketOutlookBarItem,
                new OutlookBarItem { Name = "Team", Action = Constants.OutlookBarActions.Proj_Team },
                new OutlookBarItem { Name = "Allgemeine Dokumente", Action = Constants.OutlookBarActions.Proj_AllgemeineDokumente },
                new OutlookBarItem { Name = "Controlling", Action = Constants.OutlookBarActions.Proj_Controlling } })
            {
                // The action is matched by its enum name. A missing entry, or one with any right
                // other than none, keeps the node; only an explicit none hides it. Nothing here
                // clears the collection first, so each call appends.
                if (Utils.ProfileList
                        .Where(o => o.profileaction_itemname == item.Action.ToString() &&
                                    o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
                    ProjektStartOutlookItems.Add(item);
            }
        }

        public ObservableCollection<OutlookBarItem> SystemOutlookItems
        {
            get { return _systemOutlookItems; }
        }
        public ObservableCollection<OutlookBarItem> RecyclingOutlookItems
        {
            get { return _recyclingOutlookItems; }
        }
        public ObservableCollection<OutlookBarItem> BerechtigungOutlookItems
        {
            get { return _berechtigungOutlookItems; }
        }
        public ObservableCollection<OutlookBarItem> AdressenOutlookItems
        {
            get { return _adressenOutlookItems; }
        }

        public ObservableCollection<OutlookBarItem> SekretariatOutlookItems
        {
            get { return _sekretariatOutlookItems; }
        }
        public ObservableCollection<OutlookBarItem> BuchhaltungOutlookItems
        {
            get { return _buchhaltungOutlookItems; }
        }

        public ObservableCollection<OutlookBarItem> StundenerfassungOutlookItems
        {
            get { return _stundenerfassungOutlookItems; }
        }

        /// <summary>
        /// Compares against the current index first, so selecting the area that is already active
        /// neither saves nor refreshes anything.
        /// </summary>
        public void ChangedOutlookBarMainItems(int index)
        {
            if (_selectedOutlookItemIndex == index) return;
            BusyIndicator.SetBusy();
            // Pending project offer changes are saved on every real area change, before the old
            // page is touched.
            ProjektOfferteContext.Save();

            // The old page is looked up while _selectedOutlookItemIndex still holds the old index;
            // moving this after the assignment would disable the new page instead. _pageList may
            // be shorter than the number of areas or hold null slots, hence the bounds and null
            // checks.
            if (_selectedOutlookItemIndex < _pageList.LongCount() && _pageList[_selectedOutlookItemIndex] != null && _pageList[_selectedOutlookItemIndex].View != null)
            {
                _pageList[_selectedOutlookItemIndex].View.DisableRibbonCommands();
            }

            // Stored before the notifications, so every getter raised below already reads the new
            // index.
            _selectedOutlookItemIndex = index;
            // IsProjektRibbonDispositionVisible and
            // IsProjektRibbonGroupFerienplanungDispositionVisible are in this list, so
            // bindings to them are told when the area changes.
            OnPropertyChanged(() => IsProjektRibbonVisible);
            OnPropertyChanged(() => IsProjektRibbonDispositionVisible);
            OnPropertyChanged(() => IsProjektRibbonGroupFerienplanungDispositionVisible);
            OnPropertyChanged(() => IsZollRibbonVisible);
            OnPropertyChanged(() => IsProjektSchnellfilterVisible);
            OnPropertyChanged(() => IsProjektRibbonFerienplanungVisible);
            OnPropertyChanged(() => IsAdminRibbonVisible);
            OnPropertyChanged(() => IsAdminRibbonFinanzenVisible);
            OnPropertyChanged(() => IsAdminRibbonAuswertungenVisible);
            OnPropertyChanged(() => IsAdminRibbonKonvertierungVisible);
            OnPropertyChanged(() => IsBerechtigungenRibbonVisible);
            OnPropertyChanged(() => IsBuchhaltungRibbonVisible);
            OnPropertyChanged(() => IsRecyclingRibbonVisible);
            OnPropertyChanged(() => IsAddressenRibbonVisible);
            OnPropertyChanged(() => IsProjektVorlagenVerwaltungVisible);
            OnPropertyChanged(() => IsPerVorlagenVerwaltungVisible);
            OnPropertyChanged(() => IsTopalRibbonVisible);
            OnPropertyChanged(() => IsUpdateDebitorenVisible);
            OnPropertyChanged(() => IsUpdateKreditorenVisible);
            OnPropertyChanged(() => IsAnlassRibbonVisible);

            // When the new index has no page in _pageList, the frame falls back to LeerPage.xaml
            // and no ribbon commands are enabled.
            if (_selectedOutlookItemIndex < _pageList.LongCount() && _pageList[_selectedOutlookItemIndex] != null)
            {
                ActualFrame = _pageList[_selectedOutlookItemIndex].FrameName;
                if (_pageList[_selectedOutlookItemIndex].View != null)
                    _pageList[_selectedOutlookItemIndex].View.EnableRibbonCommands();
                // The article tree's roots are shared: the page that comes back filters them for
                // itself again.
                if (_pageList[_selectedOutlookItemIndex].View == ArtikelContext) ArtikelContext.ShowArtikelRoots();
                else if (_pageList[_selectedOutlookItemIndex].View == RecyclingContext) FilterArtikelTree();

            }
            else
            {
                ActualFrame = "LeerPage.xaml";
            }

            // The flag is true only when the new area is index 0 and artikelWindowWasOpenInProj is
            // set; switching to any other area clears it.
            if (IsProjektRibbonVisible == true && Utils.artikelWindowWasOpenInProj == true)
            {
                Utils.isArtikelWindowNeeded = true;
            }
            else
            {
                Utils.isArtikelWindowNeeded = false;
            }
        }

        public OutlookBarItem SelectedProjektOutlookItem
        {
            get { return _selectedProjektOutlookItem; }
            // Assigning the same item raises nothing. A real change also notifies
            // IsProjektSchnellfilterVisible, because that getter reads the selected item.
            set
            {
                if (_selectedProjektOutlookItem != value)
                {
                    _selectedProjektOutlookItem = value;
                    OnPropertyChanged(() => SelectedProjektOutlookItem);
                    OnPropertyChanged(() => IsProjektSchnellfilterVisible);
                }
            }
        }

        /// <summary>
        /// Index 0 is the base for most project-related getters below, which all turn false in any
        /// other area.
        /// </summary>
        public bool IsProjektRibbonVisible
        {
            get { return _selectedOutlookItemIndex == 0; }
        }

        public bool IsZollRibbonVisible
        {
            // Only shown in the project area and when TableTxt.Prirero is true.
            get { return _selectedOutlookItemIndex == 0 && TableTxt.Prirero == true; }
        }

        public bool IsProjektSchnellfilterVisible
        {
            // In area 0 the quick filter is shown for every selected project node except the
            // ticket node, and for no selection at all.
            get { return _selectedOutlookItemIndex == 0 && SelectedProjektOutlookItem != TicketOutlookBarItem; }
        }

        /// <summary>
        /// Same rule as the project nodes: the part is shown in its area unless ProfileList holds
        /// an entry for "Admin_Ferienplanung" whose right is none. The getters below follow this
        /// rule with their own action names.
        /// </summary>
        public bool IsProjektRibbonFerienplanungVisible
        {
            get
            {
                return IsProjektRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Admin_Ferienplanung" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            }
        }

        public bool IsProjektRibbonDispositionVisible
        {
            get
            {
                return IsProjektRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Admin_Disposition" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            }
        }

        public bool IsProjektRibbonGroupFerienplanungDispositionVisible
        {
            get
            {
                return IsProjektRibbonFerienplanungVisible;
            }
        }

        /// <summary>
        /// Index 1 gates the admin getters that follow, each adding its own profile action check.
        /// </summary>
        public bool IsAdminRibbonVisible
        {
            get { return _selectedOutlookItemIndex == 1; }
        }
        public bool IsAdminRibbonFinanzenVisible
        {
            get
            {
                return IsAdminRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Administration_Finanzen" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            }
        }
        public bool IsAdminRibbonAuswertungenVisible
        {
            get
            {
                return IsAdminRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Administration_Auswertungen" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            }
        }

        public bool IsAdminRibbonKonvertierungVisible
        {
            get
            {
                var profilList = MELVELIX.Utilities.Utils.ProfileList.Where(p => p.profileaction_itemname == "Ribbon_Administration_Konvertierung");
                return IsAdminRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Administration_Konvertierung" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            }
        }

        public bool IsProjektVorlagenVerwaltungVisible
        {
            get
            {
                // Besides area 0 and the profile right, it needs TableTxt.IsSharePoint() to be
                // false, so the template management stays hidden in that mode whatever the rights.
                return IsProjektRibbonVisible && TableTxt.IsSharePoint() == false && Utils.ProfileList.Where(o => o.profileaction_itemname == "ProjektVorlagenRibbon" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            }
        }
        public bool IsPerVorlagenVerwaltungVisible
        {
            get
            {
                // Same conditions as the project templates, but tied to area 1 and the
                // "PerVorlagenRibbon" action.
                return IsAdminRibbonVisible && TableTxt.IsSharePoint() == false && Utils.ProfileList.Where(o => o.profileaction_itemname == "PerVorlagenRibbon" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            }
        }

        public bool IsTopalRibbonVisible
        {
            // Both parts already require area 0, so this is false in every other area; within area
            // 0 it is shown when at least one of the two rights is not none.
            get { return (IsUpdateDebitorenVisible || IsUpdateKreditorenVisible); }
        }

        public bool IsUpdateDebitorenVisible
        {
            get
            {
                return IsProjektRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "UpdateDebitorenRibbonFkt" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            }
        }

        public bool IsUpdateKreditorenVisible
        {
            get
            {
                return IsProjektRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "UpdateKreditorenRibbonFkt" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            }
        }
        /// <summary>
        /// Indices 8, 6, 4, 3 and 2 each make exactly one of these getters true. For index 5, 7 or
        /// anything above 8, every ribbon getter here returns false.
        /// </summary>
        public bool IsBerechtigungenRibbonVisible
        {
            get { return _selectedOutlookItemIndex == 8; }
        }

        public bool IsBuchhaltungRibbonVisible
        {
            get { return _selectedOutlookItemIndex == 6; }
        }
        public bool IsAddressenRibbonVisible
        {
            get { return _selectedOutlookItemIndex == 4; }
        }
        public bool IsRecyclingRibbonVisible
        {
            get { return _selectedOutlookItemIndex == 3; }
        }
        public bool IsAnlassRibbonVisible
        {
            get { return _selectedOutlookItemIndex == 2; }
        }
    }
}
