/*
 * Event data carrying the name of a closed workbook; the internal constructor and private setter
 * let only this assembly create it and keep the name fixed afterwards.
 */
using System;

namespace MELVELIX.Utilities
{
    public sealed class WorkbookClosedEventArgs : EventArgs
    {
        internal WorkbookClosedEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
