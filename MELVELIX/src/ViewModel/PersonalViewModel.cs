/*
 * Drives the staff screen. A background worker loads every person together with their working
 * periods, yearly rows, documents, pensum and mobile permissions, sorts them by surname and first
 * name, and hands the list to the UI thread, where booking statuses are checked against
 * Utils.StundenCheckDic. The menu builders return ContextMenuItem lists whose Action value is
 * later dispatched by MenuAction or TemplateMenuAction. Reports follow one pattern: fill a static
 * data source from the grid's visible rows, open a modal ReportWindow, and set the Utils.Send*
 * values before it opens and reset them after. Other methods export spreadsheets and a payroll XML
 * file, recompute yearly vacation and overtime balances, and manage document templates grouped in
 * classification folders, while UpdateEvents handlers keep the person list in step with changes
 * made elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using XmlDocument = System.Xml.XmlDocument;
using XmlElement = System.Xml.XmlElement;
using XmlNode = System.Xml.XmlNode;

namespace MELVELIX.ViewModel
{
  public class PersonalViewModel: BaseViewModel, IDokType
  {
    #region init

    private readonly bool _openSharepointPer;
    /// <summary>
    /// Collection that Personen exposes to the grid. It is filled and changed through Dispatcher
    /// calls on the UI thread and is kept sorted by surname, then first name, which GetInsertPos
    /// relies on.
    /// </summary>
    private readonly ObservableCollection<Person> _sortedPersonen = new ObservableCollection<Person>();
    /// <summary>
    /// The lookup lists below are read once in the constructor and passed to every Person built in
    /// LoadPersonen and NewPersonal. They stay null when the constructor returns early.
    /// </summary>
    private readonly List<txt> _geschlecht;
    private readonly List<txt> _ausbildung;
    private readonly List<txt> _zivilstand;
    private readonly List<txt> _anstellung;
    private readonly List<txt> _perdokTypes;
    private readonly List<lohngruppe> _lohngruppe;
    private readonly List<standort> _standorte;
    private bool _isRibbonVisible;
    /// <summary>
    /// Stops UpdatePersonal from starting a second load while one is running. LoadPersonen clears
    /// it at the end of the worker, whether the load succeeded or not.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Document type id picked in the combo dialog of DragAndDropDok. InsertDokFile writes it into
    /// txt_doktype_id of every dropped file.
    /// </summary>
    private int _selectedType;
    /// <summary>
    /// Person whose journal ChangePerDokument updates. DragAndDropDok sets it, so document events
    /// are matched only against the person of the last drop.
    /// </summary>
    private Person _droppedPer;
    private Person _selectedPerson;
    /// <summary>
    /// Toggled by the filter command. While it is false, the grid shows only rows whose IsAktiv
    /// value is true.
    /// </summary>
    private bool _allePersonenAnzeigen;
    /// <summary>
    /// Month and year of the staff snapshot. They default to today and feed the Bestand caption,
    /// the age and service-year columns of the exports, and the yearly balance update.
    /// </summary>
    private int _personalbestandMonat = DateTime.Today.Month;
    private int _personalbestandJahr = DateTime.Today.Year;
    private string _personalbestandText = string.Format("Bestand {0:00}.{1}", DateTime.Today.Month, DateTime.Today.Year);
    private string _personenFilterText;
    private string _personenFilterIcon; 
    /// <summary>
    /// Built lazily by the TemplateMenu getter. The classification and template handlers then edit
    /// it in place.
    /// </summary>
    private ObservableCollection<ContextMenuItem> _templateMenu;

    public PersonalViewModel(bool visible)
    {
      // When the view is not visible or the designer is running, nothing is loaded. Fields,
      // commands and event subscriptions stay unset, so such an instance does no database work.
      if (!visible || Utils.DesignMode)
        return;
      // Each lookup list is sorted by txt_sort and then by name. For document types, only rows of
      // the current customer are kept.
      _geschlecht = TableTxt.Txt.Where(o => o.txt_art == "geschlecht").OrderBy(o => o.txt_sort).ThenBy(o => o.txt_name).ToList();
      _ausbildung = TableTxt.Txt.Where(o => o.txt_art == "ausbildung").OrderBy(o => o.txt_sort).ThenBy(o => o.txt_name).ToList();
      _zivilstand = TableTxt.Txt.Where(o => o.txt_art == "zivil").OrderBy(o => o.txt_sort).ThenBy(o => o.txt_name).ToList();
      _anstellung = TableTxt.Txt.Where(o => o.txt_art == "perart").OrderBy(o => o.txt_sort).ThenBy(o => o.txt_name).ToList();
      _perdokTypes = TableTxt.Txt.Where(o => o.txt_art == "doktypePer" && o.kunde_id == Utils.KundeId).OrderBy(o => o.txt_sort).ThenBy(o => o.txt_name).ToList();
      _standorte = TableStandort.Standorte;
      _lohngruppe = TableLohngruppe.Lohngruppe;
      PrintRibbonCommand = new RelayCommand(ExecutePrint);
      // Commands with a CanExecute callback. Of these callbacks, only CanExecutePersonalliste
      // checks anything (that Grid is set); the others return true.
      PersonallisteCommand = new RelayCommand(ExecutePersonalliste, CanExecutePersonalliste);
      PersonaldatenblattCommand = new RelayCommand(ExecutePersonaldatenblatt, CanExecutePersonaldatenblatt);
      StundenabrechnungMonatCommand = new RelayCommand(ExecuteStundenabrechnungMonat, CanExecuteStundenabrechnungMonat);
      StundenFerienguthabenCommand = new RelayCommand(ExecuteStundenFerienguthaben);
      SpesenabrechnugCommand = new RelayCommand(ExecuteSpesenabrechnug, CanExecuteSpesenabrechnug);
      StundenSpesenAbrechnungCommand = new RelayCommand(ExecuteStundenSpesenAbrechnung, CanExecuteStundenSpesenAbrechnung);

      // The mail variant reuses the CanExecute check of the normal hours-and-expenses report.
      MailStundenSpesenAbrechnungCommand = new RelayCommand(ExecuteMailStundenSpesenAbrechnung, CanExecuteStundenSpesenAbrechnung);
        
        PersonalFilterCommand = new RelayCommand(ExecutePersonalFilter);
      PersonalbestandDatumCommand = new RelayCommand(ExecutePersonalbestandDatum);
      PersonalbestandCurrentCommand = new RelayCommand(ExecutePersonalbestandCurrent);
      JubilareCommand = new RelayCommand(ExecuteJubilare);
      TelefonlisteCommand = new RelayCommand(ExecuteTelefonliste);
      PersonendatenCommand = new RelayCommand(ExecutePersonendaten);
      // Generic command: the caller passes the month to export as a DateTime parameter.
      ExportLohndatenCommand = new RelayCommand<DateTime>(ExecuteExportLohndaten);
            
      // Starts the asynchronous load. The constructor returns before the list is filled.
      UpdatePersonal();
      UpdateEvents.NewPersonalEvent += NewPersonal;
      UpdateEvents.DeletePersonalEvent += DeletePersonal;
      UpdateEvents.ChangePerDokumentEvent += ChangePerDokument;
      UpdateEvents.ChangeStdFreigabeEvent += ChangeStdFreigabe;
      UpdateEvents.ChangeStandortEvent += ChangeStandortEvent;

      // FirstOrDefault returns null when no profile entry denies the action. The personal-page
      // entry is therefore allowed by default and hidden only by an explicit "none" right.
      _openSharepointPer = Utils.ProfileList.FirstOrDefault(o => o.profileaction_itemname == "OpenSharepointPer" && o.profiledetail_right == "none") == null;

      // Identifier used by LoadSecurity, so it has to be set before that call.
      ViewModelSecName = "PersonalViewModel";
      LoadSecurity();
    }

    #endregion

    #region properties

    /// <summary>
    /// Set by the view. The report, export and filter commands work on Grid.Items, which holds the
    /// rows the grid currently shows after its filtering and sorting.
    /// </summary>
    public RadGridView Grid { get; set; }
    /// <summary>
    /// Journal document grid. After a new or copied document is inserted, its third column is put
    /// into edit mode so the user can type a name right away.
    /// </summary>
    public RadGridView JournalGrid { get; set; }

    public RelayCommand PrintRibbonCommand { get; set; }

    public RelayCommand PersonallisteCommand { get; set; }

    public RelayCommand PersonaldatenblattCommand { get; set; }

    public RelayCommand StundenabrechnungMonatCommand { get; set; }

    public RelayCommand StundenFerienguthabenCommand { get; set; }

    public RelayCommand SpesenabrechnugCommand { get; set; }

    public RelayCommand PersonalFilterCommand { get; set; }

    public RelayCommand StundenSpesenAbrechnungCommand { get; set; }
    public RelayCommand MailStundenSpesenAbrechnungCommand { get; set; }

        public RelayCommand PersonalbestandDatumCommand { get; set; }

    public RelayCommand PersonalbestandCurrentCommand { get; set; }

    public RelayCommand JubilareCommand { get; set; }

    public RelayCommand TelefonlisteCommand { get; set; }

    public RelayCommand PersonendatenCommand { get; set; }

    public RelayCommand<DateTime> ExportLohndatenCommand { get; set; }
        

    public string PersonenFilterText
    {
      get { return _personenFilterText; }
      set
      {
        if (_personenFilterText != value)
        {
          _personenFilterText = value;
          OnPropertyChanged(() => PersonenFilterText);
        }
      }
    }

    public string PersonenFilterIcon
    {
      get { return _personenFilterIcon; }
      set
      {
        if (_personenFilterIcon != value)
        {
          _personenFilterIcon = value;
          OnPropertyChanged(() => PersonenFilterIcon);
        }
      }
    }
       

    public int PersonalbestandMonat
    {
      get { return _personalbestandMonat; }
      set
      {
        if (_personalbestandMonat != value)
        {
          _personalbestandMonat = value;
          OnPropertyChanged(() => PersonalbestandMonat);
        }
      }
    }

    public int PersonalbestandJahr
    {
      get { return _personalbestandJahr; }
      set
      {
        if (_personalbestandJahr != value)
        {
          _personalbestandJahr = value;
          OnPropertyChanged(() => PersonalbestandJahr);
        }
      }
    }

    public string PersonalbestandText
    {
      get { return _personalbestandText; }
      set
      {
        if (_personalbestandText != value)
        {
          _personalbestandText = value;
          OnPropertyChanged(() => PersonalbestandText);
        }
      }
    }

    public Person SelectedPerson
    {
      get { return _selectedPerson; }
      set
      {
        if (_selectedPerson != value)
        {
          _selectedPerson = value;
          OnPropertyChanged(() => SelectedPerson);
        }
      }
    }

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

    /// <summary>
    /// These overrides change only ribbon visibility; the commands themselves stay executable.
    /// </summary>
    public override void DisableRibbonCommands()
    {
      IsRibbonVisible = false;
    }

    public override void EnableRibbonCommands()
    {
      IsRibbonVisible = true;
    }

    /// <summary>
    /// The lock covers only handing out the reference. Callers enumerate and change the collection
    /// outside it.
    /// </summary>
    public IList<Person> Personen
    {
      get
      {
        lock (TableLock.per_lock)
        {
          return _sortedPersonen;
        }
      }
    }

    /// <summary>
    /// Each access calls GetArtAuswahl again, so newly added document types appear without
    /// rebuilding the view model.
    /// </summary>
    public List<txt> DokTypes
    {
      get
      {
        return TableTxt.GetArtAuswahl("doktypePer");
      }
    }

    public int SelectedType
    {
      get { return _selectedType; }
      set
      {
        if (_selectedType != value)
        {
          _selectedType = value;
          OnPropertyChanged(() => SelectedType);
        }
      }
    }

    /// <summary>
    /// Reset to false before the selection dialog opens. DragAndDropDok inserts the files only when
    /// this is true after the dialog closes.
    /// </summary>
    public bool InsertFiles { get; set; }
    #endregion

    #region methods

    public void UpdatePersonal()
    {
      // A call that arrives during a running load is dropped rather than queued, so changes made
      // in the meantime appear only with a later refresh.
      if (_isLoading)
        return;
      _isLoading = true;
      // The work runs on a pool thread, and LoadPersonen passes its result back to the UI thread
      // itself.
      var bw = new BackgroundWorker();
      bw.DoWork += LoadPersonen;
      bw.RunWorkerAsync();
    }

    public void LoadNewPicture(string filename, Person person)
    {
      // The image is scaled through Utils.ResizeImage with a 1024 by 768 limit before it replaces
      // the person's photo.
      BusyIndicator.SetBusy();
      var buffer = File.ReadAllBytes(filename);
      var resized = Utils.ResizeImage(buffer, 1024, 768, false);

      person.Per.Foto = resized;
    }

    public void NewPicture(Person person)
    {
      // Uses the Windows Forms dialog. Any result other than OK leaves the photo unchanged.
      var dok = new System.Windows.Forms.OpenFileDialog {DefaultExt = ".jpg", Filter = "Bilddateien (*.jpg)|*.jpg|Alle Dateien (*.*)|*.*"};
      var result = dok.ShowDialog();

      if (result != System.Windows.Forms.DialogResult.OK)
        return;

      LoadNewPicture(dok.FileName, person);
    }

    public void DeletePicture(Person person)
    {
      // There is nothing to confirm when the person has no photo.
      if (person.Per == null || person.Per.Foto == null)
        return;

      if(BDEMessage.ShowQuestion("Wollen Sie wirklich das Bild löschen?"))
      {
        person.Per.Foto = null;
      }     
    }

    /// <summary>
    /// Brings the stored deployment days of one temporary worker in line with the dialog selection.
    /// It loads the stored dates, shows them in the picker, deletes dates that are no longer
    /// chosen, adds newly chosen ones, and saves once at the end.
    /// </summary>
    public void SelectTemporärMitarbeiterTage(tempma ta)
    {
      if (ta != null)
      {
        var model = new DatumsAuswahlViewModel();
        var view = new DatumsAuswahlWindow(model);
       
        List<DateTime> tageNeuDb = new List<DateTime>();
        var dbStdTage = DBService.BDE.tempmatage.Where(t => t.tempma_id == ta.tempma_id ).ToList();

        foreach (tempmatage dbStdTag in dbStdTage)
        {
          tageNeuDb.Add(dbStdTag.tempmatage_datum);
        }
        
        model.Update(tageNeuDb);
        view.ShowDialog();
        var tage = model.EinsatzTage;
       
        // A result of a single default DateTime (year 1) is treated as cancelled, and nothing is
        // changed.
        if (tage.Count == 1 && tage.First().Year == 1)
          return;

        // First pass: stored days missing from the selection are deleted. The comparison uses the
        // date part of each selected day.
        foreach (DateTime tag in tageNeuDb)
        {
          if(tage.Count(t => t.Date == tag) == 0)
          {
            tempmatage dbTag = DBService.BDE.tempmatage.FirstOrDefault(t => t.tempma_id == ta.tempma_id && t.tempmatage_datum == tag);
            if (dbTag != null)
            {
              DBService.BDE.DeleteObject(dbTag);
            }
          }
        }
        // Second pass: selected days that are not stored yet are added. Days present in both lists
        // are untouched, so repeating the same selection changes nothing.
        foreach (DateTime tag in tage)
        {
          if (tageNeuDb.Count(t => t.Date == tag) == 0)
            {
              tempmatage newTag = new tempmatage();
              newTag.tempma_id = ta.tempma_id;
              newTag.tempmatage_datum = tag;
              DBService.BDE.AddTotempmatage(newTag);
            }
          
        }
        DBService.BDE.SaveChanges();
      }
     }

    /// <summary>
    /// Builds the person context menu. Person-specific entries (personal page, data sheet, hours
    /// report, password) appear only when a person is given. The expenses, hours-and-expenses,
    /// hours-and-vacation and yearly-update entries are offered in every case.
    /// </summary>
    public IEnumerable PersonGetMenuItems(Person person)
    {
      var ret = new ObservableCollection<ContextMenuItem>();
      DateTime date;
      ContextMenuItem parent;

      if(person != null)
      {
        if (_openSharepointPer && TableTxt.IsSharePoint())
        {
         var item = new ContextMenuItem { Text = "Personalseite öffnen", IconPath = "/MELVELIX;component/images/sharepoint.png", Action = Constants.ContextMenuActions.Personal_OpenSharepoint, Data = person, Id = person.Per.PerId };
            ret.Add(item);
        }

        // Each report entry carries the last day of a month as Data: first of the current month,
        // plus one month, minus one day. For example, any day in April gives 30 April.
        date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        parent = new ContextMenuItem { Text = string.Format("Personaldatenblatt {0:MMM}", DateTime.Today), IconPath = "/MELVELIX;component/images/document.png", Action = Constants.ContextMenuActions.Personal_PrintPersonaldatenblatt, Data = date.AddMonths(1).AddDays(-1) };
        ret.Add(parent);

        // Submenu for the twelve preceding months, from i = 1 back to i = 12. Each entry again
        // carries its own month's last day.
        for (int i = 1; i <= 12; i++)
        {
          var item = date.AddMonths(-i);
          var subItem = new ContextMenuItem { Text = string.Format("{0:MMM yyyy}", item), Action = Constants.ContextMenuActions.Personal_PrintPersonaldatenblatt, Data = item.AddMonths(1).AddDays(-1) };
          parent.SubItems.Add(subItem);
        }

        date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
       parent = new ContextMenuItem { Text = string.Format("Stundenabrechnung {0:MMM}", DateTime.Today), IconPath = "/MELVELIX;component/images/document.png", Action = Constants.ContextMenuActions.Personal_StundenabrechnungMonat, Data = date.AddMonths(1).AddDays(-1) };
        ret.Add(parent);

        for (int i = 1; i <= 12; i++)
        {
          var item = date.AddMonths(-i);
          var subItem = new ContextMenuItem { Text = string.Format("{0:MMM yyyy}", item), Action = Constants.ContextMenuActions.Personal_StundenabrechnungMonat, Data = item.AddMonths(1).AddDays(-1) };
          parent.SubItems.Add(subItem);
        }
      }

      date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
      parent = new ContextMenuItem { Text = string.Format("Spesenübersicht {0:MMM}", DateTime.Today), IconPath = "/MELVELIX;component/images/document.png", Action = Constants.ContextMenuActions.Personal_Spesen, Data = date.AddMonths(1).AddDays(-1) };
      ret.Add(parent);

      for (int i = 1; i <= 12; i++)
      {
        var item = date.AddMonths(-i);
        var subItem = new ContextMenuItem { Text = string.Format("{0:MMM yyyy}", item), Action = Constants.ContextMenuActions.Personal_Spesen, Data = item.AddMonths(1).AddDays(-1) };
        parent.SubItems.Add(subItem);
      }

      date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
      parent = new ContextMenuItem { Text = string.Format("Stunden- und Spesenabrechnung {0:MMM}", DateTime.Today), IconPath = "/MELVELIX;component/images/document.png", Action = Constants.ContextMenuActions.Personal_StundenSpesen, Data = date.AddMonths(1).AddDays(-1) };
      ret.Add(parent);

      for (int i = 1; i <= 12; i++)
      {
        var item = date.AddMonths(-i);
        var subItem = new ContextMenuItem { Text = string.Format("{0:MMM yyyy}", item), Action = Constants.ContextMenuActions.Personal_StundenSpesen, Data = item.AddMonths(1).AddDays(-1) };
        parent.SubItems.Add(subItem);
      }

      date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
      parent = new ContextMenuItem { Text = string.Format("Stunden- und Ferienguthaben {0:MMM}", DateTime.Today), IconPath = "/MELVELIX;component/images/document.png", Action = Constants.ContextMenuActions.Personal_StundenFerienguthaben, Data = date.AddMonths(1).AddDays(-1) };
      ret.Add(parent);

      for (int i = 1; i <= 12; i++)
      {
        var item = date.AddMonths(-i);
        var subItem = new ContextMenuItem { Text = string.Format("{0:MMM yyyy}", item), Action = Constants.ContextMenuActions.Personal_StundenFerienguthaben, Data = item.AddMonths(1).AddDays(-1) };
        parent.SubItems.Add(subItem);
      }

      // Resetting to warning is offered only for persons whose booking status is critical.
      if (person != null && person.Per.Per.txt_buchungstatus_id == TableTxt.CriticalId)
      {
        ret.Add(new ContextMenuItem { Text = "Status auf Warnung ändern", IconPath = "/MELVELIX;component/images/sign_warning.ico", Action = Constants.ContextMenuActions.Personal_SetWarning });
      }
      ret.Add(new ContextMenuItem { Text = "Jahresdaten aktualisieren", IconPath = "/MELVELIX;component/images/refresh.ico", Action = Constants.ContextMenuActions.Personal_UpdateJahresdaten });
      
        
      if (person != null)
      {
       var item = new ContextMenuItem { Text = "Passwort ändern", IconPath = "/MELVELIX;component/images/lock_edit.png", Action = Constants.ContextMenuActions.Personal_AenderePasswort, Data = person, Id = person.Per.PerId };
        ret.Add(item);
      }

      return ret;
    }

    public IEnumerable ArbeitszeitGetContextMenuItems(PerRegHolder pr)
    {
      var ret = new ObservableCollection<ContextMenuItem>();
      // In read-only mode no menu is returned at all: null, not an empty list. The other
      // detail-grid menu builders below follow the same rule.
      if (Sec.IsModelReadOnly) return null;
      var item = new ContextMenuItem { Text = "Neuer Eintrag", IconPath = "/MELVELIX;component/images/add.ico", Action = Constants.ContextMenuActions.Personal_NeueArbeitszeit };
      ret.Add(item);

      if (pr != null)
      {
        item = new ContextMenuItem { Text = "Eintrag löschen", IconPath = "/MELVELIX;component/images/delete.ico", Action = Constants.ContextMenuActions.Personal_ArbeitszeitLöschen };
        ret.Add(item);
      }

      return ret;
    }

    public IEnumerable JahreszeitenGetContextMenuItems(PerJahrHolder ph)
    {
      var ret = new ObservableCollection<ContextMenuItem>();
      if (Sec.IsModelReadOnly) return null;
      var item = new ContextMenuItem { Text = "Neuer Eintrag", IconPath = "/MELVELIX;component/images/add.ico", Action = Constants.ContextMenuActions.Personal_NeueJahreszeit };
      ret.Add(item);

      if (ph != null)
      {
        item = new ContextMenuItem { Text = "Eintrag löschen", IconPath = "/MELVELIX;component/images/delete.ico", Action = Constants.ContextMenuActions.Personal_JahreszeitLöschen };
        ret.Add(item);
      }

      return ret;
    }

    public IEnumerable JournalDokGetMenuItems(PerDokHolder dh)
    {
      var ret = new ObservableCollection<ContextMenuItem>();
      if (Sec.IsModelReadOnly) return null;
      var item = new ContextMenuItem { Text = "Neues Dokument", IconPath = "/MELVELIX;component/images/document_add.png", Action = Constants.ContextMenuActions.Personal_NeuesPerDok };
      ret.Add(item);

      // The template submenu under the new-document entry is filled from whichever document store
      // TableTxt.IsSharePoint selects.
      if(TableTxt.IsSharePoint())
        Sharepoint.GetPerTemplates(item);
      else 
        DbDokument.GetPerTemplates(item);

      if (dh != null)
      {
        item = new ContextMenuItem { Text = "Dokument kopieren", Action = Constants.ContextMenuActions.Personal_PerDokKopieren, IconPath = "/MELVELIX;component/images/copy.ico" };
        ret.Add(item);
       item = new ContextMenuItem { Text = "Dokument löschen", IconPath = "/MELVELIX;component/images/document_delete.png", Action = Constants.ContextMenuActions.Personal_DeletePerDok };
        ret.Add(item);
      }

      return ret;
    }

    public IEnumerable MobilienGetMenuItems(mobilienberechtigung mb)
    {
      var ret = new ObservableCollection<ContextMenuItem>();
      if (Sec.IsModelReadOnly) return null;
      var item = new ContextMenuItem { Text = "Neue Berechtigung", IconPath = "/MELVELIX;component/images/add.ico", Action = Constants.ContextMenuActions.Personal_NeueMobilienBerechtigung };
      ret.Add(item);

      if (mb != null)
      {
        item = new ContextMenuItem { Text = "Berechtigung löschen", IconPath = "/MELVELIX;component/images/delete.png", Action = Constants.ContextMenuActions.Personal_DeleteMobilienBerechtigung };
        ret.Add(item);
      }

      return ret;
    }

    public IEnumerable TemporärarbeiterGetMenuItems(TempMaHolder ta)
    {
      var ret = new ObservableCollection<ContextMenuItem>();
      if (Sec.IsModelReadOnly) return null;
      var item = new ContextMenuItem { Text = "Neuer Temporärarbeiter", IconPath = "/MELVELIX;component/images/add.ico", Action = Constants.ContextMenuActions.Personal_NeuerTemporärarbeiter };
      ret.Add(item);

      if (ta != null)
      {
        item = new ContextMenuItem { Text = "Einsatztage festlegen", IconPath = "/MELVELIX;component/images/calendar.png", Action = Constants.ContextMenuActions.Personal_EinsatztageTemporärarbeiter};
        ret.Add(item);
      }

      return ret;
    }



    /// <summary>
    /// Dispatches an action chosen from any of the menus above. per is the person the menu belongs
    /// to, obj is the clicked detail row (cast per case), and Data/Id/Pos carry what the menu
    /// builder stored.
    /// </summary>
    public void MenuAction(ContextMenuItem artikelMenu, Person per, object obj)
    {      
      BusyIndicator.SetBusy();
      switch (artikelMenu.Action)
      {
        case Constants.ContextMenuActions.Personal_OpenSharepoint:
          Sharepoint.OpenPer(per.Per.PerId);
          break;

        case Constants.ContextMenuActions.Personal_PrintPersonaldatenblatt:
          // The report cases cast Data back to the month-end DateTime that the menu builder
          // stored.
          OpenPersonaldatenblatt(new List<Person>{per}, (DateTime) artikelMenu.Data);
          break;

        case Constants.ContextMenuActions.Personal_StundenSpesen:
          OpenStundenSpesenAbrechnung(new List<Person> { per }, (DateTime)artikelMenu.Data);
          break;

        case Constants.ContextMenuActions.Personal_StundenabrechnungMonat:
          OpenStundenabrechnungMonat(new List<Person> { per }, (DateTime) artikelMenu.Data);
          break;

        // The expenses and hours-and-vacation reports ignore per and cover all rows of the grid.
        case Constants.ContextMenuActions.Personal_Spesen:
          OpenSpesen((DateTime)artikelMenu.Data);
          break;

        case Constants.ContextMenuActions.Personal_StundenFerienguthaben:
          OpenStundenFerienguthaben((DateTime)artikelMenu.Data);
          break;

        case Constants.ContextMenuActions.Personal_ArbeitszeitLöschen:
          var perReg = obj as PerRegHolder;
          if (perReg != null && per != null)
          {
            per.DeletePerReg(perReg);
          }
          break;

        case Constants.ContextMenuActions.Personal_JahreszeitLöschen:
          var perJahr = obj as PerJahrHolder;
          if (perJahr != null && per != null)
          {
            per.DeletePerJahr(perJahr);
          }
          break;

        case Constants.ContextMenuActions.Personal_NeueArbeitszeit:
          // New working-period and yearly rows start empty and are linked to the person through
          // PerId and Parent.
          per.Arbeitszeiten.Add(new PerRegHolder {PerReg = new perreg(), PerId = per.Per.PerId, Parent = per});
          break;

        case Constants.ContextMenuActions.Personal_NeueJahreszeit:
          per.Jahresdaten.Add(new PerJahrHolder { PerJahr = new perjahr(), PerId = per.Per.PerId, Parent = per });
          break;

        case Constants.ContextMenuActions.Personal_AenderePasswort:
          // The password dialog appears only when a user account is linked to this person's id.
          var user = DBService.BDE.user.Where(u => u.per_id == per.Per.PerId).FirstOrDefault();
          if(user == null)
          {
            BDEMessage.ShowError("Dieser Mitarbeiter hat kein Benutzerkonto zugeordnet!");
            break;
          }
            
          var passwordWindow = new ChangeWindow{Title = "Passworteingabe", Label = "Bitte geben Sie das neue Passwort für '" + user.user_name + "' ein:", PasswordMode = true, SaveButttonLabel = "Speichern", AcceptReturn = true};
          passwordWindow.ShowDialog();
          var save = passwordWindow.Saved;
          var pw = passwordWindow.Input;
          passwordWindow.Close();
          

          if (save)
          {
            // An empty or whitespace password is rejected once saving was requested. Cancelling
            // changes nothing.
            if(string.IsNullOrWhiteSpace(pw))
            {
              BDEMessage.ShowError("Das Passwort darf nicht leer sein!");
              break;
            }

            user.user_passwort = pw;
            DBService.BDE.UpdateObject(user);
            DBService.BDE.SaveChanges();
            BDEMessage.ShowInfo("Das Passwort wurde geändert.");
          }
          break;

        case Constants.ContextMenuActions.Dokument_Template:
          BusyIndicator.SetBusy();
          // A document row is created from a template. The first save assigns perdok_id, which
          // both the storage call and the final file name need.
          var perDok = new perdok
          {
            per_id = per.Per.PerId,
            perdok_erstelldatum = DateTime.Today,
            txt_doktype_id = artikelMenu.Id == 0 ? null : artikelMenu.Id,
            perdok_name = Utils.GetDokName(artikelMenu.Text),
            perdok_sharepointPath = Utils.GetDokName(artikelMenu.Text)
          };

          DBService.BDE.AddToperdok(perDok);
          DBService.BDE.SaveChanges();
          string path;
          // Both stores return the new document's storage id, or null on failure, and pass the
          // storage path back through out.
          if (TableTxt.IsSharePoint())
            perDok.perdok_sharepointId = Sharepoint.CreateDok("PER", "PersonalDOK", per.Per.PerId, (int) artikelMenu.Data, perDok.perdok_id, out path);
          else
            perDok.perdok_sharepointId = DbDokument.CreatePerDok(per.Per.PerId, (int)artikelMenu.Data, perDok.perdok_id, artikelMenu.Pos, out path);

          // On failure, the row saved above is marked for deletion, and the next SaveChanges
          // removes it from the database.
          if (perDok.perdok_sharepointId == null)
          {
            BDEMessage.ShowError("Das Dokument konnte nicht eingefügt werden!");
            DBService.BDE.DeleteObject(perDok);
          }
          else
          {
            // The final name puts the id before the extension. For example, template
            // "Vertrag.docx" with id 57 becomes "Vertrag_57.docx".
            perDok.perdok_name = Path.GetFileNameWithoutExtension(artikelMenu.Text) + "_" + perDok.perdok_id + Path.GetExtension(artikelMenu.Text);
            perDok.perdok_sharepointPath = path;
            DBService.BDE.UpdateObject(perDok);
            DBService.BDE.SaveChanges();
            var perDokHolder = new PerDokHolder {PerDok = perDok, Parent = per};
            // The newest document goes to the top of the journal.
            per.JournalDokumente.Insert(0, perDokHolder);

            if (JournalGrid != null)
            {
              JournalGrid.CurrentItem = perDokHolder;
              JournalGrid.CurrentColumn = JournalGrid.Columns[2];
              JournalGrid.BeginEdit();
            }
          }
          break;

        case Constants.ContextMenuActions.Personal_PerDokKopieren:
          var oldDokument = obj as PerDokHolder;
          if (per == null || oldDokument == null)
            return;

          // CopyNewDok saves the row and inserts its holder right after the original. The content
          // is copied afterwards; if that fails, the row is deleted and the holder removed again.
          var newPerDok = CopyNewDok(per, oldDokument);

          if (newPerDok == null)
            return;

          if (TableTxt.IsSharePoint())
            newPerDok.PerDok.perdok_sharepointId = Sharepoint.CopyPerDok(newPerDok, oldDokument.PerDok.perdok_id);
          else
            newPerDok.PerDok.perdok_sharepointId = DbDokument.CopyPerDok(newPerDok, oldDokument.PerDok.perdok_id);

          if (newPerDok.PerDok.perdok_sharepointId == null)
          {
            BDEMessage.ShowError("Das Dokument konnte nicht eingefügt werden!");
            DBService.BDE.DeleteObject(newPerDok.PerDok);
            per.JournalDokumente.Remove(newPerDok);
          }
          else
          {
            DBService.BDE.UpdateObject(newPerDok.PerDok);
            // Raising SyncImage refreshes the sync icon bound to the copied row.
            newPerDok.OnPropertyChanged(() => newPerDok.SyncImage);
          }

          DBService.BDE.SaveChanges();
          if (JournalGrid != null)
          {
            JournalGrid.CurrentItem = newPerDok;
            JournalGrid.CurrentColumn = JournalGrid.Columns[2];
            JournalGrid.BeginEdit();
          }
          break;

        case Constants.ContextMenuActions.Personal_DeletePerDok:
          var dok = obj as PerDokHolder;
          if (per != null && dok != null)
          {
            per.DeleteDok(dok);
          }
          break;

        case Constants.ContextMenuActions.Personal_NeueMobilienBerechtigung:
          // A new permission is only added to the person's collection, with its per_id set.
          if (per != null)
            per.Mobilienberechtigungen.Add(new mobilienberechtigung { per_id = per.Per.PerId });
          break;

        case Constants.ContextMenuActions.Personal_DeleteMobilienBerechtigung:
          if (per != null)
            per.DeleteMobilienBerechtigung(obj as mobilienberechtigung);
          break;

        case Constants.ContextMenuActions.Personal_NeuerTemporärarbeiter:
          if (per != null)
            per.Temporärarbeiter.Add(new TempMaHolder { TempMa = new tempma { per_id = per.Per.PerId } });
          break;

        case Constants.ContextMenuActions.Personal_DeleteTemporärarbeiter:
          if (per != null)
            per.DeleteTemporärarbeiter(obj as TempMaHolder);
          break;
        
        case Constants.ContextMenuActions.Personal_EinsatztageTemporärarbeiter:
          var tempMaHolder = obj as TempMaHolder;
          if (per != null && tempMaHolder != null)
          {
            // Opens the day picker and writes the selection straight to the database.
            SelectTemporärMitarbeiterTage(tempMaHolder.TempMa);
          }
          break;

        case Constants.ContextMenuActions.Personal_SetWarning:
          SetStatusToWarning(per);
          break;

        case Constants.ContextMenuActions.Personal_UpdateJahresdaten:
          UpdateJahresdaten();
          break;
      }
    }

    /// <summary>
    /// A document opens only once its storage id is set. The id check runs under dok_lock, and the
    /// opening itself runs outside the lock. Both stores get perdok_sharepointPath as the document
    /// path.
    /// </summary>
    public void OpenDok(PerDokHolder perDokHolder)
    {
      if (perDokHolder != null)
      {
        lock (TableLock.dok_lock)
        {
          if (perDokHolder.PerDok.perdok_sharepointId == null)
          {
            BDEMessage.ShowInfo("Das Dokument ist noch nicht im Sharepoint Server eingetragen. Bitte versuchen Sie es später nochmals.");
            return;
          }
        }

        if (TableTxt.IsSharePoint())
          Sharepoint.OpenDok(perDokHolder.PerDok.perdok_sharepointPath);
        else
          DbDokument.OpenPerDokument(perDokHolder.PerDok.perdok_id, perDokHolder.PerDok.perdok_sharepointPath);
      }
    }

    /// <summary>
    /// Drop handler. It remembers the target person for later document events, asks for the
    /// document type, creates one perdok per file, and saves once so every row has an id. It then
    /// hands the rows to the active store, forwarding deleteFiles.
    /// </summary>
    public void DragAndDropDok(Person per, StringCollection dropedFiles, bool deleteFiles)
    {
      _droppedPer = per;
      InsertFiles = false;
      var auswahlWindow = new ComboAuswahlWindow {DataContext = this};
      auswahlWindow.ShowDialog();

      if (InsertFiles)
      {
        var insertedDok = new List<perdok>();
        foreach (string filename in dropedFiles)
        {
          // InsertDokFile only adds to the context; the single SaveChanges below writes all rows.
          insertedDok.Add(InsertDokFile(per, filename).PerDok);
        }
        DBService.BDE.SaveChanges();

        if(TableTxt.IsSharePoint())
          Sharepoint.InsertPerDoks(insertedDok, deleteFiles);
        else
          DbDokument.InsertPerDokIntoDB(insertedDok, deleteFiles);
      }
    }

    public void ExecutePersonalFilter()
    {
      // Each call switches between showing all persons and active persons only.
      _allePersonenAnzeigen = !_allePersonenAnzeigen; 
      SetPersonalFilter();
    }

    public void SetPersonalFilter()
    {
      if(Grid != null)
      {
        // The filter acts on the grid's IsAktiv column, so Grid must contain a column with that
        // name.
        var column = Grid.Columns["IsAktiv"];

        if (_allePersonenAnzeigen)
        {
          // Showing everyone: the filter is cleared, and the button now offers going back to
          // active staff.
          column.ColumnFilterDescriptor.Clear();
          PersonenFilterText = "aktives Personal";
          PersonenFilterIcon = "/MELVELIX;component/images/usersDelete.ico";
        }
        else
        {
          column.ColumnFilterDescriptor.Clear();
          // Notifications are suspended around the change, so the grid refilters once, after the
          // distinct value true has been added.
          column.ColumnFilterDescriptor.SuspendNotifications();
          column.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(true);
          column.ColumnFilterDescriptor.ResumeNotifications();
          PersonenFilterText = "gesamtes Personal";
          PersonenFilterIcon = "/MELVELIX;component/images/usersAdd.ico";
        }
      }
    }

    /// <summary>
    /// Built on first access. It holds an add entry, a separator, one folder per document type of
    /// this customer without txt_sys, and the stored templates under their folders. Each folder's
    /// SubItems start with rename, delete, new template and a separator, so index 1 is the delete
    /// entry and a count of 4 means the folder is empty.
    /// </summary>
    public ObservableCollection<ContextMenuItem> TemplateMenu
    {
      get
      {
        if (_templateMenu == null)
        {
          _templateMenu = new ObservableCollection<ContextMenuItem>();
          var item = new ContextMenuItem { Text = "Neue Vorlageneinteilung", Action = Constants.ContextMenuActions.Dokument_NeueEinteilung, IconPath = "../images/add.ico" };
          _templateMenu.Add(item);
          _templateMenu.Add(new ContextMenuItem { Text = "––––––––––––––––––––––––"});

          var cMenu = new Dictionary<string, ContextMenuItem>();

          foreach (txt txt in TableTxt.Txt.Where(o => o.txt_art == "doktypePer" && o.kunde_id == Utils.KundeId && o.txt_sys == null).OrderBy(o => o.txt_name))
          {
            // Folders are keyed by name, so two types with the same name share one folder, which
            // keeps the first type's txt as Data.
            if (!cMenu.ContainsKey(txt.txt_name))
            {
              var startItem = new ContextMenuItem { Text = txt.txt_name, IconPath = "../images/folder.png", Data = txt };
              startItem.SubItems.Add(new ContextMenuItem { Text = "Einteilung umbenennen", Action = Constants.ContextMenuActions.Dokument_EinteilungUmbenennen, IconPath = "../images/umbenennen.png", Data = txt, Parent = startItem });
              startItem.SubItems.Add(new ContextMenuItem { Text = "Einteilung löschen", Action = Constants.ContextMenuActions.Dokument_EinteilungLöschen, IconPath = "../images/delete.ico", Data = txt, Parent = startItem });
              
              startItem.SubItems.Add(new ContextMenuItem { Text = "Neue Vorlage", Action = Constants.ContextMenuActions.Dokument_NeueVorlage, IconPath = "../images/add.ico", Data = txt, Parent = startItem });
              startItem.SubItems.Add(new ContextMenuItem { Text = "––––––––––––––––––––––––" });

              _templateMenu.Add(startItem);
              cMenu.Add(txt.txt_name, startItem);
            }
          }

          foreach (v_doktemplate template in DbDokument.PerTemplates.OrderBy(o => o.doktemplate_name))
          {
            // Templates whose type name has no folder are left out, as are those under
            // "Projektreport".
            if (cMenu.TryGetValue(template.txt_name, out var parent))
            {
              if (template.txt_name != "Projektreport")
              {
                item = new ContextMenuItem { Text = template.doktemplate_name, IconPath = "../images/document.ico", Data = template, Parent = parent };
                parent.SubItems.Add(item);
                // A folder that holds templates cannot be deleted: its delete entry at index 1 is
                // disabled.
                parent.SubItems[1].IsEnabled = false;
                item.SubItems.Add(new ContextMenuItem { Text = "Vorlage ersetzen", Action = Constants.ContextMenuActions.Dokument_VorlageUpdate, IconPath = "../images/refresh.ico", Data = template, Parent = item });
                item.SubItems.Add(new ContextMenuItem { Text = "Vorlage löschen", Action = Constants.ContextMenuActions.Dokument_VorlageLöschen, IconPath = "../images/delete.ico", Data = template, Parent = item });
              }
            }
          }
        }
        
        return _templateMenu;
      }
    }

    /// <summary>
    /// Dispatcher for the template menu. Unknown actions do nothing.
    /// </summary>
    public void TemplateMenuAction(ContextMenuItem contextMenuItem)
    {
      switch (contextMenuItem.Action)
      {
        case Constants.ContextMenuActions.Dokument_NeueEinteilung:
          NewClassification();
          break;
        case Constants.ContextMenuActions.Dokument_EinteilungLöschen:
          DeleteClassification(contextMenuItem);
          break;
        case Constants.ContextMenuActions.Dokument_EinteilungUmbenennen:
          RenameClassification(contextMenuItem);
          break;
        case Constants.ContextMenuActions.Dokument_NeueVorlage:
          NewTemplate(contextMenuItem);
          break;
        case Constants.ContextMenuActions.Dokument_VorlageUpdate:
          UpdateTemplate(contextMenuItem);
          break;
        case Constants.ContextMenuActions.Dokument_VorlageLöschen:
          DeleteTemplate(contextMenuItem);
          break;
        case Constants.ContextMenuActions.Dokument_TemplProduktivMitarbeiter:
          UpdateProduktivMitarbeiterTempate();
          break;
      }
    }

    /// <summary>
    /// Writes the yearly row for every active person. Vacation and overtime balances as of the last
    /// day of the previous year come from PersonaldatenDataSource, and the vacation entitlement
    /// comes from GetFerienstunden.
    /// </summary>
    private void UpdateJahresdaten()
    {
      var result = BDEMessage.ShowQuestion($"Wollen Sie wirklich die Jahresdaten für das Jahr {PersonalbestandJahr} aktualisieren?\nEs werden die Ferien- und Gleitzeitsalden aller aktiven Mitarbeiter aktualisiert.");
      if (result == false)
        return;

      BusyIndicator.SetBusy();

      // Yearly rows are keyed by 1 January of the selected year. The report is loaded for the day
      // before, 31 December of the previous year.
      var date = new DateTime(PersonalbestandJahr, 1, 1);
      var personalien = new List<Person>();
      foreach (var person in Personen.Where(o => o.IsAktiv)) personalien.Add(person);
      PersonaldatenDataSource.Per = personalien;
      PersonaldatenDataSource.LoadReport(date.AddDays(-1));

      foreach (var person in personalien)
      {
        // pd is null when the report has no row for this person, and the balances then become
        // null.
        var pd = PersonaldatenDataSource.Personaldaten.Where(o => o.PerId == person.Per.PerId).FirstOrDefault();
        var perJahr = person.Jahresdaten.Where(o => o.Datum == date).FirstOrDefault();

        // An existing row for that date is updated. Otherwise a new perjahr is added and appended
        // to the person's yearly data.
        if (perJahr == null)
        {
          var newPerjahr = new perjahr
          {
            per_id = person.Per.PerId,
            perjahr_datum = date,
            perjahr_saldoferienstd = pd?.SaldoFerien,
            perjahr_saldoueberstd = pd?.SaldoUeberstunden,
            perjahr_sollferienstd = GetFerienstunden(person, pd)
          };
          DBService.BDE.AddToperjahr(newPerjahr);
          perJahr = new PerJahrHolder { PerJahr = newPerjahr, Parent = person };
          person.Jahresdaten.Add(perJahr);
        }
        else
        {
          perJahr.SaldoFerienStd = pd?.SaldoFerien;
          perJahr.SaldoUeberStd = pd?.SaldoUeberstunden;
          perJahr.SollFerienStd = GetFerienstunden(person, pd);
          DBService.BDE.UpdateObject(perJahr.PerJahr);
        }

			  // Saving inside the loop commits each person separately, so an error part-way leaves
			  // the earlier persons already updated.
			  DBService.BDE.SaveChanges();
      }
    }

    /// <summary>
    /// Vacation entitlement for the selected year. Per-age values come from txt entries of kind
    /// "feriensaldo", keyed by age or by "Lehrling". The age before the birthday applies up to the
    /// birthday and the age reached applies after it. Each working period adds its share of the
    /// year on a 30/360 day count, weighted by its Arbeitszeit percentage. The total is rounded to
    /// half units and multiplied by GetStdProFerientag.
    /// </summary>
    private double? GetFerienstunden(Person per, PersonaldatenItem pd)
    {
      // Without a birth date no age can be determined, and the result is 0.
      if(!pd.Geburi.HasValue)
        return 0;
      var geburi = pd.Geburi.Value;
      var jetzt = new DateTime(PersonalbestandJahr, 1, 1);
      // alter is the age reached during the selected year; alterMinus1 is the age before the
      // birthday.
      var alter = jetzt.Year - geburi.Year;
      var alterMinus1 = alter - 1;
      // The birthday in the selected year. 29 February becomes the 28th, so the date exists in
      // every year.
      var stichtag = geburi.Month != 2 || geburi.Day != 29 ? new DateTime(jetzt.Year, geburi.Month, geburi.Day) : new DateTime(jetzt.Year, geburi.Month, 28);
      // Apprentice wage groups are found by name among active groups. Periods in these groups use
      // the apprentice value regardless of age.
      var lehrlinge = TableLohngruppe.Lohngruppe.Where(o => (o.lohngruppe_name.Contains("Lehrling") || o.lohngruppe_name.Contains("Lernender")) && o.lohngruppe_aktiv).Select(o => o.lohngruppe_id);
      var stdpro = TableTxt.GetStdProFerientag();
      var ret = 0.0;
      var txtVon = TableTxt.GetTxt("feriensaldo", (alterMinus1).ToString()).txt_name;
			var txtBis = TableTxt.GetTxt("feriensaldo", alter.ToString()).txt_name;
			var txtLehr = TableTxt.GetTxt("feriensaldo", "Lehrling").txt_name;
			// If any of the three entries is not a whole number, the result is 0.
			if (!(int.TryParse(txtVon, out var stdalterMinus1) && int.TryParse(txtBis, out var stdalter) && int.TryParse(txtLehr, out var stdlehr)))
				return 0;
			var anfangdesjahres = new DateTime(jetzt.Year, 1, 1);
      var enddesjahres = new DateTime(jetzt.Year, 12, 31);

      foreach (var arbeitszeit in per.Arbeitszeiten.OrderBy(o => o.Von))
      {
				// std applies before the birthday and stdAlter1 after it. For apprentice periods,
				// both equal the apprentice value.
				var std = arbeitszeit.LohngruppeId.HasValue && lehrlinge.Contains(arbeitszeit.LohngruppeId.Value) ? stdlehr : stdalterMinus1;
        var stdAlter1 = arbeitszeit.LohngruppeId.HasValue && lehrlinge.Contains(arbeitszeit.LohngruppeId.Value) ? stdlehr : stdalter;

				// Period covering the whole year. Example: birthday 15 May, std 20, stdAlter1 25,
				// 100 %. tstmonat = 4*30+14 = 134 and days360 = 226. Then 20*134/360 + 25*226/360
				// = 7.44 + 15.69 = 23.14, which rounds to 23.0 before scaling.
				if (arbeitszeit.Von <= anfangdesjahres && (!arbeitszeit.Bis.HasValue || arbeitszeit.Bis >= enddesjahres))
        {
          if (std == stdAlter1)
          {
            ret = std * (arbeitszeit.Arbeitszeit.GetValueOrDefault() / 100.0);
          }
          else
          {
            var tstmonat = (geburi.Month - 1) * 30 + Math.Min(geburi.Day - 1, 30);
            var days360 = 360 - tstmonat;
            var pensum1 = std * (tstmonat / 360.0) * (arbeitszeit.Arbeitszeit.GetValueOrDefault() / 100.0);
            var pensum2 = stdAlter1 * (days360 / 360.0) * (arbeitszeit.Arbeitszeit.GetValueOrDefault() / 100.0);
            ret = pensum1 + pensum2;
          }
        }
        else
        {
          // Partial period clipped to the year; an open end counts as 31 December.
          var von = arbeitszeit.Von > anfangdesjahres ? arbeitszeit.Von.Value : anfangdesjahres;
          var bis = arbeitszeit.Bis == null || arbeitszeit.Bis > enddesjahres ? enddesjahres : arbeitszeit.Bis.Value;
          if (von >= anfangdesjahres && bis <= enddesjahres && bis > von)
          {
            if (std == stdAlter1)
            {
              // 30/360 count from von to bis, both ends included. For example, 1 March to 31
              // December gives (11*30+30) − (2*30+0) = 300 days, and at std 20 and 80 % this adds
              // 20*300/360*0.8 = 13.33.
              var days360 = (bis.Month - 1) * 30 + Math.Min(bis.Day, 30) - ((von.Month - 1) * 30 + Math.Min(von.Day - 1, 30));
              ret += std * (days360 / 360.0) * (arbeitszeit.Arbeitszeit.GetValueOrDefault() / 100.0);
            }
            else
            {
              // A birthday strictly inside the period splits it: the part before the birthday uses
              // std and the rest uses stdAlter1.
              if (stichtag > von && stichtag < bis)
              {
                var days360 = (stichtag.Month - 1) * 30 + Math.Min(stichtag.Day - 1, 30) - ((von.Month - 1) * 30 + Math.Min(von.Day - 1, 30));
                ret += std * (days360 / 360.0) * (arbeitszeit.Arbeitszeit.GetValueOrDefault() / 100.0);
                days360 = (bis.Month - 1) * 30 + Math.Min(bis.Day, 30) - ((stichtag.Month - 1) * 30 + Math.Min(stichtag.Day - 1, 30));
                ret += stdAlter1 * (days360 / 360.0) * (arbeitszeit.Arbeitszeit.GetValueOrDefault() / 100.0);
              }
              else
              {
                var days360 = (bis.Month - 1) * 30 + Math.Min(bis.Day, 30) - ((von.Month - 1) * 30 + Math.Min(von.Day - 1, 30));
                // Otherwise the whole period uses one value. It is std when the period ends on or
                // before the birthday, and stdAlter1 when it starts on or after it.
                if (stichtag > von)
                {
                  ret += std * (days360 / 360.0) * (arbeitszeit.Arbeitszeit.GetValueOrDefault() / 100.0);
                }
                else
                {
                  ret += stdAlter1 * (days360 / 360.0) * (arbeitszeit.Arbeitszeit.GetValueOrDefault() / 100.0);
                }
              }
            }
          }
        }
      }
      return FerienRunden05(ret) * stdpro;
    }

    double FerienRunden05(double value)
    {
      // Rounds to the nearest 0.5 with Math.Round's default to-even rule at midpoints: 13.33 →
      // 13.5, 22.75 → 23.0, 23.25 → 23.0.
      return Math.Round(value / 0.5) * 0.5;
    }

    /// <summary>
    /// Sets the booking status to warning. The BackgroundBrush notification recolours the row, then
    /// the change is saved.
    /// </summary>
    private void SetStatusToWarning(Person per)
    {
      per.Per.Per.txt_buchungstatus_id = TableTxt.WarnungId;
      per.OnPropertyChanged(() => per.BackgroundBrush);
      DBService.BDE.UpdateObject(per.Per.Per);
      DBService.BDE.SaveChanges();
    }

    /// <summary>
    /// Exports one spreadsheet row per grid row: entry date, corrected service years, the date of
    /// the latest service anniversary, and birthday fields. Age is the age reached in the selected
    /// year.
    /// </summary>
    private void ExecuteJubilare()
    {
        var header = new List<string>() { "Name / Vorname", /* Name */ "Eintritt", /* AdministrativesDatum */ "Dienstjahr (Korrektur verrechnet)", /* Dienstalter */ "Stichtag Dienstjahr", /* Stichtag */ "Alter", /* Alter */ "Geburtstag Datum", /* Geburtstag Datum */ "Geburtstag Monat", /* Geburtstag Monat */ "Geburtstag Tag", /* Geburtstag Tag */ };
        var data = new List<List<object>>();
        foreach (Person per in Grid.Items)
        {
          // The status output is not needed here and is discarded.
          GetEintrittundDienstjahre(per.Per.Per.per_korrekturdienstalter ?? 0, per.Arbeitszeiten, out var dienstalter, out var stichtag, out var _);
          var alter = (int?)null;
          var geburtstagmonat = (int?)null;
          var geburtstagtag = (int?)null;
          if (per.Per.Per.per_gebu != null)
            {
              alter = PersonalbestandJahr - per.Per.Per.per_gebu.Value.Year;
              geburtstagmonat = per.Per.Per.per_gebu.Value.Month;
              geburtstagtag = per.Per.Per.per_gebu.Value.Day;
            }
          data.Add(new List<object>() {per.Adr.adr_nachname + " " + per.Adr.adr_vorname, /* Name */ per.Eintrittsdatum, /* AdministrativesDatum */ dienstalter, /* Dienstalter */ stichtag, /* Stichtag */ alter, /* Alter */ per.Per.Per.per_gebu, /* Geburtstag Datum */ geburtstagmonat, /* Geburtstag Monat */ geburtstagtag, /* Geburtstag Tag */});
        }
        Office.ExportPersonendatenToExcel("Jubiläumsliste", $"Jubiläums- & Geburtstagsliste {new DateTime(PersonalbestandJahr, PersonalbestandMonat, 1):MMM yyyy}", header, data);
    }

    private void ExecuteTelefonliste()
    {
        var header = new List<string>() { "Vorname", "Nachname", "Strasse", "PLZ", "Wohnort", "Telefon P/G", "Mobile", "Telefon I", "E-Mail P/G" };
        var data = new List<List<object>>();
        foreach (Person per in Grid.Items)
        {
          // Private and business values are joined with "/" only when both exist. Otherwise the
          // two are concatenated, which yields whichever one is set.
          data.Add(new List<object>() { per.Adr.adr_vorname, per.Adr.adr_nachname, per.Adr.adr_strasse, per.Adr.adr_plz, per.Adr.adr_wohnort, !string.IsNullOrEmpty(per.Adr.adr_telefonP) && !string.IsNullOrEmpty(per.Adr.adr_telefonG) ? per.Adr.adr_telefonP + "/" + per.Adr.adr_telefonG : per.Adr.adr_telefonP + per.Adr.adr_telefonG, per.Adr.adr_mobil, per.Adr.adr_telefonI, !string.IsNullOrEmpty(per.Adr.adr_emailP) && !string.IsNullOrEmpty(per.Adr.adr_emailG) ? per.Adr.adr_emailP + "/" + per.Adr.adr_emailG : per.Adr.adr_emailP + per.Adr.adr_emailG });
        }
        Office.ExportPersonendatenToExcel("Telefonliste", $"Telefonliste {new DateTime(PersonalbestandJahr, PersonalbestandMonat, 1):MMM yyyy}", header, data);
    }

    private void ExecutePersonendaten()
    {
        var header = new List<string>() { "Personalnummer", "Vorname", "Nachname", "Strasse", "PLZ", "Wohnort", "Geschlecht", /* Geschlecht */ "Geburtsdatum", "Lohngruppe", "Anstellung", "Bankverbindung", "Ausbildung", "AHV-Nummer", "Zivilstand", "Heimatort", "Standort", "Status", "Telefon P/G", "Mobile", "Telefon I", "E-Mail P/G", "Eintrittsdatum", "Austrittsdatum", "Dienstjahr (Korrektur verrechnet)", "Stichtag Dienstjahr", "Alter", "Geburtstag Datum", "Geburtstag Monat", "Geburtstag Tag" };
        var data = new List<List<object>>();
        foreach (Person per in Grid.Items)
        {
          GetEintrittundDienstjahre(per.Per.Per.per_korrekturdienstalter ?? 0, per.Arbeitszeiten, out var dienstalter, out var stichtag, out var _);
          var alter = (int?)null;
          var geburtstagmonat = (int?)null;
          var geburtstagtag = (int?)null;
          if (per.Per.Per.per_gebu != null)
            {
              alter = PersonalbestandJahr - per.Per.Per.per_gebu.Value.Year;
              geburtstagmonat = per.Per.Per.per_gebu.Value.Month;
              geburtstagtag = per.Per.Per.per_gebu.Value.Day;
            }
          // Gender, education and civil status ids are resolved to their names through
          // TableTxt.GetTxt.
          data.Add(new List<object>() { per.Per.PerNr, per.Adr.adr_vorname, per.Adr.adr_nachname, per.Adr.adr_strasse, per.Adr.adr_plz, per.Adr.adr_wohnort, TableTxt.GetTxt(per.Per.Per.txt_geschlecht_id).txt_name /*Geschlecht*/, per.Per.Per.per_gebu, per.LohngruppeName, per.AnstellungName, per.Per.Bank, TableTxt.GetTxt(per.Per.AusbildungId).txt_name /*Ausbildung*/, per.Per.Ahv, TableTxt.GetTxt(per.Per.ZivilId).txt_name /*Zivilstand*/, per.Per.Heimatort, per.Standort, per.Adr.adr_activ ? "Aktiv" : "Passiv" /*Status*/, !string.IsNullOrEmpty(per.Adr.adr_telefonP) && !string.IsNullOrEmpty(per.Adr.adr_telefonG) ? per.Adr.adr_telefonP + "/" + per.Adr.adr_telefonG : per.Adr.adr_telefonP + per.Adr.adr_telefonG, per.Adr.adr_mobil, per.Adr.adr_telefonI, !string.IsNullOrEmpty(per.Adr.adr_emailP) && !string.IsNullOrEmpty(per.Adr.adr_emailG) ? per.Adr.adr_emailP + "/" + per.Adr.adr_emailG : per.Adr.adr_emailP + per.Adr.adr_emailG, per.Eintrittsdatum, per.Austrittsdatum, dienstalter, stichtag, alter, per.Per.Per.per_gebu, geburtstagmonat, geburtstagtag });
        }
        Office.ExportPersonendatenToExcel("Personendaten", $"Personendaten {new DateTime(PersonalbestandJahr, PersonalbestandMonat, 1):MMM yyyy}", header, data);
    }

    /// <summary>
    /// Builds a payroll XML file for the month of date. Each grid person with an AHV number gets up
    /// to three Mitarbeiter records (lunch count, private kilometres, expense amount), each written
    /// only when its value is not "0". The user then chooses where to save the file.
    /// </summary>
    private void ExecuteExportLohndaten(DateTime date)
    {
      var stdList = DBService.BDE.v_JahresStd.Where(v => v.jahr == date.Year && v.monat == date.Month).ToList();
      var perjahrList = DBService.BDE.v_perjahr.Where(v => v.jahr == date.Year).ToList();

      // The window runs from the last second of the previous month to the last second of this
      // month. Only hour records with a lunch or with private kilometres are loaded.
      var datumVormonat = new DateTime(date.Year, date.Month, 1).AddSeconds(-1);
      var datumMonat = new DateTime(date.Year, date.Month, 1).AddMonths(1).AddSeconds(-1);
      var stdAndKm = DBService.BDE.std.Where(s => s.std_datum > datumVormonat && s.std_datum < datumMonat && (s.std_mittagessen == true || s.std_kmprivat > 0)).ToList();

      var spesenList = DBService.BDE.v_spesen.Where(v => v.jahr == date.Year && v.monat == date.Month).ToList();
      var lohnartMahlzeit = TableTxt.GetTxtByName("export_lohndaten", "Lohnart Mittagessen").txt_sys;
      var lohnartSpesen = TableTxt.GetTxtByName("export_lohndaten", "Lohnart Spesen").txt_sys;
      var lohnartKm = TableTxt.GetTxtByName("export_lohndaten", "Lohnart Kilometer").txt_sys;

      var pList = new List<Person>();
      foreach (Person dso in Grid.Items)
        pList.Add(dso);

      XmlDocument doc = new XmlDocument();
      XmlElement root = doc.CreateElement("europa3000_Payroll");
      doc.AppendChild(root);

      foreach (var per in pList)
      {
        // Persons without an AHV number are left out of the export.
        if (string.IsNullOrWhiteSpace(per.Per.Ahv))
          continue;

        // typ 0, 1 and 2 each build the same header fields, followed by the lunch, kilometre or
        // expense part.
        for (int typ = 0; typ <= 2; typ++)
        {
          XmlElement xmpl = doc.CreateElement("Mitarbeiter");

          XmlElement node = doc.CreateElement("AHV-Nummer");
          node.InnerText = per.Per.Ahv;
          xmpl.AppendChild(node);
         
          node = doc.CreateElement("Geburtsdatum");
          node.InnerText = per.Per.Geburi == null ? null : per.Per.Geburi.Value.ToString("dd.MM.yyyy");
          xmpl.AppendChild(node);

          node = doc.CreateElement("Anrede");
					node.InnerText = per.Adr.adr_anrede;
          xmpl.AppendChild(node);

          node = doc.CreateElement("Vorname");
          node.InnerText = per.Adr.adr_vorname;
          xmpl.AppendChild(node);

          node = doc.CreateElement("Nachname");
          node.InnerText = per.Adr.adr_nachname;
          xmpl.AppendChild(node);

          node = doc.CreateElement("Strasse");
          node.InnerText = per.Adr.adr_strasse;
          xmpl.AppendChild(node);

          node = doc.CreateElement("PLZ");
          node.InnerText = per.Adr.adr_plz;
          xmpl.AppendChild(node);

          node = doc.CreateElement("Ort");
          node.InnerText = per.Adr.adr_wohnort;
          xmpl.AppendChild(node);

          node = doc.CreateElement("Monat");
          node.InnerText = date.Month.ToString();
          xmpl.AppendChild(node);

          node = doc.CreateElement("Jahr");
          node.InnerText = date.Year.ToString();
          xmpl.AppendChild(node);

					var datumStart = new DateTime(date.Year, date.Month, 1);
          var datumEnde = datumStart.AddMonths(1).AddDays(-1);

          var attr = doc.CreateAttribute("FORMAT");
					attr.Value = "dd.MM.yyyy";

          node = doc.CreateElement("Date_Start");
          node.Attributes.Append(attr);
          node.InnerText = datumStart.ToString("dd.MM.yyyy");
          xmpl.AppendChild(node);

          attr = doc.CreateAttribute("FORMAT");
          attr.Value = "dd.MM.yyyy";

					node = doc.CreateElement("Date_End");
          node.Attributes.Append(attr);
					node.InnerText = datumEnde.ToString("dd.MM.yyyy");
          xmpl.AppendChild(node);

          node = doc.CreateElement("Input_Type");
          node.InnerText = "4";
          xmpl.AppendChild(node);

					attr = doc.CreateAttribute("FORMAT");
					attr.Value = "dd.MM.yyyy";

          node = doc.CreateElement("Created_On");
          node.Attributes.Append(attr);
          node.InnerText = DateTime.Now.ToString("dd.MM.yyyy");
          xmpl.AppendChild(node);

          node = doc.CreateElement("Data_Origin");
          node.InnerText = "14";
          xmpl.AppendChild(node);

          var write = false;
          if (typ == 0)
          {
            node = doc.CreateElement("LACode");
            node.InnerText = lohnartMahlzeit;
            xmpl.AppendChild(node);

            node = doc.CreateElement("LAText");
            node.InnerText = "Mittagessen";
            xmpl.AppendChild(node);

            node = doc.CreateElement("Anzahl");
            // Lunch count is the number of the person's hour records in the window that have
            // std_mittagessen set.
            node.InnerText = stdAndKm.Count(s => s.per_id == per.Per.PerId && s.std_mittagessen).ToString();
            xmpl.AppendChild(node);
            
            if (node.InnerText != "0")
              write = true;
          }
          
          if (typ == 1)
          {
            node = doc.CreateElement("LACode");
            node.InnerText = lohnartKm;

            xmpl.AppendChild(node);
            node = doc.CreateElement("LAText");
            node.InnerText = "Kilometer";
            xmpl.AppendChild(node);

            node = doc.CreateElement("Anzahl");
            // Kilometres are the sum of std_kmprivat over the person's loaded records; records
            // loaded only for a lunch contribute their kilometre value as well.
            node.InnerText = stdAndKm.Where(s => s.per_id == per.Per.PerId).Sum(s => s.std_kmprivat).ToString();
            xmpl.AppendChild(node);

            if (node.InnerText != "0")
              write = true;
          }
          
          if (typ == 2)
          {
            node = doc.CreateElement("LACode");
            node.InnerText = lohnartSpesen;
            xmpl.AppendChild(node);

            node = doc.CreateElement("LAText");
            node.InnerText = "Spesen";
            xmpl.AppendChild(node);

            node = doc.CreateElement("Betrag");
            // Expense amount comes from the person's first v_spesen row for the month, or 0 when
            // there is none.
            node.InnerText = (spesenList.Where(p => p.per_id == per.Per.PerId).Select(s => s.spesen).FirstOrDefault() ?? 0).ToString();
            xmpl.AppendChild(node);

            if (node.InnerText != "0")
              write = true;
          }

          // Records with a zero value are dropped, so a person may appear with fewer than three
          // records, or not at all.
          if(write)
            root.AppendChild(xmpl);
        }
      }
      
      System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
      dialog.Title = "Lohndaten-Export";
      dialog.DefaultExt = "*.xml";               
      dialog.RestoreDirectory = true;
      dialog.AddExtension = true;
      dialog.Filter = "XML-Dateien |*.xml";
      
      using (var sfd = dialog)  // SaveFileDialog
      {
        var result = sfd.ShowDialog();

        if (result == System.Windows.Forms.DialogResult.Cancel)
          return;

        var zielPath = sfd.FileName;
        // An existing file at the chosen path is deleted before saving.
        if (File.Exists(zielPath))
          File.Delete(zielPath);

        doc.Save(zielPath);
      }
    }

    /// <summary>
    /// Computes service years as of the selected month. It walks each working period day by day,
    /// counting every distinct calendar year up to PersonalbestandJahr, starting from -1 so the
    /// first year counts as 0. stichtag is the first period's start plus that many years, and
    /// korrektur is added last. Example: a start in March of year Y, open-ended, with June of Y+3
    /// selected, gives years Y..Y+3, so dj = 3 and stichtag is March of Y+3.
    /// </summary>
    private void GetEintrittundDienstjahre(int korrektur, ObservableCollection<PerRegHolder> arbeitszeiten, out int? dj, out DateTime? stichtag, out string status)
    {
      var jahre = new Dictionary<int, int>();
      var todayMonat = PersonalbestandJahr * 12 + PersonalbestandMonat;
      var first = true;
      dj = -1;
      status = "Passiv";
      stichtag = null;

      foreach (PerRegHolder reg in arbeitszeiten.OrderBy(o => o.Von))
      {
        // Months are compared as Year*12+Month. An open end counts as the selected month.
        var regbis = reg.Bis == null ? todayMonat : reg.Bis.Value.Year * 12 + reg.Bis.Value.Month;
        if (reg.Von != null)
        {
          var datum = reg.Von.Value;
          if (first)
          {
            // stichtag comes from the earliest period, because periods are visited in order of
            // Von.
            stichtag = datum;
            first = false;
          }

          var datumMonat = datum.Year * 12 + datum.Month;

          // The loop runs until the first day after the end month. Years after PersonalbestandJahr
          // are not counted.
          while (datumMonat <= regbis)
          {
            if (datum.Year <= PersonalbestandJahr && !jahre.ContainsKey(datum.Year))
            {
              jahre.Add(datum.Year, 0);
              dj = dj+1;
            }

            datum = datum.AddDays(1);
            datumMonat = datum.Year * 12 + datum.Month;
            
						// Reaching a day inside the selected month marks the person as active.
						if (datumMonat == todayMonat)
              status = "Aktiv";
          }
        }
      }
      // When no year was counted, for instance when no period has a start, the result is 0.
      if (dj == -1)
				dj = 0;

      stichtag = stichtag?.AddYears(dj.GetValueOrDefault());
      dj = dj + korrektur;
    }

    /// <summary>
    /// Stores or replaces the single template named "MitarbeiterProduktivitaet" without a type. On
    /// error the entity is detached, so a later SaveChanges does not try to write it again.
    /// </summary>
    private void UpdateProduktivMitarbeiterTempate()
    {
      doktemplate dok = null;
      try
      {
				var dialog = new OpenFileDialog {DefaultExt = ".*", Filter = "Alle Dateien (*.*)|*.*"};
        var result = dialog.ShowDialog();

        if (result == false)
          return;

        BusyIndicator.SetBusy();

        var file = new FileInfo(dialog.FileName);

        // Looking it up by the fixed name with txt_id_type null keeps it apart from templates that
        // belong to a folder.
        dok = DBService.BDE.doktemplate.Where(o => o.doktemplate_name == "MitarbeiterProduktivitaet"  && o.txt_id_type == null).FirstOrDefault();

        if (dok == null)
        {
          dok = new doktemplate
          {
						doktemplate_name = "MitarbeiterProduktivitaet",
           doktemplate_ext = file.Extension,
            doktemplate_value = File.ReadAllBytes(dialog.FileName),
          };
          DBService.BDE.AddTodoktemplate(dok);
        }
        else
        {
          dok.doktemplate_ext = file.Extension;
          dok.doktemplate_value = File.ReadAllBytes(dialog.FileName);
          DBService.BDE.UpdateObject(dok);
        }
        DBService.BDE.SaveChanges();
      }
      catch (Exception ex)
      {
        BDEMessage.ShowError("Die Vorlage konnte nicht gespeichert werden", ex);
        if (dok != null)
          DBService.BDE.Detach(dok);
      }
    }

    /// <summary>
    /// Adds a classification as a txt row of kind "doktypePer" for this customer, updates the
    /// cached TableTxt lists, and adds a folder with the standard four entries to the template
    /// menu. _templateMenu must already have been built through TemplateMenu.
    /// </summary>
    private void NewClassification()
    {
      var einteilungName = "";
      var result = BDEMessage.ShowInput("Neue Einteilung", "Bitte geben Sie den Namen der neuen Vorlageneinteilung ein:", ref einteilungName);

      if (result == false)
        return;

      var newTxt = new txt { txt_name = einteilungName, txt_art = "doktypePer", kunde_id = Utils.KundeId };
      DBService.BDE.AddTotxt(newTxt);
      DBService.BDE.SaveChanges();

      // The cache is updated after SaveChanges, so txt_id is set before it is used as a dictionary
      // key.
      TableTxt.Txt.Add(newTxt);
      TableTxt.TxtDictionary.Add(newTxt.txt_id, newTxt);
      var startItem = new ContextMenuItem { Text = einteilungName, IconPath = "../images/folder.png", Data = newTxt };
      startItem.SubItems.Add(new ContextMenuItem { Text = "Einteilung umbenennen", Action = Constants.ContextMenuActions.Dokument_EinteilungUmbenennen, IconPath = "../images/umbenennen.png", Data = newTxt, Parent = startItem });
      startItem.SubItems.Add(new ContextMenuItem { Text = "Einteilung löschen", Action = Constants.ContextMenuActions.Dokument_EinteilungLöschen, IconPath = "../images/delete.ico", Data = newTxt, Parent = startItem });
      startItem.SubItems.Add(new ContextMenuItem { Text = "Neue Vorlage", Action = Constants.ContextMenuActions.Dokument_NeueVorlage, IconPath = "../images/add.ico", Data = newTxt, Parent = startItem });
      startItem.SubItems.Add(new ContextMenuItem { Text = "––––––––––––––––––––––––" });
      _templateMenu.Insert(_templateMenu.Count - 2, startItem);
    }

    private void RenameClassification(ContextMenuItem contextMenuItem)
    {
      // Data holds the folder's txt, and Parent is the folder item whose caption changes after
      // saving.
      var txt = contextMenuItem.Data as txt;
      var newname = txt?.txt_name;

      if (txt == null || !BDEMessage.ShowInput("BDE", "Bitte geben Sie den neuen Namen ein:", ref newname))
        return;

      BusyIndicator.SetBusy();
      txt.txt_name = newname;

      DBService.BDE.UpdateObject(txt);
      DBService.BDE.SaveChanges();

      contextMenuItem.Parent.Text = newname;
    }

    private void DeleteClassification(ContextMenuItem contextMenuItem)
    {
      var txt = contextMenuItem.Data as txt;

      if (txt == null || !BDEMessage.ShowQuestion($"Wollen Sie wirklich die Einteilung '{txt.txt_name}' löschen?"))
        return;

      try
      {
        BusyIndicator.SetBusy();

        // id is captured before the deletion, for the dictionary removal that follows.
        var id = txt.txt_id;

        DBService.BDE.DeleteObject(txt);
        DBService.BDE.SaveChanges();

        TableTxt.Txt.Remove(txt);
        TableTxt.TxtDictionary.Remove(id);
        // The folder item is the parent of the clicked delete entry.
        _templateMenu.Remove(contextMenuItem.Parent);
      }
      catch (Exception ex)
      {
        BDEMessage.ShowError("Die Einteilung konnte nicht gelöscht werden", ex);
        // Detaching drops the failed deletion from the context, so later saves do not repeat it.
        DBService.BDE.Detach(txt);
      }
    }

    private void NewTemplate(ContextMenuItem contextMenuItem)
    {
      CreateTemplate(contextMenuItem, null);
    }

    private void UpdateTemplate(ContextMenuItem contextMenuItem)
    {
      CreateTemplate(contextMenuItem, contextMenuItem.Data as v_doktemplate);
    }

    /// <summary>
    /// Shared by new and replace. With dt null, a new template is created in the clicked folder:
    /// Data is the folder's txt and Parent is the folder item. With dt set, only the stored file
    /// content of that template changes and the menu is left as it is.
    /// </summary>
    private void CreateTemplate(ContextMenuItem contextMenuItem, v_doktemplate dt)
    {
      doktemplate dok = null;

      try
      {
				var dialog = new OpenFileDialog {DefaultExt = ".*", Filter = "Alle Dateien (*.*)|*.*"};
        var result = dialog.ShowDialog();

        if (result == false)
          return;

        BusyIndicator.SetBusy();

        var templateName = Path.GetFileNameWithoutExtension(dialog.FileName);
        var ext = Path.GetExtension(dialog.FileName);
        var txt = contextMenuItem.Data as txt;

        if (dt == null)
        {
          dok = new doktemplate
          {
            doktemplate_name = templateName,
            doktemplate_ext = ext,
            txt_id_type = txt?.txt_id,
            doktemplate_value = File.ReadAllBytes(dialog.FileName),
            kunde_id = Utils.KundeId
          };
          DBService.BDE.AddTodoktemplate(dok);
        }
        else
        {
          // Replacing keeps name, extension and folder; only doktemplate_value changes.
          dok = DBService.BDE.doktemplate.Where(o => o.doktemplate_id == dt.doktemplate_id).FirstOrDefault();

          if (dok != null)
          {
            dok.doktemplate_value = File.ReadAllBytes(dialog.FileName);
            DBService.BDE.UpdateObject(dok);
          }
        }
        DBService.BDE.SaveChanges();

        // After saving, doktemplate_id exists. A matching v_doktemplate is added to
        // DbDokument.Templates and to the folder menu, whose delete entry is then disabled.
        if (dt == null)
        {
          dt = new v_doktemplate
          {
            doktemplate_id = dok.doktemplate_id, 
            txt_name = txt?.txt_name,
            txt_id_type = txt?.txt_id,
            txt_art = txt?.txt_art,
            doktemplate_ext = ext,
            doktemplate_name = templateName,
            kunde_id = Utils.KundeId
          };
          DbDokument.Templates.Add(dt);

          var item = new ContextMenuItem { Text = dt.doktemplate_name, IconPath = "../images/document.ico", Data = dt, Parent = contextMenuItem.Parent };
          item.SubItems.Add(new ContextMenuItem { Text = "Ersetzen", Action = Constants.ContextMenuActions.Dokument_VorlageUpdate, IconPath = "../images/refresh.ico", Data = dt, Parent = item });
          item.SubItems.Add(new ContextMenuItem { Text = "Löschen", Action = Constants.ContextMenuActions.Dokument_VorlageLöschen, IconPath = "../images/delete.ico", Data = dt, Parent = item });
          contextMenuItem.Parent.SubItems.Add(item);
          contextMenuItem.Parent.SubItems[1].IsEnabled = false;
        }
      }
      catch (Exception ex)
      {
        BDEMessage.ShowError("Die Vorlage konnte nicht erstellt werden", ex);
        if (dok != null)
          DBService.BDE.Detach(dok);
      }
    }

    /// <summary>
    /// Deletes the template row and its menu entry; contextMenuItem.Parent is the template item and
    /// its Parent is the folder. When the folder is back to its four standard entries, its delete
    /// entry is enabled again.
    /// </summary>
    private void DeleteTemplate(ContextMenuItem contextMenuItem)
    {
      var item = contextMenuItem.Data as v_doktemplate;

      if (item == null || !BDEMessage.ShowQuestion($"Wollen Sie wirklich das Template '{item.doktemplate_name}' löschen?"))
        return;

      BusyIndicator.SetBusy();
      var dok = DBService.BDE.doktemplate.Where(o => o.doktemplate_id == item.doktemplate_id).FirstOrDefault();

      if (dok != null)
      {
        DBService.BDE.DeleteObject(dok);
        DBService.BDE.SaveChanges();
        DbDokument.Templates.Remove(item);
      }

      // The menu entry is removed even when no database row was found.
      contextMenuItem.Parent.Parent.SubItems.Remove(contextMenuItem.Parent);

      if (contextMenuItem.Parent.Parent.SubItems.Count == 4)
        contextMenuItem.Parent.Parent.SubItems[1].IsEnabled = true;
    }

    private void ExecutePersonalbestandDatum()
    {
      ExecutePersonalbestandHelp(PersonalbestandMonat, PersonalbestandJahr);
    }

    private void ExecutePersonalbestandCurrent()
    {
      ExecutePersonalbestandHelp(DateTime.Today.Month, DateTime.Today.Year);
    }

    /// <summary>
    /// Changes the snapshot month, reinitialises every person's data for the first day of that
    /// month, and resets the grid to active persons only.
    /// </summary>
    private void ExecutePersonalbestandHelp(int monat, int jahr)
    {
      PersonalbestandMonat = monat;
      PersonalbestandJahr = jahr;
      PersonalbestandText = string.Format("Bestand {0:00}.{1}", PersonalbestandMonat, PersonalbestandJahr);
      foreach (Person person in Personen)
      {
        person.InitPersonalData(new DateTime(jahr, monat, 1));
      }
      _allePersonenAnzeigen = false;
      SetPersonalFilter();
    }

    /// <summary>
    /// Saves a copy of the row with the same type, path and template and the name prefixed "Kopie
    /// ", and inserts its holder right after the original. After an error it returns null and the
    /// row is detached.
    /// </summary>
    private PerDokHolder CopyNewDok(Person per, PerDokHolder pdh)
    {
      var perdok = new perdok
      {
        per_id = per.Per.PerId,
        perdok_erstelldatum = DateTime.Today,
        txt_doktype_id = pdh.DokTypeId,
        perdok_name = "Kopie " + pdh.PerDokName,
        perdok_sharepointPath = pdh.DokumentPfad,
        perdok_sharepointVorlage = pdh.PerDok.perdok_sharepointVorlage
      };

      try
      {
        DBService.BDE.AddToperdok(perdok);
        DBService.BDE.SaveChanges();
        var newPerDok = new PerDokHolder { PerDok = perdok, Parent = per };
        var index = per.JournalDokumente.IndexOf(pdh);
        per.JournalDokumente.Insert(index + 1, newPerDok);
        return newPerDok;
      }
      catch (Exception ex)
      {
        BDEMessage.ShowError("Das Dokument konnte nicht kopiert werden", ex);
        DBService.BDE.Detach(perdok);
        return null;
      }
    }

    /// <summary>
    /// Event handler: updates the location of a loaded person. Persons not in the list are ignored.
    /// </summary>
    private void ChangeStandortEvent(int perId, int standortId)
    {
      var person = Personen.Where(o => o.Per.PerId == perId).FirstOrDefault();
      if (person != null)
      {
        person.StandortId = standortId;
        person.Standort = TableStandort.GetStandort(standortId);
      }
    }

    /// <summary>
    /// Recalculates the hours of the affected person on a background worker.
    /// </summary>
    private void ChangeStdFreigabe(std item)
    {
      var person = Personen.Where(o => o.Per.PerId == item.per_id).FirstOrDefault();
      if (person != null)
      {
        var bw = new BackgroundWorker();
        bw.DoWork += person.UpdateStunden;
        bw.RunWorkerAsync();
      }
    }

    /// <summary>
    /// Applies document events to the person of the last drop. A null item means the document with
    /// that id was removed. A known id refreshes its sync icon, and an unknown one is added to the
    /// journal.
    /// </summary>
    private void ChangePerDokument(perdok item, int id)
    {
      if (_droppedPer != null)
      {
        var dokId = item?.perdok_id ?? id;
        PerDokHolder tmp = _droppedPer.JournalDokumente.Where(o => o.PerDok.perdok_id == dokId).FirstOrDefault();

        if (tmp == null)
        {
          if(item != null)
          {
            _droppedPer.JournalDokumente.Add(new PerDokHolder { PerDok = item });
          }
        }
        else
        {
          if (item != null)
          {
            tmp.OnPropertyChanged(() => tmp.SyncImage);
          }
          else
          {
            _droppedPer.JournalDokumente.Remove(tmp);
          }
        }
      }
    }

    /// <summary>
    /// Adds a perdok for one dropped file to the context, not yet saved, and to the person's
    /// journal. The full source path goes into perdok_sharepointVorlage; the plain file name goes
    /// into name and path. Returns null when the person or file name is missing.
    /// </summary>
    private PerDokHolder InsertDokFile(Person per, string filename)
    {
      if(per != null && !string.IsNullOrEmpty(filename))
      {
        var dok = new perdok {per_id = per.Per.PerId, perdok_erstelldatum = DateTime.Today, perdok_name = Utils.GetDokName( Path.GetFileName(filename)), txt_doktype_id = SelectedType, perdok_sharepointPath = Utils.GetDokName(Path.GetFileName(filename)), perdok_sharepointVorlage = filename};
        DBService.BDE.AddToperdok(dok);
        var ret = new PerDokHolder {PerDok = dok};

        per.JournalDokumente.Add(ret);

        return ret;
      }
      
      return null;
    }
    #endregion

    #region backworker

    /// <summary>
    /// Runs on the worker thread. Every perjahr, perdok, perreg, pensum and mobile-permission row
    /// is read once, and the full lists are handed to each Person. bde_lock is held for the reads
    /// and per_lock while building.
    /// </summary>
    private void LoadPersonen(object sender, DoWorkEventArgs doWorkEventArgs)
    {
      try
      {
        lock(TableLock.bde_lock)
        {
          var perjahrList = DBService.BDE_OhneLock.perjahr.OrderBy(o => o.perjahr_datum).ToList();
          var perdokList = DBService.BDE_OhneLock.perdok.OrderBy(o => o.perdok_name).ToList();
          var perregList = DBService.BDE_OhneLock.perreg.OrderBy(o => o.perreg_von).ToList();
          var perPensumList = DBService.BDE_OhneLock.v_perPensum.ToList();
          var mobiList = DBService.BDE_OhneLock.mobilienberechtigung.ToList();
          var perlist = new List<Person>();
          lock(TableLock.per_lock)
          {
            foreach(var dbPer in DBService.BDE_OhneLock.per.Select(o => o).ToList())
            {
              var per = new Person(dbPer, _geschlecht, _ausbildung, _zivilstand, _lohngruppe, _anstellung, _perdokTypes,
                perjahrList, perdokList, perregList, perPensumList, DateTime.Today, _standorte, mobiList)
              {Sec = Sec};

              // Non-global admins see only persons whose location belongs to their customer's
              // locations.
              if (!Utils.isGlobalAdmin)
              {
                if (!Utils.KundeStandorte.Contains(per.StandortId))
                {
                  continue;
                }
              }

              perlist.Add(per);
            }
          }
          // Sorted by surname, then first name; GetInsertPos keeps this order for later inserts.
          perlist = perlist.OrderBy(o => o.Adr?.adr_nachname).ThenBy(o => o.Adr?.adr_vorname).ToList();

          // The list goes to the UI thread because Personen is bound to the grid.
          Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
            new Action(() => LoadPersonenIntoGui(perlist)));
        }
      }
      catch(Exception ex)
      {
        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
          new Action(() => BDEMessage.ShowError("Die Personen konnte nicht geladen werden", ex)));
      }
      

      // Cleared after the GUI update has been queued, which may be before it has run, and also
      // after an error.
      _isLoading = false;
    }

    /// <summary>
    /// Replaces the list and checks each person against Utils.StundenCheckDic. A listed person with
    /// no, normal or critical status is named in one warning, and a missing or normal status
    /// becomes critical. A person not listed whose status is not normal is set back to normal.
    /// </summary>
    private void LoadPersonenIntoGui(List<Person> perlist)
    {
      var ctr = 0;
      var name = "";
      var update = false;

      Personen.Clear();
      foreach (var person in perlist)
      {
        // Without a check dictionary, statuses are left as they are.
        if (Utils.StundenCheckDic != null)
            {
          if (Utils.StundenCheckDic.ContainsKey(person.Per.PerId))
          {
            if(person.Per.Per.txt_buchungstatus_id == null || person.Per.Per.txt_buchungstatus_id == TableTxt.CriticalId || person.Per.Per.txt_buchungstatus_id == TableTxt.NormalId)
            {
              name += person.Adr.adr_vorname + " " + person.Adr.adr_nachname + ", ";
              ctr++;
            }
            if (person.Per.Per.txt_buchungstatus_id == null || person.Per.Per.txt_buchungstatus_id == TableTxt.NormalId)
            {
              person.Per.Per.txt_buchungstatus_id = TableTxt.CriticalId;
              DBService.BDE.UpdateObject(person.Per.Per);
              update = true;
            }
          }
          else if (person.Per.Per.txt_buchungstatus_id != TableTxt.NormalId)
          {
            person.Per.Per.txt_buchungstatus_id = TableTxt.NormalId;
            DBService.BDE.UpdateObject(person.Per.Per);
            update = true;
          }
        }
        Personen.Add(person);
      }

      if (ctr > 0)
      {
        // name ends with ", ", which Substring removes. The verb switches between singular and
        // plural with the count.
        if(ctr == 1)
          BDEMessage.ShowWarning($"Die Stundenüberwachung von {name.Substring(0, name.Length - 2)} ist kritisch.");
        else
          BDEMessage.ShowWarning($"Die Stundenüberwachung von {name.Substring(0, name.Length - 2)} sind kritisch.");

        Utils.waitForArtikel();
        if(update)
          DBService.BDE.SaveChanges();
      }
    }

    /// <summary>
    /// Loads only this person's related rows, builds the Person, and inserts it at its sorted
    /// position on the UI thread.
    /// </summary>
    private void NewPersonal(per p)
    {
      var perjahrList = DBService.BDE.perjahr.Where(o => o.per_id == p.per_id).OrderBy(o => o.perjahr_datum).ToList();
      var perdokList = DBService.BDE.perdok.Where(o => o.per_id == p.per_id).OrderBy(o => o.perdok_name).ToList();
      var perregList = DBService.BDE.perreg.Where(o => o.per_id == p.per_id).OrderBy(o => o.perreg_von).ToList();
      var perPensumList = DBService.BDE.v_perPensum.Where(o => o.per_id == p.per_id).ToList();
      var mobiList = DBService.BDE.mobilienberechtigung.Where(o => o.per_id == p.per_id).ToList();
      var newPerson = new Person(p, _geschlecht, _ausbildung, _zivilstand, _lohngruppe, _anstellung, _perdokTypes, perjahrList, perdokList, perregList, perPensumList, DateTime.Today, _standorte, mobiList)
      { Sec = Sec };
      
      lock(TableLock.per_lock)
      {
        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Personen.Insert(GetInsertPos(newPerson), newPerson)));
      }
    }

    private void DeletePersonal(int perid)
    {
      Person found = Personen.Where(o => o.Per.PerId == perid).FirstOrDefault();
      if (found != null)
      {
        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Personen.Remove(found)));
      }
    }

    /// <summary>
    /// Linear search for the first position whose surname+firstname concatenation does not sort
    /// before the new one, using current-culture comparison. Equal names go in front of existing
    /// ones, and the list end is returned when every existing name sorts first.
    /// </summary>
    private int GetInsertPos(Person newPerson)
    {
      int ret = 0;
      string name = newPerson.Adr.adr_nachname + newPerson.Adr.adr_vorname;
      while( ret < Personen.Count && string.Compare(name, Personen[ret].Adr.adr_nachname + Personen[ret].Adr.adr_vorname, StringComparison.CurrentCulture) > 0)
      {
        ret++;
      }
      return ret;
    }
    #endregion

    #region reports

    private void ExecutePrint()
    {
      BusyIndicator.SetBusy();
      if (Grid != null)
      {
        // Prints the grid as displayed, with white row and group header backgrounds and light grey
        // column headers.
        Grid.Print(new PrintSettings() { GroupHeaderBackground = Colors.White, HeaderBackground = Colors.Gainsboro, RowBackground = Colors.White });
      }
    }

    private bool CanExecutePersonalliste()
    {
      return Grid != null;
    }

    private void ExecutePersonalliste()
    {
      BusyIndicator.SetBusy();
      if (Grid != null)
      {
        // Report data comes from the grid's current items.
        PersonallisteDataSource.LoadReport(Grid.Items);

        var viewer = new ReportWindow();
        Print.RepViewer = viewer.RepViewer;
        var report = new PersonallisteReport();
        viewer.SetReportDocument(report);
        // The Utils.Send* values describe the open report while the modal viewer is shown: no
        // project, file name "Personalliste", no report file name.
        Utils.SendProjId = 0;
        Utils.SendEz = false;
        Utils.SendDateiName = "Personalliste";
        Utils.ReportFileName = null;
        Utils.SendReport = report;
        viewer.ShowDialog();
      }
    }

    private bool CanExecutePersonaldatenblatt()
    {
      return true;
    }

    private void ExecutePersonaldatenblatt()
    {
      var pList = new List<Person>();
      foreach (Person per in Grid.Items) pList.Add(per);
      // Yes produces sheets dated the last day of the previous month; No produces them for the
      // last day of the current month.
      if(BDEMessage.ShowQuestion("Für welchen Monat sollen die Datenblätter erzeugt werden?\nJa => letzter Monat\nNein => aktueller Monat"))
        OpenPersonaldatenblatt(pList, new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1));
      else
        OpenPersonaldatenblatt(pList, new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1));
    }

    private void OpenPersonaldatenblatt(List<Person> pList, DateTime date)
    {
      BusyIndicator.SetBusy();
      PersonaldatenDataSource.Per = pList;
      PersonaldatenDataSource.LoadReport(date);
      // The working-time data set receives the person list that PersonaldatenDataSource prepared.
      ArbeitszeitDataSet.Per = PersonaldatenDataSource.NewPerList;
      var viewer = new ReportWindow();
      Print.RepViewer = viewer.RepViewer;
      var report = new PersonaldatenReport();
      viewer.SetReportDocument(report);
      Utils.SendProjId = 0;
      // The address id is set only for a single person and reset to 0 after the viewer closes, so
      // the next report does not inherit it.
      if(pList.Count == 1)
        Utils.SendAdrId = pList.First().Adr.adr_id;
      Utils.SendEz = false;
      Utils.SendDateiName = "Personaldatenblatt";
      Utils.ReportFileName = null;
      Utils.SendReport = report;
      viewer.ShowDialog();
      Utils.SendAdrId = 0;
    }

    private bool CanExecuteSpesenabrechnug()
    {
      return true;
    }

    private void ExecuteSpesenabrechnug()
    {
      // The default report month is the previous month, passed as its last day.
      OpenSpesen(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1));
    }


    private bool CanExecuteStundenabrechnungMonat()
    {
      return true;
    }

    private void ExecuteStundenabrechnungMonat()
    {
      var pList = new List<Person>();
      foreach (Person per in Grid.Items) pList.Add(per);
      OpenStundenabrechnungMonat(pList, new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1));
    }

    private void OpenStundenabrechnungMonat(List<Person> p, DateTime date)
    {
      BusyIndicator.SetBusy();
      StundenabrechnungDataSource.Per = p;
      StundenabrechnungDataSource.LoadReport(date);
      var viewer = new ReportWindow();
      Print.RepViewer = viewer.RepViewer;
      var report = new StundenabrechnugReport();
      viewer.SetReportDocument(report);
      Utils.SendProjId = 0;
      if (p.Count == 1)
        Utils.SendAdrId = p.First().Adr.adr_id;
      Utils.SendEz = false;
      Utils.SendDateiName = "Stundenabrechnung";
      Utils.ReportFileName = null;
      Utils.SendReport = report;
      viewer.ShowDialog();
      Utils.SendAdrId = 0;
    }

    private bool CanExecuteStundenSpesenAbrechnung()
    {
      return true;
    }

    private void ExecuteStundenSpesenAbrechnung()
    {
      var pList = new List<Person>();
      foreach (Person per in Grid.Items) pList.Add(per);
      OpenStundenSpesenAbrechnung(pList, new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1));
    }

    private void OpenStundenSpesenAbrechnung(List<Person> pList, DateTime date)
    {
      BusyIndicator.SetBusy();
      StundenSpesenAbrechnungDataSource.Per = pList;
      StundenSpesenAbrechnungDataSource.LoadReport(date);
      var viewer = new ReportWindow();
      Print.RepViewer = viewer.RepViewer;
      var report = new StundenSpesenAbrechnungReport();
      viewer.SetReportDocument(report);
      Utils.SendProjId = 0;
      if (pList.Count == 1)
        Utils.SendAdrId = pList.First().Adr.adr_id;
      Utils.SendEz = false;
      Utils.SendDateiName = "Stunden&Spesenabrechnung";
      Utils.ReportFileName = null;
      Utils.SendReport = report;
      viewer.ShowDialog();
      Utils.SendAdrId = 0;
    }


    /// <summary>
    /// Creates one PDF per grid person for the previous month and mails it with text from the
    /// "vorlage_stunden_und_spesenabrechnung" template. Persons without an e-mail address are
    /// collected and named at the end, and a failed send stops the loop.
    /// </summary>
    private void ExecuteMailStundenSpesenAbrechnung()
    {
      var pList = new List<Person>();
      foreach (Person per in Grid.Items) pList.Add(per);

      if (!BDEMessage.ShowQuestion("Durch diese Aktion werden " + pList.Count + " E-Mails generiert. Fortfahren?"))
        return;


      var monat = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1);

      var baseDoc = DBService.BDE.doktemplate.Where(t => t.doktemplate_name == "vorlage_stunden_und_spesenabrechnung").FirstOrDefault();
      if (baseDoc?.doktemplate_value == null)
      {
        BDEMessage.ShowError("Keine passende Vorlage gefunden! Es muss eine Vorlage mit Namen \"vorlage_stunden_und_spesenabrechnung\" vorhanden sein.");

        return;
      }
      // The template bytes are decoded as UTF-8, and %vorname% and %nachname% are replaced for
      // each person.
      var baseString = System.Text.Encoding.UTF8.GetString(baseDoc.doktemplate_value, 0, baseDoc.doktemplate_value.Length);

      var mailsNichtVersendet = "";
      var mailClient = new BDEMailClient();
      foreach (Person person in pList)
      {


        StundenSpesenAbrechnungDataSource.Per = new List<Person> { person };
        StundenSpesenAbrechnungDataSource.LoadReport(monat);
        var report = new StundenSpesenAbrechnungReport();

        

        // The temp-folder file name contains the month and the person's name. An old file with the
        // same name is deleted first.
        var attachmentPath = Path.Combine(Path.GetTempPath(), "Stunden- und Spesenabrechnung " + monat.ToString("MM.yyyy") + " " + person.Adr.adr_vorname + " " + person.Adr.adr_nachname + ".pdf");
        if (File.Exists(attachmentPath))
          File.Delete(attachmentPath);
        Utils.SaveReport(report, attachmentPath);



        // The private address is preferred; the business address is used when the private one is
        // blank.
        var email = string.IsNullOrWhiteSpace(person.Adr.adr_emailP) ? person.Adr.adr_emailG : person.Adr.adr_emailP;

        if (string.IsNullOrWhiteSpace(email))
        {
          mailsNichtVersendet += ", " + person.Adr.adr_vorname + " " + person.Adr.adr_nachname;
          continue;
        }
      
        var text = baseString.Replace("%vorname%", person.Adr.adr_vorname).Replace("%nachname%", person.Adr.adr_nachname);
        var sendsuccess = mailClient.sendMail(email, "Stunden- und Spesenabrechnung", text, attachmentPath);

        if (!sendsuccess)
        {
          BDEMessage.ShowError("Der Mailversand wurde wegen eines Fehlers abgebrochen.");
          break;
        }
        
      }
      if (string.IsNullOrEmpty(mailsNichtVersendet))
        BDEMessage.ShowInfo("Die E-Mails wurden erfolgreich verschickt.");
      else
        BDEMessage.ShowInfo("Die E-Mails wurden erfolgreich verschickt, allerdings haben folgende Mitarbeiter keine E-Mail-Adresse eingetragen: " + mailsNichtVersendet.TrimStart(',') + ". Bitte diesen die Abrechnung separat zukommen lassen.");
    }


    /// <summary>
    /// The dictionary drops duplicate PerIds among the grid rows. Month and year are taken from
    /// data.
    /// </summary>
    private void OpenSpesen(DateTime data)
    {
      BusyIndicator.SetBusy();
      var pDic = new Dictionary<int, Person>();
      foreach (Person per in Grid.Items)
      {
        if (!pDic.ContainsKey(per.Per.PerId))
          pDic.Add(per.Per.PerId, per);
      }

      SpesenDataSource.Monat = data.Month;
      SpesenDataSource.Jahr = data.Year;
      SpesenDataSource.LoadReport(pDic);
      var viewer = new ReportWindow();
      Print.RepViewer = viewer.RepViewer;
      var report = new SpesenReport();
      viewer.SetReportDocument(report);
      Utils.SendProjId = 0;
      if (pDic.Count == 1)
        Utils.SendAdrId = pDic.First().Value.Adr.adr_id;
      Utils.SendEz = false;
      Utils.SendDateiName = "Spesenübersicht";
      Utils.ReportFileName = null;
      Utils.SendReport = report;
      viewer.ShowDialog();
      Utils.SendAdrId = 0;
    }

    private void ExecuteStundenFerienguthaben()
    {
      // Current month, passed as its first day.
      OpenStundenFerienguthaben(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1));
    }

    private void OpenStundenFerienguthaben(DateTime date)
    {
      BusyIndicator.SetBusy();
      var pDic = new Dictionary<int, Person>();
      foreach (Person per in Grid.Items)
      {
        if (!pDic.ContainsKey(per.Per.PerId))
          pDic.Add(per.Per.PerId, per);
      }

      StundenFerienguthabenDataSource.LoadReport(date, pDic);
      var viewer = new ReportWindow();
      Print.RepViewer = viewer.RepViewer;
      var report = new StundenFerienguthabenReport();
      viewer.SetReportDocument(report);
      Utils.SendProjId = 0;
      if (pDic.Count == 1)
        Utils.SendAdrId = pDic.First().Value.Adr.adr_id;
      Utils.SendEz = false;
      Utils.SendDateiName = "Stunden&Ferienguthaben";
      Utils.ReportFileName = null;
      Utils.SendReport = report;
      viewer.ShowDialog();
      Utils.SendAdrId = 0;
    }

    #endregion
  }
}
