namespace MELVELIX.Utilities
{
    /// <summary>
    /// A work type of a project with its summed target and actual hours.
    /// </summary>
    public class Arbeitsart
    {
        public Arbeitsart(int arbeitsart_id, int arbeitsart_art_id, string arbeitsart_name, double sollStunden, double istStunden)
        {
            this.arbeitsart_id = arbeitsart_id;
            this.arbeitsart_art_id = arbeitsart_art_id;
            this.arbeitsart_name = arbeitsart_name;
            this.sollStunden = sollStunden;
            this.istStunden = istStunden;
        }

        /// <summary>
        /// The article the work type was first found on.
        /// </summary>
        public int arbeitsart_id { get; }

        /// <summary>
        /// The work type's text id; entries of the same work type are merged on it.
        /// </summary>
        public int arbeitsart_art_id { get; }
        public string arbeitsart_name { get; }
        public double sollStunden { get; set; }
        public double istStunden { get; set; }
    }
}
