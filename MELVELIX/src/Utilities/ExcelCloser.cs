/*
 * Handles the end of an Excel editing session for a document held in the database. WorkbookClosed
 * saves and releases the workbook and the Excel COM objects that are set, then queues SaveDocument
 * on the WPF dispatcher. SaveDocument reads the local file named by Filename into whichever of the
 * four document entities is set, saves each one under its table lock, and then deletes the local
 * copy. When Vorhanden is true the user is asked first, and answering No deletes the local copy
 * without uploading.
 */
using System;
using System.Windows.Threading;
using Microsoft.Office.Interop.Excel;
using System.Threading;
using System.IO;
using BDEModel;
using MELVELIX.Service;
using WF = System.Windows.Forms;
using WPF = System.Windows.Application;

namespace MELVELIX.Utilities
{
    public class ExcelCloser
    {
        Microsoft.Office.Interop.Excel.Application xlAppl;
        Microsoft.Office.Interop.Excel.Workbook xlWorkbook;

		public string Filename { get; set; }
		public dokimage ProjImg { get; set; }
		public doktemplate TempImg { get; set; }
		public perdokimage PerImg { get; set; }
		public addressdokimage AdrImg { get; set; }
		/// <summary>
		/// When true, SaveDocument asks the user before uploading.
		/// </summary>
		public bool Vorhanden { get; set; }

		public void WorkbookClosed(object sender, WorkbookClosedEventArgs e)
		{
			try
			{
				// The workbook is saved before its COM reference is released and cleared, so a
				// second call skips this block.
				if (xlWorkbook != null)
				{
					xlWorkbook.Save();
					Office.ReleaseObject(xlWorkbook);
					xlWorkbook = null;
				}
				if (xlAppl != null && xlAppl.Workbooks != null)
				{
					Office.ReleaseObject(xlAppl.Workbooks);
				}
				if (xlAppl != null)
				{
					Office.ReleaseObject(xlAppl);
					xlAppl = null;
				}

				// SaveDocument shows message boxes and the busy indicator, so it is queued on the
				// WPF dispatcher instead of running inside the Excel event.
				WPF.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => SaveDocument()));
			}
			catch (Exception ex)
			{
				Utils.LogText("WorkbookClosed()", ex);
			}
		}

		private void SaveDocument()
		{
			try
			{
				// Nothing to upload if no file name was set or the file no longer exists.
				if (string.IsNullOrEmpty(Filename) || !File.Exists(Filename))
					return;

				// Answering No deletes the local copy and returns, so the server version stays as
				// it is.
				if(Vorhanden && !BDEMessage.ShowQuestion("Soll die soeben geschlossene lokale Kopie der Datei auf den Server kopiert werden?\nJa => Datei auf dem Server wird mit dieser Datei überschrieben.\nNein => Die lokale Datei wird gelöscht und beim nächsten Öffnen wird die Version vom Server geöffnet."))
				{
					File.Delete(Filename);
					return;
				}

				BusyIndicator.SetBusy();
				Thread.Sleep(500);

				// Each entity that is set gets the file bytes and its own SaveChanges under its
				// own table lock; if several are set, all of them are updated.
				if (ProjImg != null)
				{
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

				// Runs only after every update succeeded; any exception skips this line and leaves
				// the file on disk.
				File.Delete(Filename);
			}
			catch (Exception e)
			{
				Utils.LogText("ExcelCloser.SaveDocument()", e);
				BDEMessage.ShowError("Die Datei konnte nicht (vollständig) auf den Server kopiert werden. Die lokale Kopie bleibt erhalten.\n" + Filename + "\n" + e.Message);
			}
		}

	}
}
