/*
 * An immutable record of one open project window together with its project id and project
 * structure id. WindowManager creates it when it opens a ProjektWindow and looks entries up by
 * projStruktId only.
 */
using System.Windows;
using BDEModel;
using MELVELIX.View;

namespace MELVELIX.Utilities
{
    class WindowHolder
    {
        private int _projId;
        private int _projStruktId;
        private ProjektWindow _projWindow;

        /// <summary>
        /// The values set here cannot change afterwards, since the properties have getters only.
        /// </summary>
        public WindowHolder(int projId, int projStruktId, ProjektWindow projWindow)
        {
            _projId = projId;
            _projStruktId = projStruktId;
            _projWindow = projWindow;
        }

        public int projId
        {
            get
            {
                return _projId;
            }
        }
        public int projStruktId
        {
            get
            {
                return _projStruktId;
            }
        }
        public ProjektWindow projWindow
        {
            get
            {
                return _projWindow;
            }
        }
    }
}
