/*
 * Wraps SharePoint client-object-model work for project ("PRO") and personnel ("PER") subwebs:
 * creating and deleting those subwebs, uploading, copying and deleting documents in their
 * "Dokumente" libraries, and building new documents from templates kept on the "Vorlagen" subweb.
 * A subweb is addressed as the base URL plus page type plus entity id; for example, project 42
 * maps to "PRO42". Slow operations run on a BackgroundWorker. A SharepointActionParameter carries
 * the input in, and carries Error, Msg and Ex back to SharepointActionCompleted, which queues any
 * message on the UI dispatcher. Database rows (dok, perdok) are changed under TableLock.dok_lock.
 * Template menus come from two static caches guarded by TableLock.template_lock; LoadTemplateMenu
 * fills them, or they are filled lazily on first use.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.ViewModel;
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.IO.Compression;
using System.Windows;
using System.Windows.Threading;
using static MELVELIX.Service.DBService;
using File = Microsoft.SharePoint.Client.File;
using FileMode = System.IO.FileMode;

namespace MELVELIX.Utilities
{
    public static class Sharepoint
    {
        #region constant fields

        /// <summary>
        /// Title of the document library inside each project or personnel subweb; GetDocId, GetDoc
        /// and DeleteDokAsync all look the library up by this title.
        /// </summary>
        private const string DOKUMENTE = "Dokumente";
        /// <summary>
        /// Cached menu tree of project document templates: one group item per distinct
        /// "Dokumentart" value, each holding one sub item per template file. LoadMenuHelp fills it
        /// and GetProjTemplates reads it, both under TableLock.template_lock.
        /// </summary>
        private static readonly List<ContextMenuItem> _projTemplates = new List<ContextMenuItem>();
        /// <summary>
        /// Personnel counterpart of _projTemplates, filled from the "PersonalDOK" list.
        /// </summary>
        private static readonly List<ContextMenuItem> _perTemplates = new List<ContextMenuItem>();

        /// <summary>
        /// Subweb prefixes combined with an entity id into a subweb URL segment; for example, PRO
        /// with id 42 gives "PRO42", and PER with id 7 gives "PER7".
        /// </summary>
        private const string PRO = "PRO";
        private const string PER = "PER";

        /// <summary>
        /// Web template titles, not internal names; GetTemplateName resolves them to the internal
        /// name that WebCreationInformation needs.
        /// </summary>
        private const string ProjektTemplateName = "ProjektTemplate";
        private const string PersonalTemplateName = "PersonalTemplate";

        #endregion

        #region public

        /// <summary>
        /// Returns at once, before the site exists. CreateProjektSiteAsync fills Error, Msg and Ex
        /// on the same parameter object, and SharepointActionCompleted shows them once the worker
        /// ends.
        /// </summary>
        public static void CreateProjektSiteAsync(int projektId, string projektNr) {
            var param = new SharepointActionParameter {PageType = PRO, PageTemplate = ProjektTemplateName, Id = projektId, PageName = projektNr, Msg = "", Error = false, Ex = null};
            var bw = new BackgroundWorker();
            bw.DoWork += CreateProjektSiteAsync;
            bw.RunWorkerCompleted += SharepointActionCompleted;
            bw.RunWorkerAsync(param);
        }

        /// <summary>
        /// Blocking variant that waits for CreateSiteHelp and then shows any error itself.
        /// GetOrCreateProjWeb relies on this so that it can query for the new subweb right after
        /// the call.
        /// </summary>
        public static void CreateProjektSite(int projektId, string projektNr) {
            var param = new SharepointActionParameter {Id = projektId, PageName = projektNr, PageType = PRO, PageTemplate = ProjektTemplateName};
            CreateSiteHelp(param);
            if (param.Error) BDEMessage.ShowError(param.Msg, param.Ex);
        }

        /// <summary>
        /// Blocking counterpart for personnel subwebs, used by GetOrCreatePerWeb before it queries
        /// again for the created web.
        /// </summary>
        public static void CreatePersonalSite(int perId, string perName) {
            var param = new SharepointActionParameter {Id = perId, PageName = perName, PageType = PER, PageTemplate = PersonalTemplateName};
            CreateSiteHelp(param);
            if (param.Error) BDEMessage.ShowError(param.Msg, param.Ex);
        }

        /// <summary>
        /// Only PageType and Id decide which subweb DeleteSiteAsync removes; projektNr just fills
        /// PageName on the parameter.
        /// </summary>
        public static void DeleteProjektSite(int projektId, string projektNr) {
            var param = new SharepointActionParameter {PageType = PRO, Id = projektId, PageName = projektNr, Msg = "", Error = false, Ex = null};
            var bw = new BackgroundWorker();
            bw.DoWork += DeleteSiteAsync;
            bw.RunWorkerCompleted += SharepointActionCompleted;
            bw.RunWorkerAsync(param);
        }

        /// <summary>
        /// Personnel counterpart of DeleteProjektSite; the subweb "PER" + perId is removed in the
        /// background.
        /// </summary>
        public static void DeletePerSite(int perId, string name) {
            var param = new SharepointActionParameter {PageType = PER, Id = perId, PageName = name, Msg = "", Error = false, Ex = null};
            var bw = new BackgroundWorker();
            bw.DoWork += DeleteSiteAsync;
            bw.RunWorkerCompleted += SharepointActionCompleted;
            bw.RunWorkerAsync(param);
        }

        /// <summary>
        /// sDokId is the SharePoint list item id, not the database id; DeleteDokAsync matches it
        /// against the ID field of the library in subweb "PRO" + projektId.
        /// </summary>
        public static void DeleteProjDok(int projektId, int sDokId) {
            var param = new SharepointActionParameter {PageType = PRO, Id = projektId, SDokId = sDokId, Msg = "", Error = false, Ex = null};
            var bw = new BackgroundWorker();
            bw.DoWork += DeleteDokAsync;
            bw.RunWorkerCompleted += SharepointActionCompleted;
            bw.RunWorkerAsync(param);
        }

        /// <summary>
        /// Same as DeleteProjDok, but targets the library of subweb "PER" + perId.
        /// </summary>
        public static void DeletePerDok(int perId, int sDokId) {
            var param = new SharepointActionParameter {PageType = PER, Id = perId, SDokId = sDokId, Msg = "", Error = false, Ex = null};
            var bw = new BackgroundWorker();
            bw.DoWork += DeleteDokAsync;
            bw.RunWorkerCompleted += SharepointActionCompleted;
            bw.RunWorkerAsync(param);
        }

        /// <summary>
        /// dokname is a path relative to the local document base path. If a dok row has this path
        /// and a SharePoint id of 0, DbDokument.OpenProjDokument opens it. Otherwise the path is
        /// appended to GetDokBasisPath and handed to the shell, but only when the file exists; a
        /// missing file produces no message.
        /// </summary>
        public static void OpenDok(string dokname) {
            if (
                BDE.dok.Where(
                    x =>
                        x.dok_sharepointPath == dokname &&
                        x.dok_sharepointId == 0).Count() > 0) {
                // The same filter is run again to fetch the row; the Count check above guarantees
                // that d is not null here.
                var d =
                    BDE.dok.Where(
                        x =>
                            x.dok_sharepointPath == dokname &&
                            x.dok_sharepointId == 0)
                        .FirstOrDefault();
                DbDokument.OpenProjDokument(d.dok_id, d.dok_sharepointPath, false);
            }
            else {
                try {
                    // The busy flag is cleared after the try/catch, so it is reset whether opening
                    // succeeded or failed.
                    BusyIndicator.SetBusy(true);
                    var dokPath = Utils.GetDokBasisPath() + dokname;
                    if (System.IO.File.Exists(dokPath)) StartProcess(dokPath);
                }
                catch (Exception ex) {
                    BDEMessage.ShowError("Das Dokument konnte nicht geöffnet werden", ex);
                }
                BusyIndicator.SetBusy(false);
            }
        }

        public static void OpenProjekt(int projId) {
            try {
                // The URL is the base URL plus "/" plus the prefix and id; project 42 appends
                // "/PRO42". Process.Start hands the URL to the shell, which opens it in the
                // default browser.
                var url = Utils.GetSharepointURL() + "/" + PRO + projId;
                StartProcess(url);
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Die Sharpointseite konnte nicht geöffnet werden", ex);
            }
        }

        public static void OpenPer(int perId) {
            try {
                var url = Utils.GetSharepointURL() + "/" + PER + perId;
                StartProcess(url);
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Die Sharpointseite konnte nicht geöffnet werden", ex);
            }
        }

        /// <summary>
        /// Renames the file in the local document tree and stores the new relative path on the dok
        /// row. The directory part is kept and the file name replaced; if the new name has no
        /// extension, the old one is appended. Example: path "\PRO42\Dokumente\Plan_5.docx" and new
        /// name "Entwurf" give "\PRO42\Dokumente\Entwurf.docx". A path with no directory part is
        /// left untouched and raises no message.
        /// </summary>
        public static void RenameDok(DokHolder dh, string newDokName) {
            try {
                var relativePath = System.IO.Path.GetDirectoryName(dh.Dok.dok_sharepointPath);
                if (!string.IsNullOrEmpty(relativePath)) {
                    var newFilePath = Utils.GetDokBasisPath() + relativePath + "\\" + newDokName;
                    if (string.IsNullOrEmpty(System.IO.Path.GetExtension(newFilePath))) newFilePath += System.IO.Path.GetExtension(dh.Dok.dok_sharepointPath);
                    var oldFilePath = Utils.GetDokBasisPath() + dh.Dok.dok_sharepointPath;
                    // The file moves before the database changes, so a failed move (target exists,
                    // source missing) leaves the stored path as it was.
                    System.IO.File.Move(oldFilePath, newFilePath);
                    // The base-path prefix is stripped again so the stored value keeps the same
                    // relative, backslash-led form that InsertProjDoksAsync writes.
                    dh.Dok.dok_sharepointPath = newFilePath.Substring(Utils.GetDokBasisPath().Length);
                    BDE.UpdateObject(dh.Dok);
                    BDE.SaveChanges();
                    // Tells bindings on the holder that DokumentPfad changed, so the UI shows the
                    // new name.
                    dh.OnPropertyChanged(() => dh.DokumentPfad);    
                }
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Der Name konnte nicht geändert werden", ex);
            }
        }

        /// <summary>
        /// Same steps as RenameDok, applied to a personnel document's perdok_sharepointPath.
        /// </summary>
        public static void RenamePerDok(PerDokHolder dh, string newDokName) {
            try {
                var relativePath = System.IO.Path.GetDirectoryName(dh.PerDok.perdok_sharepointPath);
                if (!string.IsNullOrEmpty(relativePath)) {
                    var newFilePath = Utils.GetDokBasisPath() + relativePath + "\\" + newDokName;
                    if (string.IsNullOrEmpty(System.IO.Path.GetExtension(newFilePath))) newFilePath += System.IO.Path.GetExtension(dh.PerDok.perdok_sharepointPath);
                    var oldFilePath = Utils.GetDokBasisPath() + dh.PerDok.perdok_sharepointPath;
                    System.IO.File.Move(oldFilePath, newFilePath);
                    dh.PerDok.perdok_sharepointPath = newFilePath.Substring(Utils.GetDokBasisPath().Length);
                    BDE.UpdateObject(dh.PerDok);
                    BDE.SaveChanges();
                    dh.OnPropertyChanged(() => dh.DokumentPfad);
                }
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Der Name konnte nicht geändert werden", ex);
            }
        }

        /// <summary>
        /// Fills both template caches on a worker thread. No completion handler is attached;
        /// failures are only logged by LoadTemplateMenuAsync.
        /// </summary>
        public static void LoadTemplateMenu() {
            var bw = new BackgroundWorker();
            bw.DoWork += LoadTemplateMenuAsync;
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Appends the cached project template groups to menuItem. Each group's Id is resolved once
        /// from the "doktypeProj" text whose name equals the group text, then copied onto every
        /// template item below it so a chosen template carries its document type. For the
        /// "Projektreport" group, each template's children are cleared and rebuilt from
        /// projStrukturen sorted by name, so repeated calls do not pile up old entries.
        /// </summary>
        public static void GetProjTemplates(ContextMenuItem menuItem, ObservableCollection<projstrukt> projStrukturen) {
            lock (TableLock.template_lock) {
                // Lazy load when LoadTemplateMenu has not run or found nothing. ReloadMenu shows
                // its own error, and the list then stays empty, so the menu gets no template
                // entries.
                if (!_projTemplates.Any()) ReloadMenu("ProjektDOK");
            }
            lock (TableLock.template_lock) {
                foreach (var templateItem in _projTemplates) {
                    if (templateItem.Id == null || templateItem.Id == 0) templateItem.Id = TableTxt.GetTxtByName("doktypeProj", templateItem.Text).txt_id;
                    // Cached item instances are attached directly rather than copied, so Parent
                    // always points to the menu built most recently.
                    menuItem.SubItems.Add(templateItem);
                    templateItem.Parent = menuItem;
                    foreach (ContextMenuItem subItem in templateItem.SubItems) {
                        subItem.Id = templateItem.Id;
                        if (templateItem.Text == "Projektreport") {
                            subItem.SubItems.Clear();
                            // Each project structure becomes a leaf whose Data holds the
                            // projstrukt, and whose Action makes it a report template choice.
                            foreach (var projStrukt in projStrukturen.OrderBy(o => o.projstrukt_name)) subItem.SubItems.Add(new ContextMenuItem {Id = projStrukt.projstrukt_id, Text = projStrukt.projstrukt_name, Parent = subItem, Data = projStrukt, Action = Constants.ContextMenuActions.Dokument_ProjTemplate});
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Personnel counterpart of GetProjTemplates, with the type id taken from "doktypePer"
        /// texts and no structure-based children.
        /// </summary>
        public static void GetPerTemplates(ContextMenuItem menuItem) {
            lock (TableLock.template_lock) {
                if (!_perTemplates.Any()) ReloadMenu("PersonalDOK");
            }
            lock (TableLock.template_lock) {
                foreach (var templateItem in _perTemplates) {
                    if (templateItem.Id == null || templateItem.Id == 0) templateItem.Id = TableTxt.GetTxtByName("doktypePer", templateItem.Text).txt_id;
                    menuItem.SubItems.Add(templateItem);
                    templateItem.Parent = menuItem;
                    foreach (var subItem in templateItem.SubItems) {
                        subItem.Id = templateItem.Id;
                    }
                }
            }
        }

        /// <summary>
        /// Uploads local files in the background. No completion handler is attached; each failure
        /// is reported per document through DeleteDok inside InsertProjDoksAsync.
        /// </summary>
        public static void InsertProjDoks(List<dok> newDoks, bool deleteFiles, bool deleteDbEntryOnError) {
            var param = new SharepointActionParameter {PageType = PRO, ProjDokList = newDoks, Msg = "", Error = false, Ex = null, DeleteFiles = deleteFiles, DeleteDbEntryOnError =  deleteDbEntryOnError};
            var bw = new BackgroundWorker();
            bw.DoWork += InsertProjDoksAsync;
            bw.RunWorkerAsync(param);
        }

        /// <summary>
        /// Background upload of personnel documents. On failure InsertPerDoksAsync always removes
        /// the database entry, so there is no flag for that here.
        /// </summary>
        public static void InsertPerDoks(List<perdok> newDoks, bool deleteFiles) {
            var param = new SharepointActionParameter {PageType = PER, PerDokList = newDoks, Msg = "", Error = false, Ex = null, DeleteFiles = deleteFiles};
            var bw = new BackgroundWorker();
            bw.DoWork += InsertPerDoksAsync;
            bw.RunWorkerAsync(param);
        }

        /// <summary>
        /// Overload with no view model and no project structure; Excel templates therefore go
        /// through InsertDataIntoExcelFile rather than the project report path.
        /// </summary>
        public static int? CreateDok(string pageType, string templateList, int id, int fieldId, int dokId, out string dokName) {
            return CreateDok(pageType, templateList, null, id, null, fieldId, dokId, out dokName);
        }

        /// <summary>
        /// Downloads the template titled templateName from the list named pageType on the
        /// "Vorlagen" subweb and writes it to newFileName. Returns true once written. Returns false
        /// after a message when the template is missing or any step throws.
        /// </summary>
        public static bool GetTemplate(string pageType, string templateName, string newFileName) {
            try {
                var url = Utils.GetSharepointURL();
                using (var ctx = new ClientContext(url)) {
                    var templateWeb = GetWebByUrl(ctx, "Vorlagen");
                    var templateList = templateWeb.Lists.GetByTitle(pageType);
                    ctx.Load(templateList);
                    ctx.ExecuteQuery();

                    // The title is XML-escaped so characters like & or < keep the CAML query well
                    // formed; RowLimit 1 fetches only the first match.
                    var query = new CamlQuery {
                        ViewXml = "<View><Query><Where><Eq><FieldRef Name='Title'/><Value Type='Text'>" + SecurityElement.Escape(templateName) + "</Value></Eq></Where></Query><RowLimit>1</RowLimit></View>"
                    };
                    var templateItems = templateList.GetItems(query);
                    ctx.Load(templateItems);
                    ctx.ExecuteQuery();
                    if (!templateItems.Any()) {
                        BDEMessage.ShowError("Das Template wurde nicht gefunden!");
                        return false;
                    }

                    var templateFile = templateItems[0].File;
                    ctx.Load(templateFile);
                    ctx.ExecuteQuery();
                    // OpenBinaryDirect streams the file by its server-relative URL; ReadFully
                    // buffers the whole content before it is written to disk.
                    using (var fileInfo = File.OpenBinaryDirect(ctx, templateFile.ServerRelativeUrl)) {
                        var data = ReadFully(fileInfo.Stream);
                        System.IO.File.WriteAllBytes(newFileName, data);
                        return true;
                    }
                }
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Error", ex);
            }
            return false;
        }

        /// <summary>
        /// Creates a document from template item fieldId of list templateList on "Vorlagen" and
        /// uploads it into "Dokumente" of subweb pageType+id, creating the subweb if needed. It
        /// then opens the document locally and returns its SharePoint item id, or null. dokName
        /// receives the backslash relative path, and stays "" when the method fails before upload.
        /// Excel templates are filled as a project report when projstruktId is set, otherwise with
        /// InsertDataIntoExcelFile. Word templates go through InsertDataIntoWordFile. When filling
        /// returns false the unchanged template bytes are uploaded, and other file types are
        /// streamed through unchanged.
        /// </summary>
        public static int? CreateDok(string pageType, string templateList, MainWindowViewModel model, int id, int? projstruktId, int fieldId, int dokId, out string dokName) {
            dokName = "";
            try {
                var url = Utils.GetSharepointURL();
                using (var ctx = new ClientContext(url)) {
                    var templateWeb = GetWebByUrl(ctx, "Vorlagen");
                    var list = templateWeb.Lists.GetByTitle(templateList);
                    ctx.Load(list);
                    ctx.ExecuteQuery();

                    // Templates are picked by list item ID, the same value LoadMenuHelp stores in
                    // each template menu item's Data.
                    var query = new CamlQuery {
                        ViewXml = "<View><Query><Where><Eq><FieldRef Name='ID'/><Value Type='Number'>" + fieldId + "</Value></Eq></Where></Query><RowLimit>100</RowLimit></View>"
                    };
                    var templateItems = list.GetItems(query);
                    ctx.Load(templateItems);
                    ctx.ExecuteQuery();
                    if (!templateItems.Any()) {
                        BDEMessage.ShowError("Das Template wurde nicht gefunden!");
                        return null;
                    }

                    var templateFile = templateItems[0].File;
                    ctx.Load(templateFile);
                    ctx.ExecuteQuery();

                    // Any pageType other than PRO is treated as personnel.
                    var web = pageType == PRO ? GetOrCreateProjWeb(ctx, pageType, id) : GetOrCreatePerWeb(ctx, pageType, id);
                    if (web == null) {
                        BDEMessage.ShowError("Auf die Dokumentseite konnte nicht zugegriffen werden!");
                        return null;
                    }

                    var fileExt = System.IO.Path.GetExtension(templateFile.Name);
                    // The dok id is inserted before the extension; template "Offerte.docx" with
                    // dokId 17 and project 42 gives "Offerte_17.docx" at
                    // "/PRO42/Dokumente/Offerte_17.docx".
                    var newDokName = System.IO.Path.GetFileNameWithoutExtension(templateFile.Name) + "_" + dokId + fileExt;
                    var relPath = "/" + pageType + id + "/Dokumente/" + newDokName;
                    using (var fileInfo = File.OpenBinaryDirect(ctx, templateFile.ServerRelativeUrl)) {
                        // The template's extension is appended to the temporary name so the Office
                        // helpers receive a file with the right type.
                        var tempPath = System.IO.Path.GetTempFileName() + fileExt;
                        // Extensions are compared lower-cased, so ".XLSX" also takes the Excel
                        // branch.
                        if (!string.IsNullOrEmpty(fileExt) && (fileExt.ToLower() == ".xls" || fileExt.ToLower() == ".xlsx" || fileExt.ToLower() == ".xlsm")) {
                            var data = ReadFully(fileInfo.Stream);
                            System.IO.File.WriteAllBytes(tempPath, data);
                            if (projstruktId.HasValue) {
                                Office.ProjektExcelReport(tempPath, model, id, projstruktId.Value);
                                // The final true argument overwrites a file of the same name that
                                // already exists in the library.
                                File.SaveBinaryDirect(ctx, relPath, new FileStream(tempPath, FileMode.Open), true);
                            }
                            else if (Office.InsertDataIntoExcelFile(tempPath, new ProjektTemplateValues {ProjId = id})) File.SaveBinaryDirect(ctx, relPath, new FileStream(tempPath, FileMode.Open), true);
                            else File.SaveBinaryDirect(ctx, relPath, new MemoryStream(data), true);
                        }
                        else if (!string.IsNullOrEmpty(fileExt) && (fileExt.ToLower() == ".doc" || fileExt.ToLower() == ".docx")) {
                            var data = ReadFully(fileInfo.Stream);
                            System.IO.File.WriteAllBytes(tempPath, data);
                            if (Office.InsertDataIntoWordFile(tempPath, new ProjektTemplateValues {ProjId = id})) File.SaveBinaryDirect(ctx, relPath, new FileStream(tempPath, FileMode.Open), true);
                            else File.SaveBinaryDirect(ctx, relPath, new MemoryStream(data), true);
                        }
                        else File.SaveBinaryDirect(ctx, relPath, fileInfo.Stream, true);

                        // Slashes are turned into backslashes, for example
                        // "\PRO42\Dokumente\Offerte_17.docx", so the value matches the stored path
                        // form and can be appended to the local base path to open the new file.
                        dokName = relPath.Replace("/", "\\");
                        StartProcess(Utils.GetDokBasisPath() + dokName);
                        // The new item's id is found by file name after upload; if the lookup
                        // finds nothing, null is returned even though the file was saved.
                        var newItem = GetDocId(ctx, pageType, id, newDokName);
                        if (newItem != null) return newItem.Id;
                        return null;
                    }
                }
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Error", ex);
            }
            return null;
        }

        #endregion

        #region private

        /// <summary>
        /// Copies the stream into memory in 16 KB chunks until Read returns 0, so it works for
        /// streams whose length is not known in advance.
        /// </summary>
        private static byte[] ReadFully(Stream input) {
            var buffer = new byte[16 * 1024];
            using (var ms = new MemoryStream()) {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0) ms.Write(buffer, 0, read);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Synchronously fills one cache. "PersonalDOK" fills _perTemplates, and any other name
        /// fills _projTemplates. Callers invoke it while holding TableLock.template_lock.
        /// </summary>
        private static void ReloadMenu(string pathName) {
            try {
                // The context points at the base URL plus "Vorlagen", so ctx.Web inside
                // LoadMenuHelp is the template subweb.
                using (var client = new ClientContext(Utils.GetSharepointURL() + "Vorlagen")) {
                    LoadMenuHelp(client, pathName == "PersonalDOK" ? _perTemplates : _projTemplates, pathName);
                }
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Die Templates konnten nicht gelesen werden", ex);
            }
        }

        /// <summary>
        /// Process.Start goes through the shell, so a file opens in its associated application and
        /// a URL opens in the browser.
        /// </summary>
        private static void StartProcess(string path) {
          System.Diagnostics.Process.Start(path);
        }

        /// <summary>
        /// Finds the item in "Dokumente" of subweb doktype+projId whose FileLeafRef (the file name)
        /// equals fileName. Returns the first match, or null when there is none.
        /// </summary>
        private static ListItem GetDocId(ClientContext ctx, string doktype, int projId, string fileName) {
            var web = GetWebByUrl(ctx, doktype + projId);
            var dokList = web.Lists.GetByTitle(DOKUMENTE);
            ctx.Load(dokList);
            ctx.ExecuteQuery();

            var query = new CamlQuery {
                ViewXml = "<View><Query><Where><Eq><FieldRef Name='FileLeafRef'/><Value Type='Text'>" + SecurityElement.Escape(fileName) +  "</Value></Eq></Where></Query><RowLimit>100</RowLimit></View>"
            };
            var dokItems = dokList.GetItems(query);
            ctx.Load(dokItems);
            ctx.ExecuteQuery();

            return !dokItems.Any() ? null : dokItems[0];
        }

        /// <summary>
        /// Same lookup as GetDocId, but returns the item's File so that CopyDok can call CopyTo on
        /// it.
        /// </summary>
        private static File GetDoc(ClientContext ctx, string doktype, int projId, string fileName) {
            var web = GetWebByUrl(ctx, doktype + projId);
            var dokList = web.Lists.GetByTitle(DOKUMENTE);
            ctx.Load(dokList);
            ctx.ExecuteQuery();

            var query = new CamlQuery {
                ViewXml = "<View><Query><Where><Eq><FieldRef Name='FileLeafRef'/><Value Type='Text'>" + SecurityElement.Escape(fileName) + "</Value></Eq></Where></Query><RowLimit>100</RowLimit></View>"
            };
            var dokItems = dokList.GetItems(query);
            ctx.Load(dokItems);
            ctx.ExecuteQuery();

            return !dokItems.Any() ? null : dokItems[0].File;
        }

        /// <summary>
        /// Completion handler for the site and document workers. The message is queued through the
        /// application dispatcher so it is shown on the UI thread; results without Error show
        /// nothing.
        /// </summary>
        private static void SharepointActionCompleted(object sender, RunWorkerCompletedEventArgs e) {
            var res = e.Result as SharepointActionParameter;
            if (res != null && res.Error) {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action) (() => BDEMessage.ShowError(res.Msg, res.Ex)));
            }
        }

        /// <summary>
        /// Uploads each dok's local source file (dok_sharepointVorlage) into the project's
        /// "Dokumente" library and links the row to the new item. The subweb is found or created
        /// once, from the first entry's proj_id. projektDokList holds the entries not yet handled,
        /// so the catch block cleans up only those.
        /// </summary>
        private static void InsertProjDoksAsync(object sender, DoWorkEventArgs e) {
            // A missing or wrong-typed argument, or an empty list, does nothing.
            if (!(e.Argument is SharepointActionParameter param) || !param.ProjDokList.Any()) return;
            var projektDokList = new List<dok>(param.ProjDokList);
            try {
                var url = Utils.GetSharepointURL();
                using (var ctx = new ClientContext(url)) {
                    // RequestTimeout is in milliseconds: 1000 * 5 * 60 = 300000, that is five
                    // minutes per request.
                    ctx.RequestTimeout = 1000 * 5 * 60;
                    ctx.ExecuteQuery();
                    var web = GetOrCreateProjWeb(ctx, param.PageType, param.ProjDokList[0].proj_id.GetValueOrDefault());
                    if (web == null) {
                        // When the subweb cannot be opened or created, every entry is reported and
                        // its database row handled with deleteDbEntry true, regardless of
                        // DeleteDbEntryOnError.
                        var teamsUrl = url + "/" + param.PageType + param.ProjDokList[0].proj_id;
                        foreach (var p in projektDokList) DeleteDok(p, new Exception("Die Sharepoint-Website '" + teamsUrl + "' konnte nicht geöffnet werden!"), true);
                        return;
                    }

                    foreach (var p in param.ProjDokList) {
                        var fileExt = System.IO.Path.GetExtension(p.dok_sharepointVorlage);
                        // Source "Foto.png" for dok_id 9 becomes "Foto_9.png" in the library.
                        var dokName = System.IO.Path.GetFileNameWithoutExtension(p.dok_sharepointVorlage) + "_" + p.dok_id + fileExt;
                        var relPath = "/" + param.PageType + p.proj_id + "/Dokumente/" + dokName;
                        using (var fs = new FileStream(p.dok_sharepointVorlage, FileMode.Open)) {
                            var isPng = false;
                            if (fileExt != null) isPng = string.CompareOrdinal(fileExt.ToUpper(), ".PNG") == 0;
                            // Every upload passes through Utils.ResizeImage; isPng is found with
                            // an ordinal comparison on the upper-cased extension, so ".png" and
                            // ".PNG" both count.
                            var resStream = Utils.ResizeImage(fs, isPng);
                            File.SaveBinaryDirect(ctx, relPath, resStream, true);
                        }

                        var newItem = GetDocId(ctx, param.PageType, p.proj_id.GetValueOrDefault(), dokName);
                        if (newItem != null) {
                            // Sets the library's "Dokumentart" column to the name of the row's
                            // document type text, the same column LoadMenuHelp groups templates
                            // by.
                            newItem["Dokumentart"] = TableTxt.GetTxt(p.txt_doktype_id).txt_name;
                            newItem.Update();
                            ctx.ExecuteQuery();
                            // dok_lock serializes changes to the shared BDE context with other
                            // workers and callers.
                            lock (TableLock.dok_lock) {
                                p.dok_sharepointId = newItem.Id;
                                // Stored as a backslash path relative to the document base path,
                                // for example "\PRO42\Dokumente\Foto_9.png"; OpenDok and RenameDok
                                // work with this form.
                                p.dok_sharepointPath = "\\" + param.PageType + p.proj_id + "\\Dokumente\\" + dokName;
                                BDE.UpdateObject(p);
                                BDE.SaveChanges();
                            }
                            // The change notification is queued on the UI thread because this code
                            // runs on the worker thread.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action) (() => UpdateEvents.ChangeProjektDokument(p, p.dok_id)));
                        }
                        else DeleteDok(p, new Exception("Nach dem Einfügen wurde das Dokument nicht im Sharepoint-Verzeichnis gefunden!"), param.DeleteDbEntryOnError);

                        // Handled entries (linked, or passed to DeleteDok) leave the pending list,
                        // so the catch below does not report them a second time.
                        projektDokList.Remove(p);
                        // The local source is deleted only when DeleteFiles is set, and this
                        // happens even when the entry ended in DeleteDok.
                        if (param.DeleteFiles) System.IO.File.Delete(p.dok_sharepointVorlage);
                    }
                }
            }
            catch (Exception ex) {
                // After any exception, each still-pending entry is reported and cleaned up
                // according to DeleteDbEntryOnError; entries already linked stay as they are.
                foreach (var p in projektDokList) DeleteDok(p, ex, param.DeleteDbEntryOnError);
            }
        }

        /// <summary>
        /// Personnel counterpart of InsertProjDoksAsync. The file name comes from perdok_name while
        /// the content comes from perdok_sharepointVorlage, and failed entries always lose their
        /// database row.
        /// </summary>
        private static void InsertPerDoksAsync(object sender, DoWorkEventArgs e) {
            if (!(e.Argument is SharepointActionParameter param) || !param.PerDokList.Any()) return;
            var perDokList = new List<perdok>(param.PerDokList);
            try {
                var url = Utils.GetSharepointURL();
                using (var ctx = new ClientContext(url)) {
                    ctx.RequestTimeout = 1000 * 5 * 60;
                    ctx.ExecuteQuery();
                    var web = GetOrCreatePerWeb(ctx, param.PageType, param.PerDokList[0].per_id);
                    if (web == null) {
                        var teamsUrl = url + "/" + param.PageType + param.PerDokList[0].per_id;
                        foreach (var p in perDokList) DeleteDok(p, new Exception("Die Sharepoint-Website '" + teamsUrl + "' konnte nicht geöffnet werden!"), true);
                        return;
                    }

                    foreach (var p in param.PerDokList) {
                        // The library name is built from perdok_name plus the perdok id, not from
                        // the source file path.
                        var fileExt = System.IO.Path.GetExtension(p.perdok_name);
                        var dokName = System.IO.Path.GetFileNameWithoutExtension(p.perdok_name) + "_" + p.perdok_id + fileExt;
                        var relPath = "/" + param.PageType + p.per_id + "/Dokumente/" + dokName;
                        using (var fs = new FileStream(p.perdok_sharepointVorlage, FileMode.Open)) {
                            var isPng = false;
                            if (fileExt != null) isPng = string.CompareOrdinal(fileExt.ToUpper(), ".PNG") == 0;
                            var resStream = Utils.ResizeImage(fs, isPng);
                            File.SaveBinaryDirect(ctx, relPath, resStream, true);
                        }

                        var newItem = GetDocId(ctx, param.PageType, p.per_id, dokName);
                        if (newItem != null)
                        {
                            newItem["Dokumentart"] = TableTxt.GetTxt(p.txt_doktype_id).txt_name;
                            newItem.Update();
                            ctx.ExecuteQuery();
                            lock (TableLock.dok_lock)
                            {
                                p.perdok_sharepointId = newItem.Id;
                                p.perdok_sharepointPath = "\\" + param.PageType + p.per_id + "\\Dokumente\\" + dokName;
                                BDE.UpdateObject(p);
                                BDE.SaveChanges();
                            }
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action) (() => UpdateEvents.ChangePerDokument(p, p.perdok_id)));
                        }
                        else DeleteDok(p, new Exception("Nach dem Einfügen wurde das Dokument nicht im Sharepoint-Verzeichnis gefunden!"), true);

                        perDokList.Remove(p);
                        if (param.DeleteFiles) System.IO.File.Delete(p.perdok_sharepointVorlage);
                    }
                }
            }
            catch (Exception ex) {
                foreach (var p in perDokList) DeleteDok(p, ex, true);
            }
        }

        /// <summary>
        /// Reports a failed insert of a dok or perdok, and optionally removes its database trace.
        /// item is typed object so both entity kinds pass through; each is detected with a type
        /// test. A dok whose type is the Rechnung or Offerte document type keeps its row, with the
        /// SharePoint id set to null and the path emptied. Every other row is deleted, and
        /// listeners get a change with a null entity. If this cleanup throws, the entity is
        /// detached and a second message is shown.
        /// </summary>
        private static void DeleteDok(object item, Exception ex, bool deleteDbEntry) {
            var fileName = "";
            try {
                var projDok = item as dok;
                var id = 0;
                if (projDok != null) {
                    fileName = projDok.dok_name;
                    id = projDok.dok_id;
                }
                var perDok = item as perdok;
                if (perDok != null) {
                    fileName = perDok.perdok_name;
                    id = perDok.perdok_id;
                }
                var msg = $"Das Dokument '{fileName}' konnten nicht eingefügt werden";
                // The insert failure is queued for display before any database change, so the user
                // sees it even when the cleanup later fails.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action) (() => BDEMessage.ShowError(msg, ex)));

                if (deleteDbEntry)
                {
                    lock (TableLock.dok_lock)
                    {
                        if (projDok != null &&
                            (projDok.txt_doktype_id == TableTxt.GetRechnungDokId() ||
                             projDok.txt_doktype_id == TableTxt.GetOfferteDokId()))
                        {
                            projDok.dok_sharepointId = null;
                            projDok.dok_sharepointPath = "";
                            BDE.UpdateObject(projDok);
                            BDE.SaveChanges();
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                (Action)(() => UpdateEvents.ChangeProjektDokument(projDok, id)));
                        }
                        else
                        {
                            BDE.DeleteObject(item);
                            BDE.SaveChanges();
                            if (projDok != null)
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    (Action)(() => UpdateEvents.ChangeProjektDokument(null, id)));
                            if (perDok != null)
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    (Action)(() => UpdateEvents.ChangePerDokument(null, id)));
                        }
                    }
                }
            }
            catch (Exception ex2) {
                lock (TableLock.dok_lock) {
                    // Detaching stops the shared context from tracking the entity, so later
                    // SaveChanges calls do not carry its pending change.
                    BDE.Detach(item);
                }
                var msg = $"Die Datei '{fileName}' konnten nicht wieder gelöscht werden";
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action) (() => BDEMessage.ShowError(msg, ex2)));
            }
        }

        /// <summary>
        /// Deletes the list item whose ID equals SDokId. The context is opened directly on the base
        /// URL plus PageType and Id, so ctx.Web is the project or personnel subweb. A missing item
        /// sets Error with a message but no exception.
        /// </summary>
        private static void DeleteDokAsync(object sender, DoWorkEventArgs e) {
            var param = e.Argument as SharepointActionParameter;
            if (param != null) {
                try {
                    var url = Utils.GetSharepointURL();
                    using (var ctx = new ClientContext(url + param.PageType + param.Id)) {
                        ctx.ExecuteQuery();
                        var dokList = ctx.Web.Lists.GetByTitle(DOKUMENTE);
                        ctx.Load(dokList);
                        ctx.ExecuteQuery();

                        var query = new CamlQuery {
                            ViewXml = "<View><Query><Where><Eq><FieldRef Name='ID'/><Value Type='Number'>" + param.SDokId + "</Value></Eq></Where></Query><RowLimit>100</RowLimit></View>"
                        };
                        var dokItems = dokList.GetItems(query);
                        ctx.Load(dokItems);
                        ctx.ExecuteQuery();
                        if (!dokItems.Any()) {
                            param.Error = true;
                            param.Msg = "Das Sharepoint-Dokument konnte nicht gelöscht werden.";
                        }
                        else {
                            dokItems[0].DeleteObject();
                            ctx.ExecuteQuery();
                            param.Error = false;
                        }
                    }
                }
                catch (Exception ex) {
                    param.Error = true;
                    param.Msg = "Das Sharepoint-Dokument konnte nicht gelöscht werden";
                    param.Ex = ex;
                }
                // e.Result is set only when a parameter arrived; SharepointActionCompleted ignores
                // a null result.
                e.Result = param;
            }
        }

        /// <summary>
        /// DoWork body for CreateProjektSiteAsync; the filled parameter is passed back so the
        /// completion handler can report errors.
        /// </summary>
        private static void CreateProjektSiteAsync(object sender, DoWorkEventArgs e) {
            var param = e.Argument as SharepointActionParameter;
            if (param != null) CreateSiteHelp(param);
            e.Result = param;
        }

        /// <summary>
        /// Creates the child web PageType+Id under the root web from the template titled
        /// PageTemplate. PageName becomes title and description, the language is 1031, and
        /// permissions are inherited from the parent. The outcome is written to Error, Msg and Ex
        /// and never thrown, so synchronous and background callers each decide how to show it.
        /// </summary>
        private static void CreateSiteHelp(SharepointActionParameter param) {
            try {
                using (var ctx = new ClientContext(Utils.GetSharepointURL())) {
                    var templateName = GetTemplateName(ctx, param.PageTemplate);
                    // GetTemplateName returns an empty string when no template has that title.
                    if (!templateName.Any()) {
                        param.Error = true;
                        param.Msg = $"Die Sharepoint-Seite konnte nicht erstellt werden: Das Webtemplate '{param.PageTemplate}' wurde nicht gefunden!";
                        return;
                    }
                    var webInfo = new WebCreationInformation {
                        Description = param.PageName,
                        Language = 1031,
                        Title = param.PageName,
                        Url = param.PageType + param.Id,
                        UseSamePermissionsAsParentSite = true,
                        WebTemplate = templateName
                    };
                    var newWeb = ctx.Web.Webs.Add(webInfo);
                    newWeb.Update();
                    ctx.ExecuteQuery();
                    param.Error = false;
                }
            }
            catch (Exception ex) {
                param.Error = true;
                param.Msg = $"Die Sharepoint-Seite {Utils.GetSharepointURL()}{param.PageType}{param.Id} konnte nicht erstellt werden";
                param.Ex = ex;
            }
        }

        /// <summary>
        /// Deletes subweb PageType+Id if it exists. A missing subweb is not an error, so Error
        /// keeps the false set by the caller.
        /// </summary>
        private static void DeleteSiteAsync(object sender, DoWorkEventArgs e) {
            var param = e.Argument as SharepointActionParameter;
            if (param != null) {
                try {
                    using (var ctx = new ClientContext(Utils.GetSharepointURL())) {
                        var delWeb = GetWebByUrl(ctx, param.PageType + param.Id);
                        if (delWeb != null) {
                            delWeb.DeleteObject();
                            ctx.ExecuteQuery();
                        }
                    }
                }
                catch (Exception ex) {
                    param.Error = true;
                    param.Msg = "Die Sharepoint-Seite konnte nicht gelöscht werden";
                    param.Ex = ex;
                }
            }
            e.Result = param;
        }

        /// <summary>
        /// Fills both caches over one context while holding template_lock, so GetProjTemplates and
        /// GetPerTemplates wait for the load to finish instead of reading half-filled lists. Errors
        /// are only logged, not shown.
        /// </summary>
        private static void LoadTemplateMenuAsync(object sender, DoWorkEventArgs e) {
            try {
                lock (TableLock.template_lock) {
                    using (var clientCtx = new ClientContext(Utils.GetSharepointURL() + "Vorlagen")) {
                        LoadMenuHelp(clientCtx, _projTemplates, "ProjektDOK");
                        LoadMenuHelp(clientCtx, _perTemplates, "PersonalDOK");
                    }
                }
            }
            catch (Exception ex) {
                Utils.LogText("Die Projekttemplates konnten nicht gelesen werden", ex);
            }
        }

        /// <summary>
        /// Reads every item of list listTitle (the empty View has no filter) and groups items by
        /// their "Dokumentart" value. Each item becomes a sub item with its file name as text and
        /// its list item ID in Data, the ID that CreateDok later queries. Items without
        /// "Dokumentart" are skipped. For example, A.docx and B.xlsx marked Offerte plus C.docx
        /// marked Rechnung yield two groups holding two items and one item.
        /// </summary>
        private static void LoadMenuHelp(ClientContext ctx, List<ContextMenuItem> templates, string listTitle) {
            var list = ctx.Web.Lists.GetByTitle(listTitle);
            ctx.Load(list);
            ctx.ExecuteQuery();
            var query = new CamlQuery {
                ViewXml = "<View/>"
            };
            var items = list.GetItems(query);
            ctx.Load(items);
            ctx.ExecuteQuery();
            foreach (var listItem in items) {
                if (listItem["Dokumentart"] != null) {
                    // Groups are matched by text against the existing list, so items with the same
                    // "Dokumentart" land in a single group.
                    var dokTypeGroup = templates.Where(o => o.Text == listItem["Dokumentart"].ToString()).FirstOrDefault();
                    if (dokTypeGroup == null) {
                        dokTypeGroup = new ContextMenuItem {Text = listItem["Dokumentart"].ToString(), Action = Constants.ContextMenuActions.Dokument_Einteilung};
                        templates.Add(dokTypeGroup);
                    }

                    dokTypeGroup.SubItems.Add(new ContextMenuItem {
                        Text = listItem["FileLeafRef"].ToString(), Parent = dokTypeGroup, Data = listItem.Id, Action = Constants.ContextMenuActions.Dokument_Template
                    });
                }
            }
        }

        private static string GetTemplateName(ClientContext ctx, string templateName) {
            var col = ctx.Web.GetAvailableWebTemplates(1031, true);
            ctx.Load(col);
            ctx.ExecuteQuery();
            // Scans from the end, so if several templates share the title, the last one in the
            // collection wins. Returns the internal Name, or "" when none matches.
            for (int i = col.Count - 1; i >= 0; i--) {
                if (col[i].Title == templateName) return col[i].Name;
            }
            return "";
        }

        /// <summary>
        /// Finds a direct child web of the context's root web whose Url equals the base URL plus
        /// url; LoadQuery sends the filter to the server. url is appended unchanged, for example
        /// "PRO42" or "Vorlagen". Returns null when no web matches.
        /// </summary>
        private static Web GetWebByUrl(ClientContext ctx, string url) {
            var absUrl = Utils.GetSharepointURL() + url;
            var webs = ctx.LoadQuery(ctx.Web.Webs.Where(p => p.Url == absUrl));
            ctx.ExecuteQuery();
            return webs.FirstOrDefault();
        }

        /// <summary>
        /// Same lookup as GetWebByUrl. If the subweb is missing it is created synchronously, titled
        /// with proj_nr from TableProj.AllePanelbarProjekte (empty when the project is not there),
        /// and the query is repeated. Returns null if creation failed; CreateProjektSite has then
        /// already shown the error.
        /// </summary>
        private static Web GetOrCreateProjWeb(ClientContext ctx, string pageType, int id) {
            var absUrl = Utils.GetSharepointURL() + pageType + id;
            var webs = ctx.LoadQuery(ctx.Web.Webs.Where(p => p.Url == absUrl));
            ctx.ExecuteQuery();
            var res = webs.FirstOrDefault();
            if (res == null) {
                var projNr = "";
                var gefProj = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == id).FirstOrDefault();
                if (gefProj != null) projNr = gefProj.proj_nr;
                CreateProjektSite(id, projNr);
                webs = ctx.LoadQuery(ctx.Web.Webs.Where(p => p.Url == absUrl));
                ctx.ExecuteQuery();
                res = webs.FirstOrDefault();
            }
            return res;
        }

        /// <summary>
        /// Personnel counterpart of GetOrCreateProjWeb; the new site's title comes from
        /// Utils.GetPerGuiName with the person's number and address name.
        /// </summary>
        private static Web GetOrCreatePerWeb(ClientContext ctx, string pageType, int id) {
            var absUrl = Utils.GetSharepointURL() + pageType + id;
            var webs = ctx.LoadQuery(ctx.Web.Webs.Where(p => p.Url == absUrl));
            ctx.ExecuteQuery();
            var res = webs.FirstOrDefault();
            if (res == null) {
                var perName = "";
                var gefPer = TablePer.PersonalAuswahl.Where(o => o.per_id == id).FirstOrDefault();
                if (gefPer != null) perName = Utils.GetPerGuiName(gefPer.per_nr, gefPer.adr_name);
                CreatePersonalSite(id, perName);
                webs = ctx.LoadQuery(ctx.Web.Webs.Where(p => p.Url == absUrl));
                ctx.ExecuteQuery();
                res = webs.FirstOrDefault();
            }
            return res;
        }

        /// <summary>
        /// Copies an existing project document inside "Dokumente" under a name where the old dok id
        /// is replaced by the new one. It sets the new path on copyDok.Dok and returns the
        /// SharePoint item id, or 0 after an error. Replace changes every occurrence of the old
        /// id's digits: "Plan_5.docx" with old id 5 and new id 8 gives "Plan_8.docx". DokumentPfad
        /// is matched against the file name column. The entity changes are not saved here.
        /// </summary>
        public static int CopyDok(DokHolder copyDok, int oldDokId) {
            try {
                var url = Utils.GetSharepointURL();
                using (var ctx = new ClientContext(url)) {
                    var fileOld = GetDoc(ctx, PRO, copyDok.Dok.proj_id.GetValueOrDefault(), copyDok.DokumentPfad);
                    var relPath = "Dokumente" + "\\" + copyDok.DokumentPfad.Replace(oldDokId.ToString(CultureInfo.InvariantCulture), copyDok.Dok.dok_id.ToString(CultureInfo.InvariantCulture));
                    fileOld.CopyTo(relPath, true);
                    ctx.ExecuteQuery();
                    copyDok.Dok.dok_sharepointPath = "\\" + PRO + copyDok.Dok.proj_id + "\\" + relPath;
                    var newItem = GetDocId(ctx, PRO, copyDok.Dok.proj_id.GetValueOrDefault(), copyDok.DokumentPfad);

                    if (newItem != null) copyDok.Dok.dok_sharepointId = newItem.Id;
                    // If the lookup finds nothing, the id the entity already held is returned, or
                    // 0 when it had none.
                    return copyDok.Dok.dok_sharepointId.GetValueOrDefault();
                }
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Error", ex);
            }
            return 0;
        }

        /// <summary>
        /// Personnel counterpart of CopyDok, working in subweb "PER" + per_id and on perdok fields.
        /// </summary>
        public static int CopyPerDok(PerDokHolder copyDok, int oldDokId) {
            try {
                var url = Utils.GetSharepointURL();
                using (var ctx = new ClientContext(url)) {
                    var fileOld = GetDoc(ctx, PER, copyDok.PerDok.per_id, copyDok.DokumentPfad);
                    var relPath = "Dokumente" + "\\" + copyDok.DokumentPfad.Replace(oldDokId.ToString(CultureInfo.InvariantCulture), copyDok.PerDok.perdok_id.ToString(CultureInfo.InvariantCulture));
                    fileOld.CopyTo(relPath, true);
                    ctx.ExecuteQuery();
                    copyDok.PerDok.perdok_sharepointPath = "\\" + PER + copyDok.PerDok.per_id + "\\" + relPath;
                    var newItem = GetDocId(ctx, PER, copyDok.PerDok.per_id, copyDok.DokumentPfad);

                    if (newItem != null) copyDok.PerDok.perdok_sharepointId = newItem.Id;
                    return copyDok.PerDok.perdok_sharepointId.GetValueOrDefault();
                }
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Error", ex);
            }
            return 0;
        }

        /// <summary>
        /// Einspielen der Projektsharepoint-Seiten, um die jeweils gewünschte Struktur zu erreichen
        /// </summary>
        public static bool CreateAllProjektSites() {
            // msg names the project being processed so the catch can say which one failed; it
            // stays empty when the failure happens before the loop.
            string msg = "";
            try {
                using (var ctx = new ClientContext(Utils.GetSharepointURL())) {
                    var rootWeb = ctx.Web;
                    var templateName = GetTemplateName(ctx, ProjektTemplateName);
                    if (!templateName.Any()) {
                        BDEMessage.ShowError($"Die Sharepoint-Seite konnte nicht erstellt werden: Das Webtemplate '{ProjektTemplateName}' wurde nicht gefunden!");
                        return false;
                    }
                    // Projects are handled in number order, and existing subwebs are skipped, so a
                    // rerun only creates the missing ones. Each project is committed with its own
                    // ExecuteQuery, so sites created before a failure remain.
                    foreach (var p in BDE.proj.OrderBy(o => o.proj_nr).ToList()) {
                        msg = $"Das Projekt '{p.proj_nr}' mit ID={p.proj_id} konnte nicht erstellt werden";
                        var subWebUrl = PRO + p.proj_id;
                        var webPro = GetWebByUrl(ctx, subWebUrl);
                        if (webPro != null) continue;
                        var webInfo = new WebCreationInformation {
                            Description = $"Sharepoint Projektseite Nr='{p.proj_nr}' / ID={p.proj_id}",
                            Language = 1031,
                            Title = p.proj_nr,
                            Url = subWebUrl,
                            UseSamePermissionsAsParentSite = true,
                            WebTemplate = templateName
                        };

                        var newWeb = rootWeb.Webs.Add(webInfo);
                        newWeb.Update();
                        ctx.ExecuteQuery();
                    }
                    return true;
                }
            }
            catch (Exception ex) {
                // Any() on a string tests whether it has characters, so the generic text is used
                // only when no project had been reached.
                if (!msg.Any()) msg = "Die Seiten konnten nicht erstellt werden";
                BDEMessage.ShowError(msg, ex);
            }
            return false;
        }

        /// <summary>
        /// Synchronous single-document version of InsertProjDoksAsync, called on the caller's
        /// thread. The file is uploaded without image resizing, and the UI event is raised directly
        /// rather than queued. On any failure the database row is passed to DeleteDok with
        /// deleteDbEntry true.
        /// </summary>
        public static void InsertProjAdressenDok(dok adrDok) {
            try {
                var url = Utils.GetSharepointURL();
                using (var ctx = new ClientContext(url)) {
                    ctx.RequestTimeout = 1000 * 5 * 60;
                    ctx.ExecuteQuery();
                    var web = GetOrCreateProjWeb(ctx, PRO, adrDok.proj_id.GetValueOrDefault());
                    if (web == null) {
                        BDEMessage.ShowError("Die Sharepoint-Website '" + PRO + adrDok.proj_id + "' konnte nicht geöffnet werden!");
                        return;
                    }
                    var fileExt = System.IO.Path.GetExtension(adrDok.dok_sharepointVorlage);
                    var dokName = System.IO.Path.GetFileNameWithoutExtension(adrDok.dok_sharepointVorlage) + "_" + adrDok.dok_id + fileExt;
                    var relPath = "/" + PRO + adrDok.proj_id + "/Dokumente/" + dokName;
                    using (var fs = new FileStream(adrDok.dok_sharepointVorlage, FileMode.Open)) {
                        File.SaveBinaryDirect(ctx, relPath, fs, true);
                    }

                    var newItem = GetDocId(ctx, PRO, adrDok.proj_id.GetValueOrDefault(), dokName);
                    if (newItem != null) {
                        newItem["Dokumentart"] = TableTxt.GetTxt(adrDok.txt_doktype_id).txt_name;
                        newItem.Update();
                        ctx.ExecuteQuery();
                        lock (TableLock.dok_lock) {
                            adrDok.dok_sharepointId = newItem.Id;
                            adrDok.dok_sharepointPath = "\\" + PRO + adrDok.proj_id + "\\Dokumente\\" + dokName;
                            BDE.UpdateObject(adrDok);
                            BDE.SaveChanges();
                        }
                        UpdateEvents.ChangeProjektDokument(adrDok, adrDok.dok_id);
                    }
                    else DeleteDok(adrDok, new Exception("Nach dem Einfügen wurde das Dokument nicht im Sharepoint-Verzeichnis gefunden!"), true);

                    // The local source file is deleted even when the lookup failed and DeleteDok
                    // ran; an exception skips this line.
                    System.IO.File.Delete(adrDok.dok_sharepointVorlage);
                }
            }
            catch (Exception ex) {
                DeleteDok(adrDok, ex, true);
            }
        }

        #endregion
    }
}
