/*
 * Lists stored PDF documents from the database for a grid, adds dropped PDF files as new records,
 * opens them through a temp copy and deletes them after the user confirms. The Dokumente
 * collection is built lazily from the pdfdok table, ordered by date. ReloadDoks clears it whenever
 * UpdateEvents raises NewPdfDokEvent, so the next read rebuilds it. An insert saves the pdfdok row
 * before building the pdfdokimage row that holds the file bytes and takes its id. Grid must be set
 * before files are inserted, because the new row is put into edit mode there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class AllgemeineDokumenteViewModel : BaseViewModel, IDokType
    {

        /// <summary>
        /// DeletingExecute cancels the grid's own removal first and lets it go ahead only when
        /// DeleteDokument returns true.
        /// </summary>
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
                        
        public RadGridView Grid { get; set; }

        /// <summary>
        /// Reset to false before the ComboAuswahlWindow dialog, which gets this view model as its
        /// DataContext. Files are inserted only if it is true after the dialog closes.
        /// </summary>
        public bool InsertFiles { get; set; }
        /// <summary>
        /// Passed as txt_doktype_id for every file of one drop.
        /// </summary>
        public int SelectedType { get; set; }

        public AllgemeineDokumenteViewModel()
        {
            ViewModelSecName = "AllgemeineDokumenteViewModel";
            LoadSecurity();
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(DeletingExecute);
            // Any NewPdfDokEvent discards the cached list, so the grid reloads it from the
            // database.
            UpdateEvents.NewPdfDokEvent += ReloadDoks;
        }


        private PdfDokHolder _selectedDok;
        public PdfDokHolder SelectedDok
        {
            get { return _selectedDok; }
            set
            {
                if (_selectedDok != value)
                {
                    _selectedDok = value;
                    OnPropertyChanged(() => SelectedDok);
                }
            }
        }

        private ObservableCollection<PdfDokHolder> _dokumente;
        public ObservableCollection<PdfDokHolder> Dokumente
        {
            get
            {
                // Only the first read after construction or after ReloadDoks queries the database.
                // Later reads return the same instance, so adds and removes elsewhere act on the
                // bound collection.
                if (_dokumente == null)
                {
                    _dokumente = new ObservableCollection<PdfDokHolder>();
                    var dokListe = new List<PdfDokHolder>();
                    foreach (var pdfdok in DBService.BDE.pdfdok.OrderBy(o => o.pdfdok_datum).ToList())
                    {
                        dokListe.Add(new PdfDokHolder()
                        {
                            PdfDok = pdfdok
                        });
                    }
                    _dokumente.AddRange(dokListe);
                }
                return _dokumente;
            }
        }

        public List<txt> DokTypes
        {
            // Recomputed on every read: the txt entries whose txt_art is "doktypeProj", sorted by
            // name.
            get { return TableTxt.Txt.Where(o => o.txt_art == "doktypeProj").OrderBy(o => o.txt_name).ToList(); }
        }

        public void DragAndDropArtikel(StringCollection fileList, bool deleteFiles)
        {
            BusyIndicator.SetBusy();
            
            // Every file is checked before the dialog opens. A single non-PDF, e.g. "a.pdf" plus
            // "b.docx", aborts the whole drop with nothing inserted. ToLower makes the check
            // case-insensitive, so "SCAN.PDF" passes.
            foreach (var filename in fileList)
            {
                if (Path.GetExtension(filename)?.ToLower() != ".pdf")
                {
                    BDEMessage.ShowInfo("Es können nur PDF-Dokumente eingefügt werden.");
                    return;
                }
            }

            InsertFiles = false;
            var win = new ComboAuswahlWindow {DataContext = this};
            win.ShowDialog();

            if (InsertFiles)
            {
                // Each file becomes its own record, and all of them get the same SelectedType.
                foreach (var filename in fileList)
                {
                    InserDok(filename, SelectedType);
                }
            }
        }

        /// <summary>
        /// Returns null when no row is given, otherwise the same two entries (open, delete) for any
        /// document.
        /// </summary>
        public IEnumerable GetContextMenuItems(PdfDokHolder dh)
        {
            if (dh == null)
                return null;

            var items = new List<ContextMenuItem>();

            items.Add(new ContextMenuItem() { Text = "Dokument öffnen", Action = ContextMenuActions.Adr_OpenDok, IconPath = "../images/document.ico" });
            items.Add(new ContextMenuItem() { Text = "Dokument löschen", Action = ContextMenuActions.Adr_DokLöschen, IconPath = "../images/delete.ico" });

            return items;
        }

        public void MenuItemClick(ContextMenuItem menuItem, PdfDokHolder dh)
        {
            switch ((ContextMenuActions)menuItem.Action)
            {
                case ContextMenuActions.Adr_OpenDok:
                    OpenDok(dh);
                    break;
                case ContextMenuActions.Adr_DokLöschen:
                    // In read-only mode a delete from the context menu is silently skipped, while
                    // opening is still allowed.
                    if (!Sec.IsModelReadOnly)
                        DeleteDokument(dh);
                    break;

            }
        }

        public void OpenDok(PdfDokHolder pdfDokHolder)
        {
            if (pdfDokHolder == null)
                return;
            // Holders loaded from the database have no file bytes attached, so they are fetched
            // here when the document is first opened.
            if (pdfDokHolder.Image == null)
                pdfDokHolder.Image = DBService.BDE.pdfdokimage.Where(o => o.pdfdok_id == pdfDokHolder.PdfDok.pdfdok_id).FirstOrDefault();
            if (pdfDokHolder.Image == null)
                return;
            
            // The bytes are written under the stored name in the temp folder, replacing any file
            // of that name, and then started with the default handler.
            string strOutput = System.IO.Path.Combine(System.IO.Path.GetTempPath(), pdfDokHolder.Name);
            
            File.WriteAllBytes(strOutput, pdfDokHolder.Image.pdfdokimage_value);
            System.Diagnostics.Process.Start(strOutput);
        }


        private void ReloadDoks()
        {
            // Clearing the backing field makes the next Dokumente read rebuild from the database.
            // The property change prompts bindings to read it again.
            _dokumente = null;
            OnPropertyChanged(() => Dokumente);
        }


        private void DeletingExecute(GridViewDeletingEventArgs args)
        {
            // Cancel is set first, so every early return (read-only, no item, item not a holder)
            // keeps the row in the grid.
            args.Cancel = true;

            if (Sec.IsModelReadOnly)
                return;

            if (args.Items.Any())
            {
                // Only the first of the items being deleted is handled.
                PdfDokHolder dh = args.Items.FirstOrDefault() as PdfDokHolder;
                if (dh == null)
                    return;

                args.Cancel = !DeleteDokument(dh);

            }
        }

        /// <summary>
        /// Returns false if the user declines, leaving the data unchanged. Otherwise it marks the
        /// pdfdok deleted and removes its holder from the list. The first dok row that references
        /// it gets its pdfdok_id cleared. All changes are written in one SaveChanges call.
        /// </summary>
        private bool DeleteDokument(PdfDokHolder d)
        {
            if (!BDEMessage.ShowQuestion($"Wollen Sie wirklich das Dokument '{d.Beschreibung}' löschen?"))
                return false;

            BusyIndicator.SetBusy();
            DBService.BDE.DeleteObject(d.PdfDok);
            Dokumente.Remove(d);
            var dok = DBService.BDE.dok.Where(o => o.pdfdok_id == d.PdfDok.pdfdok_id).FirstOrDefault();
            if (dok != null)
            {
                dok.pdfdok_id = null;
                DBService.BDE.UpdateObject(dok);
            }
            DBService.BDE.SaveChanges();
            return true;
        }

        private void InserDok(string filename, int typeId)
        {
            // The name keeps the extension and the description is the bare file name, e.g.
            // "C:\in\Plan.pdf" gives "Plan.pdf" and "Plan".
            pdfdok mPdfDok = new pdfdok()
            {
                pdfdok_datum = DateTime.Now,
                txt_doktype_id = typeId,
                pdfdok_name = Path.GetFileName(filename),
                pdfdok_beschreibung = Path.GetFileNameWithoutExtension(filename)
            };
            DBService.BDE.AddTopdfdok(mPdfDok);
            // Saved before the image row is built, because that row's pdfdok_id is copied from
            // mPdfDok.
            DBService.BDE.SaveChanges();

            pdfdokimage mPdfDokImage = new pdfdokimage()
            {
                pdfdok_id = mPdfDok.pdfdok_id,
                pdfdokimage_value = File.ReadAllBytes(filename)
            };
            DBService.BDE.AddTopdfdokimage(mPdfDokImage);
            DBService.BDE.SaveChanges();

            // The holder carries the image directly, so OpenDok needs no database lookup for a
            // freshly inserted file.
            PdfDokHolder mHolder = new PdfDokHolder()
            {
                PdfDok = mPdfDok,
                Image = mPdfDokImage
            };

            Dokumente.Add(mHolder);
            SelectedDok = mHolder;
            
            Grid.CurrentItem = mHolder;
            // Puts the third column of the new row into edit mode, so the grid needs at least
            // three columns.
            Grid.CurrentColumn = Grid.Columns[2];
            Grid.BeginEdit();
        }



    }
}
