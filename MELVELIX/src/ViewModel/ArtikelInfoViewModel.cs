/*
 * Wraps an article for display; Einheit looks up the name of its txt_einheit_id through TableTxt
 * on every read.
 */
using BDEModel;
using MELVELIX.Service;
using GalaSoft.MvvmLight;

namespace MELVELIX.ViewModel
{
    public class ArtikelInfoViewModel
    {
        public art Art { get; set; }

        public string Einheit
        {
            get { return TableTxt.GetTxt(Art.txt_einheit_id).txt_name; }
        }

        public ArtikelInfoViewModel()
        {

        }
    }
}
