using System;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Date range of the VonBisAuswahlWindow; both dates start at today. The window sets both to
    /// 1 Jan of year 1 when the choice is cancelled.
    /// </summary>
    public class VonBisAuswahlViewModel : BaseViewModel
    {
        private DateTime _von = DateTime.Today;
        private DateTime _bis = DateTime.Today;

        public DateTime Von
        {
            get { return _von; }
            set
            {
                if (_von != value)
                {
                    _von = value;
                    OnPropertyChanged(() => Von);
                }
            }
        }

        public DateTime Bis
        {
            get { return _bis; }
            set
            {
                if (_bis != value)
                {
                    _bis = value;
                    OnPropertyChanged(() => Bis);
                }
            }
        }
    }
}
