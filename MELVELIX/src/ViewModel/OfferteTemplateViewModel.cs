/*
 * Manages document templates (dokvorlage rows) grouped by document type. Choosing a type id
 * reloads Templates from DBService.BDE. Grid commands and context-menu actions then create, copy,
 * toggle, edit and delete rows, and each change is saved at once with SaveChanges. Sec is read by
 * the menu builder and the grid delete handler through IsModelReadOnly, and it is handed to every
 * holder created here. InhaltTitelName and InhaltName switch labels depending on whether the
 * selected type equals TableTxt.GetAkontoDokId().
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Collections;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using BDEModel;

using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class OfferteTemplateViewModel : BaseViewModel
    {
        public OfferteTemplateViewModel()
        {
            Fonts = TableTxt.GetArtAuswahl("font");  
            // Only txt rows with kurzbez "template" and art "doktypeProj" are types, ordered by
            // txt_sort and then by name. This list supplies the copy submenu entries and the
            // txt_sys lookup in GetMenuItems.
            TemplateTypes = TableTxt.Txt.Where(o => o.txt_kurzbez == "template" && o.txt_art == "doktypeProj").OrderBy(o=>o.txt_sort).ThenBy(o => o.txt_name).ToList();
            Templates = new ObservableCollection<DokvorlageHolder>();
            
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            // The Calibri font id is looked up once here and used as the font of every template
            // made by "Neue Vorlage".
            _calibriId = TableTxt.GetTxt("font", "calibri").txt_id;

            // These defaults match the non-Akonto branch of SelectedTemplateTypeId, so the labels
            // are right before any type is chosen.
            InhaltTitelName = "Positionenüberschrift";
            InhaltName = "Positionen";
            ViewModelSecName = "OfferteTemplateViewModel";
            LoadSecurity();
        }

        public ObservableCollection<DokvorlageHolder> Templates { get; set; }
        public List<txt> TemplateTypes { get; set; }
        public List<txt> Fonts { get; set; }

        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }

        private int? _selectedTemplateTypeId;
        private readonly int _calibriId;

        /// <summary>
        /// Changing the id replaces the whole Templates list and resets the labels. Assigning the
        /// current id again does neither, so the list is not reloaded.
        /// </summary>
        public int? SelectedTemplateTypeId
        {
            get { return _selectedTemplateTypeId; }
            set
            {
                if (_selectedTemplateTypeId != value)
                {
                    _selectedTemplateTypeId = value;
                    //Templates auffüllen
                    Templates.Clear();
                    foreach (var dok in DBService.BDE.dokvorlage.Where(o => o.txt_doktype_id == _selectedTemplateTypeId).OrderBy(o => o.dokvorlage_name))
                    {
                        // Each holder gets the view model's Sec, so per-row behaviour follows the
                        // same security object.
                        Templates.Add(new DokvorlageHolder { Dokvorlage = dok, Sec = Sec });
                    }
                    // SelectedTemplate itself is not changed. Only the notification is raised, so
                    // the view re-reads it after the list behind it was replaced.
                    OnPropertyChanged(() => SelectedTemplate);

                    // Example: if GetAkontoDokId returns 7 and id 7 is chosen, the labels become
                    // the Akonto texts. Any other id, including null, restores the position
                    // labels.
                    if (_selectedTemplateTypeId == TableTxt.GetAkontoDokId())
                    {
                        InhaltTitelName = "Akontozahlungen Titel";
                        InhaltName = "Akkontozahlungen";
                    }
                    else
                    {
                        InhaltTitelName = "Positionenüberschrift";
                        InhaltName = "Positionen";
                    }
                }
            }
        }

        private DokvorlageHolder _selectedTemplate;
        public DokvorlageHolder SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                if (_selectedTemplate != value)
                {
                    _selectedTemplate = value;
                    OnPropertyChanged(() => SelectedTemplate);
                }
            }
        }

        private string _inhaltTitelName;
        public string InhaltTitelName
        {
            get { return _inhaltTitelName; }
            set
            {
                if (_inhaltTitelName != value)
                {
                    _inhaltTitelName = value;
                    OnPropertyChanged(() => InhaltTitelName);
                }
            }
        }
        private string _inhaltName;
        public string InhaltName
        {
            get { return _inhaltName; }
            set
            {
                if (_inhaltName != value)
                {
                    _inhaltName = value;
                    OnPropertyChanged(() => InhaltName);
                }
            }
        }


        /// <summary>
        /// Fixed help text that lists the placeholder tokens a template text may contain, one group
        /// per line. Its last line tells the user that alignment differences can be corrected with
        /// the left indent.
        /// </summary>
        public string Tooltip
        {
            get
            {
                return "{adresszeile1} {adresszeile2} {adresszeile3} {adresszeile4} {adresszeile5}" + Environment.NewLine
                    + "{adresszeileVersand1} {adresszeileVersand2} {adresszeileVersand3} {adresszeileVersand4} {adresszeileVersand5}" + Environment.NewLine
                    + "{adresszeileRechnung1} {adresszeileRechnung2} {adresszeileRechnung3} {adresszeileRechnung4} {adresszeileRechnung5}" + Environment.NewLine
                    + "{adresszeileBauleitung1} {adresszeileBauleitung2} {adresszeileBauleitung3} {adresszeileBauleitung4} {adresszeileBauleitung5}" + Environment.NewLine
                    + "{projekt}" + Environment.NewLine
                    + "{teilprojekt} {teilprojektId}" + Environment.NewLine
                    + "{pl} {plTelefon} {plEmail}" + Environment.NewLine
                    + "{dd} {ddd} {dddd} {MM} {MMM} {MMMM} {yy} {yyyy}" + Environment.NewLine
                    + "{geehrt} {ansprechsperson}" + Environment.NewLine
                    + "{frist} {zDatum} {total}" + Environment.NewLine
                    + "{sFrist} {zsDatum} {s%} {sBetrag}" + Environment.NewLine
                    + "gültig bis {+30}" + Environment.NewLine
                    + "{sTotal}" + Environment.NewLine
                    + "(Differenzen in der Ausrichtung zwischen konfiguriertem und generiertem Text können mittels dem linken Einzug korrigiert werden)";
            }
        }


        /// <summary>
        /// Builds the context menu for row h, where h is null when no row is involved. In read-only
        /// mode the method returns null, meaning no menu. Otherwise it returns a collection that
        /// may be empty.
        /// </summary>
        public IEnumerable GetMenuItems(DokvorlageHolder h)
        {
            ObservableCollection<ContextMenuItem> contextMenu = new ObservableCollection<ContextMenuItem>();

            if (!Sec.IsModelReadOnly)
            {
                if (SelectedTemplateTypeId.HasValue)
                {
                    txt t = TemplateTypes.Where(o => o.txt_id == SelectedTemplateTypeId).FirstOrDefault();
                    // "Neue Vorlage" is offered when the type is not in TemplateTypes, when its
                    // txt_sys is neither "versand" nor "bauleitung", or when no template in the
                    // list is active. Example: a "versand" type that already has one active
                    // template gets no "Neue Vorlage" item.
                    if (t == null || (t.txt_sys != "versand" && t.txt_sys != "bauleitung") || Templates.Where(o => o.Aktiv).FirstOrDefault() == null)
                    {
                        ContextMenuItem menu = new ContextMenuItem
                        {
                            Text = "Neue Vorlage",
                            Action = Constants.ContextMenuActions.Vorlage_New,
                            IconPath = "/MELVELIX;component/images/add.ico"
                        };
                        contextMenu.Add(menu);
                    }
                }
                // The row-specific items (copy, activate or deactivate, delete) appear only when a
                // row was clicked.
                if (h != null)
                {
                    ContextMenuItem menu = new ContextMenuItem
                    {
                        Text = "Vorlage kopieren nach",
                        Action = Constants.ContextMenuActions.Vorlage_Copy,
                        Id = h.DokvorlageId,
                        IconPath = "/MELVELIX;component/images/copy.png"
                    };

                    contextMenu.Add(menu);

                    // There is one submenu item per template type, including the row's own type.
                    // Id carries the target type and Data the source name. Parent points to the
                    // menu whose Id is the source template id, which MenuAction reads back through
                    // Parent.Id.
                    foreach (txt t in TemplateTypes)
                    {
                        menu.SubItems.Add(new ContextMenuItem
                        {
                            Text = t.txt_name,
                            Id = t.txt_id,
                            Data = h.Dokvorlage.dokvorlage_name,
                            Action = Constants.ContextMenuActions.Vorlage_Copy,
                            Parent = menu
                        });
                    }

                    ContextMenuItem menu2;
                    // Both texts carry the same Vorlage_Deactivate action, because MenuAction
                    // toggles the flag. Only the label and icon show the row's current state.
                    if (h.Aktiv)
                        menu2 = new ContextMenuItem
                        {
                            Text = "Vorlage deaktivieren",
                            Action = Constants.ContextMenuActions.Vorlage_Deactivate,
                            IconPath = "/MELVELIX;component/images/delete2.png"
                        };
                    else
                        menu2 = new ContextMenuItem
                        {
                            Text = "Vorlage aktivieren",
                            Action = Constants.ContextMenuActions.Vorlage_Deactivate,
                            IconPath = "/MELVELIX;component/images/checkbox.ico"
                        };
                    contextMenu.Add(menu2);

                    menu2 = new ContextMenuItem
                    {
                        Text = "Vorlage löschen",
                        Action = Constants.ContextMenuActions.Vorlage_Delete,
                        IconPath = "/MELVELIX;component/images/delete.ico"
                    };
                    contextMenu.Add(menu2);
                }
                return contextMenu;
            }
            return null;
        }


        /// <summary>
        /// Runs the action chosen in the menu from GetMenuItems. h is the clicked row and is used
        /// by the deactivate and delete cases. BusyIndicator.SetBusy is called first, and this
        /// method does not reset it.
        /// </summary>
        public void MenuAction(ContextMenuItem artikelMenu, DokvorlageHolder h)
        {
            BusyIndicator.SetBusy();

            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.Vorlage_New:
                    // The tokens are passed as Format arguments because Format inserts arguments
                    // literally. Written straight into the format string, their braces would be
                    // parsed as format items. Result:
                    // "{adresszeile1}<br/>…{adresszeile5}<br/><br/>Ort,
                    // {dd}.{MM}.{yyyy}<br/><br/>Projekt:
                    // {projekt}<br/>Teilprojekt:{teilprojekt}<br/>Projektleiter:{pl}".
                    string s = "{0}<br/>{1}<br/>{2}<br/>{3}<br/>{4}<br/><br/>Ort, {5}.{6}.{7}<br/><br/>Projekt: {8}<br/>Teilprojekt:{9}<br/>Projektleiter:{10}";
                    s = string.Format(s, "{adresszeile1}", "{adresszeile2}", "{adresszeile3}", "{adresszeile4}", "{adresszeile5}", "{dd}", "{MM}", "{yyyy}", "{projekt}", "{teilprojekt}", "{pl}");
                   

                    string f = "{0} Tage Netto CHF {1}<br/>{2} Tage Skonto {3}% : {4}{5}={6}<br/><br/><br/>Es grüsst Sie freundlichst {7}";
                    // The same technique gives the footer "{frist} Tage Netto CHF
                    // {total}<br/>{sFrist} Tage Skonto {s%}% :
                    // {total}{sBetrag}={sTotal}<br/><br/><br/>Es grüsst Sie freundlichst {pl}".
                    f = string.Format(f, "{frist}", "{total}", "{sFrist}", "{s%}", "{total}", "{sBetrag}", "{sTotal}", "{pl}");

                    // A new template uses Calibri, a bold position title and normal position text,
                    // both at size 11. It belongs to the currently selected type. Fields not set
                    // here keep the entity's defaults.
                    DokvorlageHolder nh = new DokvorlageHolder
                    {
                        Dokvorlage = new dokvorlage
                        {
                            dokvorlage_name = "Neue Vorlage",
                            txt_font_id = _calibriId,
                            dokvorlage_positiontitel_bold = true,
                            dokvorlage_positiontitel_size = 11,
                            dokvorlage_position_bold = false,
                            dokvorlage_position_size = 11,
                            dokvorlage_header = s,
                            dokvorlage_footer = f,
                            txt_doktype_id = SelectedTemplateTypeId
                        },
                        Sec = Sec
                    };
                    // The row is saved before it is shown. Because it is appended rather than
                    // inserted, it stays at the end of the list until the type is reloaded and
                    // sorted by name again.
                    DBService.BDE.AddTodokvorlage(nh.Dokvorlage);
                    DBService.BDE.SaveChanges();
                    Templates.Add(nh);
                    break;
                case Constants.ContextMenuActions.Vorlage_Copy:
                    // The source is found by the parent menu's Id, which is the clicked template.
                    // The name prefix comes from Data and the target type from the submenu item's
                    // Id. If the source no longer exists, nothing is created.
                    var dok = DBService.BDE.dokvorlage.Where(o => o.dokvorlage_id == artikelMenu.Parent.Id).FirstOrDefault();
                    if (dok != null)
                    {
                        // The copy takes each listed field from the source, including
                        // dokvorlage_deactivated, so copying an inactive template gives an
                        // inactive copy. Fields not listed keep the new entity's defaults.
                        DokvorlageHolder nh1 = new DokvorlageHolder
                        {
                            Dokvorlage = new dokvorlage
                            {
                                dokvorlage_name = "Kopie " + artikelMenu.Data,
                                txt_doktype_id = artikelMenu.Id,
                                dokvorlage_image = dok.dokvorlage_image,
                                txt_font_id = dok.txt_font_id,
                                dokvorlage_ort = dok.dokvorlage_ort,
                                dokvorlage_kundeadr = dok.dokvorlage_kundeadr,
                                dokvorlage_kundeadr_size = dok.dokvorlage_kundeadr_size,
                                dokvorlage_rechnungadr = dok.dokvorlage_rechnungadr,
                                dokvorlage_info = dok.dokvorlage_info,
                                dokvorlage_info_size = dok.dokvorlage_info_size,
                                dokvorlage_info_visible = dok.dokvorlage_info_visible,
                                dokvorlage_titel = dok.dokvorlage_titel,
                                dokvorlage_header = dok.dokvorlage_header,
                                dokvorlage_footer = dok.dokvorlage_footer,
                                dokvorlage_gruss = dok.dokvorlage_gruss,
                                dokvorlage_info_bold = dok.dokvorlage_info_bold,
                                dokvorlage_kundeadr_bold = dok.dokvorlage_kundeadr_bold,
                                dokvorlage_position_bold = dok.dokvorlage_position_bold,
                                dokvorlage_position_size = dok.dokvorlage_position_size,
                                dokvorlage_positiontitel_bold = dok.dokvorlage_positiontitel_bold,
                                dokvorlage_positiontitel_size = dok.dokvorlage_positiontitel_size,
                                dokvorlage_bez_size = dok.dokvorlage_bez_size,
                                dokvorlage_bez_bold = dok.dokvorlage_bez_bold,
                                dokvorlage_detailtitel = dok.dokvorlage_detailtitel,
                                dokvorlage_detailtitel_size = dok.dokvorlage_detailtitel_size,
                                dokvorlage_detailtitel_bold = dok.dokvorlage_detailtitel_bold,
                                dokvorlage_footerImage = dok.dokvorlage_footerImage,
                                dokvorlage_addressLeft = dok.dokvorlage_addressLeft,
                                dokvorlage_imageLeft = dok.dokvorlage_imageLeft,
                                dokvorlage_hidePrice = dok.dokvorlage_hidePrice,
                                dokvorlage_deactivated = dok.dokvorlage_deactivated,
                                dokvorlage_bez = dok.dokvorlage_bez,
                                dokvorlage_hideDetailPrice = dok.dokvorlage_hideDetailPrice,
                                dokvorlage_watermarkPic = dok.dokvorlage_watermarkPic,
                                dokvorlage_watermarkOpacity = dok.dokvorlage_watermarkOpacity,
                                dokvorlage_leftMargin = dok.dokvorlage_leftMargin,
                                dokvorlage_email = dok.dokvorlage_email
                            },
                            Sec = Sec
                        };
                        DBService.BDE.AddTodokvorlage(nh1.Dokvorlage);
                        DBService.BDE.SaveChanges();
                        //Templates aktualisieren
                        if (artikelMenu.Id == SelectedTemplateTypeId)
                            Templates.Add(nh1);
                    }
                    break;
                case Constants.ContextMenuActions.Vorlage_Deactivate:
                    // Only rows whose id is not 0 are toggled and saved. For a row with id 0 the
                    // menu action does nothing.
                    if(h.DokvorlageId != 0)
                    {
                        h.Dokvorlage.dokvorlage_deactivated = !h.Dokvorlage.dokvorlage_deactivated;
                        // The notification is raised on the holder, not on the view model, so the
                        // row's own bindings pick up the new state.
                        h.OnPropertyChanged(() => h.Aktiv);
                        DBService.BDE.UpdateObject(h.Dokvorlage);
                        DBService.BDE.SaveChanges();
                    }
                    break;
                case Constants.ContextMenuActions.Vorlage_Delete:
                    DeleteDokvorlage(h);                   
                    break;

            }
        }

        /// <summary>
        /// Every edited row is accepted as valid and saved at once. Rows whose item is not a
        /// DokvorlageHolder return before IsValid is set, and nothing is saved for them.
        /// </summary>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            DokvorlageHolder h = ((RadRowItem)args.Row).Item as DokvorlageHolder;
            if (h == null) return;

            args.IsValid = true;
            DBService.BDE.UpdateObject(h.Dokvorlage);
            DBService.BDE.SaveChanges();
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // The grid's own delete is cancelled up front, so each early return below leaves the
            // row in place. This covers read-only mode and any selection of more than one row.
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;

            if (args.Items.Count() == 1)
            {
                DokvorlageHolder h = args.Items.FirstOrDefault() as DokvorlageHolder;
                // The grid delete goes ahead only when DeleteDokvorlage reports success. Declining
                // the question or a failed save keeps the row.
                args.Cancel = !DeleteDokvorlage(h);
            }
        }

        /// <summary>
        /// Asks for confirmation, deletes the row from the database if it has a non-zero id, and
        /// removes it from Templates. Returns true only when the removal went through. A row with
        /// id 0 is only taken out of the list.
        /// </summary>
        private bool DeleteDokvorlage(DokvorlageHolder h)
        {
            if (BDEMessage.ShowQuestion("Wollen Sie die Vorlage '" + h.Name + "' wirklich löschen?"))
            {
                try
                {
                    if (h.DokvorlageId != 0)
                    {
                        DBService.BDE.DeleteObject(h.Dokvorlage);
                        DBService.BDE.SaveChanges();
                    }
                    Templates.Remove(h);
                }
                catch (Exception)
                {
                    // Any failure is reported as a reference conflict. Detach drops the pending
                    // delete so it is not sent again on the next SaveChanges, and the row is
                    // attached again so later edits stay tracked.
                    BDEMessage.ShowError("Die Vorlage konnte nicht gelöscht werden, da sie referenziert wird. Alternativ können Sie die Vorlage deaktivieren.");
                    DBService.BDE.Detach(h.Dokvorlage);
                    DBService.BDE.AttachTo("dokvorlage", h.Dokvorlage);
                    return false;
                }
                return true;
            }
            else
                return false;
        }





    }
}
