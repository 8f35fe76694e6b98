/*
 * Finishes a Word editing session on a local file. Close saves and releases the Word document and
 * application through Office.ReleaseObject, then queues SaveDocument on the WPF dispatcher.
 * SaveDocument writes the file's bytes into whichever of the four image entities are set (project
 * document, template, personnel document and address document), each under its own TableLock and
 * followed by SaveChanges, and then deletes the local file. When Vorhanden is set, the user is
 * first asked whether to upload; declining deletes the local copy without uploading. Failures in
 * either step are logged, and a failed upload keeps the local file.
 */
using BDEModel;
using MELVELIX.Service;
using System;
using System.IO;
using System.Threading;
using Microsoft.Office.Interop.Word;

namespace MELVELIX.Utilities
{
    public class WordCloser
    {
        public Microsoft.Office.Interop.Word.Application WordApp
        {
            get; set;
        }

        public Microsoft.Office.Interop.Word.Document WordDoc
        {
            get; set;
        }

        public string Filename
        {
            get; set;
        }

        public dokimage ProjImg
        {
            get; set;
        }

        public doktemplate TempImg
        {
            get; set;
        }

        public perdokimage PerImg
        {
            get; set;
        }

        public addressdokimage AdrImg
        {
            get; set;
        }

        public bool Vorhanden
        {
            get; set;
        }

        public void Close()
        {
            try
            {
                //Save and release the Document.
                if (WordDoc != null)
                {
                    // The document is saved before it is released, since the reference is handed
                    // to ReleaseObject right after.
                    WordDoc.Save();
                    Office.ReleaseObject(WordDoc);
                }

                //Release the Word Application.
                if (WordApp != null)
                    Office.ReleaseObject(WordApp);

                // den Dateizugriff freigeben, dann lassen sich die Dateien löschen kopieren etc.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(SaveDocument));
            }
            catch (System.Exception ex)
            {
                Utils.LogText("WordCloser.Close()", ex);
            }
        }

        private void SaveDocument()
        {
            try
            {
                // Nothing to do when no filename is set or the file no longer exists.
                if (string.IsNullOrEmpty(Filename) || !File.Exists(Filename))
                    return;

                // When Vorhanden is false, no question is asked and the file is uploaded directly.
                // Answering no deletes the local file and skips the upload.
                if (Vorhanden && !BDEMessage.ShowQuestion("Soll die soeben geschlossene lokale Kopie der Datei auf den Server kopiert werden?\nJa => Datei auf dem Server wird mit dieser Datei überschrieben.\nNein => Die lokale Datei wird gelöscht und beim nächsten Öffnen wird die Version vom Server geöffnet."))
                {
                    File.Delete(Filename);
                    return;
                }

                BusyIndicator.SetBusy();

                // Blocks the UI thread for half a second before the file is read.
                Thread.Sleep(500);

                // Several image properties may be set; each then receives the same file bytes and
                // is saved separately.
                if (ProjImg != null)
                {
                    // Each entity type has its own lock object, so code that takes the same lock
                    // cannot write that table at the same time.
                    lock (TableLock.dokimage_lock)
                    {
                        ProjImg.dokimage_value = File.ReadAllBytes(Filename);
                        DBService.BDE.UpdateObject(ProjImg);
                        DBService.BDE.SaveChanges();
                    }
                }
                if (TempImg != null)
                {
                    lock (TableLock.doktemplate_lock)
                    {
                        TempImg.doktemplate_value = File.ReadAllBytes(Filename);
                        DBService.BDE.UpdateObject(TempImg);
                        DBService.BDE.SaveChanges();
                    }
                }
                if (PerImg != null)
                {
                    lock (TableLock.perdokimage_lock)
                    {
                        PerImg.perdokimage_value = File.ReadAllBytes(Filename);
                        DBService.BDE.UpdateObject(PerImg);
                        DBService.BDE.SaveChanges();
                    }
                }
                if (AdrImg != null)
                {
                    lock (TableLock.addressdokimage_lock)
                    {
                        AdrImg.addressdokimage_value = File.ReadAllBytes(Filename);
                        DBService.BDE.UpdateObject(AdrImg);
                        DBService.BDE.SaveChanges();
                    }
                }

                // Reached only after every set entity has been saved. An exception above skips
                // this line, so the local copy survives for another attempt.
                File.Delete(Filename);
            }
            catch (System.Exception ex)
            {
                Utils.LogText("WordCloser.SaveDocument()", ex);
                // The message includes the local path so the user can find the kept copy.
                BDEMessage.ShowError("Die Datei konnte nicht (vollständig) auf den Server kopiert werden. Die lokale Kopie bleibt erhalten.\n" + Filename + "\n" + ex.Message);
            }
        }
    }
}
