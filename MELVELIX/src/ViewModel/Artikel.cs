/*
 * Wraps one `art` entity as a node in a tree of view models for WPF binding, linked to its parent
 * through Parent, to its children through Childs and to its reference copies through Refs. Most
 * property setters write straight into the entity, save it at once through SaveArtikel, push the
 * value to every reference, and raise change notifications. Cost fields are recalculated by
 * UpdateKostenUndPreise, which works from this node's children and then upward through article
 * parents. A per-instance flag stops a node's own price setters from recalculating again while it
 * is updating, and a static flag shared by all instances stops the category-wide surcharge
 * question from being asked again inside its own recursion.
 */
namespace MELVELIX.ViewModel
{
    using BDEModel;
    using MELVELIX.Service;
    using MELVELIX.Utilities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    public class Artikel : BaseViewModel
    {
        /// <summary>
        /// Handler type for SortArtikel; it receives the node whose name changed.
        /// </summary>
        public delegate void SortArtikelDelegate(Artikel art);

        /// <summary>
        /// Raised by the ArtName setter after the new name is saved and announced, so a subscriber
        /// can re-sort this node among its siblings.
        /// </summary>
        public event SortArtikelDelegate SortArtikel;

        private art _art;

        private Artikel _parent;

        private bool _isExpanded;

        /// <summary>
        /// Per-instance guard for the quantity, EKP and GKZ setters and UpdateKurs. While it is
        /// true, setting ArtMenge, ArtEKP or ArtGKZ on this same node only stores and saves the
        /// value. This is how UpdateKostenUndPreise can write ArtEKP and ArtGKZ without starting
        /// itself again. Other nodes have their own flag, so setters called on them still
        /// recalculate.
        /// </summary>
        private bool _updatingPrice;

        /// <summary>
        /// Static, so it is shared by every Artikel. It is true only while UpdateGKZRekursiv runs.
        /// The ArtGKZ setters of other nodes called during that recursion then skip the
        /// confirmation question.
        /// </summary>
        private static bool _updateUpdateGKZ;

        /// <summary>
        /// The three brushes are chosen by ArtFontColor.
        /// </summary>
        private static readonly Brush _blackColor = Brushes.Black;

        private static readonly Brush _redColor = Brushes.Red;

        private static readonly Brush _blueColor = Brushes.Blue;


        private bool _isLagerExpanded;


        private bool _isMobilieExpanded;

        /// <summary>
        /// A new node starts with empty Childs and Refs lists and is visible. Art, Parent and
        /// TxtSys stay unset until they are assigned.
        /// </summary>
        public Artikel()
        {
            Childs = new ObservableCollection<Artikel>();
            Refs = new List<Artikel>();
            ItemVisibility = Visibility.Visible;
        }

        /// <summary>
        /// When true, SaveArtikel returns at once, so setters change the entity and notify but
        /// write nothing to the database.
        /// </summary>
        public bool MenuHolder { get; set; }

        public string NameAndPrize
        {
            get
            {
                // Articles show their name and cost with two decimals, and a null cost shows as
                // 0.00. For example, name "Schraube" with cost 1.5 gives "Schraube (CHF 1.50)".
                // Every other node type shows ArtGuiName.
                if (IsArtikel) return string.Format(Art.art_name + " (CHF {0:N2})", Art.art_selbstkosten ?? 0);
                return ArtGuiName;
            }
        }

        public Visibility ItemVisibility
        {
            get => _itemVisibility;
            set
            {
                if (_itemVisibility != value)
                {
                    _itemVisibility = value;
                    OnPropertyChanged(() => ItemVisibility);
                }
            }
        }

        public Visibility ArtikelAuswahlVisibility => ArtAktiv ? Visibility.Visible : Visibility.Collapsed;

        public Visibility ActivVisibility => ArtAktiv ? Visibility.Visible : Visibility.Collapsed;

      

        /// <summary>
        /// True only for a saved (non-zero id), active entity that is either not an article, or an
        /// article with the stock flag set. A null stock flag counts as false.
        /// </summary>
        public bool LagermaterialVisible => Art.art_id != 0 && Art.art_aktiv && (!IsArtikel || (Art.art_lager ?? false));

        public virtual string Icon => ArtikelIcon.GetArtikelIcon(Art);

        /// <summary>
        /// This base version returns null; derived view models can override it to supply
        /// context-menu entries.
        /// </summary>
        public virtual IEnumerable GetMenuItems()
        {
            return null;
        }

       
        /// <summary>
        /// Quantity times cost, or null when either value is null.
        /// </summary>
        public double? ArtikelSumme => (Art.art_menge * Art.art_selbstkosten);
        

        public List<txt> Währungen => TableTxt.GetWährungen();

        public string TxtSys { get; set; }

        public string ArtikelEinheit => TableTxt.GetEinheit(Art.txt_einheit_id ?? 0);

        /// <summary>
        /// The Is… flags compare TxtSys, the txt_sys code of the type text referenced by
        /// txt_art_id, with fixed codes. The Art and TxtArtId setters and Init set TxtSys, so these
        /// flags are only meaningful after one of them has run.
        /// </summary>
        public bool IsBereich => TxtSys == "bereich";

        public bool IsAbschnitt => TxtSys == "abschnitt";

        public bool IsDefaultAbschnitt => TxtSys == "defaultabschnitt";

        public bool IsArbeitsart => TxtSys == "arbeitsart";

        public bool IsMobilie => TxtSys == "mobilie";

        public bool IsKategorie => TxtSys == "kat";

        public bool IsArtikel => TxtSys == "art";

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged(() => IsExpanded);
                }
            }
        }

        public bool IsLagerExpanded
        {
            get => _isLagerExpanded;
            set
            {
                if (_isLagerExpanded != value)
                {
                    _isLagerExpanded = value;
                    OnPropertyChanged(() => IsLagerExpanded);
                }
            }
        }

        public bool IsMobilieExpanded
        {
            get => _isMobilieExpanded;
            set
            {
                if (_isMobilieExpanded != value)
                {
                    _isMobilieExpanded = value;
                    OnPropertyChanged(() => IsMobilieExpanded);
                }
            }
        }

        /// <summary>
        /// Assigning an entity looks up its type text to set TxtSys, then opens Bereich and
        /// Abschnitt nodes and leaves the rest collapsed. Assigning null stores null but keeps the
        /// previous TxtSys and sends no notification.
        /// </summary>
        public art Art
        {
            get => _art;
            set
            {
                if (_art != value)
                {
                    _art = value;
                    if (_art != null)
                    {
                        TxtSys = TableTxt.GetTxt(Art.txt_art_id).txt_sys;
                        IsExpanded = IsBereich || IsAbschnitt;
                        OnPropertyChanged(() => Art);
                        OnPropertyChanged(() => Icon);
                    }
                }
            }
        }

        public Preis Preis { get; set; }

        /// <summary>
        /// Inserts the entity when its id is 0 and updates it otherwise, saving in both cases. A
        /// new entity is also registered in TableArt.ArtikelDictionary, keyed by the art_id read
        /// after SaveChanges, and in TableArt.AllArtikel. On any exception the error is shown and
        /// the entity is detached from the context, so it is no longer tracked by that context and
        /// the exception is not rethrown.
        /// </summary>
        public void SaveArtikel()
        {
            try
            {
                if (MenuHolder) return;
                if (Art.art_id == 0)
                {
                    DBService.BDE.AddToart(Art);
                    DBService.BDE.SaveChanges();
                    TableArt.ArtikelDictionary.Add(Art.art_id, this);
                    TableArt.AllArtikel.Add(Art);
                }
                else
                {
                    DBService.BDE.UpdateObject(Art);
                    DBService.BDE.SaveChanges();
                }
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("System Error", e);
                DBService.BDE.Detach(Art);
            }
        }

        /// <summary>
        /// Copies the type code and a fixed set of entity fields from source onto this node's
        /// existing entity. It does not save and raises no notification, so the caller must persist
        /// the result. Returns at once when Art is null.
        /// </summary>
        public void Init(Artikel source, bool referenz)
        {
            if (Art == null) return;
            TxtSys = source.TxtSys;
            IsExpanded = IsBereich || IsAbschnitt;
            Art.art_aktiv = source.Art.art_aktiv;
            Art.art_beschreibung = source.Art.art_beschreibung;
            Art.art_ekp = source.Art.art_ekp;
            Art.art_foto = source.Art.art_foto;
            Art.art_gkz = source.Art.art_gkz;
            Art.art_hnr = source.Art.art_hnr;
            Art.art_kurzbez = source.Art.art_kurzbez;
            Art.art_lager = source.Art.art_lager;
            Art.art_lagerbestandIst = source.Art.art_lagerbestandIst;
            Art.art_lagerbestandSoll = source.Art.art_lagerbestandSoll;
            Art.art_menge = source.Art.art_menge;
            Art.art_mindestbestellmenge = source.Art.art_mindestbestellmenge;
            Art.art_name = source.Art.art_name;
            Art.art_nr = source.Art.art_nr;
            Art.art_pos = source.Art.art_pos;
            Art.art_selbstkosten = source.Art.art_selbstkosten;
            Art.art_sort = source.Art.art_sort;
            Art.art_verpackungseinheit = source.Art.art_verpackungseinheit;
            Art.txt_art_id = source.Art.txt_art_id;
            Art.txt_einheit_id = source.Art.txt_einheit_id;
            Art.txt_produktiv_id = source.Art.txt_produktiv_id;
            Art.art_idto = source.Art.art_idto;
            Art.art_arbeitsart = source.Art.art_arbeitsart;
            Art.art_mobilie = source.Art.art_mobilie;
            Art.txt_arbeitstyp_id = source.Art.txt_arbeitstyp_id;
            Art.art_regie = source.Art.art_regie;
            // For a reference, art_idfrom points at the source's own original when source is
            // itself a reference, otherwise at the source. A reference of a reference therefore
            // still points at the first original.
            if (referenz) Art.art_idfrom = source.Art.art_idfrom ?? source.Art.art_id;
            if (Utils.isKiKartei)
            {
                Art.kunde_id = source.Art.kunde_id;
            }
        }

        /// <summary>
        /// Recalculates this node's cost and then that of every ancestor that is an article.
        /// Callers set _updatingPrice first, so the ArtEKP and ArtGKZ writes below only store and
        /// save on this node.
        /// </summary>
        public void UpdateKostenUndPreise()
        {
            var selbstkosten = 0.0;
            var ekpMenge = 0.0;
            if (Art == null) return;
            // Leaf: cost = EKP × (1 + GKZ); for example, EKP 10 and GKZ 0.2 give 12. If either
            // value is null, the cost is set to 0.
            if (Childs.Count == 0)
            {
                if (Art.art_ekp != null && Art.art_gkz != null)
                {
                    selbstkosten = Art.art_ekp.Value * (1 + Art.art_gkz.Value);
                }
            }
            else
            {
                // Only active children with non-null values count, each weighted by its quantity.
                // Example: child A with cost 12, EKP 10 and quantity 2, plus child B with cost 5,
                // EKP 5 and quantity 4, give cost 44 and EKP 40.
                foreach (var child in Childs)
                {
                    if (child.Art.art_selbstkosten != null && child.Art.art_menge != null && child.Art.art_aktiv)
                    {
                        selbstkosten += child.Art.art_selbstkosten.Value * child.Art.art_menge.Value;
                    }
                    if (child.Art.art_ekp != null && child.Art.art_menge != null && child.Art.art_aktiv)
                    {
                        ekpMenge += child.Art.art_ekp.Value * child.Art.art_menge.Value;
                    }
                }

                ArtEKP = ekpMenge;
                // Continuing the example, GKZ = 44 / 40 − 1 = 0.1. When the weighted EKP is 0, GKZ
                // keeps its previous value, which avoids a division by zero.
                if (ekpMenge != 0) ArtGKZ = selbstkosten / ekpMenge - 1;
            }

            ArtSelbstkosten = selbstkosten;

            // Update Parents
            var parent = Parent;
            // The walk stops at the first ancestor that is not an article, such as a category or
            // section, or at the root.
            while (parent != null && parent.IsArtikel)
            {
                selbstkosten = 0.0;
                ekpMenge = 0.0;
                foreach (var item in parent.Childs)
                {
                    // Inactive children are skipped. In this loop cost is weighted by quantity,
                    // with nulls treated as 0, while EKP values are added unweighted.
                    if (!item.Art.art_aktiv) continue;
                    selbstkosten += (item.Art.art_menge ?? 0) * (item.Art.art_selbstkosten ?? 0);
                    ekpMenge += item.Art.art_ekp ?? 0;
                }
                // These are ordinary setters on the parent. They save it, and because
                // _updatingPrice belongs to each instance, the parent's ArtEKP and ArtGKZ setters
                // can start the parent's own recalculation and reference updates.
                parent.ArtSelbstkosten = selbstkosten;
                parent.ArtEKP = ekpMenge;
                if (ekpMenge != 0) parent.ArtGKZ = selbstkosten / ekpMenge - 1;
                parent = parent.Parent;
            }            
        }

        /// <summary>
        /// Changing the parent raises a change notification for Art, not for Parent.
        /// </summary>
        public Artikel Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                if (_parent != value)
                {
                    _parent = value;
                    OnPropertyChanged(() => Art);
                }
            }
        }

        public ObservableCollection<Artikel> Childs { get; set; }
        /// <summary>
        /// Nodes that copy this node (their art_idfrom leads back to it). The Update…Referenced…
        /// methods push changes into this list and recursively into each entry's own Refs.
        /// </summary>
        public List<Artikel> Refs { get; set; }

        public int? ArtIdFrom
        {
            // Null when no entity is set. A null value marks an original, and a value marks a
            // reference to another entity id.
            get => Art?.art_idfrom;
            set
            {
                if (Art.art_idfrom != value)
                {
                    Art.art_idfrom = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtIdFrom);
                    OnPropertyChanged(() => Icon);
                }
            }
        }

        /// <summary>
        /// The getter and setter read Art directly, so they need an entity to be set. The setter
        /// saves first, then cascades to dependent entries when this node is a RecRohmaterial, and
        /// then refreshes colour and icon.
        /// </summary>
        public bool ArtAktiv
        {
            get => Art.art_aktiv;
            set
            {
                if (Art.art_aktiv != value)
                {
                    Art.art_aktiv = value;
                    SaveArtikel();
                    if (this is RecRohmaterial) AcivateArtikel(Art.art_id, value);
                    OnPropertyChanged(() => Art);
                    OnPropertyChanged(() => ArtAktiv);
                    OnPropertyChanged(() => Icon);
                    OnPropertyChanged(() => ArtFontColor);
                }
            }
        }

        /// <summary>
        /// Scans every registered view model in TableArt.ArtikelDictionary for entries whose
        /// art_id_rohmaterial equals the given id. Each match gets the same active flag, which runs
        /// its own ArtAktiv setter and saves it, and is shown when activated or collapsed when
        /// deactivated.
        /// </summary>
        private void AcivateArtikel(int artAId, bool value)
        {
            foreach (var art in TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_id_rohmaterial == artAId))
            {
                art.Value.ArtAktiv = value;
                art.Value.ItemVisibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Inactive is red, active with the stock flag set is blue, and every other active node is
        /// black.
        /// </summary>
        public Brush ArtFontColor => ArtAktiv ? ((ArtLager ?? false) ? _blueColor : _blackColor) : _redColor;

        /// <summary>
        /// Only root nodes (no parent) are bold.
        /// </summary>
        public FontWeight ArtFontWeight => Parent == null ? FontWeights.Bold : FontWeights.Normal;

        /// <summary>
        /// Only the blank icon is drawn smaller.
        /// </summary>
        public int IconSize => (Icon == "/MELVELIX;component/images/leer.png" ? 16 : 24);

        /// <summary>
        /// Changing the type re-reads TxtSys so the Is… flags follow, but the expanded state is not
        /// set again here.
        /// </summary>
        public int? TxtArtId
        {
            get => Art.txt_art_id;
            set
            {
                if (Art.txt_art_id != value)
                {
                    Art.txt_art_id = value;
                    TxtSys = TableTxt.GetTxt(Art.txt_art_id).txt_sys;
                    SaveArtikel();
                    OnPropertyChanged(() => TxtArtId);
                    OnPropertyChanged(() => Icon);
                }
            }
        }

        /// <summary>
        /// Like most master-data setters below, this one pushes the new value into all references
        /// before saving this entity. The references are therefore saved before this node.
        /// </summary>
        public bool? ArtLager
        {
            get => Art.art_lager;
            set
            {
                if (Art.art_lager != value)
                {                    
                    Art.art_lager = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => ArtLager);
                    OnPropertyChanged(() => LagermaterialVisible);
                    OnPropertyChanged(() => ArtFontColor);
                }
            }
        }

        public bool ArtRegie
        {
            // A stored null reads as false. In the setter, null is unequal to both true and false,
            // so the first assignment always writes and saves.
            get => (Art.art_regie ?? false);
            set
            {
                if (Art.art_regie != value)
                {
                    Art.art_regie = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => ArtRegie);
                }
            }
        }

        public bool ArtFreigabe
        {
            get => (Art.art_freigabe ?? false);
            set
            {
                if (Art.art_freigabe != value)
                {
                    Art.art_freigabe = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => ArtFreigabe);
                }
            }
        }

        public virtual string RecName { get; set; }

        public virtual string RecNr { get; set; }

        /// <summary>
        /// Sections are prefixed with their position, for example position "2.1" and name "Rohbau"
        /// give "2.1 Rohbau".
        /// </summary>
        public string ArtGuiName => (IsAbschnitt ? Art.art_pos + " " + Art.art_name : Art.art_name);

        /// <summary>
        /// Wraps the display name to a width that shrinks with depth in the tree. Depth is found by
        /// walking Parent up to the root.
        /// </summary>
        public string ArtGuiTreeName
        {
            get
            {
                var breite = 0;
                var part = this;
                while (part.Parent != null)
                {
                    breite++;
                    part = part.Parent;
                }
                // Width is 49 at the root, 46 at depth 1, 43 at depth 2 and 40 below that. A
                // 60-character name at depth 1 is wrapped at 46 with CRLF, while a 30-character
                // name is returned unchanged.
                switch (breite)
                {
                    case 0:
                        breite = 49;
                        break;
                    case 1:
                        breite = 46;
                        break;
                    case 2:
                        breite = 43;
                        break;
                    default:
                        breite = 40;
                        break;
                }
                return ArtGuiName.Length > breite ? Utils.WordWrap(ArtGuiName, breite, "\r\n") : ArtGuiName;
            }
        }

        public string ArtName
        {
            get => Art.art_name;
            set
            {
                if (Art.art_name != value)
                {
                    Art.art_name = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => ArtName);
                    OnPropertyChanged(() => NameAndPrize);
                    OnPropertyChanged(() => ArtGuiName);
                    OnPropertyChanged(() => ArtGuiTreeName);
                    // Raised only after saving and notifying, so a handler re-sorts using the new
                    // name.
                    if (SortArtikel != null) SortArtikel(this);
                }
            }
        }

        public string ArtNr
        {
            get => Art.art_nr;
            set
            {
                if (Art.art_nr != value)
                {
                    Art.art_nr = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => ArtNr);
                }
            }
        }

        public string VerpackungsEinheit
        {
            get => Art.art_verpackungseinheit;
            set
            {
                if (Art.art_verpackungseinheit != value)
                {
                    Art.art_verpackungseinheit = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => VerpackungsEinheit);
                }
            }
        }

        public string ArtHnr
        {
            get => Art.art_hnr;
            set
            {
                if (Art.art_hnr != value)
                {
                    Art.art_hnr = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => ArtHnr);
                }
            }
        }

        public int? AdrId
        {
            get => Art.adr_id;
            set
            {
                if (Art.adr_id != value)
                {
                    Art.adr_id = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => AdrId);
                }
            }
        }

        public int? ArbeitsartDispoId
        {
            get => Art.txt_arbeitsart_id;
            set
            {
                if (Art.txt_arbeitsart_id != value)
                {
                    Art.txt_arbeitsart_id = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => ArbeitsartDispoId);
                }
            }
        }

        public double? Mindestbestand
        {
            get => Art.art_lagerbestandSoll;
            set
            {
                if (Art.art_lagerbestandSoll != value)
                {
                    Art.art_lagerbestandSoll = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => Mindestbestand);
                }
            }
        }

        public double? Bestellmenge
        {
            get => Art.art_mindestbestellmenge;
            set
            {
                if (Art.art_mindestbestellmenge != value)
                {
                    Art.art_mindestbestellmenge = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => Bestellmenge);
                }
            }
        }

        public int? TxtEinheitId
        {
            get => Art.txt_einheit_id;
            set
            {
                if (Art.txt_einheit_id != value)
                {
                    Art.txt_einheit_id = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => TxtEinheitId);
                }
            }
        }

        /// <summary>
        /// Besides saving, a quantity change recalculates costs up the article parents, copies the
        /// quantity into all references, and then updates the matching child in each reference of
        /// the parent.
        /// </summary>
        public double? ArtMenge
        {
            get => Art.art_menge;
            set
            {
                if (Art.art_menge != value)
                {
                    Art.art_menge = value;

                    // If this node is already inside its own price update, the value is only
                    // stored and saved. That happens when the matching step below or a reference
                    // chain leads back to this same node.
                    if (!_updatingPrice)
                    {
                        _updatingPrice = true;
                        BusyIndicator.SetBusy();
                        UpdateKostenUndPreise();
                        UpdateReferencedArtikelAnzahl();
                        // The flag is cleared before the parent's references are updated. Their
                        // ArtMenge setters run on other instances with their own flags, so each of
                        // them recalculates its own costs.
                        _updatingPrice = false;
                        // The same quantity is applied to the matching child in every reference of
                        // the parent. The match is made on the original id, which is ArtIdFrom for
                        // a reference and the own id for an original.
                        if (Parent != null)
                        {
                            foreach (var parent in Parent.Refs)
                            {
                                // Selects the first child whose ArtIdFrom matches. Children that
                                // are originals in that reference have a null ArtIdFrom and are
                                // not matched.
                                var child = parent.Childs.Where(o => o.ArtIdFrom == (ArtIdFrom ?? Art.art_id)).FirstOrDefault();
                                if (child != null) child.ArtMenge = Art.art_menge;
                            }
                        }
                    }
                    SaveArtikel();
                    OnPropertyChanged(() => ArtMenge);
                    OnPropertyChanged(() => ArtikelSumme);
                }
            }
        }

        public double? ArtEKP
        {
            get => Art.art_ekp;
            set
            {
                if (Art.art_ekp != value)
                {
                    // Set from outside, EKP triggers a recalculation and is copied to all
                    // references. When UpdateKostenUndPreise writes it on the same node during an
                    // update, it is only saved.
                    Art.art_ekp = value;

                    if (!_updatingPrice)
                    {
                        _updatingPrice = true;
                        BusyIndicator.SetBusy();
                        UpdateKostenUndPreise();
                        UpdateReferencedEKP();
                        _updatingPrice = false;
                    }
                    SaveArtikel();
                    OnPropertyChanged(() => ArtEKP);
                    OnPropertyChanged(() => ArtikelSumme);
                    OnPropertyChanged(() => NameAndPrize);
                }
            }
        }

        /// <summary>
        /// Recalculates costs and pushes the current EKP into all references without an EKP change
        /// on this node. The flag makes any EKP or GKZ write on this node during the update a plain
        /// save.
        /// </summary>
        public void UpdateKurs()
        {
            _updatingPrice = true;
            BusyIndicator.SetBusy();
            UpdateKostenUndPreise();
            UpdateReferencedEKP();
            _updatingPrice = false;
        }

        public double? ArtGKZ
        {
            get => Art.art_gkz;
            set
            {
                if (Art.art_gkz != value)
                {
                    Art.art_gkz = value;

                    if (!_updatingPrice)
                    {
                        _updatingPrice = true;
                        BusyIndicator.SetBusy();
                        UpdateKostenUndPreise();
                        UpdateReferencedGKZ();
                        _updatingPrice = false;
                        // The question is asked only for a non-article node with children, and
                        // only when no category-wide update is already running. Answering yes
                        // applies this node's GKZ to the whole subtree and its references.
                        if (!_updateUpdateGKZ && !IsArtikel && Childs.Count > 0)
                        {
                            if (BDEMessage.ShowQuestion("Soll der Gemeinkostenzuschlag für alle Artikel dieser Kategorie angepasst werden?" + Environment.NewLine +
                                                        Environment.NewLine +
                                                        "(-> Achtung der Gemeinkostenzuschlag wird auch bei allen Referenzen auf diese Artikel angepasst. Falls der Artikel selbst eine Referenz ist, können Sie mittels Doppeklick den jeweiligen orginal Artikel positionieren und dort den entsprechenden Wert anpassen.) "))
                            {
                                // The static flag is needed because the nested ArtGKZ setters run
                                // on other instances, and their own _updatingPrice flags are
                                // false.
                                _updateUpdateGKZ = true;
                                UpdateGKZRekursiv(Childs);
                                _updateUpdateGKZ = false;
                            }
                        }
                    }
                    SaveArtikel();
                    OnPropertyChanged(() => ArtGKZ);
                    OnPropertyChanged(() => NameAndPrize);
                }
            }
        }

        /// <summary>
        /// Walks depth first: it descends into every non-article and every article that has
        /// children before handling the node itself. Only originals (ArtIdFrom null) get this
        /// node's GKZ directly. Every reference of each visited node gets it too, whether the node
        /// is an original or not. Each assignment runs the target's GKZ setter, which saves it and
        /// recalculates its costs.
        /// </summary>
        private void UpdateGKZRekursiv(IEnumerable<Artikel> artikelListe)
        {
            foreach (var child in artikelListe)
            {
                if (!child.IsArtikel || child.Childs.Count > 0)
                {
                    UpdateGKZRekursiv(child.Childs);
                }

                if (child.ArtIdFrom == null)
                {
                    child.ArtGKZ = ArtGKZ;
                }

                foreach (var refChild in child.Refs)
                {
                    refChild.ArtGKZ = ArtGKZ;
                }
            }
        }


        public string ArtKontoNr
        {
            get => Art.art_kontoNr;
            set
            {
                if (Art.art_kontoNr != value)
                {
                    Art.art_kontoNr = value;
                    SaveArtikel();                    
                    OnPropertyChanged(() => ArtKontoNr);
                }
            }
        }

        public bool IstMwstPflichtig
        {
            // A stored null reads as true, so an unset flag counts as subject to VAT.
            get => Art.art_mwstPflicht ?? true;
            set
            {
                if (Art.art_mwstPflicht != value)
                {
                    Art.art_mwstPflicht = value;
                    SaveArtikel();
                    OnPropertyChanged(() => IstMwstPflichtig);
                }
            }
        }

        public double? ArtMarge
        {
            get => Art.art_marge;
            set
            {
                if (Art.art_marge != value)
                {
                    Art.art_marge = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtMarge);
                }
            }
        }

        public int? ArtSort
        {
            get => Art.art_sort;
            set
            {
                if (Art.art_sort != value)
                {
                    Art.art_sort = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtSort);
                }
            }
        }

        public string ArtBeschreibung
        {
            get => Art.art_beschreibung;
            set
            {
                if (Art.art_beschreibung != value)
                {
                    Art.art_beschreibung = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtBeschreibung);
                }
            }
        }

        public byte[] ArtFoto
        {
            get => Art.art_foto;
            set
            {
                if (Art.art_foto != value)
                {
                    Art.art_foto = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtFoto);
                }
            }
        }

        public int? TxtArbeitstypId
        {
            get => Art.txt_arbeitstyp_id;
            set
            {
                if (Art.txt_arbeitstyp_id != value)
                {
                    Art.txt_arbeitstyp_id = value;
                    SaveArtikel();
                    OnPropertyChanged(() => TxtArbeitstypId);
                }
            }
        }

        public bool ArtKommentarErzwingen
        {
            get => Art.art_kommentarErzwingen;
            set
            {
                if (Art.art_kommentarErzwingen != value)
                {
                    Art.art_kommentarErzwingen = value;
                    UpdateReferencedArtikel();
                    SaveArtikel();
                    OnPropertyChanged(() => ArtKommentarErzwingen);
                }
            }
        }

        /// <summary>
        /// The value is also set on every child. Each child's setter passes it on to its own
        /// children, so the whole subtree takes the value, saving only those nodes where it
        /// differs.
        /// </summary>
        public int? TxtProduktivId
        {
            get => Art.txt_produktiv_id;
            set
            {
                if (Art.txt_produktiv_id != value)
                {
                    Art.txt_produktiv_id = value;
                    BusyIndicator.SetBusy();
                    SaveArtikel();
                    foreach (var child in Childs)
                    {
                        child.TxtProduktivId = value;
                    }
                    OnPropertyChanged(() => TxtProduktivId);
                }
            }
        }

        /// <summary>
        /// Copies thirteen master-data fields to every reference and, recursively, to references of
        /// references. Price and quantity fields are handled by separate methods.
        /// </summary>
        private void UpdateReferencedArtikel()
        {
            BusyIndicator.SetBusy();
            UpdateReferencedArtikelRec(Refs);
        }

        private void UpdateReferencedArtikelRec(IEnumerable<Artikel> refs)
        {
            foreach (var child in refs)
            {
                // Each assignment goes through the reference's own setter, so it saves only when
                // the value differs and may push to that reference's own Refs. The recursive call
                // on child.Refs runs after all thirteen fields of the child are set.
                child.ArtName = ArtName;
                child.ArtNr = ArtNr;
                child.ArtHnr = ArtHnr;
                child.TxtEinheitId = TxtEinheitId;
                child.ArtLager = ArtLager;
                child.VerpackungsEinheit = VerpackungsEinheit;
                child.ArtKommentarErzwingen = ArtKommentarErzwingen;
                child.ArtRegie = ArtRegie;
                child.ArtFreigabe = ArtFreigabe;
                child.AdrId = AdrId;
                child.Bestellmenge = Bestellmenge;
                child.Mindestbestand = Mindestbestand;
                child.ArbeitsartDispoId = ArbeitsartDispoId;
                UpdateReferencedArtikelRec(child.Refs);
            }
        }

        /// <summary>
        /// Pushes the current GKZ down the whole reference chain. Each reference's setter then
        /// recalculates its own cost.
        /// </summary>
        private void UpdateReferencedGKZ()
        {
            if (Refs.Count > 0)
            {
                UpdateReferencedGKZRec(Refs);
            }
        }

        private void UpdateReferencedGKZRec(IEnumerable<Artikel> refs)
        {
            foreach (var child in refs)
            {
                child.ArtGKZ = ArtGKZ;
                UpdateReferencedGKZRec(child.Refs);
            }
        }

        private void UpdateReferencedEKP()
        {
            if (Refs.Count > 0)
            {
                UpdateReferencedEKPRec(Refs);
            }
        }

        


        /// <summary>
        /// The recursion stops at a reference whose EKP already matches. Deeper references are then
        /// reached, if at all, through that reference's own ArtEKP setter.
        /// </summary>
        private void UpdateReferencedEKPRec(IEnumerable<Artikel> refs)
        {
            foreach (var child in refs)
            {
                if (child.ArtEKP != ArtEKP)
                {
                    child.ArtEKP = ArtEKP;
                    UpdateReferencedEKPRec(child.Refs);
                }
            }
        }

        private void UpdateReferencedArtikelAnzahl()
        {
            if (Refs.Count > 0)
            {
                UpdateReferencedArtikelAnzahlRec(Refs);
            }
        }

        /// <summary>
        /// Sets the quantity on every reference and their references. A reference whose quantity
        /// differs recalculates in its own setter.
        /// </summary>
        private void UpdateReferencedArtikelAnzahlRec(IEnumerable<Artikel> refs)
        {
            foreach (var child in refs)
            {
                child.ArtMenge = ArtMenge;
                UpdateReferencedArtikelAnzahlRec(child.Refs);
            }
        }

        public string ArtKurzbez
        {
            get => Art.art_kurzbez;
            set
            {
                if (Art.art_kurzbez != value)
                {
                    Art.art_kurzbez = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtKurzbez);
                }
            }
        }

        public string ArtPos
        {
            get => Art.art_pos;
            set
            {
                if (Art.art_pos != value)
                {
                    Art.art_pos = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtPos);
                    OnPropertyChanged(() => ArtGuiName);
                }
            }
        }

        /// <summary>
        /// Written by UpdateKostenUndPreise on this node and its article parents. This setter saves
        /// and refreshes the displays that depend on cost, but does not recalculate.
        /// </summary>
        public double? ArtSelbstkosten
        {
            get => Art.art_selbstkosten;
            set
            {
                if (Art.art_selbstkosten != value)
                {
                    Art.art_selbstkosten = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtSelbstkosten);
                    OnPropertyChanged(() => NameAndPrize);
                    OnPropertyChanged(() => ArtikelSumme);
                }
            }
        }

        public bool ArtFreePos
        {
            get => Art.art_freePos ?? false;
            set
            {
                if (Art.art_freePos != value)
                {
                    Art.art_freePos = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtFreePos);
                }
            }
        }

        public bool ArtAusblenden
        {
            get => Art.art_ausblenden;
            set
            {
                if (Art.art_ausblenden != value)
                {
                    Art.art_ausblenden = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtAusblenden);
                }
            }
        }

        public bool ArtInsertPos
        {
            get => Art.art_insertPos ?? false;
            set
            {
                if (Art.art_insertPos != value)
                {
                    Art.art_insertPos = value;
                    SaveArtikel();
                    OnPropertyChanged(() => ArtInsertPos);
                }
            }
        }
        private Brush _background;
        private Visibility _itemVisibility;
        private string _checkImage;

        public Brush Background
        {
            get => _background;
            set
            {
                // Brushes are compared with Equals rather than by reference.
                if (!Equals(_background, value))
                {
                    _background = value;
                    OnPropertyChanged(() => Background);
                }
            }
        }


        public string CheckImage
        {
            get => _checkImage;
            set
            {
                if (_checkImage != value)
                {
                    _checkImage = value;
                    OnPropertyChanged(() => CheckImage);
                }
            }
        }

        /// <summary>
        /// Settable from outside; nothing here reads or sets it.
        /// </summary>
        public bool Exists { get; set; }
    }
}
