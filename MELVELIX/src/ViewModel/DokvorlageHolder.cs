/*
 * Exposes one document-template row as bindable properties for an editor view. Each setter
 * compares the new value with the stored column, writes it, raises change notifications for that
 * property and for any property computed from it, and calls Save, which writes the whole entity
 * through DBService.BDE at once. Several getters apply defaults without storing them: font family,
 * editor size, left margin, watermark opacity and two price flags. RTFEditText sends one editor to
 * the header, footer or email text, chosen by ActiveRtfBox. Image properties hold file names, and
 * the matching *Str properties turn them into paths under the images folder beside the executing
 * assembly.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Linq.Expressions;
using System.Media;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Wraps one dokvorlage entity for binding; every setter that changes a value writes to the
    /// entity and saves it at once, so there is no separate commit step.
    /// </summary>
    public class DokvorlageHolder : BaseViewModel
    {
        /// <summary>
        /// Must be set before any other member is read, since every property dereferences it.
        /// </summary>
        public dokvorlage Dokvorlage
        {
            // A plain auto-property: assigning a different entity raises no change notification,
            // so bound views keep the old values until each property is notified some other way.
            get; set;
        }

        public int DokvorlageId
        {
            get
            {
                return Dokvorlage.dokvorlage_id;
            }
            set
            {
                // The same guard is used by most setters: an unchanged value skips the write, the
                // notification and the database round trip, so a binding that writes back what it
                // read causes no save.
                if (Dokvorlage.dokvorlage_id != value)
                {
                    Dokvorlage.dokvorlage_id = value;
                    OnPropertyChanged(() => DokvorlageId);
                    Save();
                }
            }
        }

        public int? TxtDoktypeId
        {
            get
            {
                return Dokvorlage.txt_doktype_id;
            }
            set
            {
                if (Dokvorlage.txt_doktype_id != value)
                {
                    Dokvorlage.txt_doktype_id = value;
                    OnPropertyChanged(() => TxtDoktypeId);
                    Save();
                }
            }
        }

        public string EditorFontFamily
        {
            // Each read looks up the text row for txt_font_id through Service.TableTxt and nothing
            // is cached, so the TxtFontId setter raises this property's change to force a fresh
            // lookup.
            get
            {
                // An empty or null font name falls back to Calibri.
                var fontStr = Service.TableTxt.GetTxt((int?)Dokvorlage.txt_font_id).txt_name;
                return string.IsNullOrEmpty(fontStr) ? "Calibri" : fontStr;
            }

            
        }

        /// <summary>
        /// Read-only and derived from PositionSize, whose setter raises this property's change as
        /// well.
        /// </summary>
        public double EditorFontSize
        {
            // Shows the editor two points above the stored position size, e.g. 10 becomes 12; when
            // no size is stored the addition gives null and 14 is used.
            get => Dokvorlage.dokvorlage_position_size + 2 ?? 14;
            
        }

        public string Name
        {
            get
            {
                return Dokvorlage.dokvorlage_name;

            }
            set
            {
                if (Dokvorlage.dokvorlage_name != value)
                {
                    Dokvorlage.dokvorlage_name = value;
                    OnPropertyChanged(() => Name);
                    Save();
                }
            }
        }

        public bool Aktiv
        {
            get
            {
                // The entity stores a deactivated flag, so Aktiv is its negation: deactivated
                // false reads as Aktiv true.
                return !Dokvorlage.dokvorlage_deactivated;

            }
            set
            {
                // The stored flag is the inverse of Aktiv, so equal values mean the visible state
                // is about to change.
                if (Dokvorlage.dokvorlage_deactivated == value)
                {
                    Dokvorlage.dokvorlage_deactivated = !value;
                    OnPropertyChanged(() => Aktiv);
                    // The brush depends on Aktiv and has no setter, so its change must be raised
                    // here.
                    OnPropertyChanged(() => ForegroundBrush);
                    Save();
                }
            }
        }

        public int? MarginLeft
        {
            get
            {
                // The default of 16 is only shown and never written. The setter compares against
                // the raw stored value, so with null stored, assigning 16 still counts as a
                // change: 16 is written and saved.
                return Dokvorlage.dokvorlage_leftMargin ?? 16;

            }
            set
            {
                // The check uses the unclamped value. With 25 stored, assigning 30 passes the
                // check, writes 25 again, raises the change and saves, and the view then shows 25
                // instead of 30.
                if (Dokvorlage.dokvorlage_leftMargin != value)
                {
                    // Values are clamped to 0..25 before saving, e.g. 30 is stored as 25 and -3 as
                    // 0; null passes through, and the getter then shows 16.
                    if (value > 25)
                        Dokvorlage.dokvorlage_leftMargin = 25;
                    else if (value < 0)
                        Dokvorlage.dokvorlage_leftMargin = 0;
                    else
                        Dokvorlage.dokvorlage_leftMargin = value;
                    OnPropertyChanged(() => MarginLeft);
                    Save();
                }
            }
        }

        public Brush ForegroundBrush
        {
            get
            {
                // Inactive templates are drawn in red and active ones in black; the Aktiv setter
                // raises this property's change.
                return Aktiv ? Brushes.Black : Brushes.Red;

            }
        }

        public int? TxtFontId
        {
            get
            {
                return Dokvorlage.txt_font_id;
            }
            set
            {
                if (Dokvorlage.txt_font_id != value)
                {
                    // EditorFontFamily, TxtFontSys and TextFont are all computed from txt_font_id,
                    // so all three are notified alongside TxtFontId.
                    Dokvorlage.txt_font_id = value;
                    OnPropertyChanged(() => TxtFontId);
                    OnPropertyChanged(() => EditorFontFamily);
                    OnPropertyChanged(() => TxtFontSys);
                    OnPropertyChanged(() => TextFont);
                    Save();
                }
            }
        }

        public string TxtFontSys
        {
            get
            {
                // Reads txt_sys from the same text row that EditorFontFamily uses, but with no
                // fallback, so an empty value is returned as it is.
                return Service.TableTxt.GetTxt((int?)Dokvorlage.txt_font_id).txt_sys;
            }
        }

        public string TextFont
        {
            get
            {
                // Returns TxtFontSys unchanged; the font setter raises both so either binding
                // refreshes.
                return TxtFontSys;
            }
        }

        public string HeaderImage
        {
            get
            {
                return Dokvorlage.dokvorlage_reportheaderimage;

            }
            set
            {
                if (Dokvorlage.dokvorlage_reportheaderimage != value)
                {
                    Dokvorlage.dokvorlage_reportheaderimage = value;
                    // Saves before notifying, so the HeaderImageStr path is rebuilt from the saved
                    // name.
                    Save();
                    OnPropertyChanged(() => HeaderImage);
                    OnPropertyChanged(() => HeaderImageStr);
                }
            }
        }

        public string HeaderImageStr
        {
            get
            {
                // Builds the full path from the images folder next to the executing assembly; the
                // stored value is only the file name.
                return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\images\" + HeaderImage;

            }
        }

        public string FooterImage
        {
            get
            {
                return Dokvorlage.dokvorlage_footerImage;

            }
            set
            {
                if (Dokvorlage.dokvorlage_footerImage != value)
                {
                    Dokvorlage.dokvorlage_footerImage = value;
                    // As with HeaderImage, the save runs before the notifications, so
                    // FooterImageStr is read again only after the new name is stored.
                    Save();
                    OnPropertyChanged(() => FooterImage);
                    OnPropertyChanged(() => FooterImageStr);
                }
            }
        }

        public string FooterImageStr
        {
            get
            {
                // String concatenation turns a null name into an empty string, so with no footer
                // image stored the result is the images folder path ending in a backslash.
                return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\images\" + FooterImage;

            }
        }

        public string WatermarkImage
        {
            get
            {
                return Dokvorlage.dokvorlage_watermarkPic;

            }
            set
            {
                if (Dokvorlage.dokvorlage_watermarkPic != value)
                {
                    Dokvorlage.dokvorlage_watermarkPic = value;
                    // Saves before notifying, in the same order as the other image setters.
                    Save();
                    OnPropertyChanged(() => WatermarkImage);
                    OnPropertyChanged(() => WatermarkImageStr);
                }
            }
        }

        public string WatermarkImageStr
        {
            get
            {
                return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\images\" + WatermarkImage;

            }
        }

        public double WatermarkOpacity
        {
            get
            {
                // The 0.5 default is only shown. The setter compares the stored double? with the
                // new double, so with null stored, assigning 0.5 counts as a change and writes
                // 0.5.
                return Dokvorlage.dokvorlage_watermarkOpacity ?? 0.5;
            }
            set
            {
                if (Dokvorlage.dokvorlage_watermarkOpacity != value)
                {
                    Dokvorlage.dokvorlage_watermarkOpacity = value;
                    // Unlike the image setters, this one notifies first and saves afterwards.
                    OnPropertyChanged(() => WatermarkOpacity);
                    Save();
                }
            }
        }

        public string Header
        {
            get
            {
                return Dokvorlage.dokvorlage_header;

            }
            set
            {
                if (Dokvorlage.dokvorlage_header != value)
                {
                    Dokvorlage.dokvorlage_header = value;
                    OnPropertyChanged(() => Header);
                    Save();
                }
            }
        }

        public string Footer
        {
            get
            {
                return Dokvorlage.dokvorlage_footer;

            }
            set
            {
                if (Dokvorlage.dokvorlage_footer != value)
                {
                    Dokvorlage.dokvorlage_footer = value;
                    OnPropertyChanged(() => Footer);
                    Save();
                }
            }
        }

        public string Email
        {
            get
            {
                return Dokvorlage.dokvorlage_email;

            }
            set
            {
                if (Dokvorlage.dokvorlage_email != value)
                {
                    Dokvorlage.dokvorlage_email = value;
                    OnPropertyChanged(() => Email);
                    Save();
                }
            }
        }

        /// <summary>
        /// Chooses which of header, footer or email RTFEditText reads and writes; callers set it
        /// before binding the editor.
        /// </summary>
        public Constants.TemplateType ActiveRtfBox { get; set; }

        public string RTFEditText
        {
            get
            {
                // The getter reads the entity columns directly rather than the Header, Footer and
                // Email properties; the values are the same.
                switch (ActiveRtfBox)
                {
                    case Constants.TemplateType.header:
                        return Dokvorlage.dokvorlage_header;
                   
                    case Constants.TemplateType.footer:
                        return Dokvorlage.dokvorlage_footer;
                   
                    case Constants.TemplateType.email:
                        return Dokvorlage.dokvorlage_email;
                   
                }
                // Any other template type yields an empty string and makes the setter write
                // nothing.
                return "";
            }
            set
            {

                // Unlike the other setters this one has no equality check, so every assignment
                // saves, even an unchanged value or an unknown box type.
                switch (ActiveRtfBox)
                {
                    case Constants.TemplateType.header:
                        Dokvorlage.dokvorlage_header = value;
                        // Raises the change of the matching named property, not RTFEditText, so
                        // views bound to Header, Footer or Email refresh; bindings on RTFEditText
                        // are not told about the write.
                        OnPropertyChanged(() => Header);
                        break;
                    case Constants.TemplateType.footer:
                        Dokvorlage.dokvorlage_footer = value;
                        OnPropertyChanged(() => Footer);
                        break;
                    case Constants.TemplateType.email:
                        Dokvorlage.dokvorlage_email = value;
                        OnPropertyChanged(() => Email);
                        break;
                }
                // Runs after the switch in every case, including when no case matched and nothing
                // was written.
                Save();
            }
        }

        public double? PositionTitelSize
        {
            get
            {
                // Only the position size feeds EditorFontSize; changing the title size has no
                // effect on it.
                return Dokvorlage.dokvorlage_positiontitel_size;

            }
            set
            {
                if (Dokvorlage.dokvorlage_positiontitel_size != value)
                {
                    Dokvorlage.dokvorlage_positiontitel_size = value;
                    OnPropertyChanged(() => PositionTitelSize);
                    Save();
                }
            }
        }

        public double? PositionSize
        {
            get
            {
                return Dokvorlage.dokvorlage_position_size;
            }
            set
            {
                if (Dokvorlage.dokvorlage_position_size != value)
                {
                    Dokvorlage.dokvorlage_position_size = value;
                    OnPropertyChanged(() => PositionSize);
                    // EditorFontSize is PositionSize plus 2, so it has to be raised here. For
                    // example, setting 11 makes the editor show 13.
                    OnPropertyChanged(() => EditorFontSize);
                    Save();
                }
            }
        }

        public bool? PositionTitelBold
        {
            get
            {
                return Dokvorlage.dokvorlage_positiontitel_bold;
            }
            set
            {
                if (Dokvorlage.dokvorlage_positiontitel_bold != value)
                {
                    Dokvorlage.dokvorlage_positiontitel_bold = value;
                    OnPropertyChanged(() => PositionTitelBold);
                    Save();
                }
            }
        }

        public bool? PositionBold
        {
            get
            {
                return Dokvorlage.dokvorlage_position_bold;
            }
            set
            {
                if (Dokvorlage.dokvorlage_position_bold != value)
                {
                    Dokvorlage.dokvorlage_position_bold = value;
                    OnPropertyChanged(() => PositionBold);
                    Save();
                }
            }
        }

        public bool HidePrice
        {
            get
            {
                // A stored null counts as false.
                return Dokvorlage.dokvorlage_hidePrice ?? false;

            }
            set
            {
                if (Dokvorlage.dokvorlage_hidePrice != value)
                {
                    Dokvorlage.dokvorlage_hidePrice = value;
                    OnPropertyChanged(() => HidePrice);
                    Save();
                }
            }
        }

        public bool HideDetailPrice
        {
            get
            {
                // The column is a plain bool, so unlike HidePrice and PrintPositionTotal there is
                // no null fallback.
                return Dokvorlage.dokvorlage_hideDetailPrice;

            }
            set
            {
                if (Dokvorlage.dokvorlage_hideDetailPrice != value)
                {
                    Dokvorlage.dokvorlage_hideDetailPrice = value;
                    OnPropertyChanged(() => HideDetailPrice);
                    Save();
                }
            }
        }

        public bool PrintPositionTotal
        {
            get
            {
                // Null reads as false. The setter compares the stored bool? with the new bool, so
                // with null stored, assigning false still writes an explicit false and saves.
                return Dokvorlage.dokvorlage_printPositionTotal ?? false;

            }
            set
            {
                if (Dokvorlage.dokvorlage_printPositionTotal != value)
                {
                    Dokvorlage.dokvorlage_printPositionTotal = value;
                    OnPropertyChanged(() => PrintPositionTotal);
                    Save();
                }
            }
        }


        /// <summary>
        /// Saves the whole entity. On failure it is detached from the context so later SaveChanges
        /// calls do not retry it, and the view model then keeps values that were not saved.
        /// </summary>
        private void Save()
        {
            // Each call writes right away; there is no batching across setters, so editing several
            // properties causes one save per property.
            try
            {
                // UpdateObject marks the entity as modified. SaveChanges on the shared
                // DBService.BDE context then sends every change pending in that context, not only
                // this entity's.
                DBService.BDE.UpdateObject(Dokvorlage);
                DBService.BDE.SaveChanges();

            }
            catch (Exception)
            {
                DBService.BDE.Detach(Dokvorlage);
            
                BDEMessage.ShowError("Die Vorlage konnte nicht gespeicher werden!");
            }
        }
    }
}
