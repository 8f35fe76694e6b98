/*
 * Wraps a lohngruppe entity in a view model; setting Lohngruppe raises no property change
 * notification.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System.Linq.Expressions;
using System.Media;
using System.Runtime.CompilerServices;

namespace MELVELIX.ViewModel
{
    public class LohngruppeHolder : BaseViewModel
    {
        public lohngruppe Lohngruppe
        {
            get;
            set;
        }
    }
}
