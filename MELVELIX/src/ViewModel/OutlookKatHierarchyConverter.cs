/*
 * Builds the address-category tree of the outlook bar when WPF asks for an item's children. For a
 * MainWindowViewModel it adds the single "Alle Adressen" root, unless the user's profile forbids
 * it. For an OutlookBarItem it looks up the categories in TableKat.Kat whose kat_idto equals the
 * item's Id, adds them as children sorted by name, and returns the item's MenuItems collection.
 * Top-level children are filtered by profile rights. Deeper children get a rename handler that
 * writes the new name straight to the database.
 */
using System;
using System.Linq;
using System.Windows.Data;
using MELVELIX.Service;
using BDEModel;
using MELVELIX.Utilities;
using System.Windows;
using System.ComponentModel;

namespace MELVELIX.ViewModel
{
  public class OutlookKatHierarchyConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is OutlookBarItem)
      {
        // The root item has no Id, so here the comparison is against null and the top-level
        // categories are selected.
        foreach (kat wdKat in TableKat.Kat.Where(o => o.kat_idto == ((OutlookBarItem)value).Id).OrderBy(o => o.kat_name).ToList())
        {
          OutlookBarItem newItem;
          // Below the root, each child inherits its parent's Sys. At the root, Sys comes from the
          // category's own kat_sys, so a whole subtree carries the Sys of its top category.
          string Sys = ((OutlookBarItem)value).Id.HasValue ? ((OutlookBarItem)value).Sys : wdKat.kat_sys;

          if (Sys == TableKat.PersonalKatName)
            newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Adr_Adressen_Personal, Data = wdKat, Id = wdKat.kat_id, Name = wdKat.kat_name, Parent = (OutlookBarItem)value, Sys = Sys };
          else
            newItem = new OutlookBarItem { Action = Constants.OutlookBarActions.Adr_Adressen, Data = wdKat, Id = wdKat.kat_id, Name = wdKat.kat_name, Parent = (OutlookBarItem)value, Sys = Sys };
          // Only first-level children are checked against profile rights: an entry with this
          // action's name and right "none" hides the item. Deeper children skip this check.
          if (!((OutlookBarItem)value).Id.HasValue)
          {
            if (Utils.ProfileList.Where(o => o.profileaction_itemname == newItem.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
              ((OutlookBarItem)value).MenuItems.Add(newItem);
            }
          }
          else
          {
            // Only items below the first level get the rename handler, so renaming a first-level
            // item is not saved.
            newItem.PropertyChanged += OutlookBarItemPropertyChanged;
            ((OutlookBarItem)value).MenuItems.Add(newItem);
          }
        }
        // Runs only when an address model is registered.
        Utils.GotoAdressModel?.SelectAdresse((OutlookBarItem)value);
        return ((OutlookBarItem)value).MenuItems;
      }
      else if (value is MainWindowViewModel)
      {
        OutlookBarItem alleAdressen = new OutlookBarItem { Action = Constants.OutlookBarActions.Adr_Adressen, Name = "Alle Adressen", IsExpanded = true, Sys = "alle" };
        if (Utils.ProfileList.Where(o => o.profileaction_itemname == alleAdressen.Action.ToString() && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
        {
          ((MainWindowViewModel)value).AdressenOutlookItems.Add(alleAdressen);
        }
        return ((MainWindowViewModel)value).AdressenOutlookItems;
      }
      else
        return null;
    }

    /// <summary>
    /// Reacts only to "Name" changes on items whose Data is a kat. It copies the name into the
    /// entity and saves at once, so each rename is its own database round trip.
    /// </summary>
    public static void OutlookBarItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Name")
      {
        OutlookBarItem wd = sender as OutlookBarItem;
        if (wd != null && wd.Data != null)
        {
          kat tbKat = wd.Data as kat;
          if (tbKat != null)
          {
            tbKat.kat_name = wd.Name;
            DBService.BDE.UpdateObject(wd.Data);
            DBService.BDE.SaveChanges();
          }
        }
      }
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
