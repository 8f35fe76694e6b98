/*
 * Holds one row of a project article grid as a bindable view model, with its identity, quantities,
 * prices, position text and visibility flags. Rows link into a tree through the child collections
 * and the Parent/Prev/Next references, and the Grid/GridRow references tie a row to its Telerik
 * RadGridView row. Most setters return early on an unchanged value and also raise notifications
 * for properties derived from them. Display properties such as font weight, size, colors, cell
 * enabling and checkbox visibility are computed from ItemType on every read, not stored. Changing
 * the unit can raise a "UpdateKosten" notification, and setting the measurement formula recomputes
 * AusmassValue.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace MELVELIX.ViewModel
{
    public class ProjektArtikelListItem : BaseViewModel
    {
        #region Private Variables

        /// <summary>
        /// Static, so every row shares one brush instance: the header brush for Abschnitt/Total
        /// rows and the normal brush for all other rows, as chosen in BackColor.
        /// </summary>
        private static readonly Brush _headerBrush = BrushesExt.Gainsboro05;
        private static readonly Brush _normalBrush = BrushesExt.White05;
        private int _projartikel_id;
        private int? _projab_id;
        private int _projStrukt_id;
        private int? _proj_idto;
        private int? _detailTableIdto;
        private string _projartikel_name;
        private int? _einheit_id;
        private double? _projartikel_menge;
        private double? _projartikel_istmenge;
        private double? _projartikel_ekp;
        private double? _projartikel_gkz;
        private double? _gewinnmarge;
        private double? _selbstkosten;
        private double? _projartikel_preis;
        private double? _projartikel_total;
        private int _projartikel_mainPos;
        private int? _projartikel_order;
        private int? _art_idfrom;
        private string _art_beschreibung;
        private bool _isExpanded;
        private bool _artikelBeschreibungIsVisible;
        private bool _artikelBeschreibungGuiIsVisible;
        private bool _komponentenIsVisible;
        private bool _komponentenGuiIsVisible;
        private double? _ausmassValue;
        private string _ausmassFormel;
        private string _projartikel_nummer;
        private bool _autoInserted;
        private string _verpackung;
        /// <summary>
        /// Starts as "" rather than null, so ProjFontWeight and ProjartikelPosGui see an empty
        /// position on new rows.
        /// </summary>
        private string _projartikel_pos = "";
        /// <summary>
        /// Defaults to enabled; the IsEnabled getter still returns false for the Verweis item
        /// types, whatever this field holds.
        /// </summary>
        private bool _isEnabled = true;
        private bool _komponentenSicht;
        private bool _showArtikelNummer;
        private bool _showOffertView;
        private bool _regie;
        private string _abschnittPos;

        #endregion

        #region ViewModel Lists

        public ObservableCollection<ProjektArtikelListItem> AlleKomponenten { get; set; }

        public ObservableCollection<ProjektArtikelListItem> Childs { get; set; }

        /// <summary>
        /// The constructor subscribes to this collection's changes so that
        /// KomponentenCheckBoxIsVisible is re-notified whenever components are added or removed.
        /// </summary>
        public ObservableCollection<ProjektArtikelListItem> Komponenten { get; set; }

        public ObservableCollection<ProjektArtikelListItem> Ausmasse { get; set; }

        #endregion

        /// <summary>
        /// Creates every collection up front, so getters that read Count (IsPriceEnabled,
        /// KomponentenCheckBoxIsVisible) never meet a null collection. _komponentenSicht is set
        /// through its field, so no notification is raised for it, while ShowOffertView goes
        /// through its setter.
        /// </summary>
        public ProjektArtikelListItem()
        {
            Childs = new ObservableCollection<ProjektArtikelListItem>();
            Komponenten = new ObservableCollection<ProjektArtikelListItem>();
            Komponenten.CollectionChanged += KomponentenCollectionChanged;
            AlleKomponenten = new ObservableCollection<ProjektArtikelListItem>();
            Ausmasse = new ObservableCollection<ProjektArtikelListItem>();
            AbschnittIsVisible = true;
            RowIsVisible = true;
            Nachtrag = false;
            ShowOffertView = true;
            _komponentenSicht = true;
        }

        #region Public Properties

        public int Id { get; set; }

        /// <summary>
        /// Same pattern as most setters here: an equal value returns early, so no-op assignments
        /// raise no PropertyChanged.
        /// </summary>
        public int ProjartikelId
        {
            get { return _projartikel_id; }
            set
            {
                if (_projartikel_id == value) return;
                _projartikel_id = value;
                OnPropertyChanged(() => ProjartikelId);
            }
        }

        public Constants.RowState RowState { get; set; }

        public Constants.ProjektArtikelListItemType ItemType { get; set; }

        public bool ActualExpandState { get; set; }

        public int ProjStruktId
        {
            get { return _projStrukt_id; }
            set
            {
                if (_projStrukt_id == value) return;
                _projStrukt_id = value;
                OnPropertyChanged(() => ProjStruktId);
            }
        }

        public int? ProjAbId
        {
            get { return _projab_id; }
            set
            {
                if (_projab_id == value) return;
                _projab_id = value;
                OnPropertyChanged(() => ProjAbId);
            }
        }

        /// <summary>
        /// Looked up lazily from TableArt.AllArtikel by ArtIdfrom on the first read and cached.
        /// When no article matches, "" is cached, so later reads return it without another lookup.
        /// </summary>
        public string Verpackung
        {
            get
            {
                if (_verpackung == null)
                {
                    var artikel = TableArt.AllArtikel.Where(x => x.art_id == ArtIdfrom).FirstOrDefault();
                    _verpackung = artikel != null ? artikel.art_verpackungseinheit : "";
                }

                return _verpackung;
            }
        }

        /// <summary>
        /// Besides its own notification, this setter also notifies ProjFontWeight and BackColor so
        /// that bound cells re-read them.
        /// </summary>
        public int? ProjIdto
        {
            get { return _proj_idto; }
            set
            {
                if (_proj_idto == value) return;
                _proj_idto = value;
                OnPropertyChanged(() => ProjIdto);
                OnPropertyChanged(() => ProjFontWeight);
                OnPropertyChanged(() => BackColor);
            }
        }

        public int? DetailTableIdto
        {
            get { return _detailTableIdto; }
            set
            {
                if (_detailTableIdto == value) return;
                _detailTableIdto = value;
                OnPropertyChanged(() => DetailTableIdto);
            }
        }

        /// <summary>
        /// Fetched from TableTxt on every read; nothing is cached here.
        /// </summary>
        public List<BDEModel.txt> Einheiten
        {
            get { return TableTxt.GetEinheiten(); }
        }

        /// <summary>
        /// True only for rows of type EndPlatzhalter.
        /// </summary>
        public bool IsEmptyRow => ItemType == Constants.ProjektArtikelListItemType.EndPlatzhalter;

        public bool? FirstKomponente { get; set; }

        public bool KomonentenSicht
        {
            get { return _komponentenSicht; }
            set
            {
                if (_komponentenSicht == value) return;
                _komponentenSicht = value;
                OnPropertyChanged(() => KomonentenSicht);
            }
        }

        /// <summary>
        /// Has no equality guard, so every assignment raises PropertyChanged, even one with an
        /// unchanged value.
        /// </summary>
        public bool ShowArtikelNummer
        {
            get { return _showArtikelNummer; }
            set
            {
                _showArtikelNummer = value;
                OnPropertyChanged(() => ShowArtikelNummer);
            }
        }

        /// <summary>
        /// True only for a leaf row that has no Childs and no Komponenten and whose CellEnabled is
        /// true. An Artikel row with two components gives false, and so does a Position row with no
        /// children, because CellEnabled is false for it.
        /// </summary>
        public bool IsPriceEnabled
        {
            get
            {
                return (Childs.Count == 0 &&
                        Komponenten.Count == 0 &&
                        CellEnabled
                        ) ? true : false;
            }
        }

        /// <summary>
        /// Uses ReadOnlyBrush05 when CellEnabled is true and a transparent background when it is
        /// false.
        /// </summary>
        public Brush CellBackground
        {
            get { return CellEnabled ? BrushesExt.ReadOnlyBrush05 : Brushes.Transparent; }
        }

        /// <summary>
        /// False for Position, Bemerkung, VerweisArtikel and VerweisPosition rows. True for every
        /// other type, the plain Verweis header included.
        /// </summary>
        public bool CellEnabled
        {
            get
            {
                return (ItemType != Constants.ProjektArtikelListItemType.Position &&
                        ItemType != Constants.ProjektArtikelListItemType.Bemerkung &&
                        ItemType != Constants.ProjektArtikelListItemType.VerweisArtikel &&
                        ItemType != Constants.ProjektArtikelListItemType.VerweisPosition
                    );
            }
        }

        /// <summary>
        /// Bold for Abschnitt and Total rows and for any row with a non-empty position. For
        /// example, an Artikel row with position "3" is bold, and the same row with position "" is
        /// normal.
        /// </summary>
        public FontWeight ProjFontWeight
        {
            get
            {
                return (ItemType == Constants.ProjektArtikelListItemType.Abschnitt || ItemType == Constants.ProjektArtikelListItemType.Total || !string.IsNullOrEmpty(ProjartikelPos))
                    ? FontWeights.Bold
                    : FontWeights.Normal;
            }
        }

        /// <summary>
        /// Also notifies FontColor, which is derived from this flag: blue when set, black
        /// otherwise.
        /// </summary>
        public bool Regie
        {
            get { return _regie; }
            set
            {
                if (_regie == value) return;
                _regie = value;
                OnPropertyChanged(() => Regie);
                OnPropertyChanged(() => FontColor);
            }
        }

        public Brush FontColor => Regie ? Brushes.Blue : Brushes.Black;
        /// <summary>
        /// Total rows use 15, Abschnitt rows 13, and every other type 12.
        /// </summary>
        public int ProjFontSize
        {
            get
            {
                if (ItemType == Constants.ProjektArtikelListItemType.Total)
                {
                    return 15;
                }
                else if (ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
                {
                    return 13;
                }

                return 12;
            }
        }

        public Brush BackColor
        {
            get
            {
                if (ItemType == Constants.ProjektArtikelListItemType.Abschnitt || ItemType == Constants.ProjektArtikelListItemType.Total)
                {
                    return _headerBrush;
                }
                return _normalBrush;
            }
        }

        public string ProjartikelPos
        {
            get { return _projartikel_pos; }
            set
            {
                if (_projartikel_pos == value) return;
                _projartikel_pos = value;
                OnPropertyChanged(() => ProjartikelPos);
                OnPropertyChanged(() => ProjartikelPosGui);
            }
        }

        /// <summary>
        /// Notifies only ProjartikelPosGui, the one property here that reads this value.
        /// </summary>
        public string AbschnittPos
        {
            get { return _abschnittPos; }
            set
            {
                if (_abschnittPos == value) return;
                _abschnittPos = value;
                OnPropertyChanged(() => ProjartikelPosGui);
            }
        }

        /// <summary>
        /// Combines section and row position. AbschnittPos "2" and ProjartikelPos "4" give "2.4".
        /// An empty AbschnittPos returns ProjartikelPos unchanged, which may be null. AbschnittPos
        /// "2" with an empty ProjartikelPos gives "".
        /// </summary>
        public string ProjartikelPosGui
        {
            get
            {
                if (String.IsNullOrEmpty(AbschnittPos)) return ProjartikelPos;
                if (string.IsNullOrEmpty(ProjartikelPos)) return "";
                return AbschnittPos + "." + ProjartikelPos;
            }
        }

        public string ProjartikelName
        {
            get { return _projartikel_name; }
            set
            {
                if (_projartikel_name == value) return;
                _projartikel_name = value;
                OnPropertyChanged(() => ProjartikelName);
            }
        }

        public string ProjartikelNummer
        {
            get { return _projartikel_nummer; }
            set
            {
                if (_projartikel_nummer == value) return;
                _projartikel_nummer = value;
                OnPropertyChanged(() => ProjartikelNummer);
            }
        }

        /// <summary>
        /// CheckRecalc must run before the field is overwritten, because it compares the old unit
        /// with the new one. "UpdateKosten" is raised as a plain name string, and no property of
        /// that name is declared in this class.
        /// </summary>
        public int? EinheitId
        {
            get { return _einheit_id; }
            set
            {
                if (_einheit_id == value) return;

                var shouldRecalc = CheckRecalc(_einheit_id, value);
                _einheit_id = value;
                OnPropertyChanged(() => EinheitId);
                if (shouldRecalc) OnPropertyChanged("UpdateKosten");
            }
        }

        /// <summary>
        /// The formula is stripped by FilterEinheiten and evaluated by Utils.ParseExpression.
        /// AusmassValue's own notification therefore fires before the AusmassFormel notification.
        /// </summary>
        public string AusmassFormel
        {
            get { return _ausmassFormel; }
            set
            {
                if (_ausmassFormel == value) return;
                _ausmassFormel = value;
                AusmassValue = Utils.ParseExpression(FilterEinheiten(_ausmassFormel));
                OnPropertyChanged(() => AusmassFormel);
            }
        }

        public double? AusmassValue
        {
            get { return _ausmassValue; }
            set
            {
                if (_ausmassValue == value) return;
                _ausmassValue = value;
                OnPropertyChanged(() => AusmassValue);
            }
        }

        /// <summary>
        /// Seeds the actual quantity only while it is still null. Setting Menge to 5 with IstMenge
        /// null makes IstMenge 5; setting Menge to 7 afterwards leaves IstMenge at 5.
        /// </summary>
        public double? ProjartikelMenge
        {
            get { return _projartikel_menge; }
            set
            {
                if (_projartikel_menge == value) return;
                _projartikel_menge = value;
                if (ProjartikelIstMenge == null) ProjartikelIstMenge = _projartikel_menge;
                OnPropertyChanged(() => ProjartikelMenge);
            }
        }

        public double? ProjartikelIstMenge
        {
            get { return _projartikel_istmenge; }
            set
            {
                if (_projartikel_istmenge == value) return;
                _projartikel_istmenge = value;
                OnPropertyChanged(() => ProjartikelIstMenge);
            }
        }

        public double? ProjartikelEkp
        {
            get { return _projartikel_ekp; }
            set
            {
                if (_projartikel_ekp == value) return;
                _projartikel_ekp = value;
                OnPropertyChanged(() => ProjartikelEkp);
            }

        }

        public double? ProjartikelGkz
        {
            get { return _projartikel_gkz; }
            set
            {
                if (_projartikel_gkz == value) return;
                _projartikel_gkz = value;
                OnPropertyChanged(() => ProjartikelGkz);
            }
        }

        public double? Selbstkosten
        {
            get { return _selbstkosten; }
            set
            {
                if (_selbstkosten == value) return;
                _selbstkosten = value;
                OnPropertyChanged(() => Selbstkosten);
            }
        }

        public bool UserGewinnUpdate { get; set; } // true if Gewinnmarge update comes from a userinput

        /// <summary>
        /// Programmatic path to the same backing field as GuiGewinnmarge. UserGewinnUpdate is false
        /// while GuiGewinnmarge's setter runs, so PropertyChanged handlers raised inside it see
        /// false. The flag is then set to true after every call, even if it was false before.
        /// </summary>
        public double? Gewinnmarge
        {
            get { return GuiGewinnmarge; }
            set 
            {
                UserGewinnUpdate = false;
                GuiGewinnmarge = value;
                UserGewinnUpdate = true;

            }
        }


        /// <summary>
        /// Assigning this directly, as a binding would, leaves UserGewinnUpdate as it is.
        /// </summary>
        public double? GuiGewinnmarge
        {
           
            get { return _gewinnmarge; }
            set 
            {
                if (_gewinnmarge == value) return;
                _gewinnmarge = value;
                OnPropertyChanged(() => GuiGewinnmarge);
            }

           
        
        }
        public double? ProjartikelPreis
        {
            get { return _projartikel_preis; }
            set
            {
                if (_projartikel_preis == value) return;
                _projartikel_preis = value;
                OnPropertyChanged(() => ProjartikelPreis);
            }
        }

        public double? ProjartikelTotal
        {
            get { return _projartikel_total; }
            set
            {
                if (_projartikel_total == value) return;
                _projartikel_total = value;
                OnPropertyChanged(() => ProjartikelTotal);
            }
        }

        public int ProjartikelMainPos
        {
            get { return _projartikel_mainPos; }
            set
            {
                if (_projartikel_mainPos == value) return;
                _projartikel_mainPos = value;
                OnPropertyChanged(() => ProjartikelMainPos);
            }
        }

        public int? ProjartikelOrder
        {
            get { return _projartikel_order; }
            set
            {
                if (_projartikel_order == value) return;
                _projartikel_order = value;
                OnPropertyChanged(() => ProjartikelOrder);
            }
        }

        public int? ArtIdfrom
        {
            get { return _art_idfrom; }
            set
            {
                if (_art_idfrom == value) return;
                _art_idfrom = value;
                OnPropertyChanged(() => ArtIdfrom);
            }
        }

        public bool AutoInserted
        {
            get { return _autoInserted; }
            set
            {
                if (_autoInserted == value) return;
                _autoInserted = value;
                OnPropertyChanged(() => AutoInserted);
            }
        }

        public string ArtBeschreibung
        {
            get { return _art_beschreibung; }
            set
            {
                if (_art_beschreibung == value) return;
                _art_beschreibung = value;
                OnPropertyChanged(() => ArtBeschreibung);
            }
        }

        /// <summary>
        /// Converted from the stored HTML by Utils.HtmlToText on every read.
        /// </summary>
        public string ArtBeschreibungPlainText => Utils.HtmlToText(_art_beschreibung);

        /// <summary>
        /// The getter forces false for Verweis, VerweisArtikel and VerweisPosition rows. The setter
        /// still stores the value for those rows, and it takes effect only for the other types.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (ItemType == Constants.ProjektArtikelListItemType.Verweis || 
                    ItemType == Constants.ProjektArtikelListItemType.VerweisArtikel ||
                    ItemType == Constants.ProjektArtikelListItemType.VerweisPosition)
                {
                    return false;
                }
                else return _isEnabled;
            }
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// When the row is attached to a GridViewRow, the new state is pushed to that row's
        /// IsExpanded before the notification.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded == value) return;
                _isExpanded = value;
                if (GridRow != null) GridRow.IsExpanded = _isExpanded;
                OnPropertyChanged(() => IsExpanded);
            }
        }

        /// <summary>
        /// Mirrors the value into ArtikelGuiBeschreibungIsVisible, so one assignment updates both
        /// flags.
        /// </summary>
        public bool ArtikelBeschreibungIsVisible
        {
            get
            {
                return _artikelBeschreibungIsVisible;
            }
            set
            {
                if (_artikelBeschreibungIsVisible == value) return;
                _artikelBeschreibungIsVisible = value;
                ArtikelGuiBeschreibungIsVisible = _artikelBeschreibungIsVisible;
                OnPropertyChanged(() => ArtikelBeschreibungIsVisible);
            }
        }

        /// <summary>
        /// BusyIndicator.SetBusy is called only when the value actually changes, and before the
        /// notification that lets the view start re-rendering the description.
        /// </summary>
        public bool ArtikelGuiBeschreibungIsVisible
        {
            get
            {
                return _artikelBeschreibungGuiIsVisible;
            }
            set
            {
                if (_artikelBeschreibungGuiIsVisible == value) return;
                BusyIndicator.SetBusy();
                _artikelBeschreibungGuiIsVisible = value;
                OnPropertyChanged(() => ArtikelGuiBeschreibungIsVisible);
            }
        }

        public bool ShowOffertView
        {
            get
            {
                return _showOffertView;
            }
            set
            {
                if (_showOffertView == value) return;
                _showOffertView = value;
                OnPropertyChanged(() => ShowOffertView);
            }
        }

        /// <summary>
        /// Mirrors the value into KomponentenGuiIsVisible, in the same way as the description flags
        /// above.
        /// </summary>
        public bool KomponentenIsVisible
        {
            get
            {
                return _komponentenIsVisible;
            }
            set
            {
                if (_komponentenIsVisible == value) return;
                _komponentenIsVisible = value;
                KomponentenGuiIsVisible = _komponentenIsVisible;
                OnPropertyChanged(() => KomponentenIsVisible);
            }
        }

        public bool KomponentenGuiIsVisible
        {
            get
            {
                return _komponentenGuiIsVisible;
            }
            set
            {
                if (_komponentenGuiIsVisible == value) return;
                _komponentenGuiIsVisible = value;
                OnPropertyChanged(() => KomponentenGuiIsVisible);
            }
        }

        /// <summary>
        /// Shows the description checkbox only for Artikel, Position, Bemerkung and EndBemerkung
        /// rows.
        /// </summary>
        public Visibility ArtikelBeschreibungCheckBoxIsVisible
        {
            get
            {
                if (ItemType == Constants.ProjektArtikelListItemType.Artikel ||
                    ItemType == Constants.ProjektArtikelListItemType.Position ||
                    ItemType == Constants.ProjektArtikelListItemType.Bemerkung ||
                    ItemType == Constants.ProjektArtikelListItemType.EndBemerkung) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible only when the row has at least one component and is not one of the three Verweis
        /// types. It is re-notified through KomponentenCollectionChanged.
        /// </summary>
        public Visibility KomponentenCheckBoxIsVisible
        {
            get
            {
                if (
                    Komponenten.Count > 0 &&
                    (ItemType != Constants.ProjektArtikelListItemType.Verweis && 
                    ItemType != Constants.ProjektArtikelListItemType.VerweisArtikel &&
                    ItemType != Constants.ProjektArtikelListItemType.VerweisPosition)
                    )
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// True for all three Verweis item types.
        /// </summary>
        public bool IsVerweis
        {
            get
            {
                if (ItemType == Constants.ProjektArtikelListItemType.Verweis ||
                    ItemType == Constants.ProjektArtikelListItemType.VerweisArtikel ||
                    ItemType == Constants.ProjektArtikelListItemType.VerweisPosition)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True only for the Verweis type itself, not for VerweisArtikel or VerweisPosition.
        /// </summary>
        public bool IsVerweisHeader
        {
            get
            {
                if (ItemType == Constants.ProjektArtikelListItemType.Verweis)
                {
                    return true;
                }
                return false;
            }
        }

        public bool Arbeitsart { get; set; }

        public string Tooltip { get; set; }

        public bool AbschnittIsVisible { get; set; }

        public bool RowIsVisible { get; set; }

        public bool Nachtrag { get; set; }

        public int ProjstruktIdNachtrag { get; set; }

        public int NachtragOrder { get; set; }

        public int? PrireroType { get; set; }

        public string PrireroPosName { get; set; }

        /// <summary>
        /// The navigation links, entity, grid and offer model are excluded from XML serialization.
        /// Parent/Prev/Next point back into the same tree, which XmlSerializer cannot serialize
        /// because of the cycles.
        /// </summary>
        [XmlIgnore]
        public ProjektArtikelListItem Parent { get; set; }

        [XmlIgnore]
        public ProjektArtikelListItem Prev { get; set; }

        [XmlIgnore]
        public ProjektArtikelListItem Next { get; set; }

        [XmlIgnore]
        public projartikel ProjArtikel { get; set; }

        [XmlIgnore]
        public RadGridView Grid { get; set; }

        [XmlIgnore]
        public GridViewRow GridRow { get; set; }

        [XmlIgnore]
        public ProjektOfferteViewModel OffertModel { get; set; }

        /// <summary>
        /// False when no OffertModel is attached; otherwise it follows the offer model's
        /// IsReadOnly.
        /// </summary>
        [XmlIgnore]
        public bool IsReadOnly => OffertModel != null && OffertModel.IsReadOnly;

        #endregion

        #region Private Methdos

        /// <summary>
        /// Any add, remove, replace or reset on Komponenten refreshes the checkbox visibility
        /// binding.
        /// </summary>
        private void KomponentenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(() => KomponentenCheckBoxIsVisible);
        }

        /// <summary>
        /// Returns false when there was no previous unit, so a first assignment from null never
        /// triggers a recalculation. Otherwise it returns true only when the per-unit kind flips. A
        /// per-unit old unit with a non-per-unit new unit gives true; two per-unit units give
        /// false.
        /// </summary>
        private bool CheckRecalc(int? oldEinheitId, int? newEinheitId)
        {
            if (!oldEinheitId.HasValue) return false;
            
            if (!TableTxt.IsPerEinheit(oldEinheitId) && !TableTxt.IsPerEinheit(newEinheitId)) return false;
            if (!TableTxt.IsPerEinheit(oldEinheitId) && TableTxt.IsPerEinheit(newEinheitId)) return true;
            if (TableTxt.IsPerEinheit(oldEinheitId) && !TableTxt.IsPerEinheit(newEinheitId)) return true;
            return false;
        }

        /// <summary>
        /// A null formula becomes "". The unit tokens are removed before the character filter:
        /// otherwise the '2' of "m2", the '3' of "m3" and the '.' of "Fr." would survive as digits
        /// or a decimal point.
        /// </summary>
        private string FilterEinheiten(string ausmassFormel)
        {
            string s = ausmassFormel ?? "";
            s = s.Replace("CHF", "");
            s = s.Replace("Fr.", "");
            s = s.Replace("m2", "");
            s = s.Replace("m3", "");

            string result = "";
            // Keeps only digits, the four operators, parentheses and '.'. For example, "2 m2 * 3.5
            // CHF" becomes "2*3.5". Commas are dropped too, so "2,5" becomes "25".
            foreach (var ch in s)
            {
                if (char.IsDigit(ch) || ch == '*' || ch == '/' || ch == '+' || ch == '-' || ch == '(' || ch == ')' || ch == '.') result += ch.ToString();
            }
            return result;
        }
        #endregion
    }
}
