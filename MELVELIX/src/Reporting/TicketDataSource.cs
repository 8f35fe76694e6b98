/*
 * Holds static report data: a list of TicketDataItem rows that starts empty, and a header image
 * read from ReportHeader.png on first access and then reused.
 */
using System.Collections.Generic;
using System.Drawing;
using MELVELIX.Utilities;


namespace MELVELIX.Reporting
{
    public static class TicketDataSource
    {
        private static Image _image;
        public static List<TicketDataItem> DataItems { get; set; }

        static TicketDataSource()
        {
            DataItems = new List<TicketDataItem>();
        }

        public static Image Image
        {
            get
            {
                if (_image == null)
                    _image = Utils.GetImage("ReportHeader.png");
                return _image;
            }
        }
    }
}
