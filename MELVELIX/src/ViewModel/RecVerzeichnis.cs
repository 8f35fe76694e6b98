/*
 * Adapts recycling records into tree nodes for the view. RecVerzeichnis is a folder node whose
 * type id, given at construction, decides its icon, whether a name list or label is shown, and
 * which addresses AdressList offers as new children. RecyclingHierarchyConverter picks the child
 * collection that a hierarchical tree shows under each node. For some node types it shows shared
 * nodes from TableArt.ArtikelTreeList instead of the node's own children, and it uses the static
 * Utils.AbnehmerArtikel flag across calls, so the order in which nodes are converted affects the
 * result.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class RecVerzeichnis : Artikel
    {
        #region Field
        /// <summary>
        /// Type id fixed at construction. It selects the icon and the branches below.
        /// </summary>
        readonly int _txtArtId;
        #endregion

        #region Property
        public override string Icon { get; }

        public RecyclingViewModel RecyclingContext { get; set; }

        /// <summary>
        /// True only for the buyer and customer folders, the two kinds that AdressList can fill.
        /// </summary>
        public bool IsNameListVisible
        {
            get
            {
                return (_txtArtId == TableTxt.RecAbnehmerId || _txtArtId == TableTxt.RecKundeId);
            }
        }

        public bool ShowAll { get; set; }
        #endregion

        #region Constructor
        public RecVerzeichnis(int txtArtId, RecyclingViewModel model)
        {
            _txtArtId = txtArtId;
            RecyclingContext = model;
            Icon = TableTxt.GetTxt(_txtArtId).txt_icon;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Erzeugt eine Liste mit allen noch nicht zugeordneten Adressen
        /// </summary>
        /// <returns>Adress Liste</returns>
        public List<Artikel> AdressList
        {
            // Gathers the address ids already used by child nodes, then builds an unsaved, active
            // node for each address of the matching category not yet used, sorted by name. Any
            // other type id yields an empty list.
            get
            {
                List<Artikel> retVal = new List<Artikel>();

                if (TxtArtId == TableTxt.RecAbnehmerId)
                {
                    // A child without an address counts as address 0. Children must have distinct
                    // ids, including at most one without an address, because Dictionary.Add throws
                    // on a duplicate key.
                    Dictionary<int, int> dic = new Dictionary<int, int>();

                    foreach (Artikel vz in Childs)
                        dic.Add(vz.Art.adr_id ?? 0, 0);

                    //Liste erstellen
                    foreach (adr adr in TableAdr.GetKatAdressen(TableKat.LieferantId))
                    {
                        // Example: children with addresses 3 and 7 and suppliers 3, 5 and 7 give
                        // one new node, for address 5.
                        if (!dic.ContainsKey(adr.adr_id))
                            retVal.Add(new RecVerzeichnis(_txtArtId, RecyclingContext) { Art = new art { art_name = Utils.GetRecName(adr), adr_id = adr.adr_id, txt_art_id = _txtArtId, art_aktiv = true } });
                    }
                }
                else if (TxtArtId == TableTxt.RecKundeId)
                {
                    Dictionary<int, int> dic = new Dictionary<int, int>();

                    foreach (Artikel vz in Childs)
                        dic.Add(vz.Art.adr_id ?? 0, 0);

                    //Liste erstellen
                    foreach (adr adr in TableAdr.GetKatAdressen(TableKat.KundeId))
                    {
                        if (!dic.ContainsKey(adr.adr_id))
                            retVal.Add(new RecVerzeichnis(_txtArtId, RecyclingContext) { Art = new art { art_name = Utils.GetRecName(adr), adr_id = adr.adr_id, txt_art_id = _txtArtId, art_aktiv = true } });
                    }
                }
                return retVal.OrderBy(o=>o.Art.art_name).ToList();
            }
        }
        
        /// <summary>
        /// Gibt bzw. setzt den Namen
        /// </summary>
        public override string RecName
        {
            get
            {
                return Art.art_name;
            }
            // Saves and raises the change only when the value differs, so setting the same name
            // does not write again.
            set
            {
                if (Art.art_name != value)
                {
                    Art.art_name = value;
                    SaveArtikel();
                    OnPropertyChanged(() => RecName);
                }
            }
        }
        
        /// <summary>
        /// Gibt bzw. setzt die Nr
        /// </summary>
        public override string RecNr
        {
            get
            {
                return Art.art_nr;
            }
            // Same change-only save and notify as RecName.
            set
            {
                if (Art.art_nr != value)
                {
                    Art.art_nr = value;
                    SaveArtikel();
                    OnPropertyChanged(() => RecNr);
                }
            }
        }

        /// <summary>
        /// Gibt zurück ob das Label angezeigt werden soll.
        /// </summary>
        public bool IsLabelVisible
        {
            get
            {
                return _txtArtId == TableTxt.RecRohmaterialKategorieId;
            }
        }

        public override IEnumerable GetMenuItems()
        {
            List<ContextMenuItem> menu = new List<ContextMenuItem>();
            // Menu entries appear only when the first child is a buyer article item. Otherwise the
            // list is empty.
            if (Childs.Any() && Childs[0].Art.txt_art_id == TableTxt.RecAbnehmerArtikelItemId)
            {
                if (ShowAll)
                {
                    menu.Add(new ContextMenuItem { Text = "Nur aktive Artikel anzeigen", Action = ContextMenuActions.Art_ShowActiv, IconPath = "/MELVELIX;component/images/error.png" });
                    // Building the menu also flips ShowAll, so the next call offers the other
                    // entry.
                    ShowAll = false;
                }
                else
                {
                    menu.Add(new ContextMenuItem { Text = "Alle Artikel anzeigen", Action = ContextMenuActions.Art_ShowAll, IconPath = "/MELVELIX;component/images/add2.png" });
                    ShowAll = true;
                }
            }
            return menu;
        }

        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
        public string Firma { get; set; }
        public string Vorname { get; set; }
        public string Nachname { get; set; }
        public string Strasse { get; set; }
        public string Plz { get; set; }
        public string Wohnort { get; set; }

        #endregion


    }

    /// <summary>
    /// Converters used by a tree to supply each node's children. The checks run in a fixed order,
    /// and the first that matches returns.
    /// </summary>
    public class RecyclingHierarchyConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //Abnehmer
            List<Artikel> par = new List<Artikel>();

            // A raw price node shows the raw material node from the shared tree list, or nothing
            // if none exists.
            if (value is RecAbnehmerRohpreis)
            {
                Artikel roh = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecRohmaterialId).FirstOrDefault();
                if (roh != null) par.Add(roh);

                return par;
            }

            RecAbnehmerTransport trans = value as RecAbnehmerTransport;
            // A transport node shows the container node only while the flag is false. With the
            // flag set, it falls through to the later checks.
            if (trans != null && Utils.AbnehmerArtikel == false)
            {
                Artikel gebinde = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecGebindeId).FirstOrDefault();
                if (gebinde != null) par.Add(gebinde);

                return par;
            }

            // The flag is cleared on every call that gets past the two checks above. Example:
            // converting an article item sets it, so the next transport converted skips the
            // container node and clears it, and the transport after that shows the container
            // again.
            Utils.AbnehmerArtikel = false;

            RecAbnehmerArtikelItem art = value as RecAbnehmerArtikelItem;
            if (art != null)
            {
                // Takes the transport node from the item's grandparent's children and adds the
                // shared provision node after it.
                Artikel trans1 = art.Parent.Parent.Childs.Where(o => o.TxtArtId == TableTxt.RecAbnehmerTransportId).FirstOrDefault();
                if (trans1 != null) par.Add(trans1);

                trans1 = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecBereitstellungId).FirstOrDefault();
                if (trans1 != null) par.Add(trans1);

                // Marks that an article item was just expanded, for the transport check above.
                Utils.AbnehmerArtikel = true;
                return par;
            }

            //Kunde
            RecKundeArtikel kundeArtikel = value as RecKundeArtikel;
            // A customer article shows only the shared provision node.
            if (kundeArtikel != null)
            {
                Artikel bereitstellung = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecBereitstellungId).FirstOrDefault();
                if (bereitstellung != null) par.Add(bereitstellung);

                return par;
            }

            RecKunde kunde = value as RecKunde;
            // A customer shows the shared article node.
            if (kunde != null)
            {
                Artikel art1 = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecArtikelId).FirstOrDefault();
                if (art1 != null) par.Add(art1);

                return par;
            }


            // All other nodes show their own children, or null if the value is not an Artikel.
            return (value as Artikel)?.Childs;
        }

        /// <summary>
        /// Returns the value unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
