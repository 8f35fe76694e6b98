/*
 * Builds the rows of a time-difference report from the v_zeitdiff view. LoadReport must run before
 * the list is read, because Zeitdifferenzen stays null until then, and each call replaces the
 * list. Rows are sorted by person so each person's days sit next to each other, and only the first
 * row of each group carries the name and personnel number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.Reporting
{
    public static class ZeitdifferenzenDataSource
    {
        private static Image _image;

        public static List<ZeitdifferenzenItem> Zeitdifferenzen { get; set; }

        public static Image Image
        {
            get
            {
                if (_image == null)
                    _image = Utils.GetImage("ReportHeader.png");
                return _image;
            }
        }

        public static void LoadReport()
        {
            Zeitdifferenzen = new List<ZeitdifferenzenItem>();
            var lastPerId = 0;
            foreach (var obj in DBService.BDE.v_zeitdiff
                .Where(o => o.date != DateTime.Today).OrderBy(o => o.adr_nachname).ThenBy(o => o.adr_vorname) 
                .ThenBy(o => o.per_id).ThenBy(o=>o.date).ToList())
            {
                // The colour is red only when arbeitszeit is greater than anzahl, for example 9.5
                // against 8. A null arbeitszeit makes the lifted comparison false, so the row
                // stays blue.
                var fontColor = obj.arbeitszeit > obj.anzahl && obj.arbeitszeit != null ? Color.Red : Color.Blue;
                var item = new ZeitdifferenzenItem
                {
                    Image = Image,
                    PerId = obj.per_id,
                    Datum = obj.date,
                    Arbeitszeit = obj.arbeitszeit,
                    Stunden = obj.anzahl,
                    FontColor = fontColor
                };
                // Later rows for the same person leave Name and PerNr null, so the report shows
                // them once per group.
                if (lastPerId != obj.per_id)
                {
                    item.Name = Utils.GetTextWithSpace(obj.adr_nachname) + obj.adr_vorname;
                    item.PerNr = obj.per_nr;
                }
                Zeitdifferenzen.Add(item);
                lastPerId = obj.per_id;
            }
        }
    }

    public class ZeitdifferenzenItem
    {
        public Image Image { get; set; }
        public int PerId { get; set; }
        public string Name { get; set; }
        public DateTime Datum { get; set; }
        public double Stunden { get; set; }
        public double? Arbeitszeit { get; set; }
        public int? PerNr { get; set; }

        public Color FontColor { get; set; }
    }
}
