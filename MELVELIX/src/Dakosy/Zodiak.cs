/*
 * Imports customs duty assessments, given as XML files, from an FTP or SFTP server and turns each
 * one into a stored declaration row that is linked to an order. ReadFile downloads the files into
 * the temp folder and deletes each one on the server. It then runs ReadXml and GenerateAufträge
 * for every local file and moves the file to the done or error folder. ReadXml fills the shared
 * _abgabenbescheid field that all later steps read. GenerateAufträge compares the file with the
 * newest stored row, checks the duty totals and then corrects, updates or creates the order
 * through PrireroUtils or CreatNewAuftrag before it saves. The Check methods only probe the
 * server, and the Load helpers each walk one XML subtree into its typed object.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Prirero;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using FluentFTP;
using GalaSoft.MvvmLight.Command;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Renci.SshNet.Sftp;
using System.Net;
using System.Text;
using System.Linq;
using static MELVELIX.Utilities.Constants;
using MELVELIX.Controls;
using System.Security.Authentication;
using GalaSoft.MvvmLight.Ioc;

namespace MELVELIX.Dakosy
{
    /// <summary>
    /// The two fields carry state from ReadFile into the private helpers, so GenerateAufträge and
    /// the methods it calls depend on ReadFile having set both fields for the current file first.
    /// </summary>
    public class Zodiak
    {
        /// <summary>
        /// Passed unchanged to the PrireroUtils calls that correct an order, update it or insert
        /// items into a sub-order.
        /// </summary>
        public const string LAND = "deutschland";

        /// <summary>
        /// Replaced by ReadXml for each file. It is read by GenerateAufträge, CreatNewAuftrag,
        /// GetArtikelBeschreibung and the parameterless GetRechnungsBetrag, and it is null until
        /// ReadXml has run once.
        /// </summary>
        AbgabenbescheidTyp _abgabenbescheid;
        /// <summary>
        /// Set at the start of ReadFile. CreatNewAuftrag uses it to insert navigation items and
        /// copy the template sub-order, and the correction path hands it to PrireroUtils.
        /// </summary>
        MainWindowViewModel _mainModel;

        /// <summary>
        /// Fetches every file from the configured server, then processes each one in turn. Each
        /// local file ends up moved into the done folder or, on failure, the error folder. The
        /// server copy is already deleted during the download, so the moved local file is the only
        /// remaining copy.
        /// </summary>
        public void ReadFile(MainWindowViewModel mainModel)
        {
            _mainModel = mainModel;
            // The busy indicator is set before the network transfer and the database work, which
            // both run synchronously in this call.
            BusyIndicator.SetBusy();

            // Both list helpers assign their out values before doing anything else, so
            // downloadedFiles is a non-null list here even when the helper failed.
            List<string> downloadedFiles;
            string errStr;

            // The SSL flag picks SFTP over SSH, not FTPS. Plain FTP goes through FluentFTP
            // instead.
            if (TableTxt.VelranexFtpSSL)
            {
                // On failure the helper still returns every file it downloaded before the
                // exception. Those files are already deleted on the server and exist only in the
                // temp folder.
                if (!ListSFtpFiles(TableTxt.VelranexFtpServer, TableTxt.VelranexFtpPort, TableTxt.VelranexFtpPath, TableTxt.VelranexFtpUser,
                    TableTxt.VelranexFtpPwd, out downloadedFiles, out errStr))
                {
                    BDEMessage.ShowError($"Fehler beim Zugriff auf das FTP-Verzeichnis {TableTxt.VelranexFtpServer} : {errStr}");
                    // The run ends here only when the failure came before the first download. With
                    // a partial list, the error is shown and the loop below still processes those
                    // files, so none of them is left only in the temp folder.
                    if (downloadedFiles.Count == 0) return;
                }
            }
            else
            {
                // The plain FTP helper uses the configured port, or the FluentFTP default when the
                // port is null, and lists the configured path as its working directory.
                if (!ListFtpFiles(TableTxt.VelranexFtpServer, TableTxt.VelranexFtpPort, TableTxt.VelranexFtpPath, TableTxt.VelranexFtpUser,
                    TableTxt.VelranexFtpPwd, out downloadedFiles, out errStr))
                {
                    BDEMessage.ShowError($"Fehler beim Zugriff auf das FTP-Verzeichnis {TableTxt.VelranexFtpServer} : {errStr}");
                    // The same rule as in the SFTP branch: only a failure that left no downloaded
                    // file stops the run.
                    if (downloadedFiles.Count == 0) return;
                }
            }


            // A listed path that no longer exists locally is skipped and is neither read nor
            // moved.
            foreach (string f in downloadedFiles)
            {
                if (File.Exists(f))
                {
                    // Only the bare name is kept. It is the name under both target folders and
                    // also the value that GenerateAufträge stores in zolldeklaration_filename and
                    // later compares to detect a repeated import.
                    string filename = Path.GetFileName(f) ?? "";
                    // The done folder is the default target. It is replaced by the error folder
                    // when reading throws or GenerateAufträge returns false or throws.
                    string destDir = Path.Combine(TableTxt.PrireroFilePath, filename);

                    // Exceptions from ReadXml, such as malformed XML or unparsable dates and
                    // numbers, and from GenerateAufträge, including database errors, are caught
                    // per file, so the loop goes on with the next file.
                    try
                    {
                        // This fills _abgabenbescheid, which GenerateAufträge and every helper below
                        // read. It must run before GenerateAufträge for the same file.
                        ReadXml(f);

                        // A false return is a rejection that GenerateAufträge has already reported
                        // (stale, already imported, totals not matching or no order created), so
                        // no second message is shown here.
                        if (!GenerateAufträge(filename))
                            destDir = Path.Combine(TableTxt.PrireroErrorFilePath, filename);
                    }
                    catch (Exception ex)
                    {
                        // destDir still points at the done folder when the exception arrives, so
                        // it is reset to the error folder after the message.
                        BDEMessage.ShowError($"Die Zolldeklaration {filename} konnte nicht verarbeitet werden, bitte um Kontrolle.", ex);
                        destDir = Path.Combine(TableTxt.PrireroErrorFilePath, filename);
                    }

                    // File.Move does not overwrite, so a file of the same name from an earlier run
                    // is removed first.
                    if (File.Exists(destDir)) File.Delete(destDir);
                    // After the move the temp copy is gone, so a later run cannot pick up the same
                    // local file again from the temp folder.
                    File.Move(f, destDir);
                }
            }
        }

        #region Check files

        /// <summary>
        /// Returns true when the FTP directory lists at least one entry of any kind, including
        /// folders. Errors are shown as info and count as false.
        /// </summary>
        public static bool CheckFtpFiles(string server, int? port, string path, string user, string pwd)
        {
            // Connection, login, directory and listing errors all end in the catch below, so
            // callers only ever get true or false.
            try
            {
                FtpListItem[] result;

                // The using block disposes the client even when Connect, SetWorkingDirectory or
                // GetListing throws.
                using (FtpClient ftp = new FtpClient())
                {
                    ftp.Host = server;
                    // Only a configured port overrides the client's default port. The null check
                    // excludes the case where GetValueOrDefault would fall back to 0.
                    if (port != null) ftp.Port = port.GetValueOrDefault();

                    ftp.SslProtocols = SslProtocols.Default;
                    ftp.Credentials = new NetworkCredential(user, pwd);
                    ftp.Connect();
                    // The listing below is taken relative to this working directory.
                    ftp.SetWorkingDirectory(path);
                    // It is set after Connect, which is enough because a data connection is only
                    // opened by the listing that follows.
                    ftp.DataConnectionType = FtpDataConnectionType.AutoActive;

                    // Unlike CheckSFtpFiles, no directory or dot filter is applied, so true here
                    // does not mean that ListFtpFiles will find a file to download.
                    result = ftp.GetListing();
                    ftp.Disconnect();
                }

                // The listing array is kept after the client is disposed, and only its length
                // matters for the result.
                return result.Any();
            }
            catch (Exception ex)
            {
                BDEMessage.ShowInfo("Fehler beim FTP-Datenzugriff auf die Zodiak Zolldaten: " + ex.Message, 300, "BDE");
                return false;
            }
        }

        /// <summary>
        /// Both out values are discarded, so only the success of the NLST request counts. An empty
        /// directory still gives true, because ListWebFiles returns true whenever it gets a
        /// response stream, and it also shows the raw listing in an info box.
        /// </summary>
        public static bool CheckWebFiles(string server, int? port, string path, string userName, string password)
        {
            return ListWebFiles(server, port, path, userName, password, out List<string> _, out string _);
        }

        /// <summary>
        /// Returns true on the first regular, non-dot file. This uses the same filter as the
        /// download, so true means ReadFile will fetch something.
        /// </summary>
        public static bool CheckSFtpFiles(string server, int? port, string path, string user, string pwd)
        {
            try
            {
                // Stays false for an empty directory and for one that holds only folders and dot
                // entries.
                bool result = false;

                // Port 22 is the SSH default when no port is configured.
                var conInfo = new ConnectionInfo(server, port ?? 22, user, new PasswordAuthenticationMethod(user, pwd));
                // Disposal closes the SSH session even when Connect or ListDirectory throws.
                using (SftpClient sftp = new SftpClient(conInfo))
                {
                    sftp.Connect();
                    // ListDirectory returns every entry, including "." and "..", which the filter
                    // below drops together with hidden files.
                    var files = sftp.ListDirectory(path);

                    foreach (var file in files)
                    {
                        if (file.IsDirectory || !CheckFilename(file.Name)) continue;
                        result = true;
                        // The first matching file is enough, so the rest of the listing is not
                        // examined.
                        break;
                    }
                    sftp.Disconnect();
                }
                return result;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowInfo("Fehler beim FTP-Datenzugriff auf die Zodiak Zolldaten: " + ex.Message, 300, "BDE");
                return false;
            }
        }

        #endregion

        #region File Download

        /// <summary>
        /// Downloads every non-directory, non-dot entry to the temp folder and deletes it on the
        /// server right after the download. On any exception it returns false, and ReadFile then
        /// still processes the files already downloaded.
        /// </summary>
        static bool ListSFtpFiles(string server, int? port, string path, string userName, string password,
            out List<string> fileList, out string errStr)
        {
            // Both out values are assigned before the try, so every return path, including the
            // catch, hands back a non-null list and a non-null message.
            fileList = new List<string>();
            errStr = "";

            try
            {
                // The same connection settings as CheckSFtpFiles: port 22 when none is configured
                // and password authentication with the given user.
                var conInfo = new ConnectionInfo(server, port ?? 22, userName, new PasswordAuthenticationMethod(userName, password));
                using (SftpClient sftp = new SftpClient(conInfo))
                {
                    sftp.Connect();
                    // Entries are processed in the order ListDirectory returns them, and each file
                    // is downloaded and deleted before the next one starts.
                    var files = sftp.ListDirectory(path);

                    foreach (var file in files)
                    {
                        if (file.IsDirectory || !CheckFilename(file.Name)) continue;
                        
                        // Speicherortpfad für die Datei auf dem Local PC. 
                        string destFile = GetLocalTempPath(file.Name);
                        // Names that would land outside the temp folder are skipped and remain on
                        // the server.
                        if (destFile == null) continue;

                        // Die Datei auf dem Local PC erstellen.
                        using (var fileStream = File.Create(destFile))
                        {
                            // Datei vom Server herunterladen und in erstellte Datei schreiben (Bsp.: test.zip).
                            sftp.DownloadFile(file.FullName, fileStream);

                            // Datei auf dem Server löschen.
                            sftp.DeleteFile(file.FullName);

                            // Lokalen Pfad der Datei mit der Dateiliste hinzufügen.
                            fileList.Add(destFile);
                        }
                    }
                    // Reached only when every entry was handled. An exception skips it, and the
                    // using block disposes the client instead.
                    sftp.Disconnect();
                }

                // true means the whole listing was walked, not that a file was found, so an empty
                // directory is a success with an empty list.
                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message is passed back, and ReadFile shows it together with
                // the server name.
                errStr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Entries starting with a dot, such as hidden files or "." and "..", are ignored.
        /// </summary>
        static bool CheckFilename(string name)
        {
            // Examples: ".profile", "." and ".." give false, and "bescheid.xml" gives true. Names
            // are not checked for extension or type.
            return !name.StartsWith(".");
        }

        /// <summary>
        /// Returns the temp-folder path for a server file name, or null when the name is empty, "."
        /// or "..", or would resolve outside the temp folder. Only the last path segment of the
        /// name is used.
        /// </summary>
        static string GetLocalTempPath(string name)
        {
            // GetFullPath normalises the temp path, so the prefix test below compares two paths in
            // the same form.
            string tempDir = Path.GetFullPath(Path.GetTempPath());
            // GetFileName drops any directory part, so "in/sub/a.xml" becomes "a.xml". A null name
            // is treated like an empty one and rejected on the next line.
            string fileName = Path.GetFileName(name ?? "");
            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..") return null;

            // Example: with temp folder C:\Temp\ and name a.xml the result is C:\Temp\a.xml. It
            // starts with the temp path and is returned; any result that does not start with it
            // gives null.
            string destFile = Path.GetFullPath(Path.Combine(tempDir, fileName));
            // The comparison ignores case because Windows paths are case-insensitive.
            return destFile.StartsWith(tempDir, StringComparison.OrdinalIgnoreCase) ? destFile : null;
        }

        /// <summary>
        /// Lists names with NLST over explicit FTPS. It downloads nothing and fileList holds bare
        /// names. Names are split on line breaks after CRLF is turned into LF, so a trailing line
        /// break leaves an empty last entry.
        /// </summary>
        static bool ListWebFiles(string server, int? port, string path, string userName, string password, out List<string> fileList, out string errStr)
        {
            // The out values get their defaults first, so the catch and the null-stream branch
            // return an empty list.
            fileList = new List<string>();
            errStr = "";

            try
            {
                string serverUri = "ftp://" + (port.HasValue ? server + ":" + port + path : server + path);
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(serverUri));
                // NLST returns bare names only, one per line, with no size or type information, so
                // folders are not told apart from files.
                request.Method = "NLST";
                request.Credentials = new NetworkCredential(userName, password);
                request.EnableSsl = true;
                // In passive mode the client opens the data connection to an address that the
                // server announces.
                request.UsePassive = true;

                // GetResponse sends the request. A login, TLS or path error throws here and is
                // turned into errStr below.
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    Stream responseStream = response.GetResponseStream();
                    // A response without a stream is reported as a failure with its own message
                    // instead of an exception.
                    if (responseStream != null)
                    {
                        using (StreamReader reader = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            // liest das gesamte Directory ein, und jedes File taucht in einer eigenen Zeile auf (source: https://www.compuphase.com/cmisc/ftp.html)
                            string result = reader.ReadToEnd();

                            // An empty listing leaves fileList empty but still returns true.
                            if (!string.IsNullOrEmpty(result))
                            {
                                // Environment.NewLine is CRLF on Windows, so replacing it first
                                // keeps a CR off the end of each name there. Example:
                                // "a.xml\r\nb.xml\r\n" becomes "a.xml", "b.xml" and "".
                                result = result.Replace(Environment.NewLine, "\n");
                                string[] files = result.Split('\n');
                                foreach (string file in files) fileList.Add(file);
                            }
                            // The server's status text is written to the log before the listing is
                            // shown and true is returned.
                            Utils.LogText("FTP-Zugriff: " + response.StatusDescription);
                            BDEMessage.ShowInfo(result);
                            return true;
                        }
                    }
                    else
                    {
                        errStr = "Filestream is null";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errStr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Plain FTP variant. Unlike SFTP there is no dot-file filter, and each file is deleted on
        /// the server only after it was written and flushed locally.
        /// </summary>
        static bool ListFtpFiles(string server, int? port, string path, string userName, string password, out List<string> fileList, out string errStr)
        {
            // The out values are set before the try, so the catch returns an empty list and the
            // caller's Count check works.
            fileList = new List<string>();
            errStr = "";

            try
            {
                using (FtpClient ftp = new FtpClient())
                {
                    ftp.Host = server;
                    // Only a configured port overrides the FluentFTP default port.
                    if (port != null) ftp.Port = port.GetValueOrDefault();

                    ftp.SslProtocols = SslProtocols.Default;
                    ftp.Credentials = new NetworkCredential(userName, password);
                    ftp.Connect();
                    ftp.SetWorkingDirectory(path);
                    // It is set after Connect, which is enough because data connections are only
                    // opened by the listing and downloads below.
                    ftp.DataConnectionType = FtpDataConnectionType.AutoActive;

                    // Names in the listing are relative to the working directory set above, which
                    // is why Download and DeleteFile use f.Name as it is.
                    FtpListItem[] result = ftp.GetListing();
                    foreach (FtpListItem f in result)
                    {
                        // Only directories are skipped, so links and other non-directory entries
                        // are downloaded like files.
                        if (f.Type == FtpFileSystemObjectType.Directory) continue;
                        string destFile = GetLocalTempPath(f.Name);
                        if (destFile == null) continue;
                        // FileMode.Create would truncate anyway. The delete also clears a
                        // read-only leftover from an earlier run.
                        if (File.Exists(destFile)) File.Delete(destFile);
                        // FileMode.Create creates the file, or empties it if it still exists.
                        using (FileStream fs = new FileStream(destFile, FileMode.Create))
                        {
                            // A failed transfer throws before the path is added to the list and
                            // before the server copy is deleted, so that entry stays on the
                            // server.
                            ftp.Download(fs, f.Name);
                            // Flush(true) also pushes operating system buffers to disk before the
                            // server copy is removed.
                            fs.Flush(true);
                            fs.Close();
                        }
                        // The local path is recorded before the server delete. If DeleteFile
                        // throws, ReadFile still processes the downloaded file while the server
                        // keeps its copy.
                        fileList.Add(destFile);
                        ftp.DeleteFile(f.Name);
                    }
                    ftp.Disconnect();

                    // Returning inside the using block still disposes the client.
                    return true;
                }
            }
            catch (Exception ex)
            {
                errStr = ex.Message;
                return false;
            }
        }

        #endregion

        #region Funktionen

        /// <summary>
        /// Stores one declaration and creates or corrects its order. Returns false, without saving,
        /// when the file is older than or equal to what is stored, when the duty totals do not add
        /// up, or when no new order could be created. Only the newest stored row for the key, the
        /// one with the highest correction code, is compared.
        /// </summary>
        bool GenerateAufträge(string file)
        {
            // ObjektName is the key that groups all stored rows of one declaration, including its
            // corrections.
            string key = _abgabenbescheid.EinzelAbgabenbescheid.ObjektIdentifizierung.ObjektName;
            // Sorting by correction code in descending order makes zd the newest stored row for
            // the key, or null for a new key. That row is the one updated in place further down.
            var zd = DBService.BDE.zolldeklaration.Where(o => o.zolldeklaration_key == key).OrderByDescending(o => o.zolldeklaration_korrekturcode).FirstOrDefault();
            // Set only in the correction branch below. A non-null value later selects
            // CreateKorrekturAuftrag instead of an update or a new order.
            zolldeklaration oldZD = null;
            string code = _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.ErledigungKopfKz;
            // A missing or non-numeric ErledigungKopfKz parses to 0. Such a file counts as the
            // lowest correction level.
            int.TryParse(code, out int korrekturcode);

            // A stored row with a higher correction code makes this file stale. An equal code
            // falls through to the next checks.
            if (zd?.zolldeklaration_korrekturcode > korrekturcode)
            {
                // The message names the stored version number, user and import time of the newer
                // row, and nothing is saved.
                BDEMessage.ShowInfo($"Diese Zolldeklaration ist veraltet, es wurde bereits die ErledigungKopfKz {zd.zolldeklaration_versionsnummer} von '{zd.zolldeklaration_usr}' am {zd.zolldeklaration_importtime:dd.MM.yyyy HH:mm} eingelesen");
                return false;
            }
            else if (zd != null && (zd.zolldeklaration_filename == _abgabenbescheid.Transaktion.IOReferenz || zd.zolldeklaration_filename == file))
            {
                // Reached only when the stored code is not higher. A stored row whose file name
                // equals this file's IOReferenz or its local name marks the file as already
                // imported, whatever its correction code.
                BDEMessage.ShowInfo($"Diese Zolldeklaration wurde bereits von '{zd.zolldeklaration_usr}' am {zd.zolldeklaration_importtime:dd.MM.yyyy HH:mm} eingelesen");
                return false;
            }
            else if (zd != null && GetRechnungsBetrag(zd) != GetRechnungsBetrag())
            {
                // Stornieren und neu anlegen
                var dok = DBService.BDE.dok.Where(o => o.projstrukt_id == zd.projstrukt_id && o.txt_doktype_id == TableTxt.GetRechnungDokId() && o.txt_status_id == TableTxt.GetDokStatusVersandId()).FirstOrDefault();
                // Only an invoice document in sent status on the stored row's order starts the
                // correction path. Without one, zd stays set and is overwritten in place with the
                // new amounts, and equal amounts also end up there.
                if (dok != null)
                {
                    // dürfte nur passieren, wenn die zuordbare Originaldatei (key) geändert wurde
                    oldZD = zd;
                    // Clearing zd forces a new row below, while oldZD keeps the stored row for
                    // CreateKorrekturAuftrag.
                    zd = null;
                }
            }

            // This snapshot carries the previous amounts and description into UpdateAuftrag. It is
            // filled before the amount loop below adds the new values to zd.
            zolldeklaration oldZD2 = new zolldeklaration { projstrukt_id = oldZD?.projstrukt_id ?? -1 };

            // A new row inherits the order link of the corrected row, or -1 when there is none.
            if (zd == null) zd = new zolldeklaration() { projstrukt_id = oldZD?.projstrukt_id ?? -1 };
            // Key and file name are written on every path, so a row updated in place takes the new
            // file name and a later copy of this file is caught as a repeat.
            zd.zolldeklaration_key = key;
            zd.zolldeklaration_filename = file;
            zd.zolldeklaration_IODatum = _abgabenbescheid.Transaktion.IODatumZeit;
            string version = _abgabenbescheid.Transaktion.Version;
            // A non-numeric version is stored as 0.
            int.TryParse(version, out int nr);
            zd.zolldeklaration_versionsnummer = nr;
            zd.zolldeklaration_EDIFACTNachrichtenNr = _abgabenbescheid.EinzelAbgabenbescheid.ObjektIdentifizierung.EDIFACTNachrichtenNr;
            zd.zolldeklaration_annahmedatum = _abgabenbescheid.EinzelAbgabenbescheid.ObjektIdentifizierung.ZeitpunktEingang;
            zd.zolldeklaration_posName = zd.zolldeklaration_key;
            zd.zolldeklaration_typ = "dakosy";
            // Import time and user are replaced on each import, and the stale and repeat messages
            // above show these values from the last import.
            zd.zolldeklaration_importtime = DateTime.Now;
            zd.zolldeklaration_usr = Utils.UserName;
            // The parsed code is stored so the next import of the same key compares against it.
            zd.zolldeklaration_korrekturcode = korrekturcode;
            // For a new or correction row these copies are all null, because zd was just created.
            // For a row updated in place they hold the previous import's values.
            oldZD2.zolldeklaration_zollabgaben = zd.zolldeklaration_zollabgaben;
            oldZD2.zolldeklaration_mwstabgaben = zd.zolldeklaration_mwstabgaben;
            oldZD2.zolldeklaration_zusatzabgaben = zd.zolldeklaration_zusatzabgaben;
            oldZD2.zolldeklaration_gebühren = zd.zolldeklaration_gebühren;
            oldZD2.zolldeklaration_kontozoll = zd.zolldeklaration_kontozoll;
            oldZD2.zolldeklaration_kontomwst = zd.zolldeklaration_kontomwst;
            oldZD2.zolldeklaration_beschreibung = zd.zolldeklaration_beschreibung;
            // The description is rebuilt from the current file and may be an empty string when no
            // position has a goods description.
            zd.zolldeklaration_beschreibung = GetArtikelBeschreibung(zd.zolldeklaration_annahmedatum);
            // The four sums are cleared so the loop starts from null, and a levy type missing from
            // the file stays null instead of 0. The two account fields are not cleared, so an
            // updated row keeps its old account when the file gives none.
            zd.zolldeklaration_zollabgaben = null;
            zd.zolldeklaration_mwstabgaben = null;
            zd.zolldeklaration_zusatzabgaben = null;
            zd.zolldeklaration_gebühren = null;

            // The type of each levy comes from the first letter of AbgabeArt. A goes to customs
            // duty, B to VAT, C to additional levies and E to fees. Other letters and empty types
            // are ignored here. The last non-empty deferment account of an A or B entry wins.
            foreach (AbgabenNachArtTyp anaTyp in _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AbgabenNachArt)
            {
                // The empty check comes first, so FirstOrDefault always reads an existing first
                // character. Example: "A00" and "A20" both count as duty.
                if (!string.IsNullOrEmpty(anaTyp.AbgabeArt) && anaTyp.AbgabeArt.FirstOrDefault() == 'A')
                {
                    // The first amount is taken as it is, because null plus a value would stay
                    // null. Example: A entries of 60.00 and 40.00 give 100.00.
                    zd.zolldeklaration_zollabgaben = zd.zolldeklaration_zollabgaben == null ? anaTyp.Abgabenbetrag : zd.zolldeklaration_zollabgaben + anaTyp.Abgabenbetrag;
                    if (!string.IsNullOrEmpty(anaTyp.AufschubkontoNr)) zd.zolldeklaration_kontozoll = anaTyp.AufschubkontoNr;
                }
                else if (!string.IsNullOrEmpty(anaTyp.AbgabeArt) && anaTyp.AbgabeArt.FirstOrDefault() == 'B')
                {
                    // The same rule for VAT. Example: a B entry on account K1 sets kontomwst to
                    // K1, and a later B entry without an account keeps K1.
                    zd.zolldeklaration_mwstabgaben = zd.zolldeklaration_mwstabgaben == null ? anaTyp.Abgabenbetrag : zd.zolldeklaration_mwstabgaben + anaTyp.Abgabenbetrag;
                    if (!string.IsNullOrEmpty(anaTyp.AufschubkontoNr)) zd.zolldeklaration_kontomwst = anaTyp.AufschubkontoNr;
                }
                else if (!string.IsNullOrEmpty(anaTyp.AbgabeArt) && anaTyp.AbgabeArt.FirstOrDefault() == 'C')
                {
                    // C and E amounts have no account column in the row, so their AufschubkontoNr
                    // is not stored.
                    zd.zolldeklaration_zusatzabgaben = zd.zolldeklaration_zusatzabgaben == null ? anaTyp.Abgabenbetrag : zd.zolldeklaration_zusatzabgaben + anaTyp.Abgabenbetrag;
                }
                else if (!string.IsNullOrEmpty(anaTyp.AbgabeArt) && anaTyp.AbgabeArt.FirstOrDefault() == 'E')
                {
                    zd.zolldeklaration_gebühren = zd.zolldeklaration_gebühren == null ? anaTyp.Abgabenbetrag : zd.zolldeklaration_gebühren + anaTyp.Abgabenbetrag;
                }
            }

            // All four sums must equal the header total. For example, A 100.00 + B 19.00 + C 5.00
            // + E 2.00 = 126.00 must match a GesamtabgabenBetrag of 126.00. Any difference, even
            // one cent, rejects the file.
            decimal gesamtbetrag = (zd.zolldeklaration_zollabgaben ?? 0) + (zd.zolldeklaration_mwstabgaben ?? 0) + (zd.zolldeklaration_zusatzabgaben ?? 0) + (zd.zolldeklaration_gebühren ?? 0);
            // Every sum that stayed null counts as 0 here, so a file with only A and B entries
            // still matches a header total of A plus B.
            if (gesamtbetrag != _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.GesamtabgabenBetrag)
            {
                BDEMessage.ShowError($"Der Gesamtbetrag {_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.GesamtabgabenBetrag} stimmt nicht mit den einzelnen Abgaben {gesamtbetrag} überein, die Zolldeklaration {file} wird nicht eingelesen, bitte um Kontrolle!");
                return false;
            }

            // A correction, an in-place update or a new order are mutually exclusive. A row with
            // id 0 has never been saved, so it always gets a new order.
            if (oldZD != null)
            {
                // bei Korrektur wieder den gleichen Auftrag, und die falschen Posten stornieren
                PrireroUtils.CreateKorrekturAuftrag(oldZD, zd, _mainModel, LAND);
            }
            else if (zd.zolldeklaration_id != 0)
            {
                // UpdateAuftrag gets the snapshot taken before the new amounts and the updated
                // row. The snapshot's projstrukt_id is -1 on this path, because oldZD is null.
                PrireroUtils.UpdateAuftrag(oldZD2, zd, LAND);
            }
            else
            {
                // CreatNewAuftrag writes the new sub-order's projstrukt_id into zd. When the
                // template or its section is missing, it shows a message and leaves the value
                // unchanged.
                CreatNewAuftrag(zd);
                // On this path the row was created with -1, so -1 still being there means no order
                // exists and nothing is saved. Addresses already saved inside CreatNewAuftrag stay
                // saved.
                if (zd.projstrukt_id == -1) return false;
            }

            // The order step runs first because a new order sets zd.projstrukt_id before the row
            // is added.
            if (zd.zolldeklaration_id == 0)
                DBService.BDE.AddTozolldeklaration(zd);
            else
                DBService.BDE.UpdateObject(zd);

            // This single SaveChanges writes the declaration row together with the other changes
            // still pending in the context, such as a reactivated project or a collective project
            // link.
            DBService.BDE.SaveChanges();
            return true;
        }

        /// <summary>
        /// Creates or updates the addresses of declarant, recipient and representative, then finds
        /// or creates the project. It then copies the "Auftragsvorlage EURO" template into a new or
        /// existing sub-order and writes the resulting projstrukt_id into zd.
        /// </summary>
        void CreatNewAuftrag(zolldeklaration zd)
        {
            // Keyed by role id from TableKat and handed to TableProj.NewProjekt when a new project
            // is created. It stays empty when the file names none of the three parties.
            Dictionary<int, adr> addressDict = new Dictionary<int, adr>();
            // Non-null only when an already stored declarant address has collective billing
            // enabled. It then switches the project lookup, the naming and the sub-order reuse
            // below.
            adr sammelAdr = null;
            adr defaultZahlungAdr = null;

            // Importeur anlegen wenn EORI oder Name existiert
            if (!string.IsNullOrEmpty(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderEORI) || !string.IsNullOrEmpty(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderName))
            {
                // The EORI is used as the customer number when present. Otherwise a number is
                // built from name, street and postcode.
                string knr = _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderEORI;
                // EORI hat Vorrang vor Kundennummer
                if (string.IsNullOrEmpty(knr)) knr = GetKundenNr(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderName, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderStrasseHausNr, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderPLZS);
                // The lookup runs on the in-memory address list by customer number, and the first
                // match is used when several addresses share that number.
                adr importeur = TableAdr.AlleAdressen.Where(o => o.adr_kundenr == knr).FirstOrDefault();
                // Only the declarant decides on collective billing and supplies the default
                // payment term, and only when the address already existed before this import.
                if (importeur != null && importeur.adr_sammelrechnung == true) sammelAdr = importeur;
                if (importeur != null) defaultZahlungAdr = importeur;
                // InsertUpdateAdr returns the address it was given, possibly changed, or the newly
                // saved one, so the dictionary never receives null.
                importeur = InsertUpdateAdr(importeur, knr, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderName, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderStrasseHausNr,
                    _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderPLZS, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AnmelderOrtS);
                // Dictionary.Add throws on a duplicate key, so each role may be added only once
                // per call.
                addressDict.Add(TableKat.ImporteurId, importeur);
            }

            // Empfänger anlegen wenn EORI oder Name existiert (oben auch schon als Absender)
            if (!string.IsNullOrEmpty(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerEORI) || !string.IsNullOrEmpty(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerName))
            {
                // The same EORI-first rule as for the declarant. The recipient never affects
                // collective billing or the payment term.
                string knr = _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerEORI;
                // EORI hat Vorrang vor Kundennummer
                if (string.IsNullOrEmpty(knr)) knr = GetKundenNr(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerName, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerStrasseHausNr, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerPLZS);
                adr adrEmpf = TableAdr.AlleAdressen.Where(o => o.adr_kundenr == knr).FirstOrDefault();
                adrEmpf = InsertUpdateAdr(adrEmpf, knr, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerName, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerStrasseHausNr,
                    _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerPLZS, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.EmpfaengerOrtS);
                // Recipient and declarant may resolve to the same adr row. The keys are roles, so
                // that causes no duplicate key.
                addressDict.Add(TableKat.EmpfängerId, adrEmpf);
            }

            // Versender anlegen wenn EORI oder Name existiert (oben auch schon als Aberater)
            if (!string.IsNullOrEmpty(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterEORI) || !string.IsNullOrEmpty(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterName))
            {
                // The representative's address is stored under the VersenderId role.
                string knr = _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterEORI;
                // EORI hat Vorrang vor Kundennummer
                if (string.IsNullOrEmpty(knr)) knr = GetKundenNr(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterName, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterStrasseHausNr, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterPLZS);
                adr adrVersender = TableAdr.AlleAdressen.Where(o => o.adr_kundenr == knr).FirstOrDefault();
                adrVersender = InsertUpdateAdr(adrVersender, knr, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterName, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterStrasseHausNr,
                    _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterPLZS, _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.VertreterOrtS);
                addressDict.Add(TableKat.VersenderId, adrVersender);
            }

            // Project number 000001 serves as the template project. All new projects are copied
            // from it.
            var templateProj = DBService.BDE.proj.Where(o => o.proj_nr == "000001").FirstOrDefault();
            proj projekt;
            // Set only when a navigation item is created. It is reused further down, so an
            // existing project does not get a second item from this call.
            OutlookBarItem projektOBI = null;
            // With collective billing, the sub-order is named after the year and month, for
            // example 2024_03, and the project is named "2." plus the company. Otherwise both
            // names are "2." plus the declaration key.
            string pName = sammelAdr != null ? $"{DateTime.Today:yyyy_MM}" : "2." + zd.zolldeklaration_key;
            // When the collective customer's firm name is null, its adr_nr is used instead.
            // Example: adr_nr 1234 gives "2.1234".
            string pNeu = sammelAdr != null ? "2." + (sammelAdr.adr_firma ?? sammelAdr.adr_nr.ToString()) : pName;


            // hat der Kunde eine Sammelrechnung muss unter Auftrag 1 das Teilprojekt gesucht werden
            var v = sammelAdr == null ? TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == zd.projstrukt_id).FirstOrDefault() :
                TableProj.AllePanelbarProjekte.Where(o => o.proj_id == sammelAdr.proj_id_sammel).FirstOrDefault();

            // On this path zd.projstrukt_id is still -1 from GenerateAufträge. With collective
            // billing the lookup instead uses the project stored in the customer's proj_id_sammel.
            if (v == null)
            {
                // The new project is built from the template project with the collected addresses.
                // The payment term comes from the declarant only when that address existed before
                // this import.
                projekt = TableProj.NewProjekt(pNeu, sammelAdr?.adr_nachname, addressDict, templateProj, defaultZahlungAdr?.adr_DefaultZahlungsfrist);
                // The navigation item is inserted first, because the panel-bar row v is taken from
                // it.
                projektOBI = _mainModel.InsertNewProjektAoutlookItem(projekt);
                v = projektOBI.VProj;
            }
            else
            {
                // A passive project that receives a new declaration is set active again so it
                // shows up as current.
                if (v.txt_projstatus_id == TableTxt.GetProjektStatusPassivId())
                {
                    // The project entity is loaded by id, because v is a panel-bar row and the
                    // status change has to go to the proj table.
                    var p = DBService.BDE.proj.Where(o => o.proj_id == v.proj_id).FirstOrDefault();
                    if (p != null)
                    {
                        p.txt_projstatus_id = TableTxt.GetProjektStatusAktivId();
                        p.proj_updatedatum = DateTime.Now;
                        DBService.BDE.UpdateObject(p);
                        // UpdateProjektView refreshes the views that show this project with its
                        // new status and update time.
                        UpdateEvents.UpdateProjektView(p);
                    }
                }
            }

            // !!!!! Bei Mehrfachrechnung (EORI schon in Tabelle adr vorhanden) könnte hier ein Auftrag mehrfach vorhanden sein!
            var vProjektOffer = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_name == "Auftragsvorlage EURO" && o.proj_id == templateProj?.proj_id).FirstOrDefault();
            // The template order must be a sub-order named exactly "Auftragsvorlage EURO" under
            // the template project. Without it zd.projstrukt_id stays -1, and GenerateAufträge
            // returns false.
            if (vProjektOffer == null)
                BDEMessage.ShowInfo("Die Auftragsvorlage EURO wurde nicht gefunden, bitte richten Sie zuerst die Vorlagen ein.");
            else
            {
                // The template's view model gives its item list, and only the first item of type
                // Abschnitt is passed on to InsertArtikel.
                var projekt2 = Utils.GetProjektOfferteViewModel(vProjektOffer.proj_id, vProjektOffer.projstrukt_id);
                var projAbschnittVm = projekt2.ProjektArtikel.Where(o => o.ItemType == ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
                // A template without a section has the same outcome: the message is shown,
                // zd.projstrukt_id stays -1 and nothing is saved.
                if (projAbschnittVm == null)
                    BDEMessage.ShowInfo("Die Auftragsvorlage EURO enthält keinen Projektabschnitt.");
                else
                {
                    v_projekteInPanelbar tp = null;
                    // With collective billing, this month's sub-order is reused if
                    // GetSammelTeilprojekt finds it. Only when it returns null is a new sub-order
                    // copied from the template.
                    if (sammelAdr != null)
                    {
                        // pName is passed by ref, so GetSammelTeilprojekt can change the name that
                        // a new sub-order gets further down.
                        tp = PrireroUtils.GetSammelTeilprojekt(v.proj_id, null, ref pName);
                        if (tp != null) PrireroUtils.InsertArtikel(tp, true, zd.zolldeklaration_posName, zd, projAbschnittVm, LAND);
                    }

                    if (tp == null)
                    {
                        // The template's billing year is used when set, otherwise the current
                        // year.
                        int year = vProjektOffer.projstrukt_verrechnungsjahr ?? DateTime.Today.Year;
                        // projektOBI is still null when v was found rather than created, so a
                        // navigation item for the existing project is inserted first.
                        if (projektOBI == null) projektOBI = _mainModel.InsertNewProjektAoutlookItem(v);
                        // The new sub-order gets pName, the chosen year and the active order
                        // status.
                        var neueOffer = _mainModel.NeueOfferte(projektOBI, pName, OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId(), null, year);
                        // The template's content is copied into the new sub-order, so it starts as
                        // a copy of "Auftragsvorlage EURO".
                        _mainModel.CopyTeilprojekt(vProjektOffer.projstrukt_id, neueOffer.Id ?? 0, vProjektOffer.projstrukt_name, pName, true, false);
                        tp = neueOffer.VProj;
                        // The flag is true only for a collective customer whose sub-order lookup
                        // returned null. Otherwise a single order is filled.
                        PrireroUtils.InsertArtikel(tp, sammelAdr != null, zd.zolldeklaration_posName, zd, projAbschnittVm, LAND);
                    }

                    // Hat der Kunde eine Sammelrechnung, ist aber im Auftrag Kunde die proj_id_sammel noch nicht gesetzt, muss man sie jetzt setzen
                    if (sammelAdr != null && sammelAdr.proj_id_sammel != v.proj_id)
                    {
                        sammelAdr.proj_id_sammel = v.proj_id;
                        DBService.BDE.UpdateObject(sammelAdr);
                    }
                    // Only this assignment gives zd a real order link. Each path that skips it
                    // leaves -1.
                    zd.projstrukt_id = tp.projstrukt_id;
                }
            }
        }

        /// <summary>
        /// Builds a substitute customer number from the first two letters of each name word of at
        /// least two characters, the first two characters of the street, and the postcode, joined
        /// by dots. For example, "Muster Handel GmbH", "Hauptstr. 5", "12345" gives
        /// "Mu.Ha.Gm.Ha.12345".
        /// </summary>
        string GetKundenNr(string name, string hausNr, string plz)
        {
            string kundenNr = "";
            // The name is split on single spaces, so double spaces give empty parts, which the
            // length check below drops.
            var names = (name ?? "").Split(' ');
            foreach (string n in names)
            {
                // One-letter words such as initials or "&" add nothing.
                if (n.Length < 2) continue;
                kundenNr += n.Substring(0, 2) + ".";
            }

            // The first two characters of the street are taken as they are, including digits or a
            // dot.
            if (!string.IsNullOrEmpty(hausNr) && hausNr.Length >= 2)
                kundenNr += hausNr.Substring(0, 2) + ".";

            // The postcode is appended whole, without a dot after it. Without a postcode the text
            // ends in a dot, for example "Mu.Ha.Ha.", which the next step cuts to "Mu.Ha.Ha".
            if (!string.IsNullOrEmpty(plz)) kundenNr += plz;

            // A trailing dot is left when no postcode is given. It is cut off here.
            if (kundenNr.Last() == '.') kundenNr = kundenNr.Substring(0, kundenNr.Length - 1);
            return kundenNr;
        }

        /// <summary>
        /// A null address creates a new customer with the customer category. An existing one only
        /// takes over values that are non-empty and different, so empty fields in the XML never
        /// clear stored data.
        /// </summary>
        public static adr InsertUpdateAdr(adr a, string knr, string firma, string strasse, string plz, string ort, string name = null)
        {
            // The three calls in CreatNewAuftrag pass no name, so addresses created there have a
            // null adr_nachname and updates from there never change it.
            if (a == null)
            {
                // The new address is marked active. It has no adr_nr and no category until the
                // saves below.
                a = new adr() { adr_kundenr = knr, adr_firma = firma, adr_nachname = name, adr_strasse = strasse, adr_plz = plz, adr_wohnort = ort, adr_activ = true };
                DBService.BDE.AddToadr(a);
                // The first save produces adr_id. It is copied into adr_nr and saved a second
                // time, because the number is only known after the insert.
                DBService.BDE.SaveChanges();
                a.adr_nr = a.adr_id;
                DBService.BDE.UpdateObject(a);
                DBService.BDE.SaveChanges();
                // The in-memory address caches are kept in step with the database so later lookups
                // in the same run find the new address.
                TableAdr.InsertNewAdr(a);
                if (TableAdr.KundenAdressenLoaded) TableAdr.KundenAdressen.Add(a);
                // The new address is linked to the customer category, and the link is saved in a
                // third SaveChanges call before it is added to the cached link list.
                var adrKat = new adr_kat() { kat_id = TableKat.KundeId, adr_id = a.adr_id };
                DBService.BDE.AddToadr_kat(adrKat);
                DBService.BDE.SaveChanges();
                TableAdr.AlleAdrKat.Add(adrKat);
            }
            else
            {
                // Collects whether any field actually changes, so an address whose data did not
                // change causes no database write.
                bool changed = false;
                // Example: stored firm "A GmbH" with an empty XML firm keeps "A GmbH", while XML
                // firm "B GmbH" replaces it.
                if (a.adr_firma != firma && !string.IsNullOrEmpty(firma))
                {
                    a.adr_firma = firma;
                    changed = true;
                }
                if (a.adr_nachname != name && !string.IsNullOrEmpty(name))
                {
                    a.adr_nachname = name;
                    changed = true;
                }
                if (a.adr_strasse != strasse && !string.IsNullOrEmpty(strasse))
                {
                    a.adr_strasse = strasse;
                    changed = true;
                }
                if (a.adr_plz != plz && !string.IsNullOrEmpty(plz))
                {
                    a.adr_plz = plz;
                    changed = true;
                }
                if (a.adr_wohnort != ort && !string.IsNullOrEmpty(ort))
                {
                    a.adr_wohnort = ort;
                    changed = true;
                }

                if (changed)
                {
                    DBService.BDE.UpdateObject(a);
                    DBService.BDE.SaveChanges();
                }
            }

            return a;
        }

        /// <summary>
        /// Appends the acceptance date, the registration number and each distinct goods description
        /// to the configured HTML prefix. Returns an empty string unless at least one non-empty
        /// goods description exists.
        /// </summary>
        string GetArtikelBeschreibung(DateTime? leistungsdatum)
        {
            // Becomes true only when a goods description is appended, and it decides whether the
            // whole text is returned or an empty string.
            bool addRegNr = false;
            // The configured text must be found, because txt_name is read from the result
            // directly. It has to open the HTML body, since only the closing tags are added at the
            // end.
            string beschreibung = TableTxt.GetTxt("config", "PrireroArtikelformatierung").txt_name;

            // The date is written as day, month and year with dots. A null date adds no paragraph.
            if (leistungsdatum != null) beschreibung += $"<p class=\"Normal p_961CBE86\"><span class=\"s_3E579BA1\">{leistungsdatum:dd.MM.yyyy}</span></p>";
            if (!string.IsNullOrEmpty(_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.Registriernummer))
                beschreibung += $"<p class=\"Normal p_961CBE86\"><span class=\"s_3E579BA1\">{_abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.Registriernummer}</span></p>";

            // The set compares descriptions exactly and case-sensitively, so "Bolts" and "bolts"
            // both appear.
            HashSet<string> wNames = new HashSet<string>();
            foreach (var pos in _abgabenbescheid.EinzelAbgabenbescheid.Positionen)
            {
                // Repeated goods descriptions across positions are written only once.
                if (!string.IsNullOrEmpty(pos.WarenBezeichnung) && !wNames.Contains(pos.WarenBezeichnung))
                {
                    beschreibung += $"<p class=\"Normal p_961CBE86\"><span class=\"s_3E579BA1\">{pos.WarenBezeichnung}</span></p>";
                    wNames.Add(pos.WarenBezeichnung);
                    addRegNr = true;
                }
            }

            // The closing tags are added before the check, so the text is complete whenever it is
            // returned.
            beschreibung += "</body></html>";
            return addRegNr ? beschreibung : "";
        }

        /// <summary>
        /// Billable amount from the file. Duty (A) and VAT (B) count only without a deferment
        /// account or on the configured euro accounts. All other levies are added only when at
        /// least one A or B amount counted. For example, A 100 without account, B 19 on another
        /// account and E 2 gives 100 + 2 = 102.
        /// </summary>
        decimal? GetRechnungsBetrag()
        {
            decimal betrag = default;
            decimal betragKeinKonto = default;
            // Set by the account test alone, so an A or B entry of 0 still lets the other levies
            // count.
            bool gotBetrag = false;

            // Unlike the loop in GenerateAufträge, entries with an empty AbgabeArt reach the else
            // branch and are added with the other levies.
            foreach (var pos in _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten.AbgabenNachArt)
            {
                // An A entry counts when it has no deferment account or when its account equals
                // the configured euro duty account.
                if (!string.IsNullOrEmpty(pos.AbgabeArt) && pos.AbgabeArt.FirstOrDefault() == 'A')
                {
                    // Beträg nur übernehmen, wenn kein Konto zugeordnet wurde und es das passende Zollkonto ist
                    if (string.IsNullOrEmpty(pos.AufschubkontoNr) || pos.AufschubkontoNr == TableTxt.ZollkontoEuro)
                    {
                        betrag += pos.Abgabenbetrag;
                        gotBetrag = true;
                    }
                }
                else if (!string.IsNullOrEmpty(pos.AbgabeArt) && pos.AbgabeArt.FirstOrDefault() == 'B')
                {
                    // Beträg nur übernehmen, wenn kein Konto zugeordnet wurde und es das passende Mwst-Konto ist
                    if (string.IsNullOrEmpty(pos.AufschubkontoNr) || pos.AufschubkontoNr == TableTxt.MwstKontoEuro)
                    {
                        betrag += pos.Abgabenbetrag;
                        gotBetrag = true;
                    }
                }
                else
                {
                    // Summe aller sonstigen Beträge, die aber nur dazugerechnet werden, wenn es auch einen Zoll oder Mwstwert gab
                    betragKeinKonto += pos.Abgabenbetrag;
                }
            }

            // nur dazurechnen, wenn einer der anderen Beträge grösser Null ist (also nur dann den Zoll und die Mwst berechnen)
            if (gotBetrag) betrag += betragKeinKonto;
            // The result always has a value. GenerateAufträge compares it with the stored row's
            // amount through lifted decimal? equality.
            return betrag;
        }

        /// <summary>
        /// The same rule for a stored row. Evv values take precedence over the imported ones. Here
        /// only the duty and VAT accounts without the Euro suffix are compared.
        /// </summary>
        decimal GetRechnungsBetrag(zolldeklaration zd)
        {
            // Starts at 0, so a row whose accounts match neither configured account gives 0.
            decimal betrag = default;
            bool gotBetrag = false;

            // Here the stored account must equal the configured VAT account. A row without an
            // account does not count, while a file entry without an account does count in the
            // other overload.
            if (zd.zolldeklaration_kontomwst == TableTxt.MwstKonto)
            {
                // Example: mwstabgabenEvv null and mwstabgaben 19.00 give 19.00. An Evv value of
                // 18.00 would be used instead.
                betrag += zd.zolldeklaration_mwstabgabenEvv ?? zd.zolldeklaration_mwstabgaben ?? 0;
                gotBetrag = true;
            }

            if (zd.zolldeklaration_kontozoll == TableTxt.Zollkonto)
            {
                // The same precedence for duty: the Evv value first, then the imported amount,
                // then 0.
                betrag += zd.zolldeklaration_zollabgabenEvv ?? zd.zolldeklaration_zollabgaben ?? 0;
                gotBetrag = true;
            }

            // nur dazurechnen, wenn einer der anderen Beträge grösser Null ist (also nur dann den Zoll und die Mwst berechnen)
            if (gotBetrag) betrag += (zd.zolldeklaration_zusatzabgabenEvv ?? zd.zolldeklaration_zusatzabgaben ?? 0) + (zd.zolldeklaration_gebührenEvv ?? zd.zolldeklaration_gebühren ?? 0);

            return betrag;
        }

        #endregion

        #region XML Reader

        /// <summary>
        /// Every call starts from an empty object, so nothing carries over from the previous file.
        /// Element names are matched anywhere in the document, without checking their parent. Each
        /// Position creates a new entry.
        /// </summary>
        void ReadXml(string filename)
        {
            _abgabenbescheid = new AbgabenbescheidTyp();

            // XmlReader.Create with default settings reads the file forward only, and the using
            // block closes it even when parsing throws.
            using (XmlReader reader = XmlReader.Create(filename))
            {
                while (reader.Read())
                {
                    // IsStartElement first moves past whitespace, comments and processing
                    // instructions to the next content node, then tests for a start tag.
                    if (reader.IsStartElement())
                    {
                        // reader.Name includes any namespace prefix, so only unprefixed element
                        // names match these cases.
                        switch (reader.Name)
                        {
                            case "IOPartner":
                                // Read() steps from the start tag onto its text node, whose Value
                                // is the content.
                                reader.Read();
                                _abgabenbescheid.Transaktion.IOPartner = reader.Value.Trim();
                                break;
                            case "IOReferenz":
                                reader.Read();
                                _abgabenbescheid.Transaktion.IOReferenz = reader.Value.Trim();
                                break;
                            case "IODatumZeit":
                                reader.Read();
                                // ReadContentAsDateTime parses XML Schema date-time text and
                                // throws on any other format, which sends the file to the error
                                // folder.
                                _abgabenbescheid.Transaktion.IODatumZeit = reader.ReadContentAsDateTime();
                                break;
                            case "Version":
                                reader.Read();
                                _abgabenbescheid.Transaktion.Version = reader.Value.Trim();
                                break;

                            case "ObjektIdentifizierung":
                                // ReadSubtree limits the helper to this element and its children,
                                // so names such as AbgabeArt inside it do not reach this switch.
                                LoadObjektIdentifizierung(reader.ReadSubtree(), _abgabenbescheid.EinzelAbgabenbescheid.ObjektIdentifizierung);
                                // When the helper returns, the outer reader sits on the element's
                                // end tag, so the loop goes on with the next sibling.
                                break;
                            case "KopfDaten":
                                LoadKopfDaten(reader.ReadSubtree(), _abgabenbescheid.EinzelAbgabenbescheid.KopfDaten);
                                break;
                            // Each Position element gets its own entry, added in document order
                            // before its subtree is read.
                            case "Position":
                                var pos = new PositionTyp();
                                _abgabenbescheid.EinzelAbgabenbescheid.Positionen.Add(pos);
                                LoadPosition(reader.ReadSubtree(), pos);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The subtree reader's first Read lands on the ObjektIdentifizierung element itself, which
        /// matches no case, and the loop then walks its descendants until that element's end tag. A
        /// repeated child element overwrites the earlier value.
        /// </summary>
        void LoadObjektIdentifizierung(XmlReader reader, ObjektIdentifizierungTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "ObjektName":
                            reader.Read();
                            // ObjektName becomes the declaration key that GenerateAufträge uses to
                            // find stored rows.
                            res.ObjektName = reader.Value.Trim();
                            break;
                        case "ObjektAlias":
                            reader.Read();
                            res.ObjektAlias = reader.Value.Trim();
                            break;
                        case "EDIFACTNachrichtenNr":
                            reader.Read();
                            res.EDIFACTNachrichtenNr = reader.Value.Trim();
                            break;
                        case "ZeitpunktEingang":
                            reader.Read();
                            // The acceptance time is stored as the declaration's annahmedatum and
                            // printed as the first line of the goods description.
                            res.ZeitpunktEingang = reader.ReadContentAsDateTime();
                            break;
                        case "ShipmentReferenz":
                            reader.Read();
                            res.ShipmentReferenz = reader.Value.Trim();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the header object from one KopfDaten element. AbgabenNachArt and
        /// UnbareSicherheiten each add a list entry per occurrence, and every other element
        /// overwrites a single field.
        /// </summary>
        void LoadKopfDaten(XmlReader reader, KopfDatenTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "ArtAnmeldung":
                            reader.Read();
                            res.ArtAnmeldung = reader.Value.Trim();
                            break;
                        case "ErledigungKopfKz":
                            reader.Read();
                            // Kept as text here. GenerateAufträge parses it as the correction code
                            // and uses 0 when it is not numeric.
                            res.ErledigungKopfKz = reader.Value.Trim();
                            break;
                        case "Waehrung":
                            reader.Read();
                            res.Waehrung = reader.Value.Trim();
                            break;
                        case "GesamtabgabenBetrag":
                            reader.Read();
                            // This is the header total that GenerateAufträge compares with the sum
                            // of all AbgabenNachArt amounts. Text that is not a valid decimal
                            // throws.
                            res.GesamtabgabenBetrag = reader.ReadContentAsDecimal();
                            break;
                        case "AbgabenbetragZuZahlen":
                            reader.Read();
                            // Read with the same XML decimal rules, with a dot as separator and no
                            // thousands separator.
                            res.AbgabenbetragZuZahlen = reader.ReadContentAsDecimal();
                            break;
                        case "AbgabenbetragZuErstatten":
                            reader.Read();
                            res.AbgabenbetragZuErstatten = reader.ReadContentAsDecimal();
                            break;
                        case "Vertretungsverhaeltnis":
                            reader.Read();
                            res.Vertretungsverhaeltnis = reader.Value.Trim();
                            break;
                        case "ZahlungsaufforderungArtAufschub":
                            reader.Read();
                            res.ZahlungsaufforderungArtAufschub = reader.Value.Trim();
                            break;
                        case "ZahlungsaufforderungArtAbgaben":
                            reader.Read();
                            res.ZahlungsaufforderungArtAbgaben = reader.Value.Trim();
                            break;
                        case "ZahlungsaufforderungArtSicherheit":
                            reader.Read();
                            res.ZahlungsaufforderungArtSicherheit = reader.Value.Trim();
                            break;
                        case "KleinbetragKz":
                            reader.Read();
                            res.KleinbetragKz = reader.Value.Trim();
                            break;
                        case "KleinbetragRechtsbehelf":
                            reader.Read();
                            res.KleinbetragRechtsbehelf = reader.Value.Trim();
                            break;
                        case "GesamtschuldnerschaftKz":
                            reader.Read();
                            res.GesamtschuldnerschaftKz = reader.Value.Trim();
                            break;
                        case "EingangszollstelleGeaendertKz":
                            reader.Read();
                            res.EingangszollstelleGeaendertKz = reader.Value.Trim();
                            break;
                        case "BenutzererstelltKz":
                            reader.Read();
                            res.BenutzererstelltKz = reader.Value.Trim();
                            break;
                        case "EUStKz":
                            reader.Read();
                            res.EUStKz = reader.Value.Trim();
                            break;
                        case "UstID":
                            reader.Read();
                            res.UstID = reader.Value.Trim();
                            break;
                        case "Registriernummer":
                            reader.Read();
                            // The registration number is printed as its own line in the goods
                            // description when it is not empty.
                            res.Registriernummer = reader.Value.Trim();
                            break;
                        case "Registrierdatum":
                            reader.Read();
                            // A date in any other format throws and fails the whole file.
                            res.Registrierdatum = reader.ReadContentAsDateTime();
                            break;
                        case "NizzaRegistrierKz":
                            reader.Read();
                            res.NizzaRegistrierKz = reader.Value.Trim();
                            break;
                        case "NizzaRegistrierKzSicherheit":
                            reader.Read();
                            res.NizzaRegistrierKzSicherheit = reader.Value.Trim();
                            break;
                        case "AbgabenNachArt":
                            // Each AbgabenNachArt element adds a separate entry. GenerateAufträge
                            // and GetRechnungsBetrag sum over all of them.
                            var abgNachArt = new AbgabenNachArtTyp();
                            res.AbgabenNachArt.Add(abgNachArt);
                            LoadAbgabenNachArt(reader.ReadSubtree(), abgNachArt);
                            break;
                        case "Gesamtsicherheitssumme":
                            reader.Read();
                            // The security amounts below are only read into the object.
                            // GenerateAufträge does not use them.
                            res.Gesamtsicherheitssumme = reader.ReadContentAsDecimal();
                            break;
                        case "ErrechneteSicherheitsSumme":
                            reader.Read();
                            res.ErrechneteSicherheitsSumme = reader.ReadContentAsDecimal();
                            break;
                        case "UnbarSicherheitsbetraege":
                            reader.Read();
                            res.UnbarSicherheitsbetraege = reader.ReadContentAsDecimal();
                            break;
                        case "BarSicherheitsbetraege":
                            reader.Read();
                            res.BarSicherheitsbetraege = reader.ReadContentAsDecimal();
                            break;
                        case "FreizugebenSicherheit":
                            reader.Read();
                            res.FreizugebenSicherheit = reader.ReadContentAsDecimal();
                            break;
                        case "AuszuzahlenSicherheit":
                            reader.Read();
                            res.AuszuzahlenSicherheit = reader.ReadContentAsDecimal();
                            break;
                        case "EinbehaltenSicherheit":
                            reader.Read();
                            res.EinbehaltenSicherheit = reader.ReadContentAsDecimal();
                            break;
                        case "SicherheitsleistungForm":
                            reader.Read();
                            res.SicherheitsleistungForm = reader.Value.Trim();
                            break;
                        case "SicherheitsleistungsVerzicht":
                            reader.Read();
                            res.SicherheitsleistungsVerzicht = reader.Value.Trim();
                            break;
                        case "AuszahlungsArt":
                            reader.Read();
                            res.AuszahlungsArt = reader.Value.Trim();
                            break;
                        case "UnbareSicherheiten":
                            var usTyp = new UnbareSicherheitenTyp();
                            res.UnbareSicherheiten.Add(usTyp);
                            // Each UnbareSicherheiten element adds its own entry, read through a
                            // subtree in the same way as AbgabenNachArt.
                            LoadUnbareSicherheiten(reader.ReadSubtree(), usTyp);
                            break;
                        case "BescheidendeDienststelleNr":
                            reader.Read();
                            res.BescheidendeDienststelleNr = reader.Value.Trim();
                            break;
                        case "BescheidendeDienststelleName":
                            reader.Read();
                            res.BescheidendeDienststelleName = reader.Value.Trim();
                            break;
                        case "BescheidendeDienststelleStrasseHausNr":
                            reader.Read();
                            res.BescheidendeDienststelleStrasseHausNr = reader.Value.Trim();
                            break;
                        case "BescheidendeDienststelleOrtS":
                            reader.Read();
                            res.BescheidendeDienststelleOrtS = reader.Value.Trim();
                            break;
                        case "BescheidendeDienststellePLZS":
                            reader.Read();
                            res.BescheidendeDienststellePLZS = reader.Value.Trim();
                            break;
                        case "Bearbeiter":
                            reader.Read();
                            res.Bearbeiter = reader.Value.Trim();
                            break;
                        case "BescheidendeDienststelleTelefonNr":
                            reader.Read();
                            res.BescheidendeDienststelleTelefonNr = reader.Value.Trim();
                            break;
                        case "RechtsbehelfHauptzollamt":
                            reader.Read();
                            res.RechtsbehelfHauptzollamt = reader.Value.Trim();
                            break;
                        case "RechtsbehelfHZAEmailAdresse":
                            reader.Read();
                            res.RechtsbehelfHZAEmailAdresse = reader.Value.Trim();
                            break;
                        case "RechtsbehelfHauptzollamtStrHausNr":
                            reader.Read();
                            res.RechtsbehelfHauptzollamtStrHausNr = reader.Value.Trim();
                            break;
                        case "RechtsbehelfHauptzollamtPLZS":
                            reader.Read();
                            res.RechtsbehelfHauptzollamtPLZS = reader.Value.Trim();
                            break;
                        case "RechtsbehelfHauptzollamtOrtS":
                            reader.Read();
                            res.RechtsbehelfHauptzollamtOrtS = reader.Value.Trim();
                            break;
                        case "RechtsbehelfHauptzollamtOrtsteil":
                            reader.Read();
                            res.RechtsbehelfHauptzollamtOrtsteil = reader.Value.Trim();
                            break;
                        case "RechtsbehelfHauptzollamtPostfach":
                            reader.Read();
                            res.RechtsbehelfHauptzollamtPostfach = reader.Value.Trim();
                            break;
                        case "RechtsbehelfHauptzollamtPLZP":
                            reader.Read();
                            res.RechtsbehelfHauptzollamtPLZP = reader.Value.Trim();
                            break;
                        case "RechtsbehelfHauptzollamtOrtP":
                            reader.Read();
                            res.RechtsbehelfHauptzollamtOrtP = reader.Value.Trim();
                            break;
                        case "Zollzahlstelle":
                            reader.Read();
                            res.Zollzahlstelle = reader.Value.Trim();
                            break;
                        case "ZollzahlstelleKreditinstitut":
                            reader.Read();
                            res.ZollzahlstelleKreditinstitut = reader.Value.Trim();
                            break;
                        case "ZollzahlstelleStrasseHausNr":
                            reader.Read();
                            res.ZollzahlstelleStrasseHausNr = reader.Value.Trim();
                            break;
                        case "ZollzahlstellePLZS":
                            reader.Read();
                            res.ZollzahlstellePLZS = reader.Value.Trim();
                            break;
                        case "ZollzahlstelleOrtS":
                            reader.Read();
                            res.ZollzahlstelleOrtS = reader.Value.Trim();
                            break;
                        case "ZollzahlstellePostfach":
                            reader.Read();
                            res.ZollzahlstellePostfach = reader.Value.Trim();
                            break;
                        case "ZollzahlstellePLZP":
                            reader.Read();
                            res.ZollzahlstellePLZP = reader.Value.Trim();
                            break;
                        case "ZollzahlstelleOrtP":
                            reader.Read();
                            res.ZollzahlstelleOrtP = reader.Value.Trim();
                            break;
                        case "ZollzahlstelleIBAN":
                            reader.Read();
                            res.ZollzahlstelleIBAN = reader.Value.Trim();
                            break;
                        case "ZollzahlstelleBIC":
                            reader.Read();
                            res.ZollzahlstelleBIC = reader.Value.Trim();
                            break;
                        case "AnmelderEORI":
                            reader.Read();
                            // When present, the declarant's EORI is used as the customer number in
                            // CreatNewAuftrag, ahead of the generated number.
                            res.AnmelderEORI = reader.Value.Trim();
                            break;
                        case "AnmelderNLNR":
                            reader.Read();
                            res.AnmelderNLNR = reader.Value.Trim();
                            break;
                        case "VorsteuerabzugKz":
                            reader.Read();
                            res.VorsteuerabzugKz = reader.Value.Trim();
                            break;
                        case "AnmelderName":
                            reader.Read();
                            // The declarant's name becomes the firm name of the address and,
                            // together with street and postcode, the source of the generated
                            // customer number.
                            res.AnmelderName = reader.Value.Trim();
                            break;
                        case "AnmelderNationalitaet":
                            reader.Read();
                            res.AnmelderNationalitaet = reader.Value.Trim();
                            break;
                        case "AnmelderStrasseHausNr":
                            reader.Read();
                            res.AnmelderStrasseHausNr = reader.Value.Trim();
                            break;
                        case "AnmelderPLZS":
                            reader.Read();
                            res.AnmelderPLZS = reader.Value.Trim();
                            break;
                        case "AnmelderOrtS":
                            reader.Read();
                            res.AnmelderOrtS = reader.Value.Trim();
                            break;
                        case "AnmelderOrtsteil":
                            reader.Read();
                            res.AnmelderOrtsteil = reader.Value.Trim();
                            break;
                        case "VertreterEORI":
                            reader.Read();
                            // The representative's EORI or name decides whether CreatNewAuftrag
                            // creates or updates an address for the VersenderId role.
                            res.VertreterEORI = reader.Value.Trim();
                            break;
                        case "VertreterNLNR":
                            reader.Read();
                            res.VertreterNLNR = reader.Value.Trim();
                            break;
                        case "VertreterName":
                            reader.Read();
                            res.VertreterName = reader.Value.Trim();
                            break;
                        case "VertreterNationalitaet":
                            reader.Read();
                            res.VertreterNationalitaet = reader.Value.Trim();
                            break;
                        case "VertreterStrasseHausNr":
                            reader.Read();
                            res.VertreterStrasseHausNr = reader.Value.Trim();
                            break;
                        case "VertreterPLZS":
                            reader.Read();
                            res.VertreterPLZS = reader.Value.Trim();
                            break;
                        case "VertreterOrtS":
                            reader.Read();
                            res.VertreterOrtS = reader.Value.Trim();
                            break;
                        case "VertreterOrtsteil":
                            reader.Read();
                            res.VertreterOrtsteil = reader.Value.Trim();
                            break;
                        case "FRechnungEORI":
                            reader.Read();
                            res.FRechnungEORI = reader.Value.Trim();
                            break;
                        case "FRechnungNLNR":
                            reader.Read();
                            res.FRechnungNLNR = reader.Value.Trim();
                            break;
                        case "FRechnungNationalitaet":
                            reader.Read();
                            res.FRechnungNationalitaet = reader.Value.Trim();
                            break;
                        case "FRechnungName":
                            reader.Read();
                            res.FRechnungName = reader.Value.Trim();
                            break;
                        case "FRechnungStrasseHausNr":
                            reader.Read();
                            res.FRechnungStrasseHausNr = reader.Value.Trim();
                            break;
                        case "FRechnungPLZS":
                            reader.Read();
                            res.FRechnungPLZS = reader.Value.Trim();
                            break;
                        case "FRechnungOrtS":
                            reader.Read();
                            res.FRechnungOrtS = reader.Value.Trim();
                            break;
                        case "FRechnungOrtsteil":
                            reader.Read();
                            res.FRechnungOrtsteil = reader.Value.Trim();
                            break;
                        case "LagerhalterEORI":
                            reader.Read();
                            res.LagerhalterEORI = reader.Value.Trim();
                            break;
                        case "LagerhalterNLNR":
                            reader.Read();
                            res.LagerhalterNLNR = reader.Value.Trim();
                            break;
                        case "LagerhalterName":
                            reader.Read();
                            res.LagerhalterName = reader.Value.Trim();
                            break;
                        case "LagerhalterStrasseHausNr":
                            reader.Read();
                            res.LagerhalterStrasseHausNr = reader.Value.Trim();
                            break;
                        case "LagerhalterNationalitaet":
                            reader.Read();
                            res.LagerhalterNationalitaet = reader.Value.Trim();
                            break;
                        case "LagerhalterPLZ":
                            reader.Read();
                            res.LagerhalterPLZ = reader.Value.Trim();
                            break;
                        case "LagerhalterOrt":
                            reader.Read();
                            res.LagerhalterOrt = reader.Value.Trim();
                            break;
                        case "LagerhalterOrtsteil":
                            reader.Read();
                            res.LagerhalterOrtsteil = reader.Value.Trim();
                            break;
                        case "EmpfaengerEORI":
                            reader.Read();
                            // The recipient's EORI is used as its customer number when present.
                            res.EmpfaengerEORI = reader.Value.Trim();
                            break;
                        case "EmpfaengerNLNR":
                            reader.Read();
                            res.EmpfaengerNLNR = reader.Value.Trim();
                            break;
                        case "EmpfaengerNationalitaet":
                            reader.Read();
                            res.EmpfaengerNationalitaet = reader.Value.Trim();
                            break;
                        case "EmpfaengerName":
                            reader.Read();
                            res.EmpfaengerName = reader.Value.Trim();
                            break;
                        case "EmpfaengerStrasseHausNr":
                            reader.Read();
                            res.EmpfaengerStrasseHausNr = reader.Value.Trim();
                            break;
                        case "EmpfaengerPLZS":
                            reader.Read();
                            res.EmpfaengerPLZS = reader.Value.Trim();
                            break;
                        case "EmpfaengerOrtS":
                            reader.Read();
                            res.EmpfaengerOrtS = reader.Value.Trim();
                            break;
                        case "EmpfaengerOrtsteil":
                            reader.Read();
                            res.EmpfaengerOrtsteil = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerEORI":
                            reader.Read();
                            res.ZahlungsEmpfaengerEORI = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerNLNR":
                            reader.Read();
                            res.ZahlungsEmpfaengerNLNR = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerKreditinstitut":
                            reader.Read();
                            res.ZahlungsEmpfaengerKreditinstitut = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerName":
                            reader.Read();
                            res.ZahlungsEmpfaengerName = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerNationalitaet":
                            reader.Read();
                            res.ZahlungsEmpfaengerNationalitaet = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerStrasseHausNr":
                            reader.Read();
                            res.ZahlungsEmpfaengerStrasseHausNr = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerPLZS":
                            reader.Read();
                            res.ZahlungsEmpfaengerPLZS = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerOrtS":
                            reader.Read();
                            res.ZahlungsEmpfaengerOrtS = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerOrtsteil":
                            reader.Read();
                            res.ZahlungsEmpfaengerOrtsteil = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerIBAN":
                            reader.Read();
                            res.ZahlungsEmpfaengerIBAN = reader.Value.Trim();
                            break;
                        case "ZahlungsEmpfaengerBIC":
                            reader.Read();
                            res.ZahlungsEmpfaengerBIC = reader.Value.Trim();
                            break;
                        case "ErstellungsDatumBefund":
                            reader.Read();
                            // Date fields in the header are parsed as XML Schema dates, so an
                            // empty or differently formatted value throws.
                            res.ErstellungsDatumBefund = reader.ReadContentAsDateTime();
                            break;
                        case "Erfassungsdatum":
                            reader.Read();
                            res.Erfassungsdatum = reader.ReadContentAsDateTime();
                            break;
                        case "BarzahlungFaelligkeit":
                            reader.Read();
                            res.BarzahlungFaelligkeit = reader.ReadContentAsDateTime();
                            break;
                        case "SicherheitsleistungFaelligkeit":
                            reader.Read();
                            // Kept as text, unlike the date fields around it, so no date parsing
                            // happens for it.
                            res.SicherheitsleistungFaelligkeit = reader.Value.Trim();
                            break;
                        case "AbrechnungszeitraumBeginn":
                            reader.Read();
                            res.AbrechnungszeitraumBeginn = reader.ReadContentAsDateTime();
                            break;
                        case "AbrechnungszeitraumEnde":
                            reader.Read();
                            res.AbrechnungszeitraumEnde = reader.ReadContentAsDateTime();
                            break;
                        case "Zollbefund":
                            reader.Read();
                            res.Zollbefund = reader.Value.Trim();
                            break;
                        case "LieferbedingungCode":
                            reader.Read();
                            res.LieferbedingungCode = reader.Value.Trim();
                            break;
                        case "LieferbedingungText":
                            reader.Read();
                            res.LieferbedingungText = reader.Value.Trim();
                            break;
                        case "LieferbedingungOrt":
                            reader.Read();
                            res.LieferbedingungOrt = reader.Value.Trim();
                            break;
                        case "LieferbedingungSchluessel":
                            reader.Read();
                            res.LieferbedingungSchluessel = reader.Value.Trim();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The first letter of AbgabeArt and the AufschubkontoNr decide how GenerateAufträge and
        /// GetRechnungsBetrag book the amount. A repeated element overwrites the earlier value
        /// within one entry.
        /// </summary>
        void LoadAbgabenNachArt(XmlReader reader, AbgabenNachArtTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "AbgabeArt":
                            reader.Read();
                            res.AbgabeArt = reader.Value.Trim();
                            break;
                        case "Abgabenbetrag":
                            reader.Read();
                            // The amount is parsed by XML decimal rules, so "19.00" is valid but
                            // "19,00" throws.
                            res.Abgabenbetrag = reader.ReadContentAsDecimal();
                            break;
                        case "Zahlungsart":
                            reader.Read();
                            res.Zahlungsart = reader.Value.Trim();
                            break;
                        case "AufschubnehmerName":
                            reader.Read();
                            res.AufschubnehmerName = reader.Value.Trim();
                            break;
                        case "AufschubnehmerTIN":
                            reader.Read();
                            res.AufschubnehmerTIN = reader.Value.Trim();
                            break;
                        case "ArtAufschubAntrag":
                            reader.Read();
                            res.ArtAufschubAntrag = reader.Value.Trim();
                            break;
                        case "KennBuchstabenAufschub":
                            reader.Read();
                            res.KennBuchstabenAufschub = reader.Value.Trim();
                            break;
                        case "AufschubkontoNr":
                            reader.Read();
                            // The deferment account is compared with the configured euro accounts
                            // in GetRechnungsBetrag and stored as the duty or VAT account in
                            // GenerateAufträge.
                            res.AufschubkontoNr = reader.Value.Trim();
                            break;
                        case "Faelligkeit":
                            reader.Read();
                            res.Faelligkeit = reader.ReadContentAsDateTime();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one non-cash security entry. Elements with other names inside it are ignored.
        /// </summary>
        void LoadUnbareSicherheiten(XmlReader reader, UnbareSicherheitenTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "EinzelbetragUnbareSicherheit":
                            reader.Read();
                            res.EinzelbetragUnbareSicherheit = reader.ReadContentAsDecimal();
                            break;
                        case "ArtUnbareSicherheitsleistung":
                            reader.Read();
                            res.ArtUnbareSicherheitsleistung = reader.Value.Trim();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills one position. WarenBezeichnung feeds GetArtikelBeschreibung, repeatable elements
        /// add a list entry per occurrence, and single elements overwrite.
        /// </summary>
        void LoadPosition(XmlReader reader, PositionTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "PositionsNr":
                            reader.Read();
                            // ReadContentAsInt throws on a non-integer position number, which
                            // fails the whole file.
                            res.PositionsNr = reader.ReadContentAsInt();
                            break;
                        case "ErledigungKz":
                            reader.Read();
                            res.ErledigungKz = reader.Value.Trim();
                            break;
                        case "WarenNummerEZT":
                            reader.Read();
                            res.WarenNummerEZT = reader.Value.Trim();
                            break;
                        case "WarenNummerZusatzCode":
                            reader.Read();
                            // WarenNummerZusatzCode may appear several times, and each occurrence
                            // is appended rather than overwritten.
                            res.WarenNummerZusatzCodes.Add(reader.Value.Trim());
                            break;
                        case "WarenBezeichnung":
                            reader.Read();
                            // Positions with the same description are written only once in the
                            // order description.
                            res.WarenBezeichnung = reader.Value.Trim();
                            break;
                        case "BeschauMitteilung":
                            reader.Read();
                            res.BeschauMitteilung = reader.Value.Trim();
                            break;
                        case "ErledigungMitteilung":
                            reader.Read();
                            res.ErledigungMitteilung = reader.Value.Trim();
                            break;
                        case "AblehnungAenderung":
                            reader.Read();
                            res.AblehnungAenderung = reader.Value.Trim();
                            break;
                        case "WeitererNachweis":
                            reader.Read();
                            res.WeitererNachweis = reader.Value.Trim();
                            break;
                        case "GewaehrteBeguenstigung":
                            reader.Read();
                            res.GewaehrteBeguenstigung = reader.Value.Trim();
                            break;
                        case "AnordnungKz":
                            reader.Read();
                            res.AnordnungKz = reader.Value.Trim();
                            break;
                        case "EUStWert":
                            reader.Read();
                            res.EUStWert = reader.ReadContentAsDecimal();
                            break;
                        case "KostenFuerEUSt":
                            reader.Read();
                            res.KostenFuerEUSt = reader.ReadContentAsDecimal();
                            break;
                        case "ZollWert":
                            reader.Read();
                            res.ZollWert = reader.ReadContentAsDecimal();
                            break;
                        case "AnnahmeAenderung":
                            reader.Read();
                            res.AnnahmeAenderung = reader.Value.Trim();
                            break;
                        case "SicherheitsLeistungBetrag":
                            reader.Read();
                            res.SicherheitsLeistungBetrag = reader.ReadContentAsDecimal();
                            break;
                        case "RegistrierNrvZAAZ":
                            reader.Read();
                            res.RegistrierNrvZAAZ = reader.Value.Trim();
                            break;
                        case "PositionsNrInvZAAZ":
                            reader.Read();
                            res.PositionsNrInvZAAZ = reader.Value.Trim();
                            break;
                        case "AnnahmeKz":
                            reader.Read();
                            res.AnnahmeKz = reader.Value.Trim();
                            break;
                        case "AnnahmeDatum":
                            reader.Read();
                            res.AnnahmeDatum = reader.ReadContentAsDateTime();
                            break;
                        case "UeberlassungDatum":
                            reader.Read();
                            res.UeberlassungDatum = reader.ReadContentAsDateTime();
                            break;
                        case "Lagerfrist":
                            reader.Read();
                            res.Lagerfrist = reader.Value.Trim();
                            break;
                        case "WiederAusfuhrFrist":
                            reader.Read();
                            res.WiederAusfuhrFrist = reader.ReadContentAsDateTime();
                            break;
                        case "Erledigungsfrist":
                            reader.Read();
                            res.Erledigungsfrist = reader.ReadContentAsDateTime();
                            break;
                        case "FristWeitererNachweis":
                            reader.Read();
                            res.FristWeitererNachweis = reader.ReadContentAsDateTime();
                            break;
                        case "Befund":
                            reader.Read();
                            res.Befund = reader.Value.Trim();
                            break;
                        case "DV1AbweichendFestgesetztKz":
                            reader.Read();
                            res.DV1AbweichendFestgesetztKz = reader.Value.Trim();
                            break;
                        case "SonderfalleingabeKz":
                            reader.Read();
                            res.SonderfalleingabeKz = reader.Value.Trim();
                            break;
                        case "AngewandterKursNettopreis":
                            reader.Read();
                            // Exchange rates are read as double, while the amounts above use
                            // decimal.
                            res.AngewandterKursNettopreis = reader.ReadContentAsDouble();
                            break;
                        case "AngewandterKursMittelbZahlungen":
                            reader.Read();
                            res.AngewandterKursMittelbZahlungen = reader.ReadContentAsDouble();
                            break;
                        case "AbzugHinzurechnungen":
                            var azhTyp = new AbzugHinzurechnungenTyp();
                            res.AbzugHinzurechnungen.Add(azhTyp);
                            LoadAbzugHinzurechnungen(reader.ReadSubtree(), azhTyp);
                            break;
                        case "LuftFrachtGesamtProzentsatz":
                            reader.Read();
                            res.LuftFrachtGesamtProzentsatz = reader.ReadContentAsInt();
                            break;
                        case "LuftFrachtGesamtAngewandterKurs":
                            reader.Read();
                            res.LuftFrachtGesamtAngewandterKurs = reader.ReadContentAsDouble();
                            break;
                        case "AngemeldeteUnterlage":
                            var anTyp = new AngemeldeteUnterlageTyp();
                            res.AngemeldeteUnterlage.Add(anTyp);
                            LoadAngemeldeteUnterlage(reader.ReadSubtree(), anTyp);
                            break;
                        case "SonderabgabenGruppe":
                            var sgTyp = new SonderabgabenGruppeTyp();
                            res.SonderabgabenGruppe.Add(sgTyp);
                            LoadSonderabgabenGruppe(reader.ReadSubtree(), sgTyp);
                            break;
                        case "KontNrAngewandt":
                            reader.Read();
                            // Each applied quota number is appended as plain text without its own
                            // subtree.
                            res.KontNrAngewandt.Add(reader.Value.Trim());
                            break;
                        case "KontingentAngerechnet":
                            var kaTyp = new KontingentAngerechnetTyp();
                            res.KontingentAngerechnet.Add(kaTyp);
                            LoadKontingentAngerechnet(reader.ReadSubtree(), kaTyp);
                            break;
                        case "AbweichendeFestsetzung":
                            var afTyp = new AbweichendeFestsetzungTyp();
                            res.AbweichendeFestsetzung.Add(afTyp);
                            LoadAbweichendeFestsetzung(reader.ReadSubtree(), afTyp);
                            break;
                        case "Abgaben":
                            var agTyp = new AbgabenTyp();
                            res.Abgaben.Add(agTyp);
                            // These per-position levies are only read into the object. The booking
                            // in GenerateAufträge uses the header's AbgabenNachArt entries.
                            LoadAbgaben(reader.ReadSubtree(), agTyp);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one deduction or addition entry of a position, with a text type and a double rate.
        /// </summary>
        void LoadAbzugHinzurechnungen(XmlReader reader, AbzugHinzurechnungenTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "ArtAbHinzu":
                            reader.Read();
                            res.ArtAbHinzu = reader.Value.Trim();
                            break;
                        case "AngewandterKurs":
                            reader.Read();
                            res.AngewandterKurs = reader.ReadContentAsDouble();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one declared document of a position. Every field is kept as trimmed text.
        /// </summary>
        void LoadAngemeldeteUnterlage(XmlReader reader, AngemeldeteUnterlageTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "UnterlageArt":
                            reader.Read();
                            res.UnterlageArt = reader.Value.Trim();
                            break;
                        case "UnterlageBereich":
                            reader.Read();
                            res.UnterlageBereich = reader.Value.Trim();
                            break;
                        case "UnterlageNr":
                            reader.Read();
                            res.UnterlageNr = reader.Value.Trim();
                            break;
                        case "AnerkennungKz":
                            reader.Read();
                            res.AnerkennungKz = reader.Value.Trim();
                            break;
                        case "AbschreibungKz":
                            reader.Read();
                            res.AbschreibungKz = reader.Value.Trim();
                            break;
                        case "EinbehaltenKz":
                            reader.Read();
                            res.EinbehaltenKz = reader.Value.Trim();
                            break;
                        case "PeriodischeVorlageKz":
                            reader.Read();
                            res.PeriodischeVorlageKz = reader.Value.Trim();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The subtree reader's first node is this outer element itself, and its name matches the
        /// first case below, as inner elements of the same name do.
        /// </summary>
        void LoadSonderabgabenGruppe(XmlReader reader, SonderabgabenGruppeTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "SonderabgabenGruppe":
                            reader.Read();
                            res.SonderabgabenGruppe = reader.Value.Trim();
                            break;
                        case "Anwendungsart":
                            reader.Read();
                            res.Anwendungsart = reader.Value.Trim();
                            break;
                        case "SatzBetragFaktor":
                            reader.Read();
                            res.SatzBetragFaktor = reader.ReadContentAsDouble();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one quota entry. Each WarenMenge element inside it adds its own quantity entry.
        /// </summary>
        void LoadKontingentAngerechnet(XmlReader reader, KontingentAngerechnetTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "KontNrAngerechnet":
                            reader.Read();
                            res.KontNrAngerechnet = reader.Value.Trim();
                            break;
                        case "ZollwertAngerechnet":
                            reader.Read();
                            res.ZollwertAngerechnet = reader.ReadContentAsDecimal();
                            break;
                        case "EUStKostenAngerechnet":
                            reader.Read();
                            res.EUStKostenAngerechnet = reader.ReadContentAsDecimal();
                            break;
                        case "BeguenstMengeAngerechnet":
                            reader.Read();
                            res.BeguenstMengeAngerechnet = reader.ReadContentAsDecimal();
                            break;
                        case "MasseinhBegMengeAng":
                            reader.Read();
                            res.MasseinhBegMengeAng = reader.Value.Trim();
                            break;
                        case "QualifBegMengeAng":
                            reader.Read();
                            res.QualifBegMengeAng = reader.Value.Trim();
                            break;
                        case "WarenMenge":
                            var wmTyp = new WarenMengeTyp();
                            res.WarenMenge.Add(wmTyp);
                            LoadWarenMenge(reader.ReadSubtree(), wmTyp);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one deviating assessment entry. All fields are kept as trimmed text, including the
        /// from and to values.
        /// </summary>
        void LoadAbweichendeFestsetzung(XmlReader reader, AbweichendeFestsetzungTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "Feldname":
                            reader.Read();
                            res.Feldname = reader.Value.Trim();
                            break;
                        case "Qualifikator":
                            reader.Read();
                            res.Qualifikator = reader.Value.Trim();
                            break;
                        case "QualifikatorInhalt":
                            reader.Read();
                            res.QualifikatorInhalt = reader.Value.Trim();
                            break;
                        case "ArtAbweichendeFestsetzung":
                            reader.Read();
                            res.ArtAbweichendeFestsetzung = reader.Value.Trim();
                            break;
                        case "FestgesetztVon":
                            reader.Read();
                            res.FestgesetztVon = reader.Value.Trim();
                            break;
                        case "FestgesetztAuf":
                            reader.Read();
                            res.FestgesetztAuf = reader.Value.Trim();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one levy of a position. Each EinzelAbgabenSatz element adds a rate entry, and the
        /// amounts are parsed as decimals.
        /// </summary>
        void LoadAbgaben(XmlReader reader, AbgabenTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "Abgabengruppe":
                            reader.Read();
                            res.Abgabengruppe = reader.Value.Trim();
                            break;
                        case "AbgabeArt":
                            reader.Read();
                            res.AbgabeArt = reader.Value.Trim();
                            break;
                        case "Berechnungshinweis":
                            reader.Read();
                            res.Berechnungshinweis = reader.Value.Trim();
                            break;
                        case "AngewandterPVMinderungsBetrag":
                            reader.Read();
                            res.AngewandterPVMinderungsBetrag = reader.ReadContentAsDecimal();
                            break;
                        case "ErrechneterAbgabenbetrag":
                            reader.Read();
                            res.ErrechneterAbgabenbetrag = reader.ReadContentAsDecimal();
                            break;
                        case "Abgabenbetrag":
                            reader.Read();
                            res.Abgabenbetrag = reader.ReadContentAsDecimal();
                            break;
                        case "AbgabensatzKontNr":
                            reader.Read();
                            res.AbgabensatzKontNr = reader.Value.Trim();
                            break;
                        case "VerbrauchssteuerCode":
                            reader.Read();
                            res.VerbrauchssteuerCode = reader.Value.Trim();
                            break;
                        case "VerbrauchssteuerMenge":
                            reader.Read();
                            res.VerbrauchssteuerMenge = reader.ReadContentAsDecimal();
                            break;
                        case "VerbrauchssteuerMasseinheit":
                            reader.Read();
                            res.VerbrauchssteuerMasseinheit = reader.Value.Trim();
                            break;
                        case "VerbrauchssteuerQualifikator":
                            reader.Read();
                            res.VerbrauchssteuerQualifikator = reader.Value.Trim();
                            break;
                        case "VerbrauchssteuerGradProzent":
                            reader.Read();
                            res.VerbrauchssteuerGradProzent = reader.ReadContentAsDecimal();
                            break;
                        case "VerbrauchssteuerWert":
                            reader.Read();
                            res.VerbrauchssteuerWert = reader.ReadContentAsDecimal();
                            break;
                        case "EinzelAbgabenSatz":
                            var easTyp = new EinzelAbgabenSatzTyp();
                            res.EinzelAbgabenSatz.Add(easTyp);
                            LoadEinzelAbgabenSatz(reader.ReadSubtree(), easTyp);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one quantity with its unit and qualifier. The quantity text must be a valid XML
        /// decimal.
        /// </summary>
        void LoadWarenMenge(XmlReader reader, WarenMengeTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "Menge":
                            reader.Read();
                            res.Menge = reader.ReadContentAsDecimal();
                            break;
                        case "Masseinheit":
                            reader.Read();
                            res.Masseinheit = reader.Value.Trim();
                            break;
                        case "Qualifier":
                            reader.Read();
                            res.Qualifier = reader.Value.Trim();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one rate entry. The running number must be an integer and the rate a double, or
        /// the file fails.
        /// </summary>
        void LoadEinzelAbgabenSatz(XmlReader reader, EinzelAbgabenSatzTyp res)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "LfdNrAbgabensatz":
                            reader.Read();
                            res.LfdNrAbgabensatz = reader.ReadContentAsInt();
                            break;
                        case "Abgabensatz":
                            reader.Read();
                            res.Abgabensatz = reader.ReadContentAsDouble();
                            break;
                        case "Bemessungsmassstab":
                            reader.Read();
                            res.Bemessungsmassstab = reader.Value.Trim();
                            break;
                        case "GehaltsangabenArt":
                            reader.Read();
                            res.GehaltsangabenArt = reader.Value.Trim();
                            break;
                        case "GehaltsangabenGradProzent":
                            reader.Read();
                            res.GehaltsangabenGradProzent = reader.ReadContentAsDecimal();
                            break;
                        case "BemessungsgrundlageKz":
                            reader.Read();
                            res.BemessungsgrundlageKz = reader.Value.Trim();
                            break;
                    }
                }
            }
        }

        #endregion

    }
}
