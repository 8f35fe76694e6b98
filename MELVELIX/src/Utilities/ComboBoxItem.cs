namespace MELVELIX.Utilities
{
    /// <summary>
    /// One choice of a selection list: the id stored on selection and the text shown for it.
    /// Address choices also carry the address lines, tooltips and contact data.
    /// </summary>
    public class ComboBoxItem
    {
        public int id { get; set; }
        public string gui_name { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string Strasse { get; set; }
        public string PlzOrt { get; set; }
        public string Tooltip { get; set; }
        public string WWWTooltip { get; set; }
        public string MailG { get; set; }
        public string MailP { get; set; }
        public string Homepage { get; set; }
    }
}
