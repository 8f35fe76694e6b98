using System.Windows;
using System.Windows.Media;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Walks the visual tree upwards from an element, e.g. from a clicked text to its grid row.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// Returns the nearest ancestor of type T, the element itself included; null when there is
        /// none or the start is null.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            while (child != null && !(child is T))
                child = child is Visual || child is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
            return child as T;
        }
    }
}
