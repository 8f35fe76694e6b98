using BDEModel;
using MELVELIX.Service;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// The icon of an article is the icon of its article kind (txt_art_id).
    /// </summary>
    public static class ArtikelIcon
    {
        public static string GetArtikelIcon(art art)
        {
            return art == null ? null : TableTxt.GetTxt(art.txt_art_id)?.txt_icon;
        }
    }
}
