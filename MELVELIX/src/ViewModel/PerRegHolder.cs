using System;
using BDEModel;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// One employment period of a person. Every property reads and writes the wrapped record, so
    /// PerReg must be set first; saving is left to the grid's row validation.
    /// </summary>
    public class PerRegHolder : BaseViewModel
    {
        public perreg PerReg { get; set; }
        public Person Parent { get; set; }

        /// <summary>
        /// 0 until the period is saved.
        /// </summary>
        public int PerRegId => PerReg.perreg_id;

        public int? PerId
        {
            get { return PerReg.per_id; }
            set { if (PerReg.per_id != value) { PerReg.per_id = value; OnPropertyChanged(() => PerId); } }
        }

        public DateTime? Von
        {
            get { return PerReg.perreg_von; }
            set { if (PerReg.perreg_von != value) { PerReg.perreg_von = value; OnPropertyChanged(() => Von); } }
        }

        /// <summary>
        /// Null for a period without end.
        /// </summary>
        public DateTime? Bis
        {
            get { return PerReg.perreg_bis; }
            set { if (PerReg.perreg_bis != value) { PerReg.perreg_bis = value; OnPropertyChanged(() => Bis); } }
        }

        /// <summary>
        /// Workload in percent, 0 to 100.
        /// </summary>
        public int? Arbeitszeit
        {
            get { return PerReg.perreg_arbeitszeit; }
            set { if (PerReg.perreg_arbeitszeit != value) { PerReg.perreg_arbeitszeit = value; OnPropertyChanged(() => Arbeitszeit); } }
        }

        /// <summary>
        /// The kind of employment (text id); its txt_sys "temp" marks temporary staff.
        /// </summary>
        public int? PerartId
        {
            get { return PerReg.txt_perart_id; }
            set { if (PerReg.txt_perart_id != value) { PerReg.txt_perart_id = value; OnPropertyChanged(() => PerartId); } }
        }

        public int StandortId
        {
            get { return PerReg.standort_id; }
            set { if (PerReg.standort_id != value) { PerReg.standort_id = value; OnPropertyChanged(() => StandortId); } }
        }

        public int? LohngruppeId
        {
            get { return PerReg.lohngruppe_id; }
            set { if (PerReg.lohngruppe_id != value) { PerReg.lohngruppe_id = value; OnPropertyChanged(() => LohngruppeId); } }
        }

        public double? Spesen
        {
            get { return PerReg.perreg_spesen; }
            set { if (PerReg.perreg_spesen != value) { PerReg.perreg_spesen = value; OnPropertyChanged(() => Spesen); } }
        }
    }
}
