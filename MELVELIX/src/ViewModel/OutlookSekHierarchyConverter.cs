/*
 * Builds the secretariat ("Sekretariat") outlook bar and its hour-management subtree for WPF
 * hierarchical binding. For a MainWindowViewModel it adds seven fixed top-level entries, each
 * hidden when the user's profile marks its action with right "none". For the Stundenverwaltung
 * item it adds an "all projects" entry, a year/month tree from v_stdpm, and a list of employees.
 * For a month item it adds one child per day from v_date. Any other OutlookBarItem gets its
 * MenuItems returned without change. Each call appends to MenuItems, and the method returns that
 * same collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using MELVELIX.Utilities;
using BDEModel;
using MELVELIX.Service;
using System.Windows.Media;
using System.Windows.Interop;

namespace MELVELIX.ViewModel
{
  public class OutlookSekHierarchyConverter : IValueConverter
  {
    /// <summary>
    /// Day rows from v_date, loaded on the first month expansion and reused for every later month.
    /// This instance never reloads them.
    /// </summary>
    private List<v_date> _stdptList;
    private static readonly Brush _blackBrush = Brushes.Black;
    private static readonly Brush _blueBrush = Brushes.Blue;
    private static readonly Brush _todayBrush = Brushes.Red;

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is OutlookBarItem)
      {
        if (((OutlookBarItem)value).Action == Constants.OutlookBarActions.Admin_Stundenverwaltung)
        {
          // Starts at 0 because no DateTime has year 0; the first row therefore always opens a
          // year node.
          int lastYear = 0;
          // jahrItem holds this "all" entry first. It is replaced by a real year node before any
          // month is attached, because the first row always starts a year.
          OutlookBarItem jahrItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Stundenverwaltung_Alle, Name = "Stunden aller aktiven Projekte", Parent = (OutlookBarItem)value, TextBrush = _blackBrush };
          ((OutlookBarItem)value).MenuItems.Add(jahrItem);
          OutlookBarItem auswahlDatumItem = new OutlookBarItem { Name = "Auswahl nach Datum" };
          ((OutlookBarItem)value).MenuItems.Add(auswahlDatumItem);
          // Rows come newest first, so all months of a year are consecutive and each year gets
          // exactly one node. Example: rows 2024-03, 2024-01 and 2023-12 give node 2024 with March
          // and January, then node 2023 with December.
          foreach (v_stdpm wdStd in DBService.BDE.v_stdpm.OrderByDescending(o => o.date).ToList())
          {
            // A missing date becomes DateTime.MinValue, which puts the row under a year-1 node.
            // Its displayed name formats null, which gives an empty string.
            DateTime actDate = wdStd.date ?? DateTime.MinValue;
            if (lastYear != actDate.Year)
            {
              lastYear = actDate.Year;
              // The year node stores the year number as Data and takes the id of the newest row in
              // that year. Only the current year starts expanded.
              jahrItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Stundenverwaltung_Jahr, Data = lastYear, Id = (int?)wdStd.id, Name = string.Format("{0:yyyy}", wdStd.date), Parent = (OutlookBarItem)value, TextBrush = _blackBrush, IsExpanded = lastYear == DateTime.Today.Year };
              auswahlDatumItem.MenuItems.Add(jahrItem);
            }
            // The month node starts expanded only for the current month of the current year.
            OutlookBarItem monatItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Stundenverwaltung_Monat, Data = wdStd, Id = (int?)wdStd.id, Name = string.Format("{0:yyyy MMM}", wdStd.date), Parent = jahrItem, TextBrush = _blackBrush, IsExpanded = lastYear == DateTime.Today.Year && actDate.Month == DateTime.Today.Month };
            jahrItem.MenuItems.Add(monatItem);
          }

          OutlookBarItem auswahlPersonItem = new OutlookBarItem { Name = "Auswahl nach Mitarbeiter" };
          ((OutlookBarItem)value).MenuItems.Add(auswahlPersonItem);
          foreach (v_per wdPer in DBService.BDE.v_per.OrderBy(o => o.per_name).ToList())
          {
            // Users who are not global admins only see employees whose per_id is in
            // KundeMitarbeiter.
            if (!Utils.isGlobalAdmin && !Utils.KundeMitarbeiter.Contains(wdPer.per_id))
              continue;
            OutlookBarItem personItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Stundenverwaltung_Person, Name = wdPer.per_name, Data = wdPer };
            auswahlPersonItem.MenuItems.Add(personItem);
          }
        }
        else if (((OutlookBarItem)value).Action == Constants.OutlookBarActions.Admin_Stundenverwaltung_Monat)
        { 
          if (_stdptList == null)
            _stdptList = DBService.BDE.v_date.OrderBy(o => o.date).ToList();

          // Without a dated v_stdpm in Data, nothing is added, but the existing MenuItems are
          // still returned.
          if (((OutlookBarItem)value).Data is v_stdpm && ((v_stdpm)((OutlookBarItem)value).Data).date.HasValue)
          {
            DateTime startMonth = ((v_stdpm)((OutlookBarItem)value).Data).date.Value;
            // The range is half-open, from startMonth up to but not including the same day of the
            // next month. Example: 2024-02-01 gives an end of 2024-03-01, so the range covers
            // February 1 to 29.
            DateTime endMonth = startMonth.AddMonths(1);
            foreach (v_date wdDate in _stdptList.Where(o => o.date >= startMonth && o.date < endMonth).ToList())
            {
              Brush textBrush = _blackBrush;
              // Today wins over the weekend check, so a Saturday that is today is shown red. The
              // match needs the stored date to have no time part.
              if (wdDate.date == DateTime.Today)
                textBrush = _todayBrush;
              else if (wdDate.date.DayOfWeek == DayOfWeek.Saturday || wdDate.date.DayOfWeek == DayOfWeek.Sunday)
                textBrush = _blueBrush;
              // The label shows day, month, two-digit year and short weekday name, following the
              // current culture.
              OutlookBarItem pmItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Stundenverwaltung_Day, Data = wdDate, Name = string.Format("{0:dd.MM.yy ddd}", wdDate.date), Parent = (OutlookBarItem)value, TextBrush = textBrush };
              ((OutlookBarItem)value).MenuItems.Add(pmItem);
            }
          }

        }
        return ((OutlookBarItem)value).MenuItems;
      }
      else if (value is MainWindowViewModel)
      {
        // The same newItem variable is reused for each entry. Each entry is only added if no
        // profile row with its action name has right "none".
        OutlookBarItem newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Stundenverwaltung, Data = null, Id = 0, Name = "Stundenverwaltung", Sys = "stundenverwaltung", TextBrush = _blackBrush };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          ((MainWindowViewModel)value).SekretariatOutlookItems.Add(newItem);
        }

        newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Personaldaten, Data = null, Id = 0, Name = "Personaldaten", Sys = "personaldaten", TextBrush = _blackBrush };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          ((MainWindowViewModel)value).SekretariatOutlookItems.Add(newItem);
        }

        newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Standorte, Data = null, Id = 0, Name = "Standorte", Sys = "standort", TextBrush = _blackBrush };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          ((MainWindowViewModel)value).SekretariatOutlookItems.Add(newItem);
        }

        newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Fahrzeuge, Data = null, Id = 0, Name = "Fahrzeuge", Sys = "fahrzeug", TextBrush = _blackBrush };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          ((MainWindowViewModel)value).SekretariatOutlookItems.Add(newItem);
        }

        newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Sollstunden, Data = null, Id = 0, Name = "Sollstunden", Sys = "sollstunden", TextBrush = _blackBrush };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          ((MainWindowViewModel)value).SekretariatOutlookItems.Add(newItem);
        }

        newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_KreditorCheck, Data = null, Id = 0, Name = "Überprüfung der Kreditoren", Sys = "kreditorcheck", TextBrush = _blackBrush };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          ((MainWindowViewModel)value).SekretariatOutlookItems.Add(newItem);
        }

        // The last of the seven fixed entries, added under the same profile rule.
        newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Admin_Ferienplanung, Data = null, Id = 0, Name = "Ferienplanung", Sys = "ferienplanung", TextBrush = _blackBrush };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          ((MainWindowViewModel)value).SekretariatOutlookItems.Add(newItem);
        }

        // Returns the collection the entries were added to, so the bar shows only entries the
        // profile allows.
        return ((MainWindowViewModel)value).SekretariatOutlookItems;
      }
      else
        return null;
    }

    /// <summary>
    /// Returns the value unchanged.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return value;
    }
  }
}
