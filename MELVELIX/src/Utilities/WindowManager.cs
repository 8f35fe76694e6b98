/*
 * Tracks open project windows in one static list, and addWindow reuses an existing entry for a
 * project structure id instead of creating a second window. removeWindow takes entries out of the
 * list and, once the list is empty, clears two flags in Utils. The other methods minimize,
 * restore, close or save the listed windows. Only addWindow adds entries.
 */
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.View;
using System.Windows;
using static MELVELIX.Utilities.Constants;
using MELVELIX.ViewModel;

namespace MELVELIX.Utilities
{
    static class WindowManager
    {
        static List<WindowHolder> _openProjWindows = new List<WindowHolder>();

        public static void addWindow(int projId, int projStruktId, string name, string icon, ProjektOfferteViewModel projektOfferteViewModel)
        {
            // The lookup ignores projId: two calls with the same projStruktId and different
            // projIds reuse the first window.
            WindowHolder w = _openProjWindows.Where(w1 => w1.projStruktId == projStruktId).FirstOrDefault();

            if (w != null)
            {
                // A minimized window is restored before Show and Activate, so it comes back on
                // screen rather than staying in the taskbar.
                if (w.projWindow.WindowState == WindowState.Minimized)
                    w.projWindow.WindowState = WindowState.Normal;

                w.projWindow.Show();
                w.projWindow.Activate();
            }
            else
            {
                ProjektWindow projWindow = new ProjektWindow(projId, projStruktId, name, icon, projektOfferteViewModel);
                // UpdateTab runs after the window is constructed and before it is shown.
                projektOfferteViewModel.UpdateTab();
                projWindow.Show();
                // The window is registered only after Show returns.
                _openProjWindows.Add(new WindowHolder(projId, projStruktId, projWindow));
            }
        }

        public static void removeWindow(int projStruktId)
        {
            
            // Called with an unknown id, it removes nothing but still runs the empty-list check
            // below.
            WindowHolder w = _openProjWindows.Where(w1 => w1.projStruktId == projStruktId).FirstOrDefault();
            if (w != null)
            {
                _openProjWindows.Remove(w);
            }
            if (_openProjWindows.Count() == 0)
            {
                Utils.isArtikelWindowNeeded = false;
                Utils.artikelWindowWasOpenInProj = false;
            }
        }

        public static void hideWindows()
        {
            foreach (WindowHolder w in _openProjWindows)
            {
                // Affects every listed window, including ones already minimized.
                w.projWindow.WindowState = WindowState.Minimized;
            }
        }

        public static void showWindows()
        {
            foreach (WindowHolder w in _openProjWindows)
            {
                w.projWindow.WindowState = WindowState.Normal;
            }
        }

        public static void closeWindows()
        {
            // Iterates over a copy, so if closing a window removes its entry from
            // _openProjWindows, the loop is not broken by the change. No entries are removed here
            // directly.
            foreach (WindowHolder w in _openProjWindows.ToList())
            {
                w.projWindow.Close();
            }
        }

        public static void saveWindowContent(int projStruktId)
        {
            WindowHolder w = _openProjWindows.Where(w1 => w1.projStruktId == projStruktId).FirstOrDefault();
            if (w != null)
            {
                // Does nothing when no window is listed for the id.
                w.projWindow.SaveProjekt();
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers affect the manager.
        /// </summary>
        public static List<WindowHolder> openProjWindows { get { return _openProjWindows; } }
    }
}
