/*
 * Holds the state the main window binds to: filter strings, date ranges, selection ids, a set of
 * RelayCommand slots, one property per child and tab view model, and flags that choose which
 * navigation areas show. Most members are plain auto-properties with no change notification, so
 * values set from code only reach the view if the binding reads them again. A few properties read
 * through to the static TableTxt, Utils and DBService helpers on every get instead of storing a
 * value. Only IsApplicationButtonVisible and IsFerienplanungHighlighted raise OnPropertyChanged;
 * the highlight setter also announces the brush derived from it.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        #region Fields

        private OutlookBarItem _selectedProjektOutlookItem;
        private string _frameName;
        private int _selectedOutlookItemIndex;
        private RadTabItem _selectedProjektDatenTab;
        /// <summary>
        /// Readonly, so it can be set only here or in a constructor and stays fixed for the life of
        /// the view model.
        /// </summary>
        private readonly DateTime _tabSperrDate;
        private int _actualProjektId;
        private string _rtfEditText;
        private object _rtfBusinessObject;
        private BaseViewModel _currentContext;
        /// <summary>
        /// Readonly like _tabSperrDate: the choice it holds is made once at construction and cannot
        /// change later.
        /// </summary>
        private readonly bool _openSharepointProj;
        /// <summary>
        /// List rather than ObservableCollection, so adding items after the view has bound does not
        /// update the menu unless the whole list is replaced.
        /// </summary>
        private System.Collections.Generic.List<ContextMenuItem> _mitarbeiterProduktivitätMenu;
        private System.Collections.Generic.List<ContextMenuItem> _exportLohndatenMenu;
        private OutlookBarItem _selectedBuchhaltungItem;
        private TerminübersichtWindow _terminübersichtWindow;
        private TerminübersichtViewModel _terminübersichtViewModel;
        private OutlookBarItem _abfallartenOBI;
        /// <summary>
        /// ObservableCollection, unlike the two menu lists above, so items added or removed later
        /// show up in the bound menu.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ContextMenuItem> _standortMenu;
        private System.Collections.ObjectModel.ObservableCollection<ContextMenuItem> _mandantMenu;
        private Artikel _artikelOBI;
        private int _goToAdressKatId;
        private int? _goToAdressAdrId;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Built again on every get, so a change to the stored config entry shows on the next read
        /// without a restart.
        /// </summary>
        public string MainTitle
        {
            get
            {
                string title = "";
                // Reads the "KiKartei" entry from the config table; only its txt_sys value is
                // used.
                txt configTxt = TableTxt.GetTxtByName("config", "KiKartei");
                // The comparison is exact and case-sensitive, so "True" or " true" leads to the
                // else branch.
                if (configTxt.txt_sys == "true")
                {
                    title = "KiTime";
                }
                else
                {
                    title = "Betriebsdatenerfassung";
                }

                // Version is appended with no separator, so any spacing must already be part of
                // Version; for example "KiTime" plus the version text.
                return title + Version;
            }
        }

        /// <summary>
        /// These range and area values are plain auto-properties, so setting them from code raises
        /// no PropertyChanged and the view will not refresh them.
        /// </summary>
        public string    Bereich             { get; set; }
        public DateTime? BereichstundenVon   { get; set; }
        public DateTime? BereichstundenBis   { get; set; }
        /// <summary>
        /// The From/To pair is kept as two independent nullables; nothing here checks that From is
        /// before To.
        /// </summary>
        public DateTime? MandantenauswertungVon   { get; set; }
        public DateTime? MandantenauswertungBis   { get; set; }
        /// <summary>
        /// Each get runs a fresh query over DBService.BDE.mandant and builds a new list with
        /// ToList, so every binding read goes to the database again and returns a different list
        /// instance.
        /// </summary>
        public System.Collections.Generic.List<mandant> MandantenauswertungMandanten { get { return (from p in DBService.BDE.mandant select p).ToList<mandant>(); } }
        /// <summary>
        /// Nullable, so it can hold no selection as well as an id.
        /// </summary>
        public int? MandantenauswertungMandant { get; set; }
        /// <summary>
        /// Re-queries the standort set on every read, the same way as the mandant list above.
        /// </summary>
        public System.Collections.Generic.List<standort> MandantenauswertungStandorte { get { return (from p in DBService.BDE.standort select p).ToList<standort>(); } }
        public int? MandantenauswertungStandort { get; set; }
        /// <summary>
        /// Not created here; it must be assigned from outside before anything navigates through it.
        /// </summary>
        public System.Windows.Controls.Frame MainFrame       { get; set; }

        public int? ActualProjektStruktId { get; set; }
        public string ProjektFilter { get; set; }
        public string TeilprojektFilter { get; set; }
        /// <summary>
        /// Holds a reference to the tree control itself, so this view model works directly on that
        /// control and not only through bindings.
        /// </summary>
        public Telerik.Windows.Controls.RadTreeView ProjektOutlookTree { get; set; }
        public string ReferenznummerFilter { get; set; }
        public bool IsReadMercurioEnabled { get; set; }
        public bool IsReadZodiakEnabled { get; set; }
        public OutlookBarItem ProjektOutlookBarItem { get; set; }
        public OutlookBarItem TicketOutlookBarItem { get; set; }
        /// <summary>
        /// These area flags are plain booleans with no notification; a value changed after the view
        /// has bound is not reflected until the binding reads it again.
        /// </summary>
        public bool ProjekteMainOutlookItem { get; set; }
        public bool AdministrationMainOutlookItem { get; set; }
        public bool RecyclingMainOutlookItem { get; set; }
        public bool AdressenMainOutlookItem { get; set; }
        public bool StundenerfassungMainOutlookItem { get; set; }
        public bool BuchhaltungMainOutlookItem { get; set; }
        public bool SystemMainOutlookItem { get; set; }
        public bool BerechtigungenMainOutlookItem { get; set; }
        public bool AnlassMainOutlookItem { get; set; }

        /// <summary>
        /// Declared here for other code to raise; raising it with no subscriber attached would
        /// throw, so callers need a null check.
        /// </summary>
        public event SelectOutlookItemDelegate SelectOutlookItem;

        /// <summary>
        /// MvvmLight RelayCommand slots with public setters; each stays null until it is assigned,
        /// and a button bound to a null command does nothing.
        /// </summary>
        public RelayCommand CancelProjektFilter { get; set; }
        public RelayCommand AdditiveProjektFilter { get; set; }
        public RelayCommand ExclusiveProjektFilter { get; set; }
        public RelayCommand FuzzyProjektFilter { get; set; }
        public RelayCommand ReductiveProjektFilter { get; set; }
        public RelayCommand ExecuteTeilprojektFilter { get; set; }
        public RelayCommand RemoveProjects { get; set; }
        public RelayCommand ReferenznummerExecute { get; set; }
        public RelayCommand ReferenznummerCancel { get; set; }
        public RelayCommand OpenTermine { get; set; }

        public RelayCommand CryptPasswordCommand { get; set; }
        public RelayCommand ReloadProjekte { get; set; }

        public RelayCommand ReadMercurioCommand { get; set; }
        public RelayCommand ReadZodiakCommand { get; set; }
        public RelayCommand FindLagerArtikelCommand { get; set; }
        public RelayCommand FindArtikelCommand { get; set; }
        public RelayCommand ExportOffeneRechnungenCommand { get; set; }
        public RelayCommand ExportProduktivMitarbeiterCommand { get; set; }
        public RelayCommand ExportZeitdifferenzenCommand { get; set; }
        public RelayCommand ExportBetriebsdatenAuswertungCommand { get; set; }
        public RelayCommand ExportBereichstundenCommand { get; set; }
        public RelayCommand MandantenauswertungCommand { get; set; }

        public RelayCommand SharePointDbConverterCommand { get; set; }

        public RelayCommand ShowVersionCommand { get; set; }
        public RelayCommand StartTeamviewerCommand { get; set; }
        public RelayCommand StartAnleitungCommand { get; set; }

        public RelayCommand ImportBookRibbonCommand { get; set; }
        public RelayCommand ExportOffeneAufwaendeCommand { get; set; }
        public RelayCommand EzPrinterKonfCommand { get; set; }
        public RelayCommand ImportArtikelCommand { get; set; }
        public RelayCommand OpenTreeCommand { get; set; }
        public RelayCommand CloseTreeCommand { get; set; }
        public RelayCommand DebitorenUpdateRibbonCommand { get; set; }
        public RelayCommand FerienplanungCommand { get; set; }
        public RelayCommand LehrlingeCommand { get; set; }
        public RelayCommand DispositionCommand { get; set; }
        public RelayCommand WochenplanungCommand { get; set; }


        /// <summary>
        /// References to the child view models for each navigation area, exposed for binding; each
        /// is null until it is assigned.
        /// </summary>
        public ProjektOfferteViewModel ProjektOfferteContext { get; set; }
        public TicketübersichtViewModel TicketübersichtContext { get; set; }
        public ArtikelViewModel ArtikelContext { get; set; }
        public AdressenViewModel AdressenContext { get; set; }
        public PersonalViewModel PersonalContext { get; set; }
        public SollstundenViewModel SollstundenContext { get; set; }
        public LohngruppeViewModel LohngruppeContext { get; set; }
        public MehrwertsteuerViewModel MehrwertsteuerContext { get; set; }
        public TextViewModel TextContext { get; set; }
        public StundenverwaltungViewModel StundenverwaltungContext { get; set; }
        public ProjektViewViewModel ProjektViewContext { get; set; }
        public StundenerfassungMonatViewModel StundenerfassungMonatContext { get; set; }
        public StundenerfassungProjektViewModel StundenerfassungProjektContext { get; set; }
        public UserViewModel UserContext { get; set; }
        public ProfileViewModel ProfileContext { get; set; }
        public OfferteTemplateViewModel OfferteTemplateContext { get; set; }
        public KreditorCheckViewModel KreditorCheckContext { get; set; }
        public FerienplanungViewModel FerienplanungContext { get; set; }
        public LehrlingeViewModel LehrlingeContext { get; set; }
        public StandortViewModel StandortContext { get; set; }
        public FahrzeugViewModel FahrzeugContext { get; set; }
        public RabattViewModel RabattContext { get; set; }
        public VersandViewModel VersandContext { get; set; }
        public BuchhaltungViewModel BuchhaltungContext { get; set; }
        public ProjektMitarbeiterViewModel ProjektMitarbeiterContext { get; set; }
        public RecyclingViewModel RecyclingContext { get; set; }
        public RecKursViewModel KursContext { get; set; }
        public RecMargeViewModel RecMargeContext { get; set; }
        public RecAbfallartenViewModel RecAbfallartenContext { get; set; }
        public RecGebindeViewModel RecGebindeContext { get; set; }
        public RecBereitstellungenViewModel RecBereitstellungenContext { get; set; }
        public AnlassViewModel AnlassContext { get; set; }
        public AllgemeineDokumenteViewModel AllgemeineDokumenteContext { get; set; }
        public MandantViewModel MandantContext { get; set; }
        public ZolldeklarationViewModel ZolldeklarationContext { get; set; }


        /// <summary>
        /// View models for the tabs inside the project data area, kept separate from the area view
        /// models above.
        /// </summary>
        public ProjektDatenTabViewModel ProjektDatenContext { get; set; }
        public DokumentTabViewModel DokumentContext { get; set; }
        public KreditorenTabViewModel KreditorenContext { get; set; }
        public LagermaterialTabViewModel LagermaterialContext { get; set; }
        public TicketTabViewModel TicketContext { get; set; }
        public StundenfreigabeTabViewModel StundenfreigabeContext { get; set; }
        public MobilienTabViewModel MobilienContext { get; set; }
        public CockpitTabViewModel CockpitContext { get; set; }
        public AbzugTabViewModel AbzugContext { get; set; }
        public EmailTabViewModel EmailContext { get; set; }
        public BilderTabViewModel BilderContext { get; set; }

        /// <summary>
        /// Stands apart from the tab group and is bound like the area contexts.
        /// </summary>
        public WochenplanungViewModel WochenplanungContext { get; set; }

        /// <summary>
        /// These visibility flags read through to static TableTxt values on every get and raise no
        /// notification, so a change there shows only when the binding reads the value again.
        /// </summary>
        public bool IsArtikelVisible
        {
            get { return TableTxt.IsArtikelVisible; }
        }

        public bool IsMittagessenVisible
        {
            get { return TableTxt.IsMittagessenVisible; }
        }

        public bool IsKmPVisible
        {
            get { return TableTxt.IsKmPVisible; }
        }

        public bool IsKmGVisible
        {
            get { return TableTxt.IsKmGVisible; }
        }

        public bool IsMobilieVisible
        {
            get { return TableTxt.IsMobilieVisible; }
        }

        /// <summary>
        /// Backed by a field with change notification, so toggling it from code updates the view at
        /// once.
        /// </summary>
        public bool IsApplicationButtonVisible
        {
            get
            {
                return _isApplicationButtonVisible;
            }
            set
            {
                _isApplicationButtonVisible = value;
                OnPropertyChanged(() => IsApplicationButtonVisible);
            }
        }

        /// <summary>
        /// Setting it also raises FerienplanungBackground, because that brush is computed from this
        /// field and has no setter to notify on its own.
        /// </summary>
        public bool IsFerienplanungHighlighted
        {
            get
            {
                return _isFerienplanungHighlighted;
            }
            set
            {
                _isFerienplanungHighlighted = value;
                OnPropertyChanged(() => IsFerienplanungHighlighted);
                OnPropertyChanged(() => FerienplanungBackground);
            }
        }

        /// <summary>
        /// Yellow while highlighted, otherwise null; in WPF a null Background draws no fill, so the
        /// default look returns.
        /// </summary>
        public SolidColorBrush FerienplanungBackground
        {
            get
            {
                // Reads the backing field directly, so it matches whatever value the setter stored
                // last.
                if (_isFerienplanungHighlighted)
                    return BrushesExt.SolidYellow;
                else
                    return null;
            }
        }

        /// <summary>
        /// Lower-case names that pass through the static Utils flags so XAML can bind to them as
        /// instance properties.
        /// </summary>
        public bool isBDE
        {
            get { return Utils.isBDE; }
        }

        public bool isKiKartei
        {
            get { return Utils.isKiKartei; }
        }
        #endregion Properties
    }
}
