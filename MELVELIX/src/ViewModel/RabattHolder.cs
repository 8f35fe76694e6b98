/*
 * Wraps one rabatt row and its tiers (RabattItemHolder) for a hierarchical grid. The name and id
 * properties write straight to the entity and raise change notifications only when the value
 * really changes. The grid commands check tier rows and save them on validation, or ask before
 * deleting a tier. A tier with id 0 is added to the context, and any other tier is updated.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MELVELIX.Service;
using GalaSoft.MvvmLight.Command;
using BDEModel;
using MELVELIX.Utilities;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    public class RabattHolder : BaseViewModel
    {
        private bool _isSelected;
        private bool _isInEditMode;
        public ObservableCollection<RabattItemHolder> RabattItems { get; set; }
        public rabatt Rabatt { get; set; }
        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        /// <summary>
        /// Set from outside. RabattViewModel.NeueRabattstufe uses it to expand the row after a tier
        /// is added.
        /// </summary>
        public GridViewRow GridRow { get; set; }

        public RabattHolder()
        {
            RabattItems = new ObservableCollection<RabattItemHolder>();
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(() => IsSelected);
                }
            }
        }

        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                if (_isInEditMode != value)
                {
                    _isInEditMode = value;
                    OnPropertyChanged(() => IsInEditMode);
                }
            }
        }

        /// <summary>
        /// Reads and writes Rabatt directly, so Rabatt must be set before use.
        /// </summary>
        public int RabattId
        {
            get { return Rabatt.rabatt_id; }
            set
            {
                if (Rabatt.rabatt_id != value)
                {
                    Rabatt.rabatt_id = value;
                    OnPropertyChanged(() => RabattId);
                }
            }
        }

        public string RabattName
        {
            get { return Rabatt.rabatt_name; }
            set
            {
                if (Rabatt.rabatt_name != value)
                {
                    Rabatt.rabatt_name = value;
                    OnPropertyChanged(() => RabattName);
                }
            }
        }

        /// <summary>
        /// Returns true only when the tier was removed. A tier with id 0 is only dropped from the
        /// list and never touches the database. A failed delete detaches the entity and returns
        /// false.
        /// </summary>
        public bool DeleteRabattItem(RabattItemHolder h)
        {
            if (h == null) return false;
            if (BDEMessage.ShowQuestion("Wollen Sie den Rabattbereich von '" + h.Von + "' bis '" + h.Bis + "' wirklich löschen?"))
            {
                try
                {
                    if (h.RabattItem.rabattitem_id != 0)
                    {
                        DBService.BDE.DeleteObject(h.RabattItem);
                        DBService.BDE.SaveChanges();
                    }
                    RabattItems.Remove(h);
                }
                catch (Exception e)
                {
                    BDEMessage.ShowError("Der Rabattbereich konnte nicht gelöscht werden!");
                    DBService.BDE.Detach(h.RabattItem);
                    return false;
                }

                return true;
            }

            return false;
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // The grid delete is cancelled by default. It goes ahead only for a single row whose
            // delete succeeded; read-only mode and multi-row deletes stay cancelled.
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                var h = args.Items.FirstOrDefault() as RabattItemHolder;
                args.Cancel = !DeleteRabattItem(h);
            }
        }

        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            // Rows of other types are ignored, and IsValid is left unchanged for them.
            var h = ((RadRowItem)args.Row).Item as RabattItemHolder;
            if (h == null) return;

            args.IsValid = true;
            // Both checks can fail together. Von -1 with Bis 5 fails only on Von. Von 100 with Bis
            // 50 fails on Bis.
            if (h.Von < 0)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Von muss grösser oder gleich 0 sein!",
                    PropertyName = "Von"
                });
                args.IsValid = false;
            }
            // A null Bis skips the upper-bound check.
            if (h.Bis != null && h.Von > h.Bis)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Bis muss grösser oder gleich Von sein!",
                    PropertyName = "Bis"
                });
                args.IsValid = false;
            }

            // Only a valid row is saved, so an invalid edit never reaches SaveChanges.
            if (args.IsValid)
            {
                if (h.RabattItem.rabattitem_id == 0)
                    DBService.BDE.AddTorabattitem(h.RabattItem);
                else
                    DBService.BDE.UpdateObject(h.RabattItem);
                DBService.BDE.SaveChanges();
            }
        }
    }
}
