using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Shows the wait cursor while the program works. SetBusy() keeps it until the dispatcher is
    /// idle again, so a caller never has to reset it; SetBusy(false) resets it at once. A call
    /// from a background thread is passed on to the UI thread.
    /// </summary>
    public static class BusyIndicator
    {
        private static bool _isBusy;

        public static void SetBusy(bool busy = true)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null) return;
            if (!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new Action(() => SetBusy(busy)));
                return;
            }
            if (_isBusy == busy) return;
            _isBusy = busy;
            Mouse.OverrideCursor = busy ? Cursors.Wait : null;
            if (busy)
                new DispatcherTimer(TimeSpan.Zero, DispatcherPriority.ApplicationIdle, (s, e) =>
                {
                    ((DispatcherTimer)s).Stop();
                    SetBusy(false);
                }, dispatcher);
        }
    }
}
