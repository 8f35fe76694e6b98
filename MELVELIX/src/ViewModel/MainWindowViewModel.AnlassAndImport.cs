/*
 * Handles outlook-bar menu actions of the main window: writing flag and year changes to projstrukt
 * rows, creating, editing, exporting and deleting Anlass entries, and importing raw-material
 * articles from a spreadsheet. Methods that write to the database call BusyIndicator.SetBusy,
 * change an entity, mark it with DBService.BDE.UpdateObject or DeleteObject and call SaveChanges.
 * They then copy the change into in-memory data such as TableProj.AllePanelbarProjekte,
 * TableArt.ArtikelDictionary and the bound outlook items, so the UI matches without a reload.
 * Anlass editing shares AnlassContext: its Anlass property is set before the modal dialog opens
 * and read after it closes. ImportArtikel builds lookup dictionaries from
 * TableArt.ArtikelDictionary, matches each imported row by number to update, move or insert
 * entries, and then offers to deactivate import-managed entries that were missing from the file.
 */
using BDEModel;
using MELVELIX.Dakosy;
using MELVELIX.Service;
using MELVELIX.Prirero;
using MELVELIX.Utilities;
using MELVELIX.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Looks up the projstrukt row by the panel item's projstrukt_id and saves the new flag. It
        /// then copies the flag back to the item's view row and rebuilds the icon from it, so the
        /// panel shows the change without reloading.
        /// </summary>
        void SetStundenerfassung(bool allowed, OutlookBarItem barItem)
        {
            BusyIndicator.SetBusy();

            var i = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == barItem.VProj.projstrukt_id).FirstOrDefault();
            if (i != null)
            {
                // The flag is stored as true or null, never false: allowed == false gives true,
                // and allowed == true clears the column to null.
                i.projstrukt_keineStundenerfassung = allowed == false ? true : (bool?)null;

                DBService.BDE.UpdateObject(i);
                DBService.BDE.SaveChanges();

                if (barItem.VProj != null)
                    barItem.VProj.projstrukt_keineStundenerfassung = i.projstrukt_keineStundenerfassung;

                // A null status id becomes 0 and a null flag becomes false before the icon is
                // chosen.
                barItem.Icon = Utils.GetProjektIcon(barItem.VProj.txt_teilprojstatus_id ?? 0, null, i.projstrukt_keineStundenerfassung ?? false);
            }
        }

        /// <summary>
        /// PowerSuite.ReadFile receives this view model. After it returns, the menu entry is
        /// disabled and the change is raised so bound controls refresh.
        /// </summary>
        void ReadMercurio()
        {
            var ps = new Prirero.PowerSuite();
            ps.ReadFile(this);

            IsReadMercurioEnabled = false;
            OnPropertyChanged(() => IsReadMercurioEnabled);
        }

        /// <summary>
        /// Uses the same pattern as ReadMercurio, but with a Zodiak reader and the
        /// IsReadZodiakEnabled switch.
        /// </summary>
        void ReadZodiak()
        {
            var zo = new Zodiak();
            zo.ReadFile(this);
            IsReadZodiakEnabled = false;
            OnPropertyChanged(() => IsReadZodiakEnabled);
        }

        /// <summary>
        /// Builds one row per invited person. The values in each row must keep the same index order
        /// as the names in fields, because the export pairs them by position.
        /// </summary>
        void ExportAnlass(OutlookBarItem o)
        {
            string fileName = o.Name;
            var fields = new List<string>() { "Nachname", "Vorname", "PerNr", "Standort", "Adresse", "Mobile", "Telefon", "Mail", "Geburtsdatum", "Geschlecht", "Zivilstand", "Angemeldet", "Bemerkung", "Aktiv" };
            var users = new List<List<object>>();

            // The loop below reads AnlassContext.Eingeladen, so the clicked item becomes the
            // selection first. The Id comparison skips the assignment when it is already selected.
            if (AnlassContext.SelectedAnlass?.Id != o.Id)
                AnlassContext.SelectedAnlass = o;

            foreach (var u in AnlassContext.Eingeladen)
            {
                // Angemeldet is a nullable bool: true gives "Ja", false gives "Nein", and null
                // leaves the cell as an empty string.
                var a = "";
                if (u.Angemeldet == true)
                    a = "Ja";
                else if (u.Angemeldet == false)
                    a = "Nein";
                // GechlechtId and ZivilId are resolved to display text through
                // TableTxt.GetTxt(...).txt_name, and Aktiv is written as "Ja" or "Nein".
                users.Add(new List<object>() { u.Name, u.Vorname, u.Per.Per.PerNr, u.Standort, u.Adresse, u.Mobile, u.Telefon, u.Mail, u.Geburi, TableTxt.GetTxt(u.Per.Per.GechlechtId).txt_name, TableTxt.GetTxt(u.Per.Per.ZivilId).txt_name, a, u.Bemerkung, u.Aktiv ? "Ja" : "Nein" });
            }

            // The item's display name is used as the export file name.
            Office.ExportPersonendatenToExcel("Anlass", fileName, fields, users);
        }

        void DeleteAnlass(OutlookBarItem o)
        {
            // Returns without any change if the user declines.
            if (!BDEMessage.ShowQuestion($"Wollen Sie wirklich den Anlass '{o.Name}' löschen?"))
                return;

            BusyIndicator.SetBusy();

            var anlass = o.Data as anlass;
            // The entity is taken from o.Data and deleted in the database first; only then is the
            // item removed from the bound list, so the list and the database stay in step.
            DBService.BDE.DeleteObject(anlass);
            DBService.BDE.SaveChanges();

            AnlassContext.AnlasssOutlookItems.Remove(o);
        }

        /// <summary>
        /// Puts the item's entity into AnlassContext.Anlass and shows AnlassWindow modally, with
        /// AnlassContext as its DataContext and holding the window reference. A non-null Anlass
        /// after the dialog closes is taken as a result to show.
        /// </summary>
        void EditAnlass(OutlookBarItem o)
        {
            AnlassContext.Anlass = o.Data as anlass;

            var view = new AnlassWindow();
            view.DataContext = AnlassContext;
            AnlassContext.Window = view;
            view.ShowDialog();

            if (AnlassContext.Anlass != null)
            {
                // The label is the date in yyyy.MM.dd format, a space and the name. NewAnlass uses
                // the same format, so edited and new items look alike.
                o.Name = $"{AnlassContext.Anlass.anlass_datum:yyyy.MM.dd} {AnlassContext.Anlass.anlass_name}";
            }
        }

        void ShowAlleAnlässe()
        {
            // Reloads the Anlass list with showAll set, instead of the default filtered load.
            AnlassContext.LoadOutlookItems(showAll: true);
        }

        void NewAnlass()
        {
            // AnlassContext.NewAnlass prepares the context before the same dialog flow that
            // EditAnlass uses.
            AnlassContext.NewAnlass();

            var view = new AnlassWindow();
            view.DataContext = AnlassContext;
            AnlassContext.Window = view;
            view.ShowDialog();

            if (AnlassContext.Anlass != null)
            {
                // The new item keeps the entity in Data and its id in Id. DeleteAnlass and
                // EditAnlass read Data, and ExportAnlass compares Id.
                var oi = new OutlookBarItem()
                {
                    Name = $"{AnlassContext.Anlass.anlass_datum:yyyy.MM.dd} {AnlassContext.Anlass.anlass_name}",
                    Id = AnlassContext.Anlass.anlass_id,
                    Data = AnlassContext.Anlass,
                    Action = OutlookBarActions.AnlassMainOutlookItem
                };
                // Inserting at index 0 puts the new entry at the top of the list, and selecting it
                // makes it the current Anlass.
                AnlassContext.AnlasssOutlookItems.Insert(0, oi);
                AnlassContext.SelectedAnlass = oi;
            }
        }

        void ChangeVerrechnungsjahr(v_projekteInPanelbar vProj)
        {
            if (vProj != null)
            {
                var i = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == vProj.projstrukt_id).FirstOrDefault();

                if (i != null)
                {
                    // The prompt is prefilled with the stored year, or with the current year when
                    // none is set.
                    string s = (vProj.projstrukt_verrechnungsjahr ?? DateTime.Today.Year).ToString();
                    if (BDEMessage.ShowInput("Verrechnungsjahr", "Bitte geben Sie das Verrechnungsjahr ein:", ref s))
                    {
                        // The busy indicator starts only after the user confirms the input.
                        // Cancelling the prompt changes nothing.
                        BusyIndicator.SetBusy();

                        int j;
                        int n = DateTime.Today.Year;

                        // The bounds are exclusive, so only current year minus one, current year
                        // and current year plus one pass. For current year Y, input Y+2 fails
                        // because it is not less than Y+2.
                        if (Int32.TryParse(s, out j) && j > n - 2 && j < n + 2)
                        {
                            // Both the panel view row and the database entity receive the year, so
                            // the panel shows it without a reload.
                            vProj.projstrukt_verrechnungsjahr = j;
                            i.projstrukt_verrechnungsjahr = j;

                            DBService.BDE.UpdateObject(i);
                            DBService.BDE.SaveChanges();
                        }
                        else
                        {
                            BDEMessage.ShowError("Die Eingabe ist kein gültiges Verrechnungsjahr");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverses TerminNew. Every outlook item of the project gets a white background, and every
        /// cached panel row of the project gets hastermin 0.
        /// </summary>
        void TerminDeleted(int projId)
        {
            foreach (var item in ProjektOutlookItems.Where(o => o.ProjId == projId))
            {
                item.BackgroundBrush = System.Windows.Media.Brushes.White;
            }
            foreach (var item in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == projId))
            {
                item.hastermin = 0;
            }
        }

        /// <summary>
        /// Marks every outlook item of the project with _terminBrusch and sets hastermin to 1 in
        /// the matching cached panel rows.
        /// </summary>
        void TerminNew(int projId)
        {
            foreach (var item in ProjektOutlookItems.Where(o => o.ProjId == projId))
            {
                item.BackgroundBrush = _terminBrusch;
            }
            foreach (var item in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == projId))
            {
                item.hastermin = 1;
            }
        }

        void FilterArtikelTree()
        {
            // Every tree item gets a visibility based on Utils.RecyclingTreeMode and its TxtArtId.
            foreach (var item in TableArt.ArtikelTreeList)
            {
                switch (Utils.RecyclingTreeMode)
                {
                    case Constants.OutlookBarActions.Recycling_Kunden:
                        item.ItemVisibility = item.TxtArtId == TableTxt.RecKundeId ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case Constants.OutlookBarActions.Recycling_Artikel:
                        item.ItemVisibility = item.TxtArtId == TableTxt.RecArtikelId ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case Constants.OutlookBarActions.Recycling_Abnehmer:
                        item.ItemVisibility = item.TxtArtId == TableTxt.RecAbnehmerId ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case Constants.OutlookBarActions.Recycling_Abfallarten:
                        // The Abfallarten mode shows three item types at once: Bereitstellung,
                        // Gebinde and Rohmaterial.
                        item.ItemVisibility = item.TxtArtId == TableTxt.RecBereitstellungId || item.TxtArtId == TableTxt.RecGebindeId || item.TxtArtId == TableTxt.RecRohmaterialId ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    // For any other mode, each item keeps the visibility it already had.
                    default:
                        break;
                }
            }
        }

        void SaveAdressInhalt(kat k, string inhalt)
        {
            BusyIndicator.SetBusy();

            // The category content is saved first and then pushed to the address view, so the view
            // shows what was stored.
            k.kat_inhalt = inhalt;
            DBService.BDE.UpdateObject(k);
            DBService.BDE.SaveChanges();
            AdresskategorieAktualisieren(k);
        }

        void AdresskategorieAktualisieren(kat k)
        {
            // Splitting on ';' keeps empty parts. For example, "a;b;;c" gives four entries, one of
            // them empty, and an empty kat_inhalt gives one empty entry.
            string[] arr = k.kat_inhalt.Split(';');
            AdressenContext.UpdateKategorieInhalt(k.kat_id, k.kat_name, arr);
        }

        void UpdateGuiTeilprojektStatus(int projstruktid, int statusId, string statusText)
        {
            // Walks the two-level outlook tree and matches sub-items by Id against projstruktid.
            // Each match gets the new status, and SetClosedToViolet is called on its parent.
            foreach (OutlookBarItem o in ProjektOutlookItems)
            {
                foreach (OutlookBarItem so in o.MenuItems)
                {
                    if (so.Id == projstruktid)
                    {
                        SetTeilprojektStatus(so, statusId, statusText);
                        SetClosedToViolet(so.Parent);
                    }
                }
            }

            // Also updates the cached panel rows so later lookups by projstrukt_id return the new
            // status.
            foreach (var item in TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == projstruktid))
            {
                item.txt_teilprojstatus_id = statusId;
                item.teilprojekt_status = statusText;
            }
        }

        void ImportArtikel()
        {
            try
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.DefaultExt = ".xlsx";
                dlg.Filter = "Excel (*.xlsx)|*.xlsx|Alle Dateien (*.*)|*.*";
                var result = dlg.ShowDialog();

                // A cancelled file dialog returns before the busy indicator starts.
                if (result != System.Windows.Forms.DialogResult.OK)
                    return;

                BusyIndicator.SetBusy();

                // Each imported row has Nr, Name, Kategorie and SchüttGewicht, which the loop
                // below reads.
                var rai = Office.ReadRecyclingArtikel(dlg.FileName);

                // Indexes existing raw-material items that have a RecNr, keyed by ArtNr. When two
                // items share a number, the first one wins.
                var arrDic = new Dictionary<string, Artikel>();

                foreach (var item in TableArt.ArtikelDictionary.Where(o => o.Value.TxtArtId == TableTxt.RecRohmaterialItemId && !String.IsNullOrEmpty(o.Value.RecNr)))
                {
                    if (!arrDic.ContainsKey(item.Value.ArtNr))
                        arrDic.Add(item.Value.ArtNr, item.Value);
                }

                // Both category lookups are keyed by RecName and grow as new categories are
                // created, so later rows with the same category reuse them.
                var katDic = new Dictionary<string, Artikel>();
                foreach (var item in TableArt.ArtikelDictionary.Where(o => o.Value.TxtArtId == TableTxt.RecRohmaterialKategorieId))
                {
                    if (!katDic.ContainsKey(item.Value.RecName))
                        katDic.Add(item.Value.RecName, item.Value);
                }

                var arrArtDic = new Dictionary<string, Artikel>();
                foreach (var item in TableArt.ArtikelDictionary.Where(o => o.Value.TxtArtId == TableTxt.RecArtikelKategorieId))
                {
                    if (!arrArtDic.ContainsKey(item.Value.RecName))
                        arrArtDic.Add(item.Value.RecName, item.Value);
                }

                // Items whose name or bulk density changed are collected here and handed to
                // RecyclingContext after the loop.
                var updName = new List<Artikel>();
                var updSD = new List<Artikel>();

                foreach (var artikelNeu in rai)
                {

                    if (arrDic.TryGetValue(artikelNeu.Nr, out Artikel altArtikel))     // Abch. um bestehende Records zu aktualisieren
                    {
                        // Exists marks the item as found in the file, which keeps it out of the
                        // deactivation prompt at the end.
                        altArtikel.Exists = true;

                        // The entity is only touched if the name or bulk density differs, or if
                        // art_lager is not true.
                        if (artikelNeu.Name != altArtikel.RecName || artikelNeu.SchüttGewicht != altArtikel.Art.art_schuettdichte || altArtikel.Art.art_lager != true)
                        {

                            if (altArtikel.RecName != artikelNeu.Name)
                            {
                                altArtikel.Art.art_name = artikelNeu.Name;
                                updName.Add(altArtikel);
                                altArtikel.OnPropertyChanged(() => altArtikel.RecName);
                            }

                            // A bulk density of zero in the file never overwrites the stored
                            // value. For example, a row with 0 keeps the old art_schuettdichte.
                            if (artikelNeu.SchüttGewicht != 0)
                            {
                                altArtikel.Art.art_schuettdichte = artikelNeu.SchüttGewicht;
                                updSD.Add(altArtikel);
                                altArtikel.OnPropertyChanged(() => ((RecRohmaterial)altArtikel).SchüttGewicht);
                            }

                            if (!altArtikel.ArtAktiv)
                            {
                                altArtikel.ArtAktiv = true;
                                // Reactivating the raw material also reactivates the catalogue
                                // entries linked to it through art_id_rohmaterial.
                                ActivateArtikel(altArtikel.Art.art_id, true);
                            }

                            // art_auto marks the item as managed by the import, which makes it a
                            // candidate for the deactivation check.
                            altArtikel.Art.art_auto = true;

                            TableArt.ArtikelDictionary[altArtikel.Art.art_id] = altArtikel;

                            DBService.BDE.UpdateObject(altArtikel.Art);
                        }

                        // A changed category moves the item: art_idto is repointed and the item is
                        // moved between the Childs lists of the old and new parents. A missing
                        // category is created first.
                        if (artikelNeu.Kategorie != altArtikel.Parent.RecName)
                        {
                            if (!katDic.TryGetValue(artikelNeu.Kategorie, out Artikel newParent))     // Neue Kategorie, noch nicht gefunden in Abhängigkeit vom Typ
                            {
                                newParent = CreateNewMaterialKategorie(artikelNeu.Kategorie);
                                katDic.Add(artikelNeu.Kategorie, newParent);
                            }

                            var oldParentId = altArtikel.Art.art_idto;
                            var newParentId = newParent.Art.art_id;

                            altArtikel.Art.art_idto = newParent.Art.art_id;
                            DBService.BDE.UpdateObject(altArtikel.Art);
                            altArtikel.Parent.Childs.Remove(altArtikel);
                            altArtikel.Parent = newParent;
                            altArtikel.Parent.Childs.Add(altArtikel);

                            // The linked article item (art_idfrom equal to this raw material) is
                            // moved from the article category linked to the old parent to the one
                            // linked to the new parent. FirstOrDefault on a dictionary returns a
                            // default pair whose Value is null, hence the checks. If any of the
                            // three is missing, only the raw material moves.
                            var oldAArt = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == altArtikel.Art.art_id && o.Value.TxtArtId == TableTxt.RecArtikelItemId).FirstOrDefault();
                            var oldParent = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == oldParentId && o.Value.TxtArtId == TableTxt.RecArtikelKategorieId).FirstOrDefault();
                            var newParent2 = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == newParentId && o.Value.TxtArtId == TableTxt.RecArtikelKategorieId).FirstOrDefault();

                            if (oldAArt.Value != null && oldParent.Value != null && newParent2.Value != null)
                            {
                                oldAArt.Value.Art.art_idto = newParent2.Value.Art.art_id;
                                DBService.BDE.UpdateObject(oldAArt.Value.Art);
                                oldParent.Value.Childs.Remove(oldAArt.Value);
                                oldAArt.Value.Parent = newParent2.Value;
                                newParent2.Value.Childs.Add(oldAArt.Value);
                            }
                        }
                    }
                    else // noch nicht in DB
                    {
                        // Unknown numbers create a raw-material item in its category, which is
                        // created first if needed.
                        if (!katDic.TryGetValue(artikelNeu.Kategorie, out Artikel newMatKategorie))     // Neue Kategorie, noch nicht gefunden in Abhängigkeit vom Typ
                        {
                            newMatKategorie = CreateNewMaterialKategorie(artikelNeu.Kategorie);
                            katDic.Add(artikelNeu.Kategorie, newMatKategorie);
                        }

                        var newMatArt = new RecRohmaterial(RecyclingContext) { Exists = true };
                        RecyclingContext.InsertArtikel(artikelNeu.Name, newMatArt, newMatKategorie, TableTxt.RecRohmaterialItemId, schuett: artikelNeu.SchüttGewicht, ArtNr: artikelNeu.Nr, auto: true);     // neuer Eintrag in die DB
                        // Adding the new item to arrDic sends a repeated number later in the same
                        // file to the update path instead of inserting it twice.
                        arrDic.Add(artikelNeu.Nr, newMatArt);
                        // The new item appears at the top of the Abfallarten list only if the list
                        // shows all categories (-1) or this item's category.
                        if (RecAbfallartenContext.SelectedEinteilung == -1 || RecAbfallartenContext.SelectedEinteilung == newMatKategorie.Art.art_id)
                        {
                            RecAbfallartenContext.Abfallarten.Insert(0, newMatArt);
                        }

                        // Each new raw material also gets an article item in the article category
                        // of the same name. The item links back through rohmaterialId and idFrom,
                        // and the category-move lookup above depends on that link.
                        var newArrArt = new RecArtikel(RecyclingContext);
                        if (!arrArtDic.TryGetValue(artikelNeu.Kategorie, out Artikel newArrKategorie))     // Neue Kategorie, noch nicht gefunden in Abhängigkeit vom Typ
                        {
                            newArrKategorie = CreateNewArtikelKategorie(artikelNeu.Kategorie, newMatKategorie.Art.art_id);
                            arrArtDic.Add(artikelNeu.Kategorie, newArrKategorie);
                        }

                        RecyclingContext.InsertArtikel(artikelNeu.Name, newArrArt, newArrKategorie, TableTxt.RecArtikelItemId, rohmaterialId: newMatArt.Art.art_id, idFrom: newMatArt.Art.art_id, auto: true);
                    }
                }

                // These are active, import-managed raw materials that no row in the file matched.
                var except = arrDic.Where(o => !o.Value.Exists && o.Value.Art.art_auto == true && o.Value.ArtAktiv == true).ToList();

                if (except.Any())
                {
                    string s = "";
                    // Joins the names with ", " for the prompt.
                    foreach (var item in except)
                        s += s == "" ? item.Value.RecName : ", " + item.Value.RecName;

                    if (BDEMessage.ShowQuestion($"Die Abfallarten {s} wurden nicht gefunden, wollen Sie diese deaktivieren?"))
                    {
                        foreach (var item in except)
                        {
                            item.Value.ArtAktiv = false;
                            DBService.BDE.UpdateObject(item.Value.Art);
                            ActivateArtikel(item.Value.Art.art_id, false);
                        }
                    }
                    // This save runs whether or not the user agreed, so it also stores the updates
                    // queued by the loop.
                    DBService.BDE.SaveChanges();
                }

                // Names and bulk densities are passed on only after all rows are processed.
                foreach (var item in updName)
                {
                    RecyclingContext.UpdateRohmaterialNamen(item);
                }
                foreach (var item in updSD)
                {
                    RecyclingContext.UpdateSchüttdichte(item);
                }

                DBService.BDE.SaveChanges();
            }
            catch (Exception ex)
            {
                // Any failure shows an error. Changes that were already saved stay in the
                // database.
                BDEMessage.ShowError("Die Artikel konnten nicht importiert werden", ex);
            }
        }

        void ActivateArtikel(int artAId, bool value)
        {
            // Every catalogue entry whose art_id_rohmaterial points at the given raw material is
            // affected, but only those whose state differs from the given value are changed and updated.
            foreach (var item in TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_id_rohmaterial == artAId))
            {
                // Entries that already have the requested state are skipped. No save happens here;
                // the caller commits the queued updates.
                if (item.Value.Art.art_aktiv != value)
                {
                    item.Value.Art.art_aktiv = value;
                    DBService.BDE.UpdateObject(item.Value.Art);
                }
            }
        }

        /// <summary>
        /// Prompts for a category name and calls the string overload only if the user confirms the
        /// input.
        /// </summary>
        void CreateNewMaterialKategorie()
        {
            string s = "";
            if (BDEMessage.ShowInput("Neue Materialkategorie", "Bitte geben Sie den Namen der neuen Kategorie ein:", ref s))
            {
                CreateNewMaterialKategorie(s);
            }
        }
    }
}
