/*
 * Holds one mwsthead entity together with its mwst periods, and serves as the data context for the
 * nested period grid under that head's row. MwstHeadId and MwstHeadName read and write the entity
 * directly, so MwstHead must be assigned before either is used. Period rows are added or updated
 * and saved as soon as they validate, and removed only after a confirmation question. Sec is
 * supplied by the creating view model and blocks deletion in read-only mode.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Media;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    public class MwstHeadHolder : BaseViewModel
    {

        public MwstHeadHolder()
        {
            MwstList = new ObservableCollection<MwstHolder>();
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
        }

        public ObservableCollection<MwstHolder> MwstList
        {
            get; set;
        }
  
        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating
        {
            get; set;
        }

        public RelayCommand<GridViewDeletingEventArgs> RowDeleting
        {
            get; set;
        }


        public mwsthead MwstHead
        {
            get; set;
        }

        /// <summary>
        /// Assigned from outside this class; callers check it for null before expanding the row.
        /// </summary>
        public GridViewRow GridRow
        {
            get; set;
        }

        public int MwstHeadId
        {
            get
            {
                return MwstHead.mwsthead_id;

            }
            set
            {
                // Writes through to the entity and notifies only when the id actually changes.
                if (MwstHead.mwsthead_id != value)
                {
                    MwstHead.mwsthead_id = value;
                    OnPropertyChanged(() => MwstHeadId);
                }
            }
        }

        public string MwstHeadName
        {
            get
            {
                return MwstHead.mwsthead_name;

            }
            set
            {
                if (MwstHead.mwsthead_name != value)
                {
                    MwstHead.mwsthead_name = value;
                    OnPropertyChanged(() => MwstHeadName);
                }
            }
        }

        /// <summary>
        /// Returns true once the period is gone from MwstList; a null period or a declined question
        /// returns false.
        /// </summary>
        public bool DeleteMwst(MwstHolder h)
        {
            if (h == null)
                return false;


            if (BDEMessage.ShowQuestion("Wollen Sie den Zeitbereich von '" + h.MwstVon + "' bis '" + h.Mwst.mwst_bis + "' wirklich löschen?"))
            {
                try
                {
                    // A period with id 0 was never stored, so it is only removed from the list
                    // without any database call.
                    if (h.Mwst.mwst_id != 0)
                    {
                        DBService.BDE.DeleteObject(h.Mwst);
                        DBService.BDE.SaveChanges();
                    }

                    MwstList.Remove(h);
                }
                catch (Exception)
                {
                    BDEMessage.ShowError("Der zeitbereich konnte nicht gelöscht werden!");
                    // Detaching drops the pending delete and re-attaching keeps the row tracked; the row stays in the list.
                    DBService.BDE.Detach(h.Mwst);
                    DBService.BDE.AttachTo("mwst", h.Mwst);
                    return false;
                }

                return true;
            }
            return false;
        }

        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {

            var mwstHolder = args.Row.Item as MwstHolder;

            if (mwstHolder == null)
                return;

            args.IsValid = true;

            // Only negative rates are rejected: -1 fails, while 0 and 8 pass. The dates are not
            // checked here.
            if (mwstHolder.MwstSatz < 0)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Satz muss grösser oder gleich 0 sein!",
                    PropertyName = "MwstSatz"
                });
                args.IsValid = false;
            }



            if (args.IsValid)
            {
                // An id of 0 adds the period to the context; otherwise it is marked as modified.
                // The save follows right after either way.
                if (mwstHolder.Mwst.mwst_id == 0)

                    DBService.BDE.AddTomwst(mwstHolder.Mwst);
                else
                    DBService.BDE.UpdateObject(mwstHolder.Mwst);

                DBService.BDE.SaveChanges();

            }
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // Same pattern as the head grid: stays cancelled in read-only mode or for multiple
            // rows, and is cleared only when DeleteMwst succeeds.
            args.Cancel = true;
            if (Sec.IsModelReadOnly)
                return;

            if (args.Items.Count() == 1)
            {
                var h = args.Items.FirstOrDefault() as MwstHolder;

                args.Cancel = !DeleteMwst(h);
            }


        }
    }
}
