/*
 * A view model that wraps one `std` record. Its property setters write into Std, set _hasChanged,
 * raise change notifications and reset the selections below them in the chain ProjId →
 * ProjstruktId → ProjabschnittId → ArbeitsartId → ProjArtikelRegieId. Lookup lists are read from
 * DBService.BDE and cached against the ids they were built for, and setters take display names
 * from those caches. Records are saved by UpdateStd, which runs synchronously and inserts when
 * StdId is 0, or by UpdateStdAsync, which runs on a BackgroundWorker. Both hold
 * TableLock.std_lock, re-fetch the tracked entity when IsLoaded is false, and raise UpdateEvents
 * after saving. DataChecked checks the required fields, CheckAnzahlStunden caps the hours against
 * day and week limits, and UpdateMobilie keeps a linked mobilie row in step with the record.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
  public class StdHolder : BaseViewModel
  {
    /// <summary>
    /// Display names filled in by the id setters from the lookup lists, so the grid shows text
    /// instead of raw ids.
    /// </summary>
    private string _projektName;
    private int? _projId;
    private string _projstruktName;
    private string _projabName;
    private string _arbeitsartName;
    /// <summary>
    /// Unfiltered structures loaded for _lastProjektStrukturenProjId; ProjektStrukturen filters
    /// this list into _teilprojektList on every read.
    /// </summary>
    private List<projstrukt> _projStrukturen;
    /// <summary>
    /// Cache behind ProjektAbschnitte. The ProjabschnittId setter reads this field directly, so the
    /// getter must have run first to fill it.
    /// </summary>
    private List<v_projab> _projektAbschnitte;
    private List<v_projartikel> _arbeitsarten;
    /// <summary>
    /// Rebuilt on each RegieArtikel read; GetRegieArtikelRek appends to this same list while it
    /// recurses.
    /// </summary>
    private List<v_projartikel> _regieArtikel;
    private string _personalName;
    private int? _personalNummer;
    private bool _isPasswordEnabled;
    /// <summary>
    /// ProjId for which _projStrukturen was last queried; when it differs from ProjId, the next
    /// read queries again.
    /// </summary>
    private int? _lastProjektStrukturenProjId;
    private ObservableCollection<ComboBoxItem> _projAuswahl;
    private Visibility _isIsFreigabeVisible;
    /// <summary>
    /// Set by data setters and cleared when saving. In UpdateStd it decides whether std_rejected
    /// may be changed.
    /// </summary>
    private bool _hasChanged;
    private string _regieArtikelName;
    /// <summary>
    /// Every v_projartikel row for the last projstrukt/abschnitt pair; RegieArtikel reuses it until
    /// either id changes.
    /// </summary>
    private List<v_projartikel> _projArtikel;
    /// <summary>
    /// Filtered list returned by ProjektStrukturen. The ProjstruktId setter looks names up here, so
    /// ProjektStrukturen must have been read before that setter runs.
    /// </summary>
    private List<projstrukt> _teilprojektList;
    /// <summary>
    /// Cache keys: each list is queried again only when the ids it was built for change.
    /// </summary>
    private int? _lastProjektabschnitteProjStruktId;
    private int? _lastArbeitsartenProjStruktId;
    private int? _lastArbeitsartenAbschnittId;
    private int? _lastRegieArtikelProjStruktId;
    private int? _lastRegieArtikelAbschnittId;
    private int? _mobilieArtikelId;
    /// <summary>
    /// Readonly, so a binding keeps the same collection instance while UserMobilien refills it.
    /// </summary>
    private readonly ObservableCollection<v_mobilienberechtigung> _userMobilien;

    /// <summary>
    /// While true, the ProjId setter only stores the id. It skips the project name lookup and the
    /// automatic choice of a structure.
    /// </summary>
    public bool Init { get; set; }

    /// <summary>
    /// True when Std is the entity tracked by DBService.BDE, either fetched or inserted. When
    /// false, the save paths fetch the row by std_id and copy the fields onto it.
    /// </summary>
    public bool IsLoaded { get; set; }

    /// <summary>
    /// StartDate and EndDate are the inclusive bounds that IsDatumValid accepts for Datum.
    /// </summary>
    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public std Std { get; set; }

    /// <summary>
    /// When true, choosing a person in PerId requires Utils.CheckUserPassword to pass.
    /// </summary>
    public bool PersonalCheck { get; set; }

    /// <summary>
    /// StdAnzSoll and StdAnzCalc are the default hour counts that ArbeitsartId writes into Anzahl
    /// once, while DefaultStdEingabe is set.
    /// </summary>
    public double StdAnzSoll { get; set; }

    public double StdAnzCalc { get; set; }

    /// <summary>
    /// When true, a record that is already freigegeben cannot be moved to an abschnitt marked
    /// unproduktiv.
    /// </summary>
    public bool denyUnproductive { get; set; }

    /// <summary>
    /// Std is not created here, so it must be assigned before any Std-backed property is read.
    /// EndDate at MaxValue leaves Datum with no upper bound.
    /// </summary>
    public StdHolder()
    {
      this._userMobilien = new ObservableCollection<v_mobilienberechtigung>();
      this.StartDate = Utils.GetBuchungDate();
      this.EndDate = DateTime.MaxValue;
    }

    public int StdId
    {
      // The setter marks the record changed but raises no notification.
      get => this.Std.std_id;
      set
      {
        this.Std.std_id = value;
        this._hasChanged = true;
      }
    }

    public int? PerId
    {
      get => this.Std.per_id;
      set
      {
        // Returning early on an unchanged id avoids a second password prompt and a redundant
        // lookup.
        if (this.Std.per_id == value)
          return;
        // The name and number are cleared first, so an id missing from TablePer.PersonalAuswahl,
        // or null, leaves both blank.
        this.PersonalName = "";
        this.PersonalNummer = null;
        if (value.HasValue)
        {
          v_per v_per = TablePer.PersonalAuswahl.Where(o => o.per_id == value).FirstOrDefault();
          if (v_per != null)
          {
            // When the password is refused, the id is not stored. The notification makes the bound
            // control read the old per_id back.
            if (this.PersonalCheck && !Utils.CheckUserPassword(value, v_per.adr_name))
            {
              this.OnPropertyChanged(() => this.PerId);
              return;
            }
            this.PersonalName = Utils.GetPerGuiName(v_per.per_nr, v_per.adr_name);
            this.PersonalNummer = v_per.per_nr;
          }
        }
        this.Std.per_id = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.PerId);
      }
    }

    /// <summary>
    /// The project id lives in a field, not in Std. Changing it resolves ProjektName and then picks
    /// a default structure, which in turn resets everything below it.
    /// </summary>
    public int? ProjId
    {
      get => this._projId;
      set
      {
        if (this._projId == value)
          return;
        this._projId = value;
        if (!this.Init && this.ProjektAuswahl != null)
        {
          ComboBoxItem comboBoxItem = this.ProjektAuswahl.Where(o => o.id == this._projId).FirstOrDefault();
          if (comboBoxItem != null)
            this.ProjektName = comboBoxItem.gui_name;
          // Reading ProjektStrukturen here sees the new ProjId, so it queries the database and
          // rebuilds _teilprojektList before ProjstruktId looks up its name.
          projstrukt teilprojekt = this.GetTeilprojekt(this.ProjektStrukturen);
          if (teilprojekt != null)
          {
            this.ProjstruktId = teilprojekt.projstrukt_id;
          }
          else
          {
            // No usable structure clears the selection. Through ProjstruktId this also clears the
            // abschnitt, the arbeitsart and the Regie article.
            this.ProjstruktId = null;
          }
        }
        this.OnPropertyChanged(() => this.ProjId);
      }
    }

    public int? ProjstruktId
    {
      get => this.Std.projstrukt_id;
      set
      {
        if (this.Std.projstrukt_id == value)
          return;
        this.Std.projstrukt_id = value;
        this.ProjstruktName = "";
        this._hasChanged = true;
        if (this.Std.projstrukt_id.HasValue)
        {
          // The name comes from the filtered list, so a structure that is excluded there keeps its
          // id but shows an empty name.
          projstrukt projstrukt = this._teilprojektList.Where(o => o.projstrukt_id == this.Std.projstrukt_id).FirstOrDefault();
          if (projstrukt != null)
            this.ProjstruktName = projstrukt.projstrukt_name;
        }
        // Every change of structure clears the abschnitt, even when the new id has no matching
        // entry.
        this.ProjabschnittId = null;
        this.OnPropertyChanged(() => this.ProjstruktId);
      }
    }

    public int? ProjabschnittId
    {
      get => this.Std.art_id_projabschnitt;
      set
      {
        if (this.Std.art_id_projabschnitt == value)
          return;
        // The check applies only while the record is freigegeben. On refusal the setter returns
        // and leaves the old abschnitt in Std.
        if (this.denyUnproductive && this.Std.std_freigabe)
        {
          v_projab v_projab = this._projektAbschnitte.Where(o => o.art_abschnitt_id == value).FirstOrDefault();
          if (v_projab != null && v_projab.txt_produktiv_sys == "unproduktiv")
          {
            BDEMessage.ShowInfo("Keine Berechtigung, um freigegebene Stunden auf unproduktive Abschnitte zu buchen!");
            return;
          }
        }
        this.Std.art_id_projabschnitt = value;
        this.ProjabName = "";
        this.IsFreigabeVisible = Visibility.Collapsed;
        this._hasChanged = true;
        if (this.Std.art_id_projabschnitt.HasValue)
        {
          v_projab v_projab = this._projektAbschnitte.Where(o => o.art_abschnitt_id == this.Std.art_id_projabschnitt).FirstOrDefault();
          if (v_projab != null)
          {
            this.ProjabName = v_projab.abschnitt_name;
            // The release control is collapsed only when the abschnitt is both defaultabschnitt
            // and produktiv. For example, defaultabschnitt with unproduktiv, or any other txt_sys,
            // gives Visible.
            this.IsFreigabeVisible = !(v_projab.txt_sys == "defaultabschnitt") || !(v_projab.txt_produktiv_sys == "produktiv") ? Visibility.Visible : Visibility.Collapsed;
          }
        }
        // Clearing both dependants keeps Std from pointing at an arbeitsart or Regie article of
        // the previous abschnitt.
        this.ArbeitsartId = null;
        this.ProjArtikelRegieId = null;
        this.OnPropertyChanged(() => this.ProjabschnittId);
      }
    }

    /// <summary>
    /// One-shot flag: ArbeitsartId clears it after filling Anzahl with a default, so later
    /// arbeitsart changes keep the typed hours.
    /// </summary>
    public bool DefaultStdEingabe { get; set; }

    public int? ArbeitsartId
    {
      get => this.Std.art_id_arbeitsart;
      set
      {
        if (this.Std.art_id_arbeitsart == value)
          return;
        this.Std.art_id_arbeitsart = value;
        this.ArbeitsartName = "";
        this._hasChanged = true;
        if (this.Std.art_id_projabschnitt.HasValue)
        {
          // Arbeitsarten reloads itself when the structure or abschnitt has changed, so the lookup
          // runs against the list for the current abschnitt.
          v_projartikel v_projartikel = this.Arbeitsarten.Where(o => o.art_id == this.Std.art_id_arbeitsart).FirstOrDefault();
          if (v_projartikel != null)
          {
            this.ArbeitsartName = v_projartikel.projartikel_name;
            // KommentarErzwingen and Regie follow the chosen arbeitsart; DataChecked and
            // IsBemerkungValid depend on both.
            this.KommentarErzwingen = v_projartikel.art_kommentarErzwingen.GetValueOrDefault();
            this.Regie = v_projartikel.art_regie.GetValueOrDefault();
            double stdProFerientag = TableTxt.GetStdProFerientag();
            // A Ferien arbeitsart takes TableTxt.GetStdProFerientag(), but only when that value is
            // not zero.
            if (v_projartikel.txt_arbeitstyp_sys == "Ferien" && this.DefaultStdEingabe && stdProFerientag != 0.0)
            {
              this.Anzahl = TableTxt.GetStdProFerientag();
              this.DefaultStdEingabe = false;
            }
            else if (this.StdAnzCalc != 0.0 && this.StdAnzSoll != 0.0 && this.DefaultStdEingabe)
            {
              // The double negation means: txt_arbeitstyp_sys equal to "summe" takes StdAnzSoll,
              // anything else takes StdAnzCalc. Example: Soll 8.0 and Calc 6.5 give 8.0 for summe
              // and 6.5 otherwise. The assignment still passes through CheckAnzahlStunden.
              this.Anzahl = !(v_projartikel.txt_arbeitstyp_sys != "summe") ? this.StdAnzSoll : this.StdAnzCalc;
              this.DefaultStdEingabe = false;
            }
          }
        }
        // If a Regie article was set, clearing it runs that setter, which also saves the record
        // through UpdateStd.
        this.ProjArtikelRegieId = null;
        this.OnPropertyChanged(() => this.ArbeitsartId);
        // IsBemerkungValid depends on the Regie and KommentarErzwingen values just set, so the
        // grid must read it again.
        this.OnPropertyChanged(() => this.IsBemerkungValid);
      }
    }

    /// <summary>
    /// Von, Bis and Pause have no equality guard: each set marks the record changed and
    /// recalculates Anzahl. Example: Von 07:00, Bis 16:30, Pause 00:30 give 9.0 hours, or 9.5
    /// without a pause. If Von or Bis is null, Anzahl is left as it was.
    /// </summary>
    public TimeSpan? Von
    {
      get => this.Std.std_von;
      set
      {
        this.Std.std_von = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.Von);
        if (this.Von.HasValue && this.Bis.HasValue && this.Pause.HasValue)
          this.Anzahl = (this.Bis.Value - this.Von.Value - this.Pause.Value).TotalHours;
        else if (this.Von.HasValue && this.Bis.HasValue)
          this.Anzahl = (this.Bis.Value - this.Von.Value).TotalHours;
      }
    }

    /// <summary>
    /// Same recalculation as Von, so the hours follow whichever end time was edited last.
    /// </summary>
    public TimeSpan? Bis
    {
      get => this.Std.std_bis;
      set
      {
        this.Std.std_bis = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.Bis);
        if (this.Von.HasValue && this.Bis.HasValue && this.Pause.HasValue)
          this.Anzahl = (this.Bis.Value - this.Von.Value - this.Pause.Value).TotalHours;
        else if (this.Von.HasValue && this.Bis.HasValue)
          this.Anzahl = (this.Bis.Value - this.Von.Value).TotalHours;
      }
    }

    /// <summary>
    /// Setting Pause to null falls back to the plain Bis minus Von difference.
    /// </summary>
    public TimeSpan? Pause
    {
      get => this.Std.std_pause;
      set
      {
        this.Std.std_pause = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.Pause);
        if (this.Von.HasValue && this.Bis.HasValue && this.Pause.HasValue)
          this.Anzahl = (this.Bis.Value - this.Von.Value - this.Pause.Value).TotalHours;
        else if (this.Von.HasValue && this.Bis.HasValue)
          this.Anzahl = (this.Bis.Value - this.Von.Value).TotalHours;
      }
    }

    /// <summary>
    /// The equality test uses the requested value, while the stored value is the one
    /// CheckAnzahlStunden may have lowered through ref. For example, a request of 5 can be stored
    /// as 4.
    /// </summary>
    public double Anzahl
    {
      get => this.Std.std_anz;
      set
      {
        if (this.Std.std_anz == value)
          return;
        this.CheckAnzahlStunden(ref value);
        this.Std.std_anz = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.Anzahl);
      }
    }

    public string Bemerkungen
    {
      get => this.Std.std_bemerkungen;
      set
      {
        // The double negation returns early when the text is equal.
        if (!(this.Std.std_bemerkungen != value))
          return;
        this.Std.std_bemerkungen = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.Bemerkungen);
        this.OnPropertyChanged(() => this.IsBemerkungValid);
      }
    }

    public DateTime Datum
    {
      get => this.Std.std_datum;
      set
      {
        if (!(this.Std.std_datum != value))
          return;
        // A date outside StartDate to EndDate is not stored. The notification still fires, so the
        // bound control shows the old date again.
        if (this.IsDatumValid(value))
        {
          this.Std.std_datum = value;
          this._hasChanged = true;
        }
        this.OnPropertyChanged(() => this.Datum);
      }
    }

    /// <summary>
    /// Setting Freigabe to true runs DataChecked without grid arguments, so any problem appears as
    /// a message box and the flag goes back to false. Setting it to false skips validation. The
    /// accepted value is saved on a background worker.
    /// </summary>
    public bool Freigabe
    {
      get => this.Std.std_freigabe;
      set
      {
        if (this.Std.std_freigabe == value)
          return;
        BusyIndicator.SetBusy();
        this.Std.std_freigabe = value;
        this._hasChanged = true;
        if (this.Std.std_freigabe && !this.DataChecked(null))
        {
          this.Std.std_freigabe = false;
          this.OnPropertyChanged(() => this.Freigabe);
        }
        else
        {
          this.OnPropertyChanged(() => this.Freigabe);
          this.OnPropertyChanged(() => this.IsEnabled);
          this.OnPropertyChanged(() => this.IsPasswordEnabled);
          // UpdateProcess also clears std_rejected, so releasing or unreleasing drops any
          // rejection.
          this.UpdateStdAsync();
        }
      }
    }

    public bool Rejected
    {
      get => this.Std.std_rejected;
      set
      {
        if (this.Std.std_rejected == value)
          return;
        this.Std.std_rejected = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.Rejected);
        this.OnPropertyChanged(() => this.FontColor);
        // Passing false saves without resetting std_rejected, so the flag just set survives the
        // save.
        this.UpdateStd(false);
      }
    }

    public Brush FontColor
    {
      // std_absenzfreigabe 2 gives gray and 3 gives red; any other value shows red only when the
      // record is rejected.
      get
      {
        if (this.Std.std_absenzfreigabe == 2)
          return Brushes.Gray;
        if (this.Std.std_absenzfreigabe == 3)
          return Brushes.Red;
        return this.Rejected ? Brushes.Red : Brushes.Black;
      }
    }

    public bool Regie { get; set; }

    /// <summary>
    /// A new Regie article is saved at once through UpdateStd(), which resets std_rejected. The
    /// name is resolved only after the save, by reading RegieArtikel again.
    /// </summary>
    public int? ProjArtikelRegieId
    {
      get => this.Std.projartikel_id_regie;
      set
      {
        if (this.Std.projartikel_id_regie == value)
          return;
        this.Std.projartikel_id_regie = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.ProjArtikelRegieId);
        this.UpdateStd();
        // RegieArtikel rebuilds its list on each read and sets the busy indicator.
        v_projartikel v_projartikel = this.RegieArtikel.Where(o => o.id == this.Std.projartikel_id_regie).FirstOrDefault();
        this.RegieArtikelName = v_projartikel != null ? v_projartikel.projartikel_name : "";
      }
    }

    public string RegieArtikelName
    {
      get => this._regieArtikelName;
      set
      {
        if (!(this._regieArtikelName != value))
          return;
        this._regieArtikelName = value;
        this.OnPropertyChanged(() => this.RegieArtikelName);
      }
    }

    /// <summary>
    /// Returns the constant "Dummy" unless Regie is set.
    /// </summary>
    public string RegieArtikelBackground => this.Regie ? this.RegieArtikelName : "Dummy";

    public bool Mittagessen
    {
      get => this.Std.std_mittagessen;
      set
      {
        if (this.Std.std_mittagessen == value)
          return;
        // Clearing the flag is always allowed. Setting it needs CheckMittag, and only an accepted
        // value is stored and saved. Both notifications fire in every case, so a refused tick is
        // undone in the UI.
        if (!value || this.CheckMittag())
        {
          this.Std.std_mittagessen = value;
          this._hasChanged = true;
          this.UpdateStd();
        }
        this.OnPropertyChanged(() => this.Mittagessen);
        this.OnPropertyChanged(() => this.MittagInt);
      }
    }

    public int MittagInt => this.Mittagessen ? 1 : 0;

    public int KmG
    {
      get => this.Std.std_kmgeschaeft;
      set
      {
        if (this.Std.std_kmgeschaeft == value)
          return;
        this.Std.std_kmgeschaeft = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.KmG);
      }
    }

    public int KmP
    {
      get => this.Std.std_kmprivat;
      set
      {
        if (this.Std.std_kmprivat == value)
          return;
        this.Std.std_kmprivat = value;
        this._hasChanged = true;
        this.OnPropertyChanged(() => this.KmP);
      }
    }

    /// <summary>
    /// Rows stay editable only while the record is not freigegeben.
    /// </summary>
    public bool IsEnabled => !this.Std.std_freigabe;

    public bool IsPasswordEnabled
    {
      get
      {
        // Without a record or an assigned person, the password field is enabled, so a person can
        // be chosen. Otherwise it needs the flag and an unreleased record.
        if (this.Std == null || !this.Std.per_id.HasValue)
          return true;
        return this._isPasswordEnabled && !this.Freigabe;
      }
      set
      {
        if (this._isPasswordEnabled == value)
          return;
        this._isPasswordEnabled = value;
        this.OnPropertyChanged(() => this.IsPasswordEnabled);
      }
    }

    public Visibility IsFreigabeVisible
    {
      get => this._isIsFreigabeVisible;
      set
      {
        if (this._isIsFreigabeVisible == value)
          return;
        this._isIsFreigabeVisible = value;
        this.OnPropertyChanged(() => this.IsFreigabeVisible);
      }
    }

    public int? PersonalNummer
    {
      get => this._personalNummer;
      set
      {
        if (this._personalNummer == value)
          return;
        this._personalNummer = value;
        this.OnPropertyChanged(() => this.PersonalNummer);
      }
    }

    public string PersonalName
    {
      get => this._personalName;
      set
      {
        if (!(this._personalName != value))
          return;
        this._personalName = value;
        this.OnPropertyChanged(() => this.PersonalName);
      }
    }

    public string ProjektName
    {
      get => this._projektName;
      set
      {
        if (!(this._projektName != value))
          return;
        this._projektName = value;
        this.OnPropertyChanged(() => this.ProjektName);
      }
    }

    public string ProjstruktName
    {
      get => this._projstruktName;
      set
      {
        if (!(this._projstruktName != value))
          return;
        this._projstruktName = value;
        this.OnPropertyChanged(() => this.ProjstruktName);
      }
    }

    public string ProjabName
    {
      get => this._projabName;
      set
      {
        if (!(this._projabName != value))
          return;
        this._projabName = value;
        this.OnPropertyChanged(() => this.ProjabName);
      }
    }

    public string ArbeitsartName
    {
      get => this._arbeitsartName;
      set
      {
        if (!(this._arbeitsartName != value))
          return;
        this._arbeitsartName = value;
        this.OnPropertyChanged(() => this.ArbeitsartName);
      }
    }

    public bool KommentarErzwingen { get; set; }

    /// <summary>
    /// Returns "YES", or an empty string when no Bemerkung is present and either Regie or
    /// KommentarErzwingen requires one. DataChecked enforces the same two rules.
    /// </summary>
    public string IsBemerkungValid
    {
      get
      {
        string str = "YES";
        if (string.IsNullOrEmpty(this.Std.std_bemerkungen) && (this.Regie || this.KommentarErzwingen))
          str = "";
        return str;
      }
    }

    public List<VPer> PersonalNameList => TablePer.PersonalAuswahlRapper;

    public List<v_per> PersonalNrList
    {
      // Builds a new sorted list on every read.
      get => TablePer.PersonalAuswahl.OrderBy(o => o.per_nr).ToList();
    }

    public ObservableCollection<ComboBoxItem> ProjektAuswahl
    {
      get => this._projAuswahl;
      // No equality guard: every assignment raises a notification, even with the same collection.
      set
      {
        this._projAuswahl = value;
        this.OnPropertyChanged(() => this.ProjektAuswahl);
      }
    }

    /// <summary>
    /// Starts true, so the first read of ProjektStrukturen always queries.
    /// </summary>
    public bool ReloadProjStrukt { get; set; } = true;

    public List<projstrukt> ProjektStrukturen
    {
      get
      {
        // The query runs only when forced or when ProjId differs from the id it was loaded for.
        // The filtered list below is rebuilt on every read anyway.
        if (this.ReloadProjStrukt || this._lastProjektStrukturenProjId != this.ProjId)
        {
          this._lastProjektStrukturenProjId = this.ProjId;
          this._projStrukturen = DBService.BDE.projstrukt.Where(o => o.proj_id == this.ProjId).OrderBy(o => o.projstrukt_name).ToList();
          this.ReloadProjStrukt = false;
        }
        this._teilprojektList = new List<projstrukt>();
        // A null projstrukt_keineStundenerfassung counts as false, so such structures are kept.
        // Structures whose status is not a key of Utils.BuchungStatusDic are dropped.
        foreach (projstrukt projektStruktur in this._projStrukturen.Where(o => !o.projstrukt_keineStundenerfassung.GetValueOrDefault()).OrderBy(o => o.projstrukt_name))
        {
          if (Utils.BuchungStatusDic.ContainsKey(projektStruktur.txt_projstatus_id))
            this._teilprojektList.Add(projektStruktur);
        }
        // Returns the filtered list, not _projStrukturen.
        return this._teilprojektList;
      }
      set
      {
        // The assigned list is stored unfiltered and becomes the cache for the current ProjId, so
        // the next read only filters it and does not query.
        this._projStrukturen = value;
        this.ReloadProjStrukt = false;
        this._lastProjektStrukturenProjId = this.ProjId;
      }
    }

    public List<v_projab> ProjektAbschnitte
    {
      get
      {
        if (this._projektAbschnitte == null || this._lastProjektabschnitteProjStruktId != this.Std.projstrukt_id)
        {
          // Includes the abschnitte of the current structure plus the shared default abschnitte
          // stored with projstrukt_id 0.
          this._projektAbschnitte = DBService.BDE.v_projab.Where(o => o.projstrukt_id == this.Std.projstrukt_id || o.projstrukt_id == 0 && o.txt_sys == "defaultabschnitt").OrderBy(o => o.art_name).ToList();
          this._lastProjektabschnitteProjStruktId = this.Std.projstrukt_id;
        }
        return this._projektAbschnitte;
      }
    }

    public List<v_projartikel> Arbeitsarten
    {
      get
      {
        // The list is rebuilt when either the structure or the abschnitt differs from the pair it
        // was built for.
        if (this._arbeitsarten == null || this._lastArbeitsartenProjStruktId != this.Std.projstrukt_id || this._lastArbeitsartenAbschnittId != this.Std.art_id_projabschnitt)
        {
          v_projab v_projab = this.ProjektAbschnitte.Where(o => o.art_abschnitt_id == this.Std.art_id_projabschnitt).FirstOrDefault();
          // A default abschnitt has no project articles of its own, so its arbeitsarten come from
          // the art hierarchy below it.
          if (v_projab != null && v_projab.txt_sys == "defaultabschnitt")
          {
            this._arbeitsarten = new List<v_projartikel>();
            this.GetDefaultArbeitsarten(this.Std.art_id_projabschnitt, this._arbeitsarten);
          }
          else
          {
            this._arbeitsarten = new List<v_projartikel>();
            // The rows are sorted by name and then by id, so duplicates of one art_id with the
            // same name sit next to each other. Only the first of each run is kept. Example:
            // art_ids 5, 5, 7 give 5, 7.
            int? previousArtId = 0;
            foreach (v_projartikel v_projartikel in DBService.BDE.v_projartikel.Where(o => o.projstrukt_id == this.Std.projstrukt_id && o.art_id_projabschnitt == this.Std.art_id_projabschnitt && o.art_arbeitsart == true).OrderBy(o => o.art_name).ThenBy(o => o.art_id).ToList())
            {
              if (previousArtId != v_projartikel.art_id)
                this._arbeitsarten.Add(v_projartikel);
              previousArtId = v_projartikel.art_id;
            }
          }
          this._lastArbeitsartenProjStruktId = this.Std.projstrukt_id;
          this._lastArbeitsartenAbschnittId = this.Std.art_id_projabschnitt;
        }
        return this._arbeitsarten;
      }
    }

    public List<v_projartikel> RegieArtikel
    {
      get
      {
        // The busy indicator is set on every read, because each read rebuilds the list and may
        // query.
        BusyIndicator.SetBusy();
        this._regieArtikel = new List<v_projartikel>();
        // With no arbeitsart chosen, the result is an empty list.
        if (this.Std.art_id_arbeitsart.HasValue)
        {
          if (this._lastRegieArtikelProjStruktId != this.Std.projstrukt_id || this._lastRegieArtikelAbschnittId != this.Std.art_id_projabschnitt)
          {
            this._projArtikel = DBService.BDE.v_projartikel.Where(o => o.projstrukt_id == this.Std.projstrukt_id && o.art_id_projabschnitt == this.Std.art_id_projabschnitt).ToList();
            this._lastRegieArtikelProjStruktId = this.Std.projstrukt_id;
            this._lastRegieArtikelAbschnittId = this.Std.art_id_projabschnitt;
          }
          // For each row of the chosen arbeitsart, the row is added if it is a Regie art, and then
          // its projartikel_idto chain is followed. Rows further down the chain inherit that row's
          // Regie flag.
          foreach (v_projartikel v_projartikel in this._projArtikel.Where(o => o.art_id == this.Std.art_id_arbeitsart))
          {
            bool artRegie = v_projartikel.art_regie.GetValueOrDefault();
            if (artRegie && v_projartikel.txt_sys == "art")
              this._regieArtikel.Add(v_projartikel);
            this.GetRegieArtikelRek(this._projArtikel, v_projartikel.projartikel_idto.GetValueOrDefault(), artRegie);
          }
        }
        return this._regieArtikel;
      }
    }

    public List<v_mobilienberechtigung> Mobilien => Utils.UserMobilien;

    public ObservableCollection<v_mobilienberechtigung> UserMobilien
    {
      get
      {
        // Queries again for the current PerId on every read and refills the same instance.
        this._userMobilien.Clear();
        foreach (v_mobilienberechtigung v_mobilienberechtigung in DBService.BDE.v_mobilienberechtigung.Where(o => o.per_id == this.PerId).OrderBy(o => o.art_name).ToList())
          this._userMobilien.Add(v_mobilienberechtigung);
        return this._userMobilien;
      }
    }

    public string MobilieName { get; set; }

    /// <summary>
    /// Id of the mobilie row linked to this record. UpdateMobilie compares it with MobilieArtikelId
    /// to decide whether to create, update or delete.
    /// </summary>
    public int? MobilieId { get; set; }

    /// <summary>
    /// Setting the article only records the choice; the mobilie row changes on the next UpdateStd.
    /// If the id is not in Mobilien, MobilieName keeps its previous text.
    /// </summary>
    public int? MobilieArtikelId
    {
      get => this._mobilieArtikelId;
      set
      {
        if (this._mobilieArtikelId == value)
          return;
        this._mobilieArtikelId = value;
        v_mobilienberechtigung v_mobilienberechtigung = this.Mobilien.Where(o => o.art_id == this._mobilieArtikelId).FirstOrDefault();
        if (v_mobilienberechtigung != null)
          this.MobilieName = v_mobilienberechtigung.art_name;
        this.OnPropertyChanged(() => this.MobilieArtikelId);
        this.OnPropertyChanged(() => this.MobilieName);
      }
    }

    /// <summary>
    /// Follows the projartikel_idto links. Each call takes the rows whose projartikel_id equals the
    /// link target, adds those flagged projartikel_regie, or art rows when the starting arbeitsart
    /// is Regie, and then follows their own link. A null link becomes 0. Recursion stops when no
    /// row matches.
    /// </summary>
    private void GetRegieArtikelRek(
      IEnumerable<v_projartikel> tmpArtikel,
      int parentProjartikelId,
      bool regie)
    {
      foreach (v_projartikel v_projartikel in tmpArtikel.Where(o => o.projartikel_id == parentProjartikelId))
      {
        if (v_projartikel.projartikel_regie.GetValueOrDefault())
          this._regieArtikel.Add(v_projartikel);
        else if (v_projartikel.txt_sys == "art" && regie)
          this._regieArtikel.Add(v_projartikel);
        this.GetRegieArtikelRek(tmpArtikel, v_projartikel.projartikel_idto.GetValueOrDefault(), regie);
      }
    }

    public void Delete()
    {
      try
      {
        // A std_id of 0 means the record was never inserted, so there is nothing to delete.
        if (this.Std.std_id == 0)
          return;
        if (!this.IsLoaded)
        {
          // Deleting needs the entity tracked by the context, so an unloaded record is fetched by
          // id first.
          this.Std = DBService.BDE.std.Where(o => o.std_id == this.Std.std_id).FirstOrDefault();
          this.IsLoaded = true;
        }
        if (this.Std == null)
          return;
        // The id and Regie article are captured before deletion so UpdateEvents.DeleteStd can
        // still report them.
        int stdId = this.Std.std_id;
        int? artikelIdRegie = this.Std.projartikel_id_regie;
        DBService.BDE.DeleteObject(this.Std);
        DBService.BDE.SaveChanges();
        UpdateEvents.DeleteStd(stdId, artikelIdRegie);
      }
      catch (Exception ex)
      {
        // Detaching removes the pending delete from the context, so a later SaveChanges does not
        // try it again.
        DBService.BDE.Detach(this.Std);
        BDEMessage.ShowError("Das Stundenelement konnte nicht gelöscht werden: Delete()");
      }
    }

    public StdHolder CopyStd(double anzahl, ObservableCollection<StdHolder> stunden)
    {
      // The copy goes one position before this holder. Example: the original at index 3 puts the
      // copy at 2, so it lands above the row that was directly above the original. Index 0, or a
      // holder not in the list, gives position 0.
      int index = stunden.IndexOf(this) - 1;
      // The new std has std_id 0, so its first UpdateStd inserts it even though IsLoaded is true.
      // Std is assigned before ProjId, and ProjektAuswahl only later, so the ProjId setter sees a
      // null ProjektAuswahl and keeps the copied structure instead of choosing one. The copy
      // starts unreleased and uses the given hours.
      StdHolder copyStd = new StdHolder()
      {
        Std = new std()
        {
          per_id = this.PerId,
          projstrukt_id = this.ProjstruktId,
          art_id_projabschnitt = this.ProjabschnittId,
          art_id_arbeitsart = this.ArbeitsartId,
          std_bemerkungen = this.Bemerkungen,
          std_datum = this.Datum,
          std_anz = anzahl,
          std_freigabe = false,
          std_kmgeschaeft = this.KmG,
          std_kmprivat = this.KmP,
          std_mittagessen = this.Mittagessen,
          projartikel_id_regie = this.ProjArtikelRegieId,
          std_absenzfreigabe = this.Std.std_absenzfreigabe
        },
        ProjId = this.ProjId,
        ProjektName = this.ProjektName,
        ProjstruktName = this.ProjstruktName,
        ProjabName = this.ProjabName,
        ArbeitsartName = this.ArbeitsartName,
        RegieArtikelName = this.RegieArtikelName,
        PersonalName = this.PersonalName,
        StdAnzSoll = this.StdAnzSoll,
        StdAnzCalc = this.StdAnzCalc,
        ProjektAuswahl = this.ProjektAuswahl,
        PersonalCheck = false,
        IsLoaded = true,
        StartDate = this.StartDate,
        EndDate = this.EndDate,
        KommentarErzwingen = this.KommentarErzwingen,
        Regie = this.Regie
      };
      stunden.Insert(index < 0 ? 0 : index, copyStd);
      return copyStd;
    }

    /// <summary>
    /// The public overload resets std_rejected when the record has changed.
    /// </summary>
    public void UpdateStd() => this.UpdateStd(true);

    /// <summary>
    /// Each failed rule adds a cell error when grid arguments are given. Without them, only the
    /// first failure's message is shown in a box. The result is false if any rule failed.
    /// </summary>
    public bool DataChecked(GridViewRowValidatingEventArgs e)
    {
      string text1 = "";
      bool flag = true;
      if (!this.Std.per_id.HasValue)
      {
        string text2 = "Die Stunden müssen einer Person zugewiesen werden!";
        // text1 keeps only the first failure's message; later failures still add their own cell
        // errors.
        if (!text1.Any())
          text1 = text2;
        e?.ValidationResults.Add(new GridViewCellValidationResult()
        {
          ErrorMessage = text2,
          PropertyName = "PersonalName"
        });
        flag = false;
      }
      if (!this.Std.projstrukt_id.HasValue)
      {
        string text3 = "Das Teilprojekt darf nicht leer sein!";
        if (!text1.Any())
          text1 = text3;
        e?.ValidationResults.Add(new GridViewCellValidationResult()
        {
          ErrorMessage = text3,
          PropertyName = "ProjstruktName"
        });
        flag = false;
      }
      if (!this.Std.art_id_projabschnitt.HasValue)
      {
        string text4 = "Der Abschnitt darf nicht leer sein!";
        if (!text1.Any())
          text1 = text4;
        e?.ValidationResults.Add(new GridViewCellValidationResult()
        {
          ErrorMessage = text4,
          PropertyName = "ProjabName"
        });
        flag = false;
      }
      if (!this.Std.art_id_arbeitsart.HasValue)
      {
        string text5 = "Die Arbeitsart darf nicht leer sein!";
        if (!text1.Any())
          text1 = text5;
        e?.ValidationResults.Add(new GridViewCellValidationResult()
        {
          ErrorMessage = text5,
          PropertyName = "ArbeitsartName"
        });
        flag = false;
      }
      // The Regie article and Regie Bemerkung rules apply only when the chosen arbeitsart set
      // Regie.
      if (!this.Std.projartikel_id_regie.HasValue && this.Regie)
      {
        string text6 = "Bei Regiearbeiten muss zwingend ein Artikel ausgewählt werden!";
        if (!text1.Any())
          text1 = text6;
        e?.ValidationResults.Add(new GridViewCellValidationResult()
        {
          ErrorMessage = text6,
          PropertyName = "RegieArtikelName"
        });
        flag = false;
      }
      if (string.IsNullOrEmpty(this.Std.std_bemerkungen) && this.Regie)
      {
        string text7 = "Bei Regiearbeiten muss zwingend eine Bemerkung eingegeben werden!";
        if (!text1.Any())
          text1 = text7;
        e?.ValidationResults.Add(new GridViewCellValidationResult()
        {
          ErrorMessage = text7,
          PropertyName = "Bemerkungen"
        });
        flag = false;
      }
      if (string.IsNullOrEmpty(this.Std.std_bemerkungen) && this.KommentarErzwingen)
      {
        string text8 = "Für die gewählte Arbeitsart muss zwingend eine Bemerkung eingegeben werden!";
        if (!text1.Any())
          text1 = text8;
        e?.ValidationResults.Add(new GridViewCellValidationResult()
        {
          ErrorMessage = text8,
          PropertyName = "Bemerkungen"
        });
        flag = false;
      }
      // Zero hours are refused; negative values pass this check.
      if (this.Std.std_anz == 0.0)
      {
        string text9 = "Die Anzahl Stunden darf nicht 0 sein!";
        if (!text1.Any())
          text1 = text9;
        e?.ValidationResults.Add(new GridViewCellValidationResult()
        {
          ErrorMessage = text9,
          PropertyName = "Anzahl"
        });
        flag = false;
      }
      // In grid validation the grid shows the cell errors, so the message box appears only for
      // direct calls such as the Freigabe setter.
      if (!flag && e == null)
        BDEMessage.ShowInfo(text1);
      return flag;
    }

    /// <summary>
    /// Applies only to records of the current user, Utils.PerId. Other records of that day or week
    /// are subtracted from the limits, and value is lowered to the smaller remainder. Example: day
    /// limit 10 and week limit 45, with 6 hours already booked that day and 38 that week, leave 4
    /// and 7, so a request of 5 becomes 4 with a message.
    /// </summary>
    private void CheckAnzahlStunden(ref double value)
    {
      if (this.Std.per_id != Utils.PerId)
        return;
      double? dayLimit = Utils.PerMaxAnzahlStd;
      double? weekLimit = Utils.PerMaxAnzahlWeekStd;
      if (!dayLimit.HasValue && !weekLimit.HasValue)
        return;
      // Without a week limit, the range is the record's own date, so the query only sees that day.
      DateTime von = this.Std.std_datum;
      DateTime bis = this.Std.std_datum;
      if (weekLimit.HasValue)
        Utils.GetWeekRange(this.Std.std_datum, out von, out bis);
      foreach (std std in DBService.BDE.std.Where(o => o.std_datum >= von && o.std_datum <= bis && o.per_id == Utils.PerId && o.std_id != this.Std.std_id).ToList())
      {
        if (std.std_datum.Date == this.Std.std_datum)
        {
          // Arithmetic on a null limit stays null, so an unset limit remains unset after the loop.
          dayLimit -= std.std_anz;
        }
        weekLimit -= std.std_anz;
      }
      // A comparison with null is false, so only limits that are set can trigger the cap.
      if (value > dayLimit || value > weekLimit)
      {
        // Takes the day remainder when it is the smaller one or when there is no week limit;
        // otherwise it takes the week remainder.
        if (dayLimit.HasValue && (dayLimit <= weekLimit || !weekLimit.HasValue))
          value = dayLimit.Value;
        else if (weekLimit < dayLimit || !dayLimit.HasValue)
          value = weekLimit.Value;
        // With nothing left, the value becomes 0 and the user is told the day is full; otherwise a
        // message gives the capped hours to two decimals.
        if (value <= 0.0)
        {
          value = 0.0;
          BDEMessage.ShowInfo("Für dieses Datum können keine Stunden mehr gebucht werden!");
        }
        else
          BDEMessage.ShowInfo(string.Format("Es können nur {0:F2} Stunden gebucht werden!", value));
      }
    }

    private bool CheckMittag()
    {
      if (!Utils.MittagessenCheck)
        return true;
      // Looks for another record of the current user on the same date with the lunch flag already
      // set. Finding one refuses the new flag.
      std std = DBService.BDE.std.Where(o => o.std_datum == this.Std.std_datum && o.per_id == Utils.PerId && o.std_mittagessen && o.std_id != this.Std.std_id).FirstOrDefault();
      if (std != null)
        BDEMessage.ShowInfo("Die Pauschale für das Mitagessen wurde für diesen Tag bereits aktiviert!");
      return std == null;
    }

    private bool IsDatumValid(DateTime date)
    {
      // Both bounds are inclusive; a date equal to StartDate or EndDate is accepted.
      if (!(date < this.StartDate) && !(date > this.EndDate))
        return true;
      BDEMessage.ShowInfo("Auf dieses Datum kann nicht mehr gebucht werden.");
      return false;
    }

    private projstrukt GetTeilprojekt(List<projstrukt> projektStrukturen)
    {
      // Prefers a structure with the active order status and falls back to the first one. An empty
      // list gives null.
      return projektStrukturen.Where(o => o.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId()).FirstOrDefault() ?? projektStrukturen.FirstOrDefault();
    }

    /// <summary>
    /// Errors thrown in UpdateProcess reach args.Error and are reported in the completion handler,
    /// not at the call site.
    /// </summary>
    public void UpdateStdAsync()
    {
      BackgroundWorker backgroundWorker = new BackgroundWorker();
      backgroundWorker.DoWork += new DoWorkEventHandler(this.UpdateProcess);
      backgroundWorker.RunWorkerCompleted += (s, args) =>
      {
        if (args.Error != null)
          BDEMessage.ShowError("Die Eingaben konnten nicht gespeichert werden", args.Error);
      };
      backgroundWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Unlike UpdateStd, this path never inserts and never calls UpdateMobilie, and it always
    /// clears std_rejected.
    /// </summary>
    private void UpdateProcess(object sender, DoWorkEventArgs e)
    {
      lock (TableLock.std_lock)
      {
        if (!this.IsLoaded)
        {
          std std = DBService.BDE.std.Where(o => o.std_id == this.Std.std_id).FirstOrDefault();
          if (std != null)
          {
            std.per_id = this.Std.per_id;
            std.projstrukt_id = this.Std.projstrukt_id;
            std.art_id_projabschnitt = this.Std.art_id_projabschnitt;
            std.art_id_arbeitsart = this.Std.art_id_arbeitsart;
            std.std_anz = this.Std.std_anz;
            std.std_bemerkungen = this.Std.std_bemerkungen;
            std.std_datum = this.Std.std_datum;
            std.std_freigabe = this.Std.std_freigabe;
            std.std_kmgeschaeft = this.Std.std_kmgeschaeft;
            std.std_kmprivat = this.Std.std_kmprivat;
            std.std_mittagessen = this.Std.std_mittagessen;
            std.std_rejected = this.Std.std_rejected;
            std.projartikel_id_regie = this.Std.projartikel_id_regie;
            std.std_absenzfreigabe = this.Std.std_absenzfreigabe;
            this.Std = std;
            this.IsLoaded = true;
          }
        }
        // Clearing std_rejected unconditionally drops a rejection whenever Freigabe is saved.
        this.Std.std_rejected = false;
        this._hasChanged = false;
        DBService.BDE.UpdateObject(this.Std);
        DBService.BDE.SaveChanges();
        UpdateEvents.ChangeStdFreigabe(this.Std);
      }
    }

    private void UpdateStd(bool resetRejected)
    {
      try
      {
        lock (TableLock.std_lock)
        {
          // An id of 0 means an insert. SaveChanges assigns std_id before UpdateMobilie runs, so a
          // new mobilie row can point to the record. The second SaveChanges writes that row.
          if (this.StdId == 0)
          {
            DBService.BDE.AddTostd(this.Std);
            DBService.BDE.SaveChanges();
            this.UpdateMobilie();
            DBService.BDE.SaveChanges();
            UpdateEvents.InsertStd(this.Std);
            this.IsLoaded = true;
          }
          else
          {
            // A holder that was built without the tracked entity copies its fields onto the
            // fetched one, so the context saves the user's values.
            if (!this.IsLoaded)
            {
              std std = DBService.BDE.std.Where(o => o.std_id == this.Std.std_id).FirstOrDefault();
              if (std != null)
              {
                std.per_id = this.Std.per_id;
                std.projstrukt_id = this.Std.projstrukt_id;
                std.art_id_projabschnitt = this.Std.art_id_projabschnitt;
                std.art_id_arbeitsart = this.Std.art_id_arbeitsart;
                std.std_anz = this.Std.std_anz;
                std.std_bemerkungen = this.Std.std_bemerkungen;
                std.std_datum = this.Std.std_datum;
                std.std_freigabe = this.Std.std_freigabe;
                std.std_kmgeschaeft = this.Std.std_kmgeschaeft;
                std.std_kmprivat = this.Std.std_kmprivat;
                std.std_mittagessen = this.Std.std_mittagessen;
                std.std_rejected = this.Std.std_rejected;
                std.projartikel_id_regie = this.Std.projartikel_id_regie;
                std.std_absenzfreigabe = this.Std.std_absenzfreigabe;
                this.Std = std;
                this.IsLoaded = true;
              }
            }
            // Only a changed record touches the flag. With resetRejected true it becomes false;
            // with false, as in the Rejected setter, it keeps its value.
            if (this._hasChanged)
              this.Std.std_rejected = !resetRejected && this.Std.std_rejected;
            this._hasChanged = false;
            DBService.BDE.UpdateObject(this.Std);
            // UpdateMobilie only marks changes; the following SaveChanges writes them together
            // with the record.
            this.UpdateMobilie();
            DBService.BDE.SaveChanges();
            UpdateEvents.ChangeStd(this.Std);
          }
          if (resetRejected)
          {
            this.OnPropertyChanged(() => this.Rejected);
            this.OnPropertyChanged(() => this.FontColor);
          }
        }
        // IsLoaded still false here means the record to update was not found by id.
        if (!this.IsLoaded)
          BDEMessage.ShowError("Das Stundenelement konnte nicht gespeichert werden: StdChanged()");
      }
      catch (Exception ex)
      {
        // Detaching keeps the failed entity from being saved again with the next SaveChanges.
        DBService.BDE.Detach(this.Std);
        BDEMessage.ShowError("Die Eingaben konnten nicht gespeichert werden", ex);
      }
    }

    private void UpdateMobilie()
    {
      try
      {
        // There are four cases. Neither id: nothing to do. MobilieId without article: delete the
        // row. Article without MobilieId: create a row. Both: update the row if it differs.
        if (!this.MobilieId.HasValue)
        {
          if (!this.MobilieArtikelId.HasValue)
            return;
        }
        if (this.MobilieId.HasValue)
        {
          if (!this.MobilieArtikelId.HasValue)
          {
            mobilie mobilit = DBService.BDE.mobilie.Where(o => o.mobilie_id == (int?) this.MobilieId).FirstOrDefault();
            if (mobilit == null)
              return;
            int mobilieId = mobilit.mobilie_id;
            // The delete is only marked here; the caller's next SaveChanges removes the row.
            DBService.BDE.DeleteObject(mobilit);
            this.MobilieId = null;
            UpdateEvents.DeleteMobilien(mobilieId);
            return;
          }
        }
        if (!this.MobilieId.HasValue)
        {
          if (this.MobilieArtikelId.HasValue)
          {
            // The article must be among Person.Mobilien; otherwise no row is created.
            Artikel artikel = Person.Mobilien.Where(o => o.Art.art_id == this.MobilieArtikelId).FirstOrDefault();
            if (artikel == null)
              return;
            mobilie newMobilie = new mobilie()
            {
              art_id = this._mobilieArtikelId,
              mobilie_anzahl = this.Std.std_anz,
              projstrukt_id = this.Std.projstrukt_id,
              mobilie_datum = this.Std.std_datum,
              mobilie_ekp = artikel.Art.art_ekp,
              mobilie_gkz = artikel.Art.art_gkz
            };
            // The total is hours × purchase price × (1 + gkz). Example: 3 × 20 × (1 + 0.1) = 66.
            newMobilie.mobilie_total = this.Std.std_anz * artikel.Art.art_ekp * (1.0 + artikel.Art.art_gkz);
            newMobilie.std_id = this.Std.std_id;
            newMobilie.art_id_projabschnitt = this.Std.art_id_projabschnitt;
            DBService.BDE.AddTomobilie(newMobilie);
            // Saved at once so mobilie_id is known and can be kept in MobilieId.
            DBService.BDE.SaveChanges();
            this.MobilieId = newMobilie.mobilie_id;
            string artName = artikel.Art.art_name;
            string einheit = TableTxt.GetEinheit(artikel.Art.txt_einheit_id.GetValueOrDefault());
            UpdateEvents.ChangeMobilien(newMobilie, artName, einheit);
            return;
          }
        }
        mobilie mobilit1 = DBService.BDE.mobilie.Where(o => o.mobilie_id == (int?) this.MobilieId).FirstOrDefault();
        if (mobilit1 == null)
          return;
        // The row is changed only when the article, hours, date, structure or abschnitt differs
        // from the record.
        if (mobilit1.art_id != this.MobilieArtikelId || mobilit1.mobilie_anzahl != this.Std.std_anz || mobilit1.mobilie_datum != this.Std.std_datum || mobilit1.projstrukt_id != this.Std.projstrukt_id || mobilit1.art_id_projabschnitt != this.Std.art_id_projabschnitt)
        {
          if (mobilit1.art_id != this.MobilieArtikelId)
          {
            // An article missing from Person.Mobilien keeps the old art_id and prices, while the
            // other fields are still updated.
            Artikel artikel = Person.Mobilien.Where(o => o.Art.art_id == this.MobilieArtikelId).FirstOrDefault();
            if (artikel != null)
            {
              mobilit1.art_id = this._mobilieArtikelId;
              mobilit1.mobilie_ekp = artikel.Art.art_ekp;
              mobilit1.mobilie_gkz = artikel.Art.art_gkz;
            }
          }
          mobilit1.projstrukt_id = this.Std.projstrukt_id;
          mobilit1.art_id_projabschnitt = this.Std.art_id_projabschnitt;
          mobilit1.mobilie_datum = this.Std.std_datum;
          mobilit1.mobilie_anzahl = this.Std.std_anz;
          // The total is computed again from the stored prices, using the same formula as on
          // creation.
          mobilit1.mobilie_total = mobilit1.mobilie_anzahl * mobilit1.mobilie_ekp * (1.0 + mobilit1.mobilie_gkz);
          DBService.BDE.UpdateObject(mobilit1);
        }
      }
      catch (Exception ex)
      {
        BDEMessage.ShowError("Mobilienfehler", ex);
      }
    }

    /// <summary>
    /// Walks the art tree below artId through art_idto. It adds each arbeitsart whose txt_art_id
    /// matches TableTxt.GetArtId() as a new v_projartikel carrying only the id and name. It
    /// descends into every child, whether or not the child was added.
    /// </summary>
    private void GetDefaultArbeitsarten(int? artId, List<v_projartikel> arbeitsarten)
    {
      foreach (art art in DBService.BDE.art.Where(o => o.art_idto == artId))
      {
        if (art.art_arbeitsart)
        {
          if (art.txt_art_id == TableTxt.GetArtId())
          {
            arbeitsarten.Add(new v_projartikel()
            {
              art_id = art.art_id,
              art_name = art.art_name,
              projartikel_name = art.art_name
            });
          }
        }
        this.GetDefaultArbeitsarten(art.art_id, arbeitsarten);
      }
    }
  }
}
