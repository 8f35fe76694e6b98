/*
 * Builds the hour-entry ("Stundenerfassung") section of the outlook bar for WPF hierarchical
 * binding. For a MainWindowViewModel it adds up to three top entries, each hidden by a profile
 * right of "none"; "Nicht freigegebene Stunden" is also left out when isKiKartei is set. Expanding
 * "Monatssicht" builds a year/month tree from v_stdpm, colored relative to today and the booking
 * date. Expanding "Projektsicht" lists the user's booking projects. Each call appends to MenuItems
 * and returns that collection.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace MELVELIX.ViewModel {
  public class OutlookStdErfHierarchyConverter : IValueConverter
  {
    #region Variables
    /// <summary>
    /// The brushes are static, so every instance of this converter shares them.
    /// </summary>
    private static Brush _normalBrush = Brushes.Black;

    private static Brush _enableBrush = Brushes.Blue;

    private static Brush _nowBrush = Brushes.Red;
    #endregion

    #region Public-Methods
    /// <summary>
    /// Convert method for the categorised buttons in the outlook bar.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is OutlookBarItem outlookBarItem)
      {
        if (outlookBarItem.Action == Constants.OutlookBarActions.LstErf_Monatssicht)
        {
          // Starts at 0, which no DateTime year can have, so the first row always creates
          // yearItem.
          int lastYear = 0;
          Brush itemBrush;
          OutlookBarItem yearItem = null;
          foreach (v_stdpm wdStd in DBService.BDE.v_stdpm.OrderByDescending(o => o.date).ToList())
          {
            DateTime actDate = wdStd.date ?? DateTime.MinValue;
            // Red marks the row dated exactly the first of the current month. Blue marks months
            // that end after the booking date; for example, a booking date of 2024-03-15 makes
            // 2024-03-01 blue and 2024-02-01 black.
            if (actDate == new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1))
              itemBrush = _nowBrush;
            else if (actDate.AddMonths(1) > Utils.GetBuchungDate())
              itemBrush = _enableBrush;
            else
              itemBrush = _normalBrush;
            // Rows are ordered newest first, so each year forms one group. The year node takes the
            // brush of its newest month.
            if (lastYear != actDate.Year)
            {
              lastYear = actDate.Year;
              // Here the year node's Data is the v_stdpm row of its newest month, not a year
              // number.
              yearItem = new OutlookBarItem { Action = Constants.OutlookBarActions.LstErf_Monatssicht_Jahr, Data = wdStd, Id = (int?)wdStd.id, Name = string.Format("{0:yyyy}", wdStd.date), Parent = outlookBarItem, TextBrush = itemBrush, IsExpanded = lastYear == DateTime.Today.Year };
              outlookBarItem.MenuItems.Add(yearItem);
            }
            OutlookBarItem monthItem = new OutlookBarItem { Action = Constants.OutlookBarActions.LstErf_Monatssicht_Monat, Data = wdStd, Id = (int?)wdStd.id, Name = string.Format("{0:yyyy MMM}", wdStd.date), Parent = yearItem, TextBrush = itemBrush };
            // yearItem is always set by the first row, so this null check never skips a month.
            yearItem?.MenuItems.Add(monthItem);
          }
        }
        else if (outlookBarItem.Action == Constants.OutlookBarActions.LstErf_Projektsicht)
        {
          // One child per project, labelled as number, comma and name.
          foreach (v_stundenerfProj v_proj in TableStundenerfProj.UserBuchungsProjekte)
          {
            OutlookBarItem monthItem = new OutlookBarItem { Action = Constants.OutlookBarActions.LstErf_Projektsicht_Projekt, Data = v_proj, Id = (int?)v_proj.proj_id, Name = v_proj.proj_nr + ", " + v_proj.proj_name, Parent = outlookBarItem, TextBrush = _normalBrush };
            outlookBarItem.MenuItems.Add(monthItem);
          }
        }
        return outlookBarItem.MenuItems;
      }
      else if (value is MainWindowViewModel mwvm)
      {
        OutlookBarItem newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.LstErf_NotFree, Data = null, Id = 0, Name = "Nicht freigegebene Stunden", TextBrush = _normalBrush };
        // When isKiKartei is set, this entry is skipped even if the profile allows it.
        if (!Utils.isKiKartei)
        {
          if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
          {
            mwvm.StundenerfassungOutlookItems.Add(newItem);
          }
        }

        // The same newItem variable is reused for each top entry, each checked against the profile
        // on its own.
        newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.LstErf_Monatssicht, Data = null, Id = 0, Name = "Monatssicht", TextBrush = _normalBrush };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          mwvm.StundenerfassungOutlookItems.Add(newItem);
        }
        
        newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.LstErf_Projektsicht, Data = null, Id = 0, Name = "Projektsicht", TextBrush = _normalBrush };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          mwvm.StundenerfassungOutlookItems.Add(newItem);
        }
        // Returns the collection the allowed entries were added to.
        return mwvm.StundenerfassungOutlookItems;
      }
      else
        return null;
    }

    /// <summary>
    /// This method is needed by the hierarchy converter to get the buttons for the buttons 
    /// in the outlook bar. It is not used in that case 
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      // Returns the value unchanged.
      return value;
    }
    #endregion
  }
}
