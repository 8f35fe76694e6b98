using System.Collections.ObjectModel;
using BDEModel;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// One node of the rights tree: a view model (Action null) with its actions as children, or one
    /// action with the right the selected profile holds on it (Detail null while none is set).
    /// </summary>
    public class ProfileAction : BaseViewModel
    {
        public ProfileAction()
        {
            Childs = new ObservableCollection<ProfileAction>();
        }

        public string Name { get; set; }
        public profileaction Action { get; set; }
        public profiledetail Detail { get; set; }
        public ObservableCollection<ProfileAction> Childs { get; }

        public string Right
        {
            get
            {
                switch (Detail?.profiledetail_right)
                {
                    case nameof(ProfileRight.none): return "keine";
                    case nameof(ProfileRight.read): return "lesen";
                    case nameof(ProfileRight.write): return "schreiben";
                    case nameof(ProfileRight.user): return "nur eigene";
                    default: return "";
                }
            }
        }

        public void RightChanged()
        {
            OnPropertyChanged(() => Right);
        }
    }
}
