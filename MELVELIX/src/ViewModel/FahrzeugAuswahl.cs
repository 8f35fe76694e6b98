/*
 * Wraps one fahrzeug record with background brushes for a selection list: one for the selection
 * state, one for the chosen state and one for each weekday from Monday to Friday. Every brush
 * field starts null, and each getter falls back to Brushes.White, so a state that was never set
 * shows white. The setStatus methods pick a brush from a boolean, write the backing field directly
 * and raise the change notification for the matching property, so bound views repaint.
 */
using System;
using System.Windows.Media;
using BDEModel;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class FahrzeugAuswahl : BaseViewModel
    {
        #region Variablen

        /// <summary>
        /// The wrapped vehicle. Replacing it through the Fahrzeug property raises no change
        /// notification, so bound views do not refresh for that change.
        /// </summary>
        private fahrzeug _fahrzeug;

        /// <summary>
        /// All brush fields stay null until a setter or setStatus method assigns them; null is read
        /// as white by the getters.
        /// </summary>
        private Brush _hintergrundAuswahl;
        private Brush _hintergrundGewaehlt;
        private Brush _hintergrundMontag;
        private Brush _hintergrundDienstag;
        private Brush _hintergrundMittwoch;
        private Brush _hintergrundDonnerstag;
        private Brush _hintergrundFreitag;

        #endregion Variablen

        public FahrzeugAuswahl(fahrzeug fahrzeug)
        {
            _fahrzeug = fahrzeug;
        }

        #region Properties und Funktionen

        public fahrzeug Fahrzeug
        {
            get => _fahrzeug;
            set => _fahrzeug = value;
        }

        public Brush HintergrundAuswahl
        {
            get => _hintergrundAuswahl ?? Brushes.White;
            set
            {
                _hintergrundAuswahl = value;
                OnPropertyChanged(() => HintergrundAuswahl);
            }
        }

        public Brush HintergrundGewaehlt
        {
            get => _hintergrundGewaehlt ?? Brushes.White;
            set
            {
                _hintergrundGewaehlt = value;
                OnPropertyChanged(() => HintergrundGewaehlt);
            }
        }

        /// <summary>
        /// The weekday brushes have no setter and change only through setStatusTag.
        /// </summary>
        public Brush HintergrundMontag => _hintergrundMontag ?? Brushes.White;

        public Brush HintergrundDienstag => _hintergrundDienstag ?? Brushes.White;
        
        public Brush HintergrundMittwoch => _hintergrundMittwoch ?? Brushes.White;
        
        public Brush HintergrundDonnerstag => _hintergrundDonnerstag ?? Brushes.White;
        

        public Brush HintergrundFreitag => _hintergrundFreitag ?? Brushes.White;


        #endregion Funktionen

        /// <summary>
        /// true restores white and false gives BrushesExt.Red. The field is written directly, and
        /// the notification is raised here, so the effect matches using the HintergrundAuswahl
        /// setter.
        /// </summary>
        public void setStatusAuswahl(bool status)
        {
            if (status)
            {
                _hintergrundAuswahl = Brushes.White;
            }
            else
            {
                _hintergrundAuswahl = BrushesExt.Red;
            }
            OnPropertyChanged(() => HintergrundAuswahl);
        }
        
        /// <summary>
        /// Same white/red rule as setStatusAuswahl, applied to the chosen state instead of the
        /// selection state.
        /// </summary>
        public void setStatusGewaehlt(bool status)
        {
            if (status)
            {
                _hintergrundGewaehlt = Brushes.White;
            }
            else
            {
                _hintergrundGewaehlt = BrushesExt.Red;
            }
            OnPropertyChanged(() => HintergrundGewaehlt);
        }
        
        /// <summary>
        /// Unlike the other two states, true gives BrushesExt.Green rather than white. For example,
        /// setStatusTag(DayOfWeek.Wednesday, false) stores BrushesExt.Red in _hintergrundMittwoch
        /// and notifies HintergrundMittwoch.
        /// </summary>
        public void setStatusTag(DayOfWeek tag, bool status)
        {
            switch (tag)
            {
                case DayOfWeek.Monday:
                    _hintergrundMontag = status ? BrushesExt.Green : BrushesExt.Red;
                    OnPropertyChanged(() => HintergrundMontag);
                    break;
                case DayOfWeek.Tuesday:
                    _hintergrundDienstag = status ? BrushesExt.Green : BrushesExt.Red;
                    OnPropertyChanged(() => HintergrundDienstag);
                    break;
                case DayOfWeek.Wednesday:
                    _hintergrundMittwoch = status ? BrushesExt.Green : BrushesExt.Red;
                    OnPropertyChanged(() => HintergrundMittwoch);
                    break;
                case DayOfWeek.Thursday:
                    _hintergrundDonnerstag = status ? BrushesExt.Green : BrushesExt.Red;
                    OnPropertyChanged(() => HintergrundDonnerstag);
                    break;
                case DayOfWeek.Friday:
                    _hintergrundFreitag = status ? BrushesExt.Green : BrushesExt.Red;
                    OnPropertyChanged(() => HintergrundFreitag);
                    break;
                // Saturday and Sunday have no brush, so they change nothing and raise no
                // notification.
                default: break;
            }


        }
    }
}
