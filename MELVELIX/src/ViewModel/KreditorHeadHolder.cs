/*
 * View model for one credit head (kreditorhead) and its detail rows, which are KreditorHolder
 * items shown in a grid. The head's invoice amount is kept equal to the sum of the detail net
 * amounts: adding or removing a detail, or validating an edited grid row, re-sums the details and
 * saves the head when the total changed. The status setter checks profile rights, and changing the
 * project structure moves every detail row to a section of the new structure. When IsLoaded is
 * false, Save and Delete first fetch the head by id from DBService.BDE, and Delete also removes
 * the linked document and its SharePoint copy.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using System.Linq;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    public class KreditorHeadHolder : BaseViewModel
    {
        /// <summary>
        /// Changing this value refreshes SyncImage, which depends on whether an id is present.
        /// </summary>
        private int? _sharepointId;

        private string _projStruktName;

        private bool _isEnabled;

        #region Construction
        /// <summary>
        /// Subscribing to CollectionChanged means every add or remove on KreditorenDetail re-sums
        /// the net amounts through KreditorenBetragChanged.
        /// </summary>
        public KreditorHeadHolder()
        {
            KreditorenDetail = new ObservableCollection<KreditorHolder>();
            KreditorenDetail.CollectionChanged += KreditorenBetragChanged;
            Validating = new RelayCommand<GridViewRowValidatingEventArgs>(ValidatingExecute);
            Deleting = new RelayCommand<GridViewDeletingEventArgs>(DeletingExecute);
        }

        ~KreditorHeadHolder()
        {
            KreditorenDetail.CollectionChanged -= KreditorenBetragChanged;
        }
        #endregion

        #region Properties
        /// <summary>
        /// False means KreditorHead may not be the instance tracked by DBService.BDE; Save then
        /// swaps in the tracked entity and sets this to true.
        /// </summary>
        public bool IsLoaded { get; set; }

        public kreditorhead KreditorHead { get; set; }

        public ObservableCollection<KreditorHolder> KreditorenDetail { get; set; }

        public List<projstrukt> Projstruktur { get; set; }

        public List<v_projab_alle> AlleAbschnitte { get; set; }
        /// <summary>
        /// Rebuilt on every read by filtering AlleAbschnitte on the head's current projstrukt_id,
        /// so AlleAbschnitte must be set first; the ProjStruktId setter raises a change for this
        /// property.
        /// </summary>
        public List<v_projab_alle> Abschnitte
        {
            get
            {
                var list = AlleAbschnitte.Where(o => o.projstrukt_id == KreditorHead.projstrukt_id).ToList();
                return list;
            }
        }

        /// <summary>
        /// Used by DeletingExecute to collapse the row once its last detail has been removed.
        /// </summary>
        public GridViewRow GridRow { get; set; }

        public RelayCommand<GridViewRowValidatingEventArgs> Validating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> Deleting { get; set; }

        public int StatusId
        {
            get
            {
                return KreditorHead.txt_id_status;
            }
            set
            {
                // If a check below refuses the change, the setter returns without raising
                // PropertyChanged, so the stored status stays as it was.
                if (KreditorHead.txt_id_status != value)
                {
                    txt oldStatus = TableTxt.GetTxt("kreditorstatus", "close");
                    txt newStatus = TableTxt.GetTxt("kreditorstatus", "closed");

                    // Reopening is blocked when the head is currently in either the "close" or the
                    // "closed" state and the profile lists KreditorReOpen with right none.
                    if ((KreditorHead.txt_id_status == oldStatus.txt_id || KreditorHead.txt_id_status == newStatus.txt_id)
                        && Utils.ProfileList.Where(o => o.profileaction_itemname == "KreditorReOpen" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() != null)
                    {
                        BDEMessage.ShowInfo("Sie haben leider nicht die Berechtigung den Status des Kreditors zu verändern.");
                        return;
                    }

                    // This check applies only when the target is the "close" entry and the profile
                    // lists KreditorClose with right none.
                    if (oldStatus.txt_id == value
                        && Utils.ProfileList.Where(o => o.profileaction_itemname == "KreditorClose" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() != null)
                    {
                        BDEMessage.ShowInfo("Sie haben leider nicht die Berechtigung den Kreditor zu schliessen.");
                        return;
                    }

                    KreditorHead.txt_id_status = value;
                    OnPropertyChanged(() => StatusId);
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(() => IsEnabled);
                }
            }
        }


        public int ProjStruktId
        {
            get
            {
                return KreditorHead.projstrukt_id;
            }
            set
            {
                if (KreditorHead.projstrukt_id != value)
                {
                    // Detail rows are reassigned only when the head already had a structure
                    // (non-zero) and has details; on the first assignment from 0 they are left
                    // alone.
                    if (KreditorHead.projstrukt_id != 0 && KreditorenDetail.Count > 0)
                    {
                        BusyIndicator.SetBusy();

                        // Each detail gets the first section found for the new structure; with
                        // none, the message is shown and PropertyChanged is raised on the
                        // unchanged value so the bound control shows the old value again.
                        var abschnitt = AlleAbschnitte.Where(o => o.projstrukt_id == value).FirstOrDefault();

                        if (abschnitt == null)
                        {
                            BDEMessage.ShowInfo("Für den ausgewählten Auftrag existieren keine Abschnitte. Bitte bearbeiten Sie den Auftrag entsprechend und wiederholen Sie den Vorgang.");
                            OnPropertyChanged(() => ProjStruktId);
                            return;
                        }

                        // Every detail is saved one by one before the head's own structure id
                        // changes.
                        foreach (KreditorHolder kreditor in KreditorenDetail)
                        {
                            kreditor.Kreditor.art_id_projabschnitt = abschnitt.art_abschnitt_id;
                            kreditor.Save();
                        }
                    }
                    
                    KreditorHead.projstrukt_id = value;
                    OnPropertyChanged(() => ProjStruktId);
                    OnPropertyChanged(() => this.Abschnitte);
                    var projStrukt = Projstruktur.Where(o => o.projstrukt_id == KreditorHead.projstrukt_id).FirstOrDefault();
                    // Falls back to an empty string when Projstruktur has no entry for the id.
                    ProjStruktName = projStrukt != null ? projStrukt.projstrukt_name : "";
                }
            }
        }
        public string ProjStruktName
        {
            get
            {
                return _projStruktName;
            }
            set
            {
                if (_projStruktName != value)
                {
                    _projStruktName = value;
                    OnPropertyChanged(() => ProjStruktName);
                }
            }
        }

        /// <summary>
        /// Read from TableTxt on each access and used as a percentage surcharge in Betrag.
        /// </summary>
        public double GKZ
        {
            get { return TableTxt.KreditorGKZ(); }
        }

        public double Betrag
        {
            get
            {
                double betrag = KreditorHead.kreditorhead_rechnungsbetrag.GetValueOrDefault();
                // Skonto is applied as a fraction: invoice 100, GKZ 5 and skonto 0.02 give 100 ×
                // 1.05 × 0.98 = 102.9 before Round05; a missing value counts as 0.
                betrag = betrag * (1 + GKZ / 100) * (1 - KreditorHead.kreditorhead_skonto.GetValueOrDefault());
                return Utils.Round05(betrag);
            }
        }

        public int? SharepointId
        {
            get
            {
                return _sharepointId;
            }
            set
            {
                if (_sharepointId != value)
                {
                    _sharepointId = value;
                    OnPropertyChanged(() => SyncImage);
                }
            }
        }

        public string SyncImage
        {
            get
            {
                // A present SharePoint id shows the check image, otherwise the refresh image.
                if (SharepointId.HasValue)
                    return @"..\images\check.png";
                else
                    return @"..\images\refresh.png";
            }
        }

        public string SharepointPath { get; set; }

        public double? Skonto
        {
            get
            {
                return KreditorHead.kreditorhead_skonto;
            }
            set
            {
                if (KreditorHead.kreditorhead_skonto != value)
                {
                    KreditorHead.kreditorhead_skonto = value;
                    OnPropertyChanged(() => Skonto);
                    // Betrag depends on skonto, so its binding must refresh as well.
                    OnPropertyChanged(() => Betrag);
                }
            }
        }    
        #endregion

        #region Methods
        public void Save()
        {
            if (!IsLoaded)
            {
                // Copies only the editable head fields onto the tracked entity; if no row matches
                // the id, IsLoaded stays false and the untracked instance is updated as is.
                var currentKreditorHead = DBService.BDE.kreditorhead.Where(o => o.kreditorhead_id == KreditorHead.kreditorhead_id).FirstOrDefault();
                if (currentKreditorHead != null)
                {
                    IsLoaded = true;

                    currentKreditorHead.projstrukt_id = KreditorHead.projstrukt_id;
                    currentKreditorHead.adr_id = KreditorHead.adr_id;
                    currentKreditorHead.kreditorhead_datum = KreditorHead.kreditorhead_datum;
                    currentKreditorHead.kreditorhead_nr = KreditorHead.kreditorhead_nr;
                    currentKreditorHead.kreditorhead_skonto = KreditorHead.kreditorhead_skonto;
                    currentKreditorHead.txt_id_status = KreditorHead.txt_id_status;

                    KreditorHead = currentKreditorHead;
                }
            }

            try
            {
                // The invoice amount is recomputed from the details just before each save, so the
                // stored total matches the detail rows.
                KreditorHead.kreditorhead_rechnungsbetrag = GetKreditorenBetrag();
                DBService.BDE.UpdateObject(KreditorHead);
                DBService.BDE.SaveChanges();
                OnPropertyChanged(() => Betrag);
            }
            catch (Exception ex)
            {
                // On failure the head is detached and the error is only shown, not rethrown, so
                // callers cannot tell that the save failed.
                DBService.BDE.Detach(KreditorHead);
                BDEMessage.ShowError("Der Kreditor konnte nicht gespeichert werden", ex);
            }
        }

        /// <summary>
        /// Returns true only after the database delete was committed; projektId is passed on to
        /// remove the SharePoint copy of the linked document.
        /// </summary>
        public bool Delete(int projektId)
        {
            if (!BDEMessage.ShowQuestion("Wollen Sie wirklich den Kreditor Nr=" + KreditorHead.kreditorhead_nr + " löschen?"))
                return false;

            if (!IsLoaded)
            {
                // If no row matches, KreditorHead becomes null and the method returns false.
                KreditorHead = DBService.BDE.kreditorhead.Where(o => o.kreditorhead_id == KreditorHead.kreditorhead_id).FirstOrDefault();
            }

            if (KreditorHead != null)
            {
                dok dok = null;
                try
                {
                    // The head and its document are deleted in a single SaveChanges inside
                    // TableLock.dok_lock, which serializes this with other code holding the same
                    // lock.
                    lock (TableLock.dok_lock)
                    {
                        DBService.BDE.DeleteObject(KreditorHead);

                        if (KreditorHead.dok_id.HasValue)
                        {
                            dok = DBService.BDE.dok.Where(o => o.dok_id == KreditorHead.dok_id).FirstOrDefault();

                            if (dok != null)
                            {
                                // The id is read before DeleteObject so it can still be passed to
                                // the change notification.
                                var dok_id = dok.dok_id;
                                DBService.BDE.DeleteObject(dok);

                                UpdateEvents.ChangeProjektDokument(null, dok_id);
                            }
                        }

                        DBService.BDE.SaveChanges();
                    }

                    // The SharePoint copy is removed only after the database commit and outside
                    // the lock, and only for a non-zero SharePoint id.
                    if (dok != null && dok.dok_sharepointId != null && dok.dok_sharepointId != 0)
                    {
                        Sharepoint.DeleteProjDok(projektId, dok.dok_sharepointId.Value);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    if (dok != null)
                        DBService.BDE.Detach(dok);

                    DBService.BDE.Detach(KreditorHead);
                    BDEMessage.ShowError("Der Kreditor konnte nicht gelöscht werden", ex);
                }
            }
            return false;
        }        

        /// <summary>
        /// The event args are ignored, which lets ValidatingExecute call this with null; Save runs
        /// only when the summed total differs from the stored amount.
        /// </summary>
        public void KreditorenBetragChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var kreditorenBetrag = GetKreditorenBetrag();

            if (kreditorenBetrag != KreditorHead.kreditorhead_rechnungsbetrag)
            {
                KreditorHead.kreditorhead_rechnungsbetrag = kreditorenBetrag;
                Save();
                OnPropertyChanged(() => Betrag);
                OnPropertyChanged(() => KreditorHead);
            }
        }
        #endregion

        #region Private-Methods
        private void ValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            // The grid row's item is cast to KreditorHolder, and the row is saved before
            // re-summing so the new net amount is included.
            KreditorHolder kreditor = (args.Row as RadRowItem).Item as KreditorHolder;
            if (kreditor != null)
            {
                kreditor.Save();
                KreditorenBetragChanged(kreditor, null);
            }
        }

        private double GetKreditorenBetrag()
        {
            // Details without a net amount count as 0, and an empty collection yields 0.
            return KreditorenDetail.Sum(k => k.Nettobetrag.GetValueOrDefault());
        }

        private void DeletingExecute(GridViewDeletingEventArgs args)
        {
            // The grid delete is cancelled by default and re-allowed only after the detail was
            // deleted, so a refused or failed deletion leaves the row in place.
            args.Cancel = true;

            if (Sec.IsModelReadOnly || !IsEnabled)
                return;

            // Only heads flagged kreditorhead_manuel allow deleting details, and only one selected
            // row at a time.
            if (KreditorHead.kreditorhead_manuel == true)
            {
                if (args.Items.Count() == 1)
                {
                    KreditorHolder kreditor = args.Items.FirstOrDefault() as KreditorHolder;
                    if (kreditor != null && kreditor.Delete(true))
                    {
                        args.Cancel = false;

                        // Removing the item raises the parent's CollectionChanged handler, which
                        // re-sums and saves the head.
                        kreditor.Parent.KreditorenDetail.Remove(kreditor);

                        // With no details left, the parent row is collapsed and made
                        // non-expandable so no empty child grid is shown.
                        if (kreditor.Parent.KreditorenDetail.Count == 0 && kreditor.Parent.GridRow != null)
                        {
                            kreditor.Parent.GridRow.IsExpanded = false;
                            kreditor.Parent.GridRow.IsExpandable = false;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
