/*
 * One search term, stored upper-case, with und and exakt flags kept as given.
 */
using System;

namespace MELVELIX.Utilities
{
    public class SearchToken
    {
        public string text;
        public bool und;
        public bool exakt;

        public SearchToken(string text, bool und, bool exakt)
        {
            // Null text throws here.
            this.text = text.ToUpper();
            this.und = und;
            this.exakt = exakt;
        }
    }
}
