/*
 * Holds one employee's selection row: id, type and name taken from a maHolder, plus background
 * brushes for the selection column and for Monday to Friday. A day can be coloured directly
 * through setStatusTag, which gives green or red. It can also be coloured through a per-day
 * MaStatus that combines presence (anwesend/abwesend) with how often the employee is planned
 * (none, once, several). setStatusAnwesendTag changes only the presence part and
 * setStatusEingeplantTag only the planning part, so the two can be called in either order. After
 * each change getBrushFromStatus maps the combined status to a colour. Every background getter
 * falls back to White while its brush is unset, and Saturday and Sunday are ignored.
 */
using GalaSoft.MvvmLight;
using System;
using MELVELIX.BDEService;
using System.Windows.Media;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class MitarbeiterAuswahl : BaseViewModel
    {

        /// <summary>
        /// Id and name are fixed at construction. Only the type can change later.
        /// </summary>
        private int _id;
        private MitarbeiterType _type;

        private string _name;

        /// <summary>
        /// Backing brushes stay null until a setter or status method assigns them, and the getters
        /// turn null into White.
        /// </summary>
        private Brush _hintergrundAuswahl;
        private Brush _hintergrundGewaehlt;
        private Brush _hintergrundMontag;
        private Brush _hintergrundDienstag;
        private Brush _hintergrundMittwoch;
        private Brush _hintergrundDonnerstag;
        private Brush _hintergrundFreitag;

        /// <summary>
        /// Every day starts as present and not planned. A planning update made before any presence
        /// update therefore assumes the employee is present.
        /// </summary>
        private MaStatus _maStatusMontag = MaStatus.anwesend_nicht_eingeplant;
        private MaStatus _maStatusDienstag = MaStatus.anwesend_nicht_eingeplant;
        private MaStatus _maStatusMittwoch = MaStatus.anwesend_nicht_eingeplant;
        private MaStatus _maStatusDonnerstag = MaStatus.anwesend_nicht_eingeplant;
        private MaStatus _maStatusFreitag = MaStatus.anwesend_nicht_eingeplant;

        public MitarbeiterAuswahl(maHolder ma)
        {
            _id = ma.id;
            _type = ma.type;
            _name = ma.name;
        }
        
        public int Id
        {
            get
            {
                return _id;
            }
        }
        
        /// <summary>
        /// The setter raises no change notification, so a bound view does not see a new type until
        /// it reads the property again.
        /// </summary>
        public MitarbeiterType maType
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Setting this raises a notification. Setting it to null makes the getter return White
        /// again.
        /// </summary>
        public Brush HintergrundAuswahl
        {
            get
            {
                if (_hintergrundAuswahl == null)
                    return Brushes.White;

                return _hintergrundAuswahl;
            }
            set
            {
                _hintergrundAuswahl = value;
                OnPropertyChanged(() => HintergrundAuswahl);
            }
        }

        /// <summary>
        /// Also written by setStatusGewaehlt, which assigns the field directly and then raises the
        /// same notification.
        /// </summary>
        public Brush HintergrundGewaehlt
        {
            get
            {
                if (_hintergrundGewaehlt == null)
                    return Brushes.White;

                return _hintergrundGewaehlt;
            }
            set
            {
                _hintergrundGewaehlt = value;
                OnPropertyChanged(() => HintergrundGewaehlt);
            }
        }

        /// <summary>
        /// The day backgrounds have no setter. They change only through the setStatus methods,
        /// which assign the field and then notify.
        /// </summary>
        public Brush HintergrundMontag
        {
            get
            {
                if (_hintergrundMontag == null)
                    return Brushes.White;

                return _hintergrundMontag;
            }
        }

        public Brush HintergrundDienstag
        {
            get
            {
                if (_hintergrundDienstag == null)
                    return Brushes.White;

                return _hintergrundDienstag;
            }
        }

        public Brush HintergrundMittwoch
        {
            get
            {
                if (_hintergrundMittwoch == null)
                    return Brushes.White;

                return _hintergrundMittwoch;
            }
        }

        public Brush HintergrundDonnerstag
        {
            get
            {
                if (_hintergrundDonnerstag == null)
                    return Brushes.White;

                return _hintergrundDonnerstag;
            }
        }

        public Brush HintergrundFreitag
        {
            get
            {
                if (_hintergrundFreitag == null)
                    return Brushes.White;

                return _hintergrundFreitag;
            }
        }

        /// <summary>
        /// true gives White, which looks the same as the unset default. false gives red.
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
        /// Colours a day green or red directly without touching that day's MaStatus. A later
        /// presence or planning call recomputes the colour from the stored status and overwrites
        /// this one.
        /// </summary>
        public void setStatusTag(DayOfWeek tag, bool status)
        {
            // Days other than Monday to Friday match no case and change nothing.
            switch (tag) {
                case DayOfWeek.Monday:
                    if (status)
                        _hintergrundMontag = BrushesExt.Green;
                    else
                        _hintergrundMontag = BrushesExt.Red;

                    OnPropertyChanged(() => HintergrundMontag);
                break;
                case DayOfWeek.Tuesday:
                    if (status)
                        _hintergrundDienstag = BrushesExt.Green;
                    else
                        _hintergrundDienstag = BrushesExt.Red;

                    OnPropertyChanged(() => HintergrundDienstag);
                break;
                case DayOfWeek.Wednesday:
                    if (status)
                        _hintergrundMittwoch = BrushesExt.Green;
                    else
                        _hintergrundMittwoch = BrushesExt.Red;

                    OnPropertyChanged(() => HintergrundMittwoch);
                break;
                case DayOfWeek.Thursday:
                    if (status)
                        _hintergrundDonnerstag = BrushesExt.Green;
                    else
                        _hintergrundDonnerstag = BrushesExt.Red;

                    OnPropertyChanged(() => HintergrundDonnerstag);
                break;
                case DayOfWeek.Friday:
                    if (status)
                        _hintergrundFreitag = BrushesExt.Green;
                    else
                        _hintergrundFreitag = BrushesExt.Red;

                    OnPropertyChanged(() => HintergrundFreitag);
                break;
                
            }
        }

        /// <summary>
        /// Updates only the presence half of the day's status and keeps its planning count. The
        /// brush is recomputed before the notification, so the view reads the new colour.
        /// </summary>
        public void setStatusAnwesendTag(DayOfWeek tag, bool anwesend)
        {
            switch (tag)
            {
                case DayOfWeek.Monday:
                    // Example: a Monday that is absent and planned once, with anwesend true,
                    // becomes anwesend_einmal_eingeplant, and its background turns orange.
                    _maStatusMontag = getStatusAnwesend(_maStatusMontag, anwesend);

                    _hintergrundMontag = getBrushFromStatus(_maStatusMontag);

                    OnPropertyChanged(() => HintergrundMontag);
                    break;
                case DayOfWeek.Tuesday:
                    _maStatusDienstag = getStatusAnwesend(_maStatusDienstag, anwesend);

                    _hintergrundDienstag = getBrushFromStatus(_maStatusDienstag);

                    OnPropertyChanged(() => HintergrundDienstag);
                    break;
                case DayOfWeek.Wednesday:
                    _maStatusMittwoch = getStatusAnwesend(_maStatusMittwoch, anwesend);

                    _hintergrundMittwoch = getBrushFromStatus(_maStatusMittwoch);

                    OnPropertyChanged(() => HintergrundMittwoch);
                    break;
                case DayOfWeek.Thursday:
                    _maStatusDonnerstag = getStatusAnwesend(_maStatusDonnerstag, anwesend);

                    _hintergrundDonnerstag = getBrushFromStatus(_maStatusDonnerstag);

                    OnPropertyChanged(() => HintergrundDonnerstag);
                    break;
                case DayOfWeek.Friday:
                    _maStatusFreitag = getStatusAnwesend(_maStatusFreitag, anwesend);

                    _hintergrundFreitag = getBrushFromStatus(_maStatusFreitag);

                    OnPropertyChanged(() => HintergrundFreitag);
                    break;
            }
        }

        /// <summary>
        /// Updates only the planning half of the day's status and keeps its presence. The brush is
        /// recomputed before the notification.
        /// </summary>
        public void setStatusEingeplantTag(DayOfWeek tag, int anzahlProjekte)
        {
            switch (tag)
            {
                case DayOfWeek.Monday:
                    // Example: a Monday that is absent and not planned, with anzahlProjekte 3,
                    // becomes abwesend_mehrmals_eingeplant and is painted SolidBlack.
                    _maStatusMontag = getStatusEingeplant(_maStatusMontag, anzahlProjekte);

                    _hintergrundMontag = getBrushFromStatus(_maStatusMontag);

                    OnPropertyChanged(() => HintergrundMontag);
                    break;
                case DayOfWeek.Tuesday:
                    _maStatusDienstag = getStatusEingeplant(_maStatusDienstag, anzahlProjekte);

                    _hintergrundDienstag = getBrushFromStatus(_maStatusDienstag);

                    OnPropertyChanged(() => HintergrundDienstag);
                    break;
                case DayOfWeek.Wednesday:
                    _maStatusMittwoch = getStatusEingeplant(_maStatusMittwoch, anzahlProjekte);

                    _hintergrundMittwoch = getBrushFromStatus(_maStatusMittwoch);

                    OnPropertyChanged(() => HintergrundMittwoch);
                    break;
                case DayOfWeek.Thursday:
                    _maStatusDonnerstag = getStatusEingeplant(_maStatusDonnerstag, anzahlProjekte);

                    _hintergrundDonnerstag = getBrushFromStatus(_maStatusDonnerstag);

                    OnPropertyChanged(() => HintergrundDonnerstag);
                    break;
                case DayOfWeek.Friday:
                    _maStatusFreitag = getStatusEingeplant(_maStatusFreitag, anzahlProjekte);

                    _hintergrundFreitag = getBrushFromStatus(_maStatusFreitag);

                    OnPropertyChanged(() => HintergrundFreitag);
                    break;
            }
               
        }

        /// <summary>
        /// Swaps only the presence part and keeps the planning count. An input that is already in
        /// the target presence is returned unchanged. A status outside the six known values falls
        /// back to "not planned" with the requested presence.
        /// </summary>
        private MaStatus getStatusAnwesend(MaStatus maStatus, bool anwesend)
        {
            if (anwesend)
            {
                switch (maStatus)
                {
                    case MaStatus.anwesend_nicht_eingeplant:
                        return MaStatus.anwesend_nicht_eingeplant;
                    case MaStatus.abwesend_nicht_eingeplant:
                        return MaStatus.anwesend_nicht_eingeplant;
                    case MaStatus.anwesend_einmal_eingeplant:
                        return MaStatus.anwesend_einmal_eingeplant;
                    case MaStatus.abwesend_einmal_eingeplant:
                        return MaStatus.anwesend_einmal_eingeplant;
                    case MaStatus.anwesend_mehrmals_eingeplant:
                        return MaStatus.anwesend_mehrmals_eingeplant;
                    case MaStatus.abwesend_mehrmals_eingeplant:
                        return MaStatus.anwesend_mehrmals_eingeplant;
                    default:
                        return MaStatus.anwesend_nicht_eingeplant;
                }
            }
            else
            {
                // Absence mirrors the branch above. For example, anwesend_mehrmals_eingeplant
                // becomes abwesend_mehrmals_eingeplant.
                switch(maStatus) {
                    case MaStatus.anwesend_nicht_eingeplant:
                        return MaStatus.abwesend_nicht_eingeplant;
                    case MaStatus.abwesend_nicht_eingeplant:
                        return MaStatus.abwesend_nicht_eingeplant;
                    case MaStatus.anwesend_einmal_eingeplant:
                        return MaStatus.abwesend_einmal_eingeplant;
                    case MaStatus.abwesend_einmal_eingeplant:
                        return MaStatus.abwesend_einmal_eingeplant;
                    case MaStatus.anwesend_mehrmals_eingeplant:
                        return MaStatus.abwesend_mehrmals_eingeplant;
                    case MaStatus.abwesend_mehrmals_eingeplant:
                        return MaStatus.abwesend_mehrmals_eingeplant;
                    default:
                        return MaStatus.abwesend_nicht_eingeplant;
                }
                
            }

        }

        /// <summary>
        /// Maps the count to three levels. 0 means not planned and 1 means planned once. Every
        /// other value, including negative counts, means planned several times. The presence part
        /// of the input is kept. An unknown input status is treated as present.
        /// </summary>
        private MaStatus getStatusEingeplant(MaStatus maStatus, int anzahlProjekte)
        {
            if (anzahlProjekte == 0)
            {
                switch (maStatus)
                {
                    case MaStatus.anwesend_nicht_eingeplant:
                        return MaStatus.anwesend_nicht_eingeplant;
                    case MaStatus.abwesend_nicht_eingeplant:
                        return MaStatus.abwesend_nicht_eingeplant;
                    case MaStatus.anwesend_einmal_eingeplant:
                        return MaStatus.anwesend_nicht_eingeplant;
                    case MaStatus.abwesend_einmal_eingeplant:
                        return MaStatus.abwesend_nicht_eingeplant;
                    case MaStatus.anwesend_mehrmals_eingeplant:
                        return MaStatus.anwesend_nicht_eingeplant;
                    case MaStatus.abwesend_mehrmals_eingeplant:
                        return MaStatus.abwesend_nicht_eingeplant;
                    default:
                        return MaStatus.anwesend_nicht_eingeplant;
                }
            } else if (anzahlProjekte == 1)
            {
                switch (maStatus)
                {
                    case MaStatus.anwesend_nicht_eingeplant:
                        return MaStatus.anwesend_einmal_eingeplant;
                    case MaStatus.abwesend_nicht_eingeplant:
                        return MaStatus.abwesend_einmal_eingeplant;
                    case MaStatus.anwesend_einmal_eingeplant:
                        return MaStatus.anwesend_einmal_eingeplant;
                    case MaStatus.abwesend_einmal_eingeplant:
                        return MaStatus.abwesend_einmal_eingeplant;
                    case MaStatus.anwesend_mehrmals_eingeplant:
                        return MaStatus.anwesend_einmal_eingeplant;
                    case MaStatus.abwesend_mehrmals_eingeplant:
                        return MaStatus.abwesend_einmal_eingeplant;
                    default:
                        return MaStatus.anwesend_einmal_eingeplant;
                }
            } else
            {
                // Example: anwesend_einmal_eingeplant with a count of 2 becomes
                // anwesend_mehrmals_eingeplant.
                switch (maStatus)
                {
                    case MaStatus.anwesend_nicht_eingeplant:
                        return MaStatus.anwesend_mehrmals_eingeplant;
                    case MaStatus.abwesend_nicht_eingeplant:
                        return MaStatus.abwesend_mehrmals_eingeplant;
                    case MaStatus.anwesend_einmal_eingeplant:
                        return MaStatus.anwesend_mehrmals_eingeplant;
                    case MaStatus.abwesend_einmal_eingeplant:
                        return MaStatus.abwesend_mehrmals_eingeplant;
                    case MaStatus.anwesend_mehrmals_eingeplant:
                        return MaStatus.anwesend_mehrmals_eingeplant;
                    case MaStatus.abwesend_mehrmals_eingeplant:
                        return MaStatus.abwesend_mehrmals_eingeplant;
                    default:
                        return MaStatus.anwesend_mehrmals_eingeplant;
                }
            }
        }

        /// <summary>
        /// Colour table: present and free is Green, absent and free is Blue, present and planned
        /// once is Orange, absent and planned once is SolidRed, present and planned several times
        /// is Red, and absent and planned several times is SolidBlack. Any other value gives
        /// White05.
        /// </summary>
        private SolidColorBrush getBrushFromStatus(MaStatus maStatus)
        {
            switch (maStatus)
            {
                case MaStatus.anwesend_nicht_eingeplant:
                    return BrushesExt.Green;
                case MaStatus.abwesend_nicht_eingeplant:
                    return BrushesExt.Blue;
                case MaStatus.anwesend_einmal_eingeplant:
                    return BrushesExt.Orange;
                case MaStatus.abwesend_einmal_eingeplant:
                    return BrushesExt.SolidRed;
                case MaStatus.anwesend_mehrmals_eingeplant:
                    return BrushesExt.Red;
                case MaStatus.abwesend_mehrmals_eingeplant:
                    return BrushesExt.SolidBlack;
                default:
                    return BrushesExt.White05;
            }
        }
    }
}
