/*
 * Wraps one BDEModel.mwst record so it can be bound. Each property reads the matching field of
 * Mwst and writes straight back into it. A change notification is raised only when the new value
 * differs from the stored one. Mwst must be assigned before any property is used, because every
 * accessor dereferences it. Nothing in this class reads Parent.
 */
using System;
using System.Linq.Expressions;

using MELVELIX.Service;

namespace MELVELIX.ViewModel
{
    public class MwstHolder : BaseViewModel
    {
        /// <summary>
        /// The backing record. Setters change this object in place rather than a copy, so whatever
        /// holds the same entity sees the edits.
        /// </summary>
        public BDEModel.mwst Mwst { get; set; }
        public MwstHeadHolder Parent { get; set; }

        public int MwstId
        {
            get
            {
                return Mwst.mwst_id;
            }
            set
            {
                if (Mwst.mwst_id != value)
                {
                    Mwst.mwst_id = value;
                    // Setting the same id again raises no notification, so bindings that re-assign
                    // unchanged values cause no refresh loop.
                    OnPropertyChanged(() => MwstId);
                }
            }
        }

        public int MwstHeadId
        {
            get
            {
                return Mwst.mwsthead_id;
            }
            set
            {
                if (Mwst.mwsthead_id != value)
                {
                    Mwst.mwsthead_id = value;
                    OnPropertyChanged(() => MwstHeadId);
                }
            }
        }

        public DateTime MwstVon
        {
            get
            {
                return Mwst.mwst_von;
            }
            set
            {
                if (Mwst.mwst_von != value)
                {
                    Mwst.mwst_von = value;
                    OnPropertyChanged(() => MwstVon);
                }
            }
        }

        public DateTime MwstBis
        {
            get
            {
                return Mwst.mwst_bis;
            }
            set
            {
                if (Mwst.mwst_bis != value)
                {
                    Mwst.mwst_bis = value;
                    OnPropertyChanged(() => MwstBis);
                }
            }
        }

        public double MwstSatz
        {
            get
            {
                return Mwst.mwst_satz;
            }
            set
            {
                if (Mwst.mwst_satz != value)
                {
                    Mwst.mwst_satz = value;
                    OnPropertyChanged(() => MwstSatz);
                }
            }
        }

        /// <summary>
        /// String != compares by value, so assigning an equal but different string instance does
        /// not notify. Null to empty and empty to null both count as changes.
        /// </summary>
        public string MwstCode
        {
            get
            {
                return Mwst.mwst_code;
            }
            set
            {
                if (Mwst.mwst_code != value)
                {
                    Mwst.mwst_code = value;
                    OnPropertyChanged(() => MwstCode);
                }
            }
        }

        
    }
}
