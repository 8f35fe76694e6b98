/*
 * Shared WPF brushes for the rest of the program, defined once as static read-only fields so every
 * caller gets the same instance. The plain colour names (Orange, Blue, Red, Green) are faint tints
 * at 10 percent opacity. The "05" and "Middle" variants sit at 50 percent. The "Solid" ones and
 * the two unsuffixed read-only brushes are fully opaque.
 */
using System.Windows.Media;

namespace MELVELIX.Utilities
{
    public static class BrushesExt
    {
        /// <summary>
        /// None of these brushes is frozen here, so setting Color or Opacity on one of them changes
        /// it for every element that uses it; create a new brush for a one-off colour.
        /// </summary>
        public static readonly SolidColorBrush ReadOnlyBrush = new SolidColorBrush(Color.FromRgb(236, 236, 236));
        public static readonly SolidColorBrush ReadOnlyBrush05 = new SolidColorBrush(Color.FromRgb(236, 236, 236)) { Opacity = 0.5 };
        public static readonly SolidColorBrush ReadOnlyForegroundBrush = new SolidColorBrush(Color.FromRgb(128, 128, 128));

        public static readonly SolidColorBrush Gainsboro05 = new SolidColorBrush(Colors.Gainsboro) { Opacity = 0.5 };
        public static readonly SolidColorBrush White05 = new SolidColorBrush(Colors.White) { Opacity = 0.5 };
        public static readonly SolidColorBrush Orange = new SolidColorBrush(Colors.Orange) { Opacity = 0.1 };
        public static readonly SolidColorBrush Blue = new SolidColorBrush(Colors.Blue) { Opacity = 0.1 };
        /// <summary>
        /// SolidBlue uses LightBlue, while the Blue tint above uses Blue, so the two differ in hue
        /// as well as opacity.
        /// </summary>
        public static readonly SolidColorBrush SolidBlue = new SolidColorBrush(Colors.LightBlue);
        public static readonly SolidColorBrush Red = new SolidColorBrush(Colors.Red) { Opacity = 0.1 };
        public static readonly SolidColorBrush SolidRed = new SolidColorBrush(Colors.Red);
        public static readonly SolidColorBrush Green = new SolidColorBrush(Colors.LightGreen) { Opacity = 0.1 };
        public static readonly SolidColorBrush MiddleGreen = new SolidColorBrush(Colors.LightGreen) { Opacity = 0.5 };
        public static readonly SolidColorBrush SolidBlack = new SolidColorBrush(Colors.Black);
        public static readonly SolidColorBrush SolidGreen = new SolidColorBrush(Colors.LightGreen);
        public static readonly SolidColorBrush SolidGray = new SolidColorBrush(Colors.Gray);
        public static readonly SolidColorBrush SolidYellow = new SolidColorBrush(Colors.Yellow);
    }
}
