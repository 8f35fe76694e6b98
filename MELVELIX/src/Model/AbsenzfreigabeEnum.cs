namespace MELVELIX.Model
{
    /// <summary>
    /// Approval states stored in std_absenzfreigabe beyond 0 to 3 (see FerienItem.freigabeStatus):
    /// an absence approved at the first of two levels, and one approved at the second level.
    /// </summary>
    public enum AbsenzfreigabeEnum
    {
        Teilfreigabe1 = 4,
        Teilfreigabe2 = 5
    }
}
