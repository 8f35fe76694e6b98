namespace MELVELIX.ViewModel
{
    /// <summary>
    /// One address offered for a split invoice, with the categories it has on the project.
    /// </summary>
    public class AuswahlItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int KatId { get; set; }
        public int? KatIdIntern { get; set; }
    }
}
