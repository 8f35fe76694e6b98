/*
 * Wraps a tempma entity and persists its active flag whenever it changes.
 */
using System;
using BDEModel;
using MELVELIX.Service;

namespace MELVELIX.ViewModel
{
    public class TempMaHolder : BaseViewModel
    {
        public tempma TempMa { get; set; }

        public bool Status
        {
            get { return TempMa.tempma_aktiv; }
            set
            {
                if (TempMa.tempma_aktiv != value)
                {
                    TempMa.tempma_aktiv = value;
                    // With an empty name the flag changes only in memory: nothing is saved and no
                    // notification is raised.
                    if (String.IsNullOrEmpty(TempMa.tempma_name))
                        return;
                    // Id 0 means the row is not yet stored, so it is added; otherwise it is
                    // updated.
                    if (TempMa.tempma_id == 0)
                        DBService.BDE.AddTotempma(TempMa);
                    else
                        DBService.BDE.UpdateObject(TempMa);
                    DBService.BDE.SaveChanges();
                    OnPropertyChanged(() => Status);
                }
            }
        }
    }
}
