/*
 * Groups an amount with a list of customs declaration holders; the constructor starts the list
 * empty, so it is not null unless a caller assigns null.
 */
using MELVELIX.ViewModel;
using System.Collections.Generic;

namespace MELVELIX.Utilities
{
    public class ZollHelp
    {
        public ZollHelp()
        {
            Deklarationen = new List<ZolldeklarationHolder>();
        }

        public double Betrag { get; set; }

        public List<ZolldeklarationHolder> Deklarationen { get; set; }

    }
}
