/*
 * Wraps one rabattitem tier for editing in the grid. Von and Prozent are plain numbers, and Bis is
 * an optional upper bound. Setters write straight to the entity and notify only on a real change;
 * saving happens in the parent's row validation. Parent links the tier to its RabattHolder and is
 * set when tiers are loaded or created. The tier menu uses it to add a sibling tier and to remove
 * this one from the parent's list.
 */
using BDEModel;
using MELVELIX.Utilities;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using MELVELIX.Service;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    public class RabattItemHolder : BaseViewModel
    {
        private bool _isSelected;
        private bool _isInEditMode;

        /// <summary>
        /// Stays null until the owner sets it. The tier menu actions in RabattViewModel read it
        /// without checking.
        /// </summary>
        public RabattHolder Parent { get; set; }
        public rabattitem RabattItem { get; set; }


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


        public double Von
        {
            // RabattItem must be set before any of these properties is read or written.
            get { return RabattItem.rabattitem_von; }
            set
            {
                if (RabattItem.rabattitem_von != value)
                {
                    RabattItem.rabattitem_von = value;
                    OnPropertyChanged(() => Von);
                }
            }
        }

        /// <summary>
        /// When this is null, RabattHolder validation skips the Bis &gt;= Von check.
        /// </summary>
        public double? Bis
        {
            get { return RabattItem.rabattitem_bis; }
            set
            {
                if (RabattItem.rabattitem_bis != value)
                {
                    RabattItem.rabattitem_bis = value;
                    OnPropertyChanged(() => Bis);
                }
            }
        }

        public double Prozent
        {
            get { return RabattItem.rabattitem_prozent; }
            set
            {
                if (RabattItem.rabattitem_prozent != value)
                {
                    RabattItem.rabattitem_prozent = value;
                    OnPropertyChanged(() => Prozent);
                }
            }
        }
    }
}
