/*
 * A bindable holder that pairs a kreditorhead entity with project and subproject text. StatusId
 * and Skonto raise property-change notifications through BaseViewModel. The other three properties
 * are plain auto-properties that notify nothing.
 */
using BDEModel;

namespace MELVELIX.Utilities
{
    public class UpdateKreditorHolder : ViewModel.BaseViewModel
    {
        private int _statusId = 0;
        private double _skonto = 0;
        
        public kreditorhead KreditorHead { get; set; }

        public string Projekt { get; set; }

        public string Teilprojekt { get; set; }

        public int StatusId
        {
            get
            {
                return _statusId;
            }

            set
            {
                // Notifies only when the value actually changes, so assigning the same status
                // causes no extra refresh.
                if (_statusId != value)
                {
                    _statusId = value;
                    this.OnPropertyChanged(() => StatusId);
                }
            }
        }

        public double Skonto
        {
            get
            {
                return _skonto;
            }

            set
            {
                // Exact floating-point comparison: any difference, however small, counts as a
                // change and notifies.
                if (_skonto != value)
                {
                    _skonto = value;
                    this.OnPropertyChanged(() => Skonto);
                }
            }
        }
    }
}
