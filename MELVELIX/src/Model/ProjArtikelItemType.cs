namespace MELVELIX.Model
{
    /// <summary>
    /// Values of projartikel_itemtype. An attachment is the reference row (Verweis) that points at
    /// its part project through projstrukt_id_nachtrag.
    /// </summary>
    public enum ProjArtikelItemType
    {
        Anhang = (int)Utilities.Constants.ProjektArtikelListItemType.Verweis
    }
}
