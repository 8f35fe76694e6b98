using System;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Scheduling;
using MELVELIX.Utilities;
using Telerik.Windows.Data;
using MELVELIX.Service;
using BDEModel;
using System.Windows;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// View model for the apprentice screen. It keeps a row collection, a 180-day span and a short
    /// lock released by a timer.
    /// </summary>
    public class LehrlingeViewModel : BaseViewModel
    {
        #region Properties
        public RadGridView Grid;

        private ObservableCollectionExt<LehrlingRow> _data;
        int _anzahl_tage = 180;

        bool _gridLoaded = false;
        bool _locked = false;
        /// <summary>
        /// After 100 ms the timer clears _locked and then stops, so every start of the timer gives
        /// a single release.
        /// </summary>
        System.Timers.Timer _timer = new System.Timers.Timer(100);
        #endregion
        #region Constructor

        public LehrlingeViewModel()
        {
            _timer.Elapsed += unlock;
            _data = new ObservableCollectionExt<LehrlingRow>();
        }

        #endregion

        #region Public Methods
        public void Update()
        {

        }

        #endregion


        #region Private Methods



        public void ToggleDay(int perId, DateTime datum)
        {

        }


        private void unlock(object source, System.Timers.ElapsedEventArgs e)
        {

            _locked = false;
            _timer.Stop();
        }


        #endregion

    }
}
