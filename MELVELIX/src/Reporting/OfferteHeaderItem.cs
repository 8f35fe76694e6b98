/*
 * Holds the values a quotation report binds to: header and footer images with their sizes as point
 * strings, formatting flags for positions, and the fields of a single position line. The header
 * image URL and the image loaded from it sit in static fields, so all instances share them, and
 * setting the URL on any instance changes what every instance returns. The size properties return
 * "0pt" when there is no header URL or footer image.
 */
using System.Drawing;

namespace MELVELIX.Reporting
{
    public class OfferteHeaderItem
    {
        public string ProjNr { get; set; }
        public string FontName { get; set; }
        public string AkontoLabel { get; set; }
        public bool SubreportVisible { get; set; }
        public bool Versandadresse { get; set; }
        public bool Bauleitungsadresse { get; set; }

        /// <summary>
        /// Returns the negative count of the two address flags that are set: both set gives -2, one
        /// gives -1, neither gives 0.
        /// </summary>
        public int SeitenzahlKorrektur
        {
            get
            {
                if (Versandadresse && Bauleitungsadresse)
                    return -2;
                else if (Versandadresse || Bauleitungsadresse)
                    return -1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Static and shared by all instances; only the ReportHeaderImageUrl setter assigns it.
        /// </summary>
        private static Image _reportHeaderImage;
        public Image ReportHeaderImage => _reportHeaderImage;

        public bool ReportHeaderImageVisible => !string.IsNullOrEmpty(ReportHeaderImageUrl);

        private static string _reportHeaderImageUrl;
        public string ReportHeaderImageUrl
        {
            get
            {
                return _reportHeaderImageUrl;
            }

            set
            {
                // The image is reloaded only when the URL differs from the stored one, so
                // assigning the same value again does not reload it; a null or empty URL clears
                // the image.
                if (_reportHeaderImageUrl != value)
                {
                    _reportHeaderImageUrl = value;

                    if (!string.IsNullOrEmpty(_reportHeaderImageUrl))
                        _reportHeaderImage = Utilities.Utils.GetImage(ReportHeaderImageUrl);
                    else
                        _reportHeaderImage = null;
                }
            }
        }

        /// <summary>
        /// Width and height come straight from the image with no scaling, unlike
        /// ReportHeaderHeight.
        /// </summary>
        public string ReportHeaderImageHeight
        {
            get
            {
                if (string.IsNullOrEmpty(ReportHeaderImageUrl))
                    return "0pt";
                else
                    return ReportHeaderImage.Height.ToString() + "pt";
            }
        }

        public string ReportHeaderImageWidth
        {
            get
            {
                if (string.IsNullOrEmpty(ReportHeaderImageUrl))
                    return "0pt";
                else
                    return ReportHeaderImage.Width.ToString() + "pt";
            }
        }

        public string ReportHeaderHeight
        {
            get
            {
                // Divides the image height by 1.3 and formats it with the invariant culture so the
                // decimal separator is always a point; a height of 130 gives about "100pt".
                if (string.IsNullOrEmpty(ReportHeaderImageUrl))
                    return "0pt";
                else
                    return (ReportHeaderImage.Height / 1.3).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
            }
        }


        public string HeaderHTMLImage { get; set; }

        public string HeaderHTMLImageHeight { get; set; }

        public string HeaderHTMLImageWidth { get; set; }

        public string FooterHTMLImage { get; set; }
        public string FooterHTMLImageHeight { get; set; }

        public string FooterHTMLImageWidth { get; set; }

        public Image FooterImage { get; set; }

        public string ReportFooterImageHeight
        {
            get
            {
                // Unlike the header, the footer image is set directly on each instance rather than
                // loaded from a URL.
                return FooterImage != null ?
                    FooterImage.Height.ToString() + "pt" :
                    "0pt";
            }
        }

        public bool PositionTitelBold { get; set; }
        public bool PositionBold { get; set; }
        public string PositionTitelSize { get; set; }
        public string PositionSize { get; set; }


        /// <summary>
        /// Position values are kept as ready-made strings, except Menge, which is a nullable
        /// number.
        /// </summary>
        public string Pos { get; set; }
        public string Text { get; set; }
        public string Total { get; set; }
        public string Masseinheit { get; set; }
        public double? Menge { get; set; }
        public string Preis { get; set; }
        public string Betrag { get; set; }
        public string BetragWährung { get; set; }

        public bool Unterstrich1 { get; set; }
        public bool Unterstrich2 { get; set; }
        public string Unterstrich1Height { get; set; }
        public string Unterstrich2Height { get; set; }
    }
}
