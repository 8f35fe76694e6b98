using BDEModel;
using MELVELIX.Service;
using MELVELIX.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using static MELVELIX.Service.DBService;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Document storage in the database, the counterpart of Sharepoint when no SharePoint server
    /// is used: the files live as bytes in dokimage, perdokimage, addressdokimage and doktemplate.
    /// A stored document has dok_sharepointId 0 and its file name in dok_sharepointPath.
    /// </summary>
    public static class DbDokument
    {
        private const string ProjektArt = "doktypeProj";
        private const string PersonalArt = "doktypePer";
        private static List<v_doktemplate> _templates;

        /// <summary>
        /// All templates, loaded once; new or deleted templates are added to or removed from this
        /// list by the callers, so no reload is needed.
        /// </summary>
        public static List<v_doktemplate> Templates
        {
            get
            {
                lock (TableLock.template_lock)
                {
                    if (_templates == null) _templates = BDE.v_doktemplate.ToList();
                    return _templates;
                }
            }
        }

        public static List<v_doktemplate> ProjTemplates => Templates.Where(o => o.txt_art == ProjektArt).ToList();
        public static List<v_doktemplate> PerTemplates => Templates.Where(o => o.txt_art == PersonalArt).ToList();

        /// <summary>
        /// Adds one entry per template folder (the type's name) under menuItem, each with its
        /// templates. Data is the template id, Id the document type and Pos the file extension.
        /// Under "Projektreport" each template gets one entry per project structure, as in the
        /// SharePoint menu.
        /// </summary>
        public static void GetProjTemplates(ContextMenuItem menuItem, ObservableCollection<projstrukt> projStrukturen)
        {
            foreach (var template in AddTemplateMenu(menuItem, ProjTemplates).Where(o => o.Parent.Text == "Projektreport"))
            {
                template.Action = Constants.ContextMenuActions.None;
                foreach (var projStrukt in projStrukturen.OrderBy(o => o.projstrukt_name))
                    template.SubItems.Add(new ContextMenuItem { Id = projStrukt.projstrukt_id, Text = projStrukt.projstrukt_name, Parent = template, Data = template.Data, Pos = template.Pos, Action = Constants.ContextMenuActions.Dokument_ProjTemplate });
            }
        }

        public static void GetPerTemplates(ContextMenuItem menuItem)
        {
            AddTemplateMenu(menuItem, PerTemplates);
        }

        /// <summary>
        /// Creates the document dokId from a template: Excel templates are filled with the project
        /// data (or, with a project structure, made into the project report), Word templates get
        /// the project fields. Returns 0 for "stored in the database", null on failure.
        /// </summary>
        public static int? CreateProjDok(MainWindowViewModel model, int projId, int? projstruktId, int templateId, int dokId, string ext, out string pfad)
        {
            pfad = "";
            try
            {
                var file = TemplateToFile(templateId, dokId, ext, out pfad);
                if (file == null) return null;
                var e = ext.ToLower();
                if (e.StartsWith(".xls"))
                {
                    if (projstruktId.HasValue) Office.ProjektExcelReport(file, model, projId, projstruktId.Value);
                    else Office.InsertDataIntoExcelFile(file, new ProjektTemplateValues { ProjId = projId });
                }
                else if (e == ".doc" || e == ".docx") Office.InsertDataIntoWordFile(file, new ProjektTemplateValues { ProjId = projId });
                lock (TableLock.dokimage_lock)
                {
                    BDE.AddTodokimage(new dokimage { dok_id = dokId, dokimage_value = File.ReadAllBytes(file) });
                    BDE.SaveChanges();
                }
                File.Delete(file);
                return 0;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Das Dokument konnte nicht erstellt werden", ex);
                return null;
            }
        }

        public static int? CreatePerDok(int perId, int templateId, int perdokId, string ext, out string path)
        {
            path = "";
            try
            {
                var file = TemplateToFile(templateId, perdokId, ext, out path);
                if (file == null) return null;
                lock (TableLock.perdokimage_lock)
                {
                    BDE.AddToperdokimage(new perdokimage { perdok_id = perdokId, perdokimage_value = File.ReadAllBytes(file) });
                    BDE.SaveChanges();
                }
                File.Delete(file);
                OpenPerDokument(perdokId, path);
                return 0;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Das Dokument konnte nicht erstellt werden", ex);
                return null;
            }
        }

        /// <summary>
        /// Copies the stored bytes of oldDokId to the copy; its file name takes the new id, e.g.
        /// "Plan_17.pdf" becomes "Plan_23.pdf".
        /// </summary>
        public static int? CopyDok(DokHolder copyDok, int oldDokId)
        {
            try
            {
                var old = BDE.dokimage.Where(o => o.dok_id == oldDokId).FirstOrDefault();
                if (old == null) return null;
                lock (TableLock.dokimage_lock)
                {
                    BDE.AddTodokimage(new dokimage { dok_id = copyDok.Dok.dok_id, dokimage_value = old.dokimage_value });
                    copyDok.Dok.dok_sharepointPath = (copyDok.Dok.dok_sharepointPath ?? "").Replace(oldDokId.ToString(), copyDok.Dok.dok_id.ToString());
                    BDE.UpdateObject(copyDok.Dok);
                    BDE.SaveChanges();
                }
                return 0;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Error", ex);
                return null;
            }
        }

        public static int? CopyPerDok(PerDokHolder copyDok, int oldDokId)
        {
            try
            {
                var old = BDE.perdokimage.Where(o => o.perdok_id == oldDokId).FirstOrDefault();
                if (old == null) return null;
                lock (TableLock.perdokimage_lock)
                {
                    BDE.AddToperdokimage(new perdokimage { perdok_id = copyDok.PerDok.perdok_id, perdokimage_value = old.perdokimage_value });
                    copyDok.PerDok.perdok_sharepointPath = (copyDok.PerDok.perdok_sharepointPath ?? "").Replace(oldDokId.ToString(), copyDok.PerDok.perdok_id.ToString());
                    BDE.UpdateObject(copyDok.PerDok);
                    BDE.SaveChanges();
                }
                return 0;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Error", ex);
                return null;
            }
        }

        /// <summary>
        /// Stores the local files (dok_sharepointVorlage) of new documents; images are made smaller
        /// first. A document that fails is reported and its row removed again.
        /// </summary>
        public static void InsertProjDokIntoDB(List<dok> newDoks, bool deleteFiles)
        {
            foreach (var p in newDoks)
            {
                try
                {
                    var data = ReadFile(p.dok_sharepointVorlage);
                    lock (TableLock.dok_lock)
                    {
                        BDE.AddTodokimage(new dokimage { dok_id = p.dok_id, dokimage_value = data });
                        p.dok_sharepointId = 0;
                        p.dok_sharepointPath = Path.GetFileNameWithoutExtension(p.dok_sharepointVorlage) + "_" + p.dok_id + Path.GetExtension(p.dok_sharepointVorlage);
                        BDE.UpdateObject(p);
                        BDE.SaveChanges();
                    }
                    UpdateEvents.ChangeProjektDokument(p, p.dok_id);
                    if (deleteFiles) File.Delete(p.dok_sharepointVorlage);
                }
                catch (Exception ex)
                {
                    BDEMessage.ShowError($"Das Dokument '{p.dok_name}' konnten nicht eingefügt werden", ex);
                    DBService.DeleteObject(p, out _);
                }
            }
        }

        public static void InsertPerDokIntoDB(List<perdok> newDoks, bool deleteFiles)
        {
            foreach (var p in newDoks)
            {
                try
                {
                    var data = ReadFile(p.perdok_sharepointVorlage);
                    lock (TableLock.dok_lock)
                    {
                        BDE.AddToperdokimage(new perdokimage { perdok_id = p.perdok_id, perdokimage_value = data });
                        p.perdok_sharepointId = 0;
                        p.perdok_sharepointPath = Path.GetFileNameWithoutExtension(p.perdok_name) + "_" + p.perdok_id + Path.GetExtension(p.perdok_name);
                        BDE.UpdateObject(p);
                        BDE.SaveChanges();
                    }
                    UpdateEvents.ChangePerDokument(p, p.perdok_id);
                    if (deleteFiles) File.Delete(p.perdok_sharepointVorlage);
                }
                catch (Exception ex)
                {
                    BDEMessage.ShowError($"Das Dokument '{p.perdok_name}' konnten nicht eingefügt werden", ex);
                    DBService.DeleteObject(p, out _);
                }
            }
        }

        /// <summary>
        /// Writes a stored document to the temp folder and returns the path, e.g. as mail
        /// attachment.
        /// </summary>
        public static string GetProjDokument(int dokId, string fileName)
        {
            var file = Path.Combine(Path.GetTempPath(), fileName);
            var image = BDE.dokimage.Where(o => o.dok_id == dokId).FirstOrDefault();
            if (image != null) File.WriteAllBytes(file, image.dokimage_value);
            return file;
        }

        /// <summary>
        /// Opens a project document, or with template the template doktemplateId, for editing. A
        /// local copy left from an earlier session is opened instead of the stored bytes.
        /// </summary>
        public static void OpenProjDokument(int id, string name, bool template = false)
        {
            if (template)
            {
                var t = BDE.doktemplate.Where(o => o.doktemplate_id == id).FirstOrDefault();
                if (t != null) Open(Path.Combine(Path.GetTempPath(), t.doktemplate_name + t.doktemplate_ext), t.doktemplate_value, new WordCloser { TempImg = t }, new ExcelCloser { TempImg = t });
                return;
            }
            var image = BDE.dokimage.Where(o => o.dok_id == id).FirstOrDefault();
            if (image == null) BDEMessage.ShowError("Das Dokument wurde in der Datenbank nicht gefunden!");
            else Open(Path.Combine(Path.GetTempPath(), Path.GetFileName(name)), image.dokimage_value, new WordCloser { ProjImg = image }, new ExcelCloser { ProjImg = image });
        }

        public static void OpenPerDokument(int perdokId, string name)
        {
            var image = BDE.perdokimage.Where(o => o.perdok_id == perdokId).FirstOrDefault();
            if (image == null) BDEMessage.ShowError("Das Dokument wurde in der Datenbank nicht gefunden!");
            else Open(Path.Combine(Path.GetTempPath(), Path.GetFileName(name)), image.perdokimage_value, new WordCloser { PerImg = image }, new ExcelCloser { PerImg = image });
        }

        /// <summary>
        /// The caller has already written the file.
        /// </summary>
        public static void OpenAdrDokument(int addressdokimageId, string file)
        {
            var image = BDE.addressdokimage.Where(o => o.addressdokimage_id == addressdokimageId).FirstOrDefault();
            Open(file, null, new WordCloser { AdrImg = image }, new ExcelCloser { AdrImg = image });
        }

        /// <summary>
        /// Word and Excel files are opened in Word or Excel, and on closing the closer writes the
        /// file back to its record. Any other file is shown by its program and not written back.
        /// </summary>
        private static void Open(string file, byte[] data, WordCloser wordCloser, ExcelCloser excelCloser)
        {
            try
            {
                BusyIndicator.SetBusy(true);
                if (data != null && !File.Exists(file)) File.WriteAllBytes(file, data);
                var ext = Path.GetExtension(file).ToLower();
                if (ext == ".doc" || ext == ".docx")
                {
                    wordCloser.Filename = file;
                    wordCloser.Vorhanden = true;
                    Office.OpenWord(file, wordCloser);
                }
                else if (ext.StartsWith(".xls"))
                {
                    excelCloser.Filename = file;
                    excelCloser.Vorhanden = true;
                    Office.OpenExcel(file, excelCloser);
                }
                else Process.Start(file);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Das Dokument konnte nicht geöffnet werden", ex);
            }
            BusyIndicator.SetBusy(false);
        }

        private static string TemplateToFile(int templateId, int dokId, string ext, out string name)
        {
            name = "";
            var t = BDE.doktemplate.Where(o => o.doktemplate_id == templateId).FirstOrDefault();
            if (t == null)
            {
                BDEMessage.ShowError("Das Template wurde nicht gefunden!");
                return null;
            }
            // For example, template "Offerte" with dokId 88 becomes "Offerte_88.docx".
            name = t.doktemplate_name + "_" + dokId + ext;
            var file = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllBytes(file, t.doktemplate_value);
            return file;
        }

        private static byte[] ReadFile(string file)
        {
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            using (var ms = new MemoryStream())
            {
                var res = Utils.ResizeImage(fs, string.Equals(Path.GetExtension(file), ".png", StringComparison.OrdinalIgnoreCase));
                res.Position = 0;
                res.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private static List<ContextMenuItem> AddTemplateMenu(ContextMenuItem menuItem, IEnumerable<v_doktemplate> templates)
        {
            var items = new List<ContextMenuItem>();
            foreach (var group in templates.GroupBy(o => o.txt_name).OrderBy(o => o.Key))
            {
                var folder = new ContextMenuItem { Text = group.Key, Id = group.First().txt_id_type, Parent = menuItem, IconPath = "../images/folder.png" };
                menuItem.SubItems.Add(folder);
                foreach (var t in group.OrderBy(o => o.doktemplate_name))
                {
                    var item = new ContextMenuItem { Text = t.doktemplate_name, Id = t.txt_id_type, Data = t.doktemplate_id, Pos = t.doktemplate_ext, Parent = folder, Action = Constants.ContextMenuActions.Dokument_Template, IconPath = "../images/document.ico" };
                    folder.SubItems.Add(item);
                    items.Add(item);
                }
            }
            return items;
        }
    }
}
