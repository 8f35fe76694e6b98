using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System.Linq;

namespace MELVELIX.Service
{
    // Benutzer werden einmalig geladen.
    public static class TableUser
    {
        private static ObservableCollectionExt<UserHolder> _users;

        /// <summary>
        /// Loaded once, sorted by name; the user grid adds and removes rows in this same list.
        /// </summary>
        public static ObservableCollectionExt<UserHolder> Users
        {
            get
            {
                if (_users == null)
                {
                    _users = new ObservableCollectionExt<UserHolder>();
                    _users.AddRange(DBService.BDE.user.OrderBy(o => o.user_name).ToList().Select(o => new UserHolder { User = o }));
                }
                return _users;
            }
        }
    }
}
