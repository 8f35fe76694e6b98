/*
 * Holds one selectable day and its background brush, which falls back to BrushesExt.White05 when
 * none is set.
 */
using System;
using System.Windows.Media;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class TagAuswahl
    {
        private DateTime _datum;
        private Brush _hintergrund;

        public TagAuswahl(DateTime datum)
        {
            _datum = datum;
        }

        public DateTime Datum
        {
            get { return _datum; }
            set { _datum = value; }
        }

        public Brush Hintergrund
        {
            // Assigning null restores the default brush.
            get { return _hintergrund != null ? _hintergrund : BrushesExt.White05; }
            set { _hintergrund = value; }
        }
    }
}
