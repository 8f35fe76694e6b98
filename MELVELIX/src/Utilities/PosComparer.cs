using System;
using System.Collections.Generic;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Orders position numbers part by part, numerically where a part is a number: "1.2" before
    /// "1.10", "2" before "10". Non-numeric parts compare as text; a shorter prefix comes first.
    /// </summary>
    public class PosComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            var a = (x ?? "").Split('.');
            var b = (y ?? "").Split('.');
            for (var i = 0; i < Math.Min(a.Length, b.Length); i++)
            {
                var result = int.TryParse(a[i], out int na) && int.TryParse(b[i], out int nb)
                    ? na.CompareTo(nb)
                    : string.Compare(a[i], b[i], StringComparison.CurrentCultureIgnoreCase);
                if (result != 0) return result;
            }
            return a.Length.CompareTo(b.Length);
        }
    }
}
