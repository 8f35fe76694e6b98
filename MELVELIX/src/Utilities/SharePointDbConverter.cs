/*
 * Copies files referenced by SharePoint ids into the database as binary image rows, once for
 * project documents (dok) and once for personal documents (perdok), with the same steps. Each
 * method collects the ids of rows whose SharePoint id is above 0, then reloads each row, finds its
 * file under Utils.GetDokBasisPath() or else under Z:\, adds an image row with the file bytes,
 * sets the SharePoint id to 0 and cuts the stored path down to the file name. Each row is saved
 * and then detached on its own. Progress goes to a text file on the desktop that each run
 * overwrites.
 */
using System;
using System.IO;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX;

namespace MELVELIX.Utilities
{
    public class SharePointDbConverter
    {

        /// <summary>
        /// Converts dok rows; the log file bde_convert.txt is opened with append false, so it is
        /// replaced on every call.
        /// </summary>
        public static void convertDocuments()
        {
            string logFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\bde_convert.txt";
            StreamWriter sw = new StreamWriter(logFilePath, false);
            sw.WriteLine("Starte Konvertierung");

            // Only ids are fetched, and ToList fixes the work list before the loop changes and
            // saves rows; a rerun picks up skipped rows again, since their SharePoint id is never
            // set to 0.
            var dokListToConvert = DBService.BDE.dok
                .Where(d => d.dok_sharepointId != null && d.dok_sharepointId > 0)
                .Select(d => new
                {
                    dok_id = d.dok_id
                }).ToList();

            sw.WriteLine(dokListToConvert.Count().ToString() + " Dokumente noch nicht in Datenbank");

            int convertCounter = 0;

            foreach(var dok in dokListToConvert)
            {
                convertCounter++;

                var dokToConvert = DBService.BDE.dok.Where(x => x.dok_id == dok.dok_id).FirstOrDefault();

                // The stored SharePoint path is used as a path relative to the base folder; when
                // no file is found there, the same relative path is tried under Z:\.
                string path = Utils.GetDokBasisPath() + dokToConvert.dok_sharepointPath;

                if (!File.Exists(path))
                {
                    // Try fallback
                    path = "Z:\\" + dokToConvert.dok_sharepointPath;

                    if (!File.Exists(path))
                    {
                        sw.WriteLine("Datei " + dokToConvert.dok_name + " existiert nicht, wird uebersprungen!");
                        // A skipped row is left unchanged and is still counted in convertCounter.
                        continue;
                    }
                }
                sw.WriteLine(dokToConvert.dok_name);

                // Add dokimage
                DBService.BDE.AddTodokimage(new dokimage
                {
                    dok_id = dok.dok_id,
                    dokimage_value = File.ReadAllBytes(path)
                });

                // Set SharePoint ID to 0
                dokToConvert.dok_sharepointId = 0;
                // The path keeps only its file name, e.g. "a\b\x.pdf" becomes "x.pdf"; the id of 0
                // keeps the row out of the next run's query.
                dokToConvert.dok_sharepointPath = Path.GetFileName(dokToConvert.dok_sharepointPath);

                DBService.BDE.UpdateObject(dokToConvert);

                // Saving per document commits each conversion before the next file is read; Detach
                // then drops the entity from the context's tracking.
                DBService.BDE.SaveChanges();
                DBService.BDE.Detach(dokToConvert);

                sw.WriteLine("Konvertiert: " + dokToConvert.dok_sharepointPath);

                // Progress is logged every 100 items, skipped ones included: with 250 ids, after
                // the 200th it logs "200 ... noch 50 uebrig".
                if (convertCounter % 100 == 0)
                {
                    var cntLeft = dokListToConvert.Count() - convertCounter;

                    sw.WriteLine(convertCounter.ToString() + " Dokumente konvertiert, noch " + cntLeft.ToString() + " uebrig");
                }
                // Flushing after each item keeps the log current if the run stops partway.
                sw.Flush();
            }

            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Same steps as convertDocuments for perdok rows and perdokimage, logged to
        /// bde_personal_convert.txt.
        /// </summary>
        public static void convertPersonalDocuments()
        {
            string logFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\bde_personal_convert.txt";
            StreamWriter sw = new StreamWriter(logFilePath, false);
            sw.WriteLine("Starte Konvertierung");


            var dokListToConvert = DBService.BDE.perdok
                .Where(d => d.perdok_sharepointId != null && d.perdok_sharepointId > 0)
                .Select(d => new
                {
                    perdok_id = d.perdok_id
                }).ToList();

            sw.WriteLine(dokListToConvert.Count().ToString() + " Dokumente noch nicht in Datenbank");

            int convertCounter = 0;

            foreach (var dok in dokListToConvert)
            {
                convertCounter++;

                perdok dokToConvert = DBService.BDE.perdok.Where(x => x.perdok_id == dok.perdok_id).FirstOrDefault();

                string path = Utils.GetDokBasisPath() + dokToConvert.perdok_sharepointPath;

                if (!File.Exists(path))
                {
                    // Try fallback
                    path = "Z:\\" + dokToConvert.perdok_sharepointPath;

                    if (!File.Exists(path))
                    {
                        sw.WriteLine("Datei " + dokToConvert.perdok_name + " existiert nicht, wird uebersprungen!");
                        continue;
                    }
                }
                sw.WriteLine(dokToConvert.perdok_name);

                // Add dokimage
                DBService.BDE.AddToperdokimage(new perdokimage
                {
                    perdok_id = dok.perdok_id,
                    perdokimage_value = File.ReadAllBytes(path)
                });

                // Set SharePoint ID to 0
                dokToConvert.perdok_sharepointId = 0;
                dokToConvert.perdok_sharepointPath = Path.GetFileName(dokToConvert.perdok_sharepointPath);

                DBService.BDE.UpdateObject(dokToConvert);

                DBService.BDE.SaveChanges();
                DBService.BDE.Detach(dokToConvert);

                sw.WriteLine("Konvertiert: " + dokToConvert.perdok_sharepointPath);

                if (convertCounter % 100 == 0)
                {
                    var cntLeft = dokListToConvert.Count() - convertCounter;

                    sw.WriteLine(convertCounter.ToString() + " Dokumente konvertiert, noch " + cntLeft.ToString() + " uebrig");
                }
                sw.Flush();
            }

            sw.Flush();
            sw.Close();
        }
    }
}
