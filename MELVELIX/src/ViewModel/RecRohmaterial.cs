/*
 * Wraps a raw-material article record for the recycling screens, with a delete menu and edit
 * properties that save each change at once. Changes to the name and to SchüttGewicht are passed on
 * to the owning RecyclingViewModel. A record with art_auto set is shown as read-only on a grey
 * background. Changing EinteilungId moves the object between category nodes under the raw-material
 * root of the cached article tree. It then moves the linked article item to the matching article
 * category. RecPreisauswahlHolder only carries a single article item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class RecPreisauswahlHolder
    {
        public RecAbnehmerArtikelItem Artikel { get; set; }
    }

    public class RecRohmaterial : Artikel
    {
        public RecyclingViewModel RecyclingContext { get; set; }

        /// <summary>
        /// A null art_auto counts as false, so such records are editable and white.
        /// </summary>
        public bool IsReadOnly => Art.art_auto.GetValueOrDefault();
        public Brush Backcolor => Art.art_auto.GetValueOrDefault() ? Brushes.WhiteSmoke : Brushes.White;

        public RecRohmaterial(RecyclingViewModel model)
        {
            RecyclingContext = model;
        }

        public override IEnumerable GetMenuItems()
        {
            var menu = new List<ContextMenuItem>();
            menu.Add(new ContextMenuItem()
            {
                Text = "Löschen",
                Action = ContextMenuActions.Art_Delete,
                Id = Art.art_id,
                Data = this,
                IconPath = "/MELVELIX;component/images/delete.ico"
            });

            return menu;
        }

        public override string Icon => "/MELVELIX;component/images/leer.png";

        public override string RecName
        {
            get => Art.art_name;
            // Only a real change saves. The record is saved before
            // RecyclingContext.UpdateRohmaterialNamen is called, and the change notification comes
            // last.
            set
            {
                if (Art.art_name != value)
                {
                    Art.art_name = value;
                    SaveArtikel();
                    RecyclingContext.UpdateRohmaterialNamen(this);
                    OnPropertyChanged(() => RecName);
                }
            }
        }

        public override string RecNr
        {
            get => Art.art_nr;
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

        public int? EinteilungId
        {
            get => Art.art_idto;
            set
            {
                // The object leaves the old category's Childs before art_idto changes, because
                // Remove finds that category by the current value. Setting null is allowed: the
                // old node loses the object, and Insert finds no node with a null id, so it then
                // sits in no category.
                if (Art.art_idto != value)
                {
                    if(Art.art_idto.HasValue) 
                        Remove(Art.art_idto);

                    Art.art_idto = value;
                    Insert(Art.art_idto);

                    SaveArtikel();
                    OnPropertyChanged(() => EinteilungId);
                    MoveArtikel(Art.art_id,Art.art_idto);
                }
            }
        }

        /// <summary>
        /// Finds the article item whose ArtIdFrom is this raw material's id and the article
        /// category whose ArtIdFrom is the new Einteilung id. It moves the item to the top of that
        /// category's Childs and re-points its record to the category node before saving. If either
        /// lookup fails, the item stays where it was, though this object's own change is already
        /// saved.
        /// </summary>
        private void MoveArtikel(int artArtId, int? artArtIdto)
        {
            var oldNode = TableArt.ArtikelDictionary.Where(o =>
                    o.Value.TxtArtId == TableTxt.RecArtikelItemId && o.Value.ArtIdFrom == artArtId)
                .FirstOrDefault();

            var newNode = TableArt.ArtikelDictionary.Where(o =>
                    o.Value.TxtArtId == TableTxt.RecArtikelKategorieId && o.Value.ArtIdFrom == artArtIdto)
                .FirstOrDefault();

            if (oldNode.Value != null && newNode.Value != null)
            {
                oldNode.Value.Parent.Childs.Remove(oldNode.Value);
                newNode.Value.Childs.Insert(0,oldNode.Value);

                oldNode.Value.Art.art_idto = newNode.Value.Art.art_id;
                oldNode.Value.Art.art_idfrom = artArtIdto;
                DBService.BDE.UpdateObject(oldNode.Value.Art);
                DBService.BDE.SaveChanges();
            }    
        }

        /// <summary>
        /// Looks only one level below the raw-material root; if the root or a node with that art_id
        /// is missing, nothing is inserted. Index 0 puts the object first rather than in name
        /// order.
        /// </summary>
        private void Insert(int? artIdto)
        {
            var parent = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecRohmaterialId).FirstOrDefault();
            if (parent != null)
            {
                var child = parent.Childs.Where(o => o.Art.art_id == artIdto).FirstOrDefault();
                child?.Childs.Insert(0,this);
            }
        }

        /// <summary>
        /// Mirrors Insert; a missing root or node leaves the tree unchanged.
        /// </summary>
        private void Remove(int? artIdto)
        {
            var parent = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecRohmaterialId).FirstOrDefault();
            if (parent != null)
            {
                var child = parent.Childs.Where(o => o.Art.art_id == artIdto).FirstOrDefault();
                child?.Childs.Remove(this);
            }
        }

        public double? SchüttGewicht
        {
            get => Art.art_schuettdichte;
            set
            {
                // Unlike RecName, the change is announced and passed to RecyclingContext before
                // the record is saved.
                if (Art.art_schuettdichte != value)
                {
                    Art.art_schuettdichte = value;
                    OnPropertyChanged(() => SchüttGewicht);
                    RecyclingContext.UpdateSchüttdichte(this);
                    SaveArtikel();
                }
            }
        }

        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
        public string Firma { get; set; }
        public string Vorname { get; set; }
        public string Nachname { get; set; }
        public string Strasse { get; set; }
        public string Plz { get; set; }
        public string Wohnort { get; set; }
    }
}
