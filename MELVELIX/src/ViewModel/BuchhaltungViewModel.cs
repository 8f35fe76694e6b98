/*
 * Shows the stored files that belong to one selected id and lets the user open, rename, delete or
 * add them. Opening copies a record's bytes to an .ac2 file in a folder under the program
 * directory, starts an external program on it and keeps the process in a shared list. When that
 * process exits, the edited bytes are written back to the database, the copy is deleted, and any
 * other .ac2 files left in the folder are imported as new records. The process list decides
 * whether a file can be opened again and whether the application may close.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace MELVELIX.ViewModel
{
    public class BuchhaltungViewModel : BaseViewModel
    {
        /// <summary>
        /// Loaded from the database only on the first Update call and kept afterwards; later
        /// changes reach it only through this class's own Add and Remove calls.
        /// </summary>
        public List<buchfile> AllFiles { get; set; }
        public ObservableCollection<buchfile> Files { get; set; }

        public BuchhaltungViewModel()
        {
            Files = new ObservableCollection<buchfile>();
            OpenSalaryRibbonCommand = new GalaSoft.MvvmLight.Command.RelayCommand(ExecuteOpenSalary);
            ImportTemplateRibbonCommand = new GalaSoft.MvvmLight.Command.RelayCommand(ExecuteImportTemplate);
        }

        /// <summary>
        /// Must run before OpenFile and GetContextMenu, because they depend on the Title and
        /// _buchhaltungId set here. Files is rebuilt from the cached AllFiles, keeping only records
        /// whose buchhaltung_id equals id, sorted by name.
        /// </summary>
        public void Update(string name, int id)
        {
            _buchhaltungId = id;
            Files.Clear();

            if (AllFiles == null)
                AllFiles = DBService.BDE.buchfile.ToList();

            Title = name;

            var files = AllFiles.Where(o => o.buchhaltung_id == _buchhaltungId).OrderBy(o => o.buchfile_name);
            foreach (var file in files)
            {
                Files.Add(file);
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(() => Title);
                }
            }
        }


        /// <summary>
        /// Built once, on first access, from the records flagged as templates; after that, only
        /// ExecuteImportTemplate adds to it.
        /// </summary>
        public ObservableCollection<ContextMenuItem> Templates
        {
            get
            {
                if (_templates == null)
                {
                    _templates = new ObservableCollection<ContextMenuItem>();
                    var templates = DBService.BDE.buchfile.Where(o => o.buchfile_template == true).OrderBy(o => o.buchfile_name).ToList();
                    foreach (var t in templates)
                    {
                        _templates.Add(new ContextMenuItem
                        {
                            Text = t.buchfile_name,
                            Id = t.buchfile_id
                        });
                    }
                }
                return _templates;
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand OpenSalaryRibbonCommand { get; set; }

        public GalaSoft.MvvmLight.Command.RelayCommand ImportBookRibbonCommand { get; set; }
        public GalaSoft.MvvmLight.Command.RelayCommand ImportTemplateRibbonCommand { get; set; }

        /// <summary>
        /// Returns true only when every started process has been removed from the list again, which
        /// Exited does.
        /// </summary>
        public bool CanCloseApplication()
        {
            //kein  Process aktiv
            return _processList.Count == 0;
        }

        /// <summary>
        /// At most one tracked process per buchhaltung_id is allowed. The target folder is named
        /// after the current Title, not after the file's own record.
        /// </summary>
        public void OpenFile(buchfile b)
        {
            try
            {
                if(IsBuchhaltungOpen(b.buchhaltung_id.GetValueOrDefault()))
                {
                    BDEMessage.ShowInfo("Die Buchhaltung ist bereits geöffnet.");
                    return;
                }

                BusyIndicator.SetBusy();
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Buchhaltung");
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                // All files opened under the same Title share this folder, and Exited later scans
                // the whole folder.
                folder = Path.Combine(folder, Utils.RemoveIlegaleCharackter(Title));
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                // "Jahr.ac2" stays as it is and "Jahr" becomes "Jahr.ac2". The comparison is
                // case-sensitive, so "Jahr.AC2" becomes "Jahr.AC2.ac2".
                string f = Path.GetExtension(b.buchfile_name) == ".ac2" ? b.buchfile_name : b.buchfile_name + ".ac2";
                f = Path.Combine(folder, f);

                // Any stale copy is removed so the file always starts from the database bytes.
                if (File.Exists(f))
                    File.Delete(f);

                // Only the first value record is used. If there is none, no file is written, no
                // process starts and no message is shown.
                var bv = DBService.BDE.buchvalue.Where(o => o.buchfile_id == b.buchfile_id).FirstOrDefault();
                if (bv != null)
                {
                    File.WriteAllBytes(f, bv.buchvalue_val);
                    var exe = Utils.FindExe(f);
                    var p = new ProcessHelper
                    {
                        StartInfo = { FileName = exe, Arguments = "\"" + f + "\"" },
                        EnableRaisingEvents = true,
                        Buchvalue = bv,
                        Filename = f,
                        BuchhaltungId = b.buchhaltung_id.GetValueOrDefault(),
                    };
                    // Subscribing before Start ensures that the exit of even a very short-lived
                    // process reaches the handler.
                    p.Exited += Exited;
                    // Added before Start so IsBuchhaltungOpen already sees it. If Start throws,
                    // the entry is taken out again and the outer catch reports the error.
                    _processList.Add(p);
                    try
                    {
                        p.Start();
                    }
                    catch
                    {
                        _processList.Remove(p);
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Die Buchhaltungsdatei konnte nicht geöffnet werden", e);
            }
        }

        private bool _isRibbonVisible = false;
        private ObservableCollection<ContextMenuItem> _templates;
        private string _title;
        private int _buchhaltungId;

        public bool IsRibbonVisible
        {
            get { return _isRibbonVisible; }
            set
            {
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                }
            }
        }

        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        public bool IsBuchhaltungOpen(int buchhaltungId)
        {
            foreach (ProcessHelper ph in _processList)
            {
                if (ph.BuchhaltungId == buchhaltungId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// All three items are disabled while any process for the current _buchhaltungId runs; bf's
        /// own id is not checked. A null bf yields an empty list.
        /// </summary>
        public IEnumerable GetContextMenu(buchfile bf)
        {
            List<ContextMenuItem> MenuList = new List<ContextMenuItem>();
            if (bf != null)
            {
                ContextMenuItem cmi = new ContextMenuItem
                {
                    Text = "Öffnen",
                    IconPath = "/MELVELIX;component/images/banana.ico",
                    Action = Constants.ContextMenuActions.Buch_Open,
                    Data = bf,
                    IsEnabled = !IsBuchhaltungOpen(_buchhaltungId)
                };
                MenuList.Add(cmi);

                cmi = new ContextMenuItem
                {
                    Text = "Umbenennen",
                    IconPath = "/MELVELIX;component/images/umbenennen.png",
                    Action = Constants.ContextMenuActions.Buch_NameÄndern,
                    Data = bf,
                    IsEnabled = !IsBuchhaltungOpen(_buchhaltungId)
                };
                MenuList.Add(cmi);

                cmi = new ContextMenuItem
                {
                    Text = "Löschen",
                    IconPath = "/MELVELIX;component/images/delete.ico",
                    Action = Constants.ContextMenuActions.Buch_Delete,
                    Data = bf,
                    IsEnabled = !IsBuchhaltungOpen(_buchhaltungId)
                };
                MenuList.Add(cmi);
            }
            return MenuList;
        }

        /// <summary>
        /// Actions other than these three are ignored.
        /// </summary>
        public void MenuAction(ContextMenuItem menu, buchfile b)
        {
            switch (menu.Action)
            {
                case Constants.ContextMenuActions.Buch_Open:
                    OpenFile(b);
                    break;
                case Constants.ContextMenuActions.Buch_NameÄndern:
                    // The name is saved only when the dialog returns true. Files is not re-sorted
                    // afterwards.
                    string newName = b.buchfile_name;
                    if (BDEMessage.ShowInput("BDE", "Bitte geben Sie den neuen Namen ein:", ref newName))
                    {
                        b.buchfile_name = newName;
                        DBService.BDE.UpdateObject(b);
                        DBService.BDE.SaveChanges();
                    }
                    break;
                case Constants.ContextMenuActions.Buch_Delete:
                    DeleteBuchFile(b);
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation first. If the delete fails, the entity is detached, so the context
        /// no longer tracks the pending deletion.
        /// </summary>
        private void DeleteBuchFile(buchfile b)
        {
            try
            {
                if (!BDEMessage.ShowQuestion(($"Wollen sie wirklich die Datei '{b.buchfile_name}' löschen?")))
                    return;

                DBService.BDE.DeleteObject(b);
                DBService.BDE.SaveChanges();
                Files.Remove(b);
                AllFiles.Remove(b);
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Die Datei konnte nicht gelöscht werden", e);
                DBService.BDE.Detach(b);
            }
        }

        private readonly List<ProcessHelper> _processList = new List<ProcessHelper>();

        private void ExecuteOpenSalary()
        {
            // The program path comes from the text table entry config/salarypath and is started
            // through Process.Start.
            var tt = TableTxt.GetTxt("config", "salarypath");
            string path = tt.txt_name;
            Process.Start(path);
        }

        private void ExecuteImportTemplate()
        {
            var ofd = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = ".ac2",
                Filter = "Banana (*.ac2)|*.ac2|Alle Dateien (*.*)|*.*"
            };
            var res = ofd.ShowDialog();
            if (res.GetValueOrDefault())
            {
                BusyIndicator.SetBusy();
                // Template records get no buchhaltung_id, so Update's filter never puts them into
                // Files.
                var newLog = new buchfile
                {
                    buchfile_template = true,
                    buchfile_name = Path.GetFileNameWithoutExtension(ofd.FileName)
                };
                DBService.BDE.AddTobuchfile(newLog);
                // This save comes before newLog.buchfile_id is read for the menu item and for the
                // value record that points to it.
                DBService.BDE.SaveChanges();
                Templates.Add(new ContextMenuItem { Text = newLog.buchfile_name, Id = newLog.buchfile_id });
                buchvalue bvnew = new buchvalue
                {
                    buchfile_id = newLog.buchfile_id,
                    buchvalue_val = File.ReadAllBytes(ofd.FileName)
                };
                DBService.BDE.AddTobuchvalue(bvnew);
                DBService.BDE.SaveChanges();
            }
        }

        /// <summary>
        /// Raised on a process thread, not the UI thread, so the work is passed to the UI thread
        /// through the dispatcher.
        /// </summary>
        private void Exited(object sender, EventArgs e)
        {
            // When called off the UI thread, the handler queues itself again on the dispatcher and
            // returns at once; the real work then runs on the UI thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Exited(sender, e)));
                return;
            }
            ProcessHelper p = sender as ProcessHelper;
            if (p != null)
            {
                try
                {
                    // The edited file is read back before deletion; if reading or saving fails the
                    // file stays on disk, the user is told, and the ended process leaves the list.
                    p.Buchvalue.buchvalue_val = File.ReadAllBytes(p.Filename);
                    DBService.BDE.UpdateObject(p.Buchvalue);
                    DBService.BDE.SaveChanges();
                    File.Delete(p.Filename);
                    _processList.Remove(p);

                    //evtl neu erstellte werden in die Datenbank eingetragen
                    string folder = Path.GetDirectoryName(p.Filename);
                    if (!string.IsNullOrEmpty(folder))
                    {
                        DirectoryInfo di = new DirectoryInfo(folder);
                        foreach (var f in di.GetFiles())
                        {
                            if (Path.GetExtension(f.FullName) == ".ac2")
                            {
                                buchfile newFile = new buchfile
                                {
                                    buchhaltung_id = p.BuchhaltungId,
                                    buchfile_name = Path.GetFileNameWithoutExtension(f.Name)
                                };
                                DBService.BDE.AddTobuchfile(newFile);
                                // Saved before newFile.buchfile_id is used for its value record.
                                DBService.BDE.SaveChanges();
                                AllFiles.Add(newFile);

                                buchvalue bvnew = new buchvalue
                                {
                                    buchfile_id = newFile.buchfile_id,
                                    buchvalue_val = File.ReadAllBytes(f.FullName)
                                };
                                DBService.BDE.AddTobuchvalue(bvnew);
                                DBService.BDE.SaveChanges();

                                // The record is listed only if the view still shows the same id.
                                // The add is queued on the dispatcher, so Files changes after this
                                // handler finishes.
                                if (p.BuchhaltungId == _buchhaltungId)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Files.Add(newFile)));
                                }

                                // Removing the imported file keeps a later exit from importing it
                                // a second time.
                                File.Delete(f.FullName);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    BDEMessage.ShowError($"Die Buchhaltungsdatei '{p.Filename}' konnte nicht gespeichert werden", ex);
                    _processList.Remove(p);
                }
            }
        }
    }
}
