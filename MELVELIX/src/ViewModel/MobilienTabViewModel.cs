/*
 * Drives the "Mobilien" tab of a project, a grid of MobilieHolder rows for the project chosen with
 * UpdateTab. Rows are loaded from the v_mobilie view as detached copies, and each holder then
 * saves its own edits. The tab keeps a default active subproject and its first section, chosen by
 * InitTeilprojekte. Articles dropped onto the grid become new records under that default. Changes
 * from elsewhere arrive through UpdateEvents and are merged into the list. Deletions made here are
 * broadcast, so other views can drop the row too.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class MobilienTabViewModel : BaseViewModel
    {
        /// <summary>
        /// Id of the project shown. Together with the subproject and section ids and names below,
        /// this is the default target for new records and the labels those records get.
        /// </summary>
        private int _projektId;
        private int _projStruktId;
        private System.Collections.Generic.List<projstrukt> _projektStrukt;
        private int _artAbschnittId;
        private string _abschnittName;
        private bool _isRibbonVisible;
        private string _projStruktName;

        /// <summary>
        /// Subscribing here keeps the tab in step with changes to project structures and Mobilien
        /// made elsewhere.
        /// </summary>
        public MobilienTabViewModel()
        {
            Mobilien = new ObservableCollection<MobilieHolder>();
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(DeletingExecute);

            UpdateEvents.ChangeProjektStruktEvent += ChangeProjektStruk;
            UpdateEvents.ChangeMobilienEvent += ChangeMobilien;
            UpdateEvents.DeleteMobilienEvent += DeleteMobilien;

            IsProjektTabView = true;
            ViewModelSecName = ProjektTabs.mobilienTab.ToString();
            LoadSecurity();
        }

        /// <summary>
        /// Reloads only when the project id changes, so a repeated call for the same project keeps
        /// the current rows. Old holders are unhooked before the list is cleared, so their entities
        /// stop saving edits. The defaults are reset before the rows are loaded.
        /// </summary>
        public void UpdateTab(int projektId)
        {
            if (_projektId != projektId)
            {
                _projektId = projektId;

                foreach (var h in Mobilien)
                    h.RemoveEvent();

                Mobilien.Clear();

                //ComboBox der Teilprojekte und Abscnitte auf das erste
                //Element setzen
                InitTeilprojekte();


                // Rows are ordered newest date first, then by article name. Each row gets a new
                // detached entity with IsLoaded false, so the holder fetches the tracked entity on
                // the first edit.
                foreach (var v in DBService.BDE.v_mobilie.Where(o => o.proj_id == _projektId).OrderByDescending(o => o.mobilie_datum).ThenBy(o => o.art_name).ToList())
                {
                    // Rows can be edited or deleted only while their project structure has the
                    // active status.
                    bool isAktiv = v.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId();

                    Mobilien.Add(new MobilieHolder
                    {
                        ArtikelName = v.art_name,
                        EinheitName = v.txt_name,
                        AbschnittName = v.abschnittName,

                        Mobilie = new mobilie
                        {
                            mobilie_id = v.mobilie_id,
                            projstrukt_id = v.projstrukt_id,
                            art_id = v.art_id,
                            art_id_projabschnitt = v.art_id_projabschnitt,
                            mobilie_anzahl = v.mobilie_anzahl,
                            mobilie_datum = v.mobilie_datum,
                            mobilie_ekp = v.mobilie_ekp,
                            mobilie_gkz = v.mobilie_gkz,
                            mobilie_total = v.mobilie_total
                        },
                        Projstruktur = ProjektStrukt,
                        ProjStruktName = v.projstrukt_name,
                        IsLoaded = false,
                        IsEnabled = isAktiv,
                    });
                }
            }
        }
        #region Properties
        public ObservableCollection<MobilieHolder> Mobilien { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        public RadGridView Grid { get; set; }

        public System.Collections.Generic.List<projstrukt> ProjektStrukt
        {
            get => _projektStrukt;
            set
            {
                if (_projektStrukt == value)
                    return;
                _projektStrukt = value;
                OnPropertyChanged(() => ProjektStrukt);
            }
        }
        public bool IsRibbonVisible
        {
            get => _isRibbonVisible;
            set
            {
                if (_isRibbonVisible == value) return;
                _isRibbonVisible = value;
                OnPropertyChanged(() => IsRibbonVisible);
            }
        }
        #endregion

        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        /// <summary>
        /// Returns null in read-only mode. The delete entry is offered for a clicked row, but it is
        /// enabled only when that row is enabled.
        /// </summary>
        public IEnumerable GetContextMenuItems(MobilieHolder projAdrHolder)
        {
            var items = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly) 
                return null;

            if (projAdrHolder != null)
            {
                var item = new ContextMenuItem
                {
                    Text = "Mobilie löschen",
                    Action = ContextMenuActions.Mobilie_Delete,
                    IconPath = "/MELVELIX;component/images/delete.ico",
					IsEnabled = projAdrHolder.IsEnabled
                };
                items.Add(item);
            }
            return items;
        }

        public void MenuAction(ContextMenuItem artikelMenu, MobilieHolder mobilie)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case ContextMenuActions.Mobilie_Delete:
                    DeleteMobilie(mobilie);
                    break;
            }
        }

        /// <summary>
        /// The drop is refused onto an inactive row, and also when no default subproject or section
        /// exists (id 0). A new record starts with quantity 1 and today's date. Its total is ekp
        /// times one plus gkz: ekp 50 and gkz 0.1 give 55.
        /// </summary>
        public void DragAndDropArtikel(Artikel artikel, MobilieHolder holder)
        {
            if(artikel == null)
                return;

            if (holder != null && !holder.IsEnabled)
            {
                BDEMessage.ShowInfo("Mobilien können nur einem aktiven Teilprojekte zugewiesen werden!");
                return;
            }
            
            if (_projStruktId == 0 || _artAbschnittId == 0)
            {
                BDEMessage.ShowInfo("Bitte richten Sie zuerst ein aktives Teilprojekte mit den entsprechenden Abschnitten ein!");
                return;
            }

            mobilie newmobilie = new mobilie
            {
                art_id = artikel.Art.art_id,
                projstrukt_id = _projStruktId,
                art_id_projabschnitt = _artAbschnittId,
                mobilie_anzahl = 1,
                mobilie_datum = DateTime.Today,
                mobilie_ekp = artikel.Art.art_ekp,
                mobilie_gkz = artikel.Art.art_gkz,
                mobilie_total = artikel.Art.art_ekp * (1 + artikel.Art.art_gkz)
            };

            // Saved at once. The holder then carries the tracked entity, hence IsLoaded true, and
            // it goes to the top of the list.
            DBService.BDE.AddTomobilie(newmobilie);
            DBService.BDE.SaveChanges();

            Mobilien.Insert(0, new MobilieHolder
            {
                ArtikelName = artikel.Art.art_name,
                EinheitName = artikel.ArtikelEinheit,
                AbschnittName = _abschnittName,
                Mobilie = newmobilie,
                Projstruktur = ProjektStrukt,
                ProjStruktName = _projStruktName,
                IsEnabled = true, 
                IsLoaded = true,
            });


        }

        /// <summary>
        /// Handles the delete broadcast. When the id is not in the list, for example because this
        /// tab already removed the row itself, nothing happens.
        /// </summary>
        private void DeleteMobilien(int id)
        {
            MobilieHolder h = Mobilien
                .Where(o => o.Mobilie.mobilie_id == id).FirstOrDefault();
            if (h != null)
                Mobilien.Remove(h);
        }
        /// <summary>
        /// An unknown id means a record created elsewhere. It is added only when its project
        /// structure belongs to the shown project, and it is labelled with the tab's default
        /// subproject and section names. A known id swaps the entity in the existing holder, and
        /// the setter moves the change subscription along with it.
        /// </summary>
        private void ChangeMobilien(mobilie m, string name, string einheit)
        {
            MobilieHolder h = Mobilien
                .Where(o => o.Mobilie.mobilie_id == m.mobilie_id).FirstOrDefault();
            if (h == null)
            {
                //neues Element von ausserhalb
                v_projekteInPanelbar pro = TableProj.AllePanelbarProjekte
                    .Where(o => o.projstrukt_id == m.projstrukt_id).FirstOrDefault();
                if (pro == null || pro.proj_id != _projektId)
                    return;

                Mobilien.Insert(0, new MobilieHolder
                {
                    ArtikelName = name,
                    EinheitName = einheit,
                    AbschnittName = _abschnittName,
                    Mobilie = m,
                    Projstruktur = ProjektStrukt,
                    ProjStruktName = _projStruktName,
                    IsEnabled = true,
                    IsLoaded = true,
                });
            }
            else
            {
                h.Mobilie = m;
            }
        }

        /// <summary>
        /// Cancelled by default. The grid removes the row only for a single enabled row, outside
        /// read-only mode, whose deletion was confirmed.
        /// </summary>
        private void DeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;

            if(Sec.IsModelReadOnly)
                return;

            if (args.Items.Count() == 1)
            {
                if (args.Items.FirstOrDefault() is MobilieHolder mobilieHolder)
                {
                    if(!mobilieHolder.IsEnabled)
                        return;

                    args.Cancel = !DeleteMobilie(mobilieHolder);
                }
            }
        }
        /// <summary>
        /// The id is read first because Delete may replace the holder's entity with the fetched
        /// one, or set it to null when the record is gone. The row leaves the list before the
        /// database delete, and the broadcast follows.
        /// </summary>
        private bool DeleteMobilie(MobilieHolder mobilie)
        {
            if (BDEMessage.ShowQuestion("Wollen Sie wirklich die Mobilie '" + mobilie.ArtikelName + "' löschen?"))
            {
                var id = mobilie.Mobilie.mobilie_id;
                Mobilien.Remove(mobilie);
                mobilie.Delete();
                UpdateEvents.DeleteMobilien(id);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any project-structure change, whatever its kind, rebuilds the default subproject and
        /// section.
        /// </summary>
        private void ChangeProjektStruk(projstrukt item, bool insert)
        {
            InitTeilprojekte();
        }

        /// <summary>
        /// Picks the first active subproject of the project by name and the first section of it.
        /// Both ids stay 0 when none exists, which makes DragAndDropArtikel refuse drops.
        /// </summary>
        private void InitTeilprojekte()
        {
            _projStruktId = 0;
            _projStruktName = "";
            ProjektStrukt =
                DBService.BDE.projstrukt.Where(o => o.proj_id == _projektId && o.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId())
                    .OrderBy(o => o.projstrukt_name).ToList();
            if (ProjektStrukt.Count > 0)
            {
                _projStruktId = ProjektStrukt.First().projstrukt_id;
                _projStruktName = ProjektStrukt.First().projstrukt_name;
            }

            _artAbschnittId = 0;
            _abschnittName = "";
            if (_projStruktId != 0)
            {
                v_projab pa = DBService.BDE.v_projab.Where(o => o.projstrukt_id == _projStruktId).FirstOrDefault();
                if (pa != null)
                {
                    _artAbschnittId = pa.art_abschnitt_id;
                    _abschnittName = pa.abschnitt_name;
                }
            }
        }
    }
}
