/*
 * Wraps one profile record for the profile grid. The Name setter writes the new name into the
 * record and saves it through DBService.BDE immediately, so profile names need no separate save
 * step.
 */
using System;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// One row of the profile grid; a changed name is saved at once.
    /// </summary>
    public class ProfileHolder : BaseViewModel
    {
        public profile Profile { get; set; }

        public string Name
        {
            get { return Profile.profile_name; }
            set
            {
                if (Profile.profile_name != value)
                {
                    Profile.profile_name = value;
                    try
                    {
                        DBService.BDE.UpdateObject(Profile);
                        DBService.BDE.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        BDEMessage.ShowError("Das Profil konnte nicht gespeichert werden", ex);
                        DBService.BDE.Detach(Profile);
                    }
                    // This is raised after a failed save too, so the grid keeps showing the new
                    // name that the record still holds.
                    OnPropertyChanged(() => Name);
                }
            }
        }
    }
}
