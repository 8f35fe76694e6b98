/*
 * Shows HTML content in a sized window and can save what it shows as a PNG file. SetText fills the
 * HtmlProvider and sizes the window. CreateImage then renders the RTFBox control at 300 DPI, trims
 * a border and writes the result to disk. It reads ActualWidth and ActualHeight, so the box must
 * already be laid out.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using MELVELIX.Utilities;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for PrintWindow.xaml
    /// </summary>
    public partial class PrintWindow : Window
    {
        public PrintWindow()
        {
            InitializeComponent();
            // The OR keeps the flag true once any window has set it, so a later check outside the
            // designer cannot reset it.
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves Utils.DesignMode untouched.
        /// </summary>
        public PrintWindow(string htmlText, double height, double width)
        {
            InitializeComponent();
            SetText(htmlText, height, width);
        }

        public void SetText(string htmlText, double height, double width)
        {
            Height = height;
            Width = width;
            HtmlProvider.Html = htmlText;
            RTFBox.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        public void CreateImage(string fileName, out double width, out double height)
        {
            // Save as a png image
            width = RTFBox.ActualWidth * 300d / 96d;
            // Converts device-independent units (96 per inch) to 300 DPI pixels, so a
            // 480-unit-wide box gives 1500. The out values are these uncropped sizes, not the size
            // of the saved file.
            height = RTFBox.ActualHeight * 300d / 96d;
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)width, (int)height, 300, 300, System.Windows.Media.PixelFormats.Pbgra32);
            rtb.Render(RTFBox);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtb));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                using (Bitmap bmp = new Bitmap(stream))
                {
                    // Drops 3 pixels from each edge, so a 1500 x 900 render is saved as 1494 x
                    // 894.
                    Rectangle cropRect = new Rectangle(3, 3, bmp.Width - 6, bmp.Height - 6);
                    using (Bitmap target = new Bitmap(bmp, cropRect.Width, cropRect.Height))
                    {
                        target.SetResolution(bmp.HorizontalResolution, bmp.VerticalResolution);
                        using (Graphics g = Graphics.FromImage(target))
                        {
                            g.DrawImage(bmp, 0, 0, cropRect, GraphicsUnit.Pixel);
                        }
                        // An existing file at the path is deleted and replaced.
                        if (File.Exists(fileName))
                            File.Delete(fileName);
                        target.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
        }
    }
}
