/*
 * Models one row of a cockpit tree, linked through Parent and Childs, with planned (Soll), actual
 * (Ist), open (Offen) and forecast (VIst) values. It also holds the UI state that decides whether
 * the material and hour fields are editable or read-only. Only a few properties raise change
 * notification through OnPropertyChanged: the editable money values, expansion, the icon and the
 * visibility flags. Each visibility flag also notifies the Visibility and colour properties
 * derived from it. VIst is computed from IstF and the open amounts until something assigns it,
 * after which the assigned value is returned. The tooltip texts are looked up through TableTxt
 * under the "config" group on every read.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MELVELIX.ViewModel
{
    public class CockbitItem : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the properties that raise change notification; each setter writes its
        /// field only when the value actually changes.
        /// </summary>
        private double? _offenStdH;
        private double? _offenStdF;
        private double? _offenMat;
        private double? _gewinn;
        /// <summary>
        /// Becomes true on the first assignment to VIst and switches the getter from the computed
        /// sum to _vIst; nothing in this class sets it back to false.
        /// </summary>
        private bool _overwriteVIst;
        private double? _vIst;
        private bool _isExpanded;
        private string _icon;
        private bool _isMatEditVisible;
        private bool _isMatReadOnlyVisible;
        private bool _isStdEditVisible;
        private bool _isStdReadOnlyVisible;
        private double? _calcF;

        public CockbitItem()
        {
            // Childs is created empty so children can be added right away; Parent is left null and
            // must be assigned by whoever builds the tree.
            Childs = new List<CockbitItem>();
        }

        public int Level
        {
            get; set;
        }

        public Constants.CockbitItemType ItemType
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public int ProjId
        {
            get; set;
        }

        public int ProjStruktId
        {
            get; set;
        }

        public int AbschnittId
        {
            get; set;
        }

        public int? RegieArtikelId
        {
            get; set;
        }

        public int? ArbeitsartId
        {
            get; set;
        }

        public int Id
        {
            get; set;
        }

        public projstrukt Projstrukt
        {
            get; set;
        }

        public bool HasChangeEvent
        {
            get; set;
        }

        public bool ExcelAusgabe
        {
            get; set;
        }

        public bool IsOfferte
        {
            get; set;
        }

        public bool IsInCalc
        {
            get; set;
        }

        public double SortId
        {
            get; set;
        }

        public double Stundensatz
        {
            get; set;
        }
        public projstrukt TeilProjekt
        {
            get; set;
        }

        public string TooltipIst
        {
            get; set;
        }

        public string TooltipVIst
        {
            get; set;
        }

        public string TooltipSoll
        {
            get; set;
        }

        public string TooltipOffenMat
        {
            get; set;
        }

        public string TooltipOffenStd
        {
            get; set;
        }

        public System.Windows.Media.Brush CalcBackground
        {
            // Depends only on IsOfferte, which has a plain setter without notification, so a
            // change to IsOfferte is picked up only when a binding reads this value again.
            get { return IsOfferte ? BrushesExt.ReadOnlyBrush : Brushes.Transparent; }
        }

        public bool IsCalcVisible
        {
            get { return IsOfferte; }
        }

        public double? CalcF
        {
            get { return _calcF; }
            set
            {
                // Nullable comparison, so null to 0 counts as a change and raises a notification,
                // while setting the same value again raises none.
                if (_calcF != value)
                {
                    _calcF = value;
                    OnPropertyChanged(() => CalcF);
                }
            }
        }

        public double? Gewinn
        {
            get { return _gewinn; }
            set
            {
                if (_gewinn != value)
                {
                    _gewinn = value;
                    OnPropertyChanged(() => Gewinn);
                }
            }
        }

        public double? OffenStdH
        {
            get { return _offenStdH; }
            set
            {
                if (_offenStdH != value)
                {
                    _offenStdH = value;
                    OnPropertyChanged(() => OffenStdH);
                }
            }
        }

        public double? OffenStdF
        {
            get { return _offenStdF; }
            set
            {
                if (_offenStdF != value)
                {
                    _offenStdF = value;
                    OnPropertyChanged(() => OffenStdF);
                    // VIst is derived from OffenStdF when it is not overwritten, so its bindings
                    // are told to refresh as well.
                    OnPropertyChanged(() => VIst);
                }
            }
        }

        public double? OffenMat
        {
            get { return _offenMat; }
            set
            {
                if (_offenMat != value)
                {
                    _offenMat = value;
                    OnPropertyChanged(() => OffenMat);
                    // Same reason as in OffenStdF: OffenMat is part of the computed VIst.
                    OnPropertyChanged(() => VIst);
                }
            }
        }

        public double? VIst
        {
            get
            {
                // After an assignment the stored value is returned as it is, even null, and later
                // changes to OffenMat or OffenStdF no longer affect the result.
                if (_overwriteVIst)
                    return _vIst;
                else
                    return IstF + (OffenMat ?? 0) + (OffenStdF ?? 0);
            }
            set
            {
                // The setter has no equality check, so every assignment marks VIst as overwritten
                // and raises a notification, even with an unchanged value.
                _overwriteVIst = true;
                _vIst = value;
                OnPropertyChanged(() => VIst);
            }
        }

        public double? IstH
        {
            get; set;
        }

        public double IstF
        {
            // IstF has no change notification, so changing it does not refresh a computed VIst
            // that is already shown.
            get; set;
        }

        public double? SollH
        {
            get; set;
        }

        public double SollF
        {
            get; set;
        }

        #region CockpitZeile

        public double StdGKZ
        {
            get; set;
        }

        public double MatGKZ
        {
            get; set;
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged(() => IsExpanded);
                }
            }
        }

        public string Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    OnPropertyChanged(() => Icon);
                }
            }
        }

        public Visibility MatVisibility
        {
            // The material field is shown when it is either editable or read-only, and collapsed
            // only when both flags are false.
            get { return IsMatEditVisible || IsMatReadOnlyVisible ? Visibility.Visible : Visibility.Collapsed; }
        }

        public System.Windows.Media.Brush MatBackColor
        {
            // White marks an editable field; any other state uses the shared read-only brush.
            get { return IsMatEditVisible ? Brushes.White : BrushesExt.ReadOnlyBrush; }
        }

        public bool IsMatEditVisible
        {
            get { return _isMatEditVisible; }
            set
            {
                if (_isMatEditVisible != value)
                {
                    _isMatEditVisible = value;
                    OnPropertyChanged(() => IsMatEditVisible);
                    // Both derived properties depend on this flag, so both are notified.
                    OnPropertyChanged(() => MatVisibility);
                    OnPropertyChanged(() => MatBackColor);
                }
            }
        }

        public bool IsMatReadOnlyVisible
        {
            get { return _isMatReadOnlyVisible; }
            set
            {
                if (_isMatReadOnlyVisible != value)
                {
                    _isMatReadOnlyVisible = value;
                    OnPropertyChanged(() => IsMatReadOnlyVisible);
                    // MatBackColor depends only on the edit flag, so only MatVisibility is
                    // notified here.
                    OnPropertyChanged(() => MatVisibility);
                }
            }
        }

        public bool IsStdEditVisible
        {
            get { return _isStdEditVisible; }
            set
            {
                if (_isStdEditVisible != value)
                {
                    _isStdEditVisible = value;
                    OnPropertyChanged(() => IsStdEditVisible);
                    OnPropertyChanged(() => StdVisibility);
                    // Same pattern as the material flags: visibility and colour both derive from
                    // the edit flag.
                    OnPropertyChanged(() => StdBackColor);
                }
            }
        }

        public bool IsStdReadOnlyVisible
        {
            get { return _isStdReadOnlyVisible; }
            set
            {
                if (_isStdReadOnlyVisible != value)
                {
                    _isStdReadOnlyVisible = value;
                    OnPropertyChanged(() => IsStdReadOnlyVisible);
                    // StdBackColor ignores the read-only flag, so only StdVisibility needs
                    // refreshing.
                    OnPropertyChanged(() => StdVisibility);
                }
            }
        }
        public Visibility StdVisibility
        {
            get { return IsStdEditVisible || IsStdReadOnlyVisible ? Visibility.Visible : Visibility.Collapsed; }
        }

        public System.Windows.Media.Color StdBackColor
        {
            // Unlike MatBackColor, this returns a Color rather than a Brush: White when editable,
            // otherwise Red.
            get { return IsStdEditVisible ? Colors.White : Colors.Red; }
        }

        //for Tree structure
        public CockbitItem Parent
        {
            get; set;
        }

        public List<CockbitItem> Childs
        {
            get; set;
        }

        #endregion CockpitZeile

        public Brush VIstStdBackColor
        {
            get; set;
        }

        public Brush VIstMatBackColor
        {
            get; set;
        }

        public DateTime? StkHeadDatum
        {
            get; set;
        }

        /// <summary>
        /// The following detail values are plain auto-properties without change notification, so
        /// they should be filled in before the row is bound.
        /// </summary>
        public double? MobilieAnzahl
        {
            get; set;
        }

        public DateTime? MobilieDatum
        {
            get; set;
        }

        public double? MobilieEKP
        {
            get; set;
        }

        public string MobilieEinheit
        {
            get; set;
        }

        public double? MobilieGKZ
        {
            get; set;
        }

        public double MobilieBetrag
        {
            get; set;
        }

        public double MobilieTotal
        {
            get; set;
        }

        public DateTime? KreditorHeadDatum
        {
            get; set;
        }

        public double? KreditorHeadRechnungbetrag
        {
            get; set;
        }

        public double? KreditorHeadSkonto
        {
            get; set;
        }

        public string KreditorHeadKunde
        {
            get; set;
        }

        public string KreditorStatus
        {
            get; set;
        }

        public double? KreditorBrutto
        {
            get; set;
        }

        public string KreditorBemerkung
        {
            get; set;
        }

        public double? KreditorGKZ
        {
            get; set;
        }

        public double? KreditorSkonto
        {
            get; set;
        }

        public double KreditorTotal
        {
            get; set;
        }

        public double StdBuchungAnzahl
        {
            get; set;
        }

        public string StdBuchungBemerkung
        {
            get; set;
        }

        public DateTime StdBuchungDatum
        {
            get; set;
        }

        public bool? StdBuchungFreigabe
        {
            get; set;
        }

        public int StdBuchungKMG
        {
            get; set;
        }

        public int StdBuchungKMP
        {
            get; set;
        }

        public bool StdBuchungMittag
        {
            get; set;
        }

        public bool StdBuchungRegie
        {
            get; set;
        }

        public DateTime? RechnungDatum
        {
            get; set;
        }

        public double? RechnungBetrag
        {
            get; set;
        }

        public DateTime? ZahlungDatum
        {
            get; set;
        }

        public double? ZahlungBetrag
        {
            get; set;
        }

        public string TooltipIstH
        {
            // The text is fetched again on every read; txt_name is read straight off whatever
            // GetTxt returns.
            get { return TableTxt.GetTxt("config", "TooltipIstH").txt_name; }
        }

        public string TooltipIstFr
        {
            get { return TableTxt.GetTxt("config", "TooltipIstFr").txt_name; }
        }

        public string TooltipOffenStdH
        {
            get { return TableTxt.GetTxt("config", "TooltipOffenStdH").txt_name; }
        }

        public string TooltipOffenStdFr
        {
            get { return TableTxt.GetTxt("config", "TooltipOffenStdFr").txt_name; }
        }

        public string TooltipOffenMatFr
        {
            get { return TableTxt.GetTxt("config", "TooltipOffenMatFr").txt_name; }
        }

        public string TooltipVIstFr
        {
            get { return TableTxt.GetTxt("config", "TooltipVIstFr").txt_name; }
        }

        public string TooltipSollH
        {
            get { return TableTxt.GetTxt("config", "TooltipSollH").txt_name; }
        }

        public string TooltipSollFr
        {
            get { return TableTxt.GetTxt("config", "TooltipSollFr").txt_name; }
        }

        public string TooltipCalcFr
        {
            // The configured text serves as a format string, with StdGKZ passed as argument {0}
            // and MatGKZ as argument {1}.
            get { return string.Format(TableTxt.GetTxt("config", "TooltipCalcFr").txt_name, StdGKZ, MatGKZ); }
        }

        public string TooltipGewinnFr
        {
            get { return TableTxt.GetTxt("config", "TooltipGewinnFr").txt_name; }
        }

        public string IstProzent
        {
            get; set;
        }

        public bool IstProzentVisible
        {
            // True when IstProzent is null or empty, meaning the flag is set when there is no
            // percentage text.
            get { return string.IsNullOrEmpty(IstProzent); }
        }

        public string VIstProzent
        {
            get; set;
        }

        public bool VIstProzentVisible
        {
            // Same rule as IstProzentVisible, applied to VIstProzent.
            get { return string.IsNullOrEmpty(VIstProzent); }
        }

        public string SollProzent
        {
            get; set;
        }

        public bool SollProzentVisible
        {
            // Same rule as IstProzentVisible, applied to SollProzent.
            get { return string.IsNullOrEmpty(SollProzent); }
        }

        public bool ZusammengefassterAbschnitt
        {
            // Like the other plain auto-properties here, changing this after binding raises no
            // change notification.
            get; set;
        }
    }
}
