using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Rights of the logged-in user on one view model, read from the profile list by LoadSecurity.
    /// </summary>
    public class ModelSecurity
    {
        /// <summary>
        /// True while the profile grants no write right on the model.
        /// </summary>
        public bool IsModelReadOnly { get; set; } = true;

        /// <summary>
        /// The "user" right: the user may change only his own entries.
        /// </summary>
        public bool IsUserRight { get; set; }
    }

    /// <summary>
    /// Base of the view models: change notification, the rights of the model and the ribbon
    /// switch the main window calls when the shown page changes.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Name under which the profile list holds the rights of this model (profileaction_model).
        /// </summary>
        public string ViewModelSecName { get; set; }

        public ModelSecurity Sec { get; set; } = new ModelSecurity();

        /// <summary>
        /// Set by the tabs of the project view, whose visibility follows the rights.
        /// </summary>
        public bool IsProjektTabView { get; set; }

        /// <summary>
        /// False for a project tab on which the profile grants nothing but "none".
        /// </summary>
        public bool IsTabVisible { get; private set; } = true;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the change of the property named by the expression, e.g. () => Name.
        /// </summary>
        public void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Reads the rights of ViewModelSecName: writable with a "write" entry, own entries only
        /// with a "user" entry; without any entry the model stays read-only. A project tab is
        /// hidden when all its entries are "none".
        /// </summary>
        public void LoadSecurity()
        {
            var rights = (Utils.ProfileList ?? Enumerable.Empty<BDEModel.v_profileaction>())
                .Where(o => o.profileaction_model == ViewModelSecName).Select(o => o.profiledetail_right).ToList();
            Sec.IsModelReadOnly = !rights.Contains(Constants.ProfileRight.write.ToString());
            Sec.IsUserRight = rights.Contains(Constants.ProfileRight.user.ToString());
            IsTabVisible = !IsProjektTabView || !rights.Any() || rights.Any(o => o != Constants.ProfileRight.none.ToString());
        }

        public virtual void DisableRibbonCommands() { }

        public virtual void EnableRibbonCommands() { }
    }
}
