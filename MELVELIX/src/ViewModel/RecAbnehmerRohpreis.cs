/*
 * Holds the raw-material prices of a customer and handles their editing in a grid. When a row is
 * validated, its future price is stored through DBService.BDE. That price becomes the actual price
 * once its start date has arrived. The price is then copied to every article derived from this
 * item, and those articles' prices are recalculated. The filter text is stored on
 * RecyclingViewModel. FilterAbfallartenExecute collapses the raw-material tree and highlights
 * matching names, expanding the path above each match. A new exchange rate is passed to the
 * children that use its currency and then saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.View;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
  public class RecAbnehmerRohpreis : Artikel
  {
    #region PUBLIC

    public RecyclingViewModel RecyclingContext { get; set; }

    public RecAbnehmerRohpreis(RecyclingViewModel model)
    {
      RecyclingContext = model;
      // The icon is read from the text table once, at construction, and has no setter afterwards.
      Icon = TableTxt.GetTxt(TableTxt.RecAbnehmerRohpreisId).txt_icon;
      RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(ValidatingExecute);
      RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(DeletingExecute);

      UpdateEvents.NewKursEvent += NewKursEvent;
      // The node is made on the tree's load thread; frozen, its brushes can be used by the UI thread.
      _foundBrush.Freeze();
      _notFoundBrush.Freeze();
    }

    public override string Icon { get; }

    public override string RecName
    {
      get { return Art.art_name; }
      set
      {
        if (Art.art_name != value)
        {
          Art.art_name = value;
          SaveArtikel();
          OnPropertyChanged(() => RecName);
        }
      }
    }

    public override string RecNr
    {
      get { return Art.art_nr; }
      set
      {
        if (Art.art_nr != value)
        {
          Art.art_nr = value;
          SaveArtikel();
          OnPropertyChanged(() => RecNr);
        }
      }
    }

    public string Titel
    {
      get
      {
        // The customer is the direct parent here. If the parent is not a RecAbnehmer, the title
        // ends after "von ".
        RecAbnehmer abnehmer = Parent as RecAbnehmer;
        return "Materialpreise von " + abnehmer?.GetAdrName();
      }
    }

    public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
    public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

    #endregion

    //Filterung der Artikel des Abnehmers nach Abfallart
    public string FilterAbfallarten
    {
      // The setter only stores the text and raises a notification. The search itself runs in
      // FilterAbfallartenExecute.
      get { return RecyclingContext.FilterAbfallarten; }
      set
      {
        if (RecyclingContext.FilterAbfallarten != value)
        {
          RecyclingContext.FilterAbfallarten = value;
          OnPropertyChanged(() => FilterAbfallarten);
        }
      }
    }

    /// <summary>
    /// Matches get a half-transparent green background. Non-matches get a fully transparent brush,
    /// which removes any earlier highlight.
    /// </summary>
    private readonly System.Windows.Media.Brush _foundBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green) { Opacity = 0.5 };
    private readonly System.Windows.Media.Brush _notFoundBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White) { Opacity = 0.0 };
    public void FilterAbfallartenExecute()
    {
      RecyclingContext.SelectedArtikel = null;

      //Artikelbaum zuklappen
      var rohList = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecRohmaterialId).FirstOrDefault();
      // The root raw-material node is wrapped in a one-item collection so that both recursive
      // helpers can start from the same list.
      var list = new System.Collections.ObjectModel.ObservableCollection<Artikel>() { rohList };
      // Everything is collapsed first so that, after the search, only the branches holding matches
      // end up expanded.
      CloseArtikelRek(list);

      //Finden
      FindArtikelRek(list);
    }

    private void FindArtikelRek(System.Collections.ObjectModel.ObservableCollection<Artikel> items)
    {
      foreach (var art in items)
      {
        // The match is a case-insensitive substring test, done with ToLower and an ordinal
        // IndexOf, so filter "alu" matches "Aluminium". An empty filter matches every node that
        // has a name, and nodes without a name always get the non-match brush.
        if (!string.IsNullOrEmpty(art.RecName) && art.RecName.ToLower().IndexOf(FilterAbfallarten.ToLower(), StringComparison.Ordinal) != -1)
        {
          art.Background = _foundBrush;
          var z = art.Parent;
          // The walk follows Parent until null, so ancestors above the wrapped root node are
          // expanded too.
          while (z != null)
          {
            z.IsExpanded = true;
            z = z.Parent;
          }
        }
        else
        {
          art.Background = _notFoundBrush;
        }

        // The recursion reaches every child, whether or not the current node matched.
        FindArtikelRek(art.Childs);
      }
    }

    private void CloseArtikelRek(System.Collections.ObjectModel.ObservableCollection<Artikel> list)
    {
      foreach (var art in list)
      {
        art.IsExpanded = false;
        CloseArtikelRek(art.Childs);
      }
    }

    public IEnumerable GetMenuItems(Artikel art)
    {
      var menuItems = new List<ContextMenuItem>();
      // A null row gets an empty menu; any other row gets the two fixed entries.
      if (art == null)
        return menuItems;

      menuItems.Add(new ContextMenuItem { Text = "Preisverlauf anzeigen", Action = ContextMenuActions.Art_ShowPreisliste, IconPath = "../images/steuern.ico" });
      menuItems.Add(new ContextMenuItem { Text = "Material löschen", Action = ContextMenuActions.Art_Delete, IconPath = "../images/delete.ico" });

      return menuItems;
    }

    public void MenuClick(ContextMenuItem menu, Artikel artikel)
    {
      if (menu == null)
        return;
      RecyclingContext.MenuClick(menu, artikel);
    }

    private void ValidatingExecute(GridViewRowValidatingEventArgs args)
    {
      try
      {
        BusyIndicator.SetBusy();

        // The row is never rejected. A bad date is corrected or discarded below instead.
        args.IsValid = true;
        RecAbnehmerRohpreisItem preis = ((RadRowItem)args.Row).Item as RecAbnehmerRohpreisItem;

        // Only rows marked Changed that have a future price with a value continue past this point.
        if (preis?.Changed != true || preis.Preis?.FuturePreis?.preis_value == null)
          return;

        if (preis.Preis.ActualPreis != null)
        {
          // A future price must start strictly after the actual price. An unsaved future price
          // (preis_id 0) is dropped. A stored one has its start moved to the actual start plus one
          // day, for example day D becomes D+1.
          if (preis.Preis.FuturePreis.preis_datumVon <= preis.Preis.ActualPreis.preis_datumVon)
          {
            BDEMessage.ShowInfo(
              "Das 'Gültig ab'- Datum muss grösser sein als das Datum des aktuellen Preises. Um den aktuellen Preis zu ändern, öffnen Sie bitte den Preisverlauf");
            if (preis.Preis.FuturePreis.preis_id == 0)
              preis.Preis.FuturePreis = null;
            else
              preis.Preis.FuturePreis.preis_datumVon = preis.Preis.ActualPreis.preis_datumVon.AddDays(1);
            preis.ShowInput();
            return;
          }
        }

        // Currency 0 falls back to the item's WährungId. The exchange rate is the one current at
        // save time.
        if (preis.Preis.FuturePreis.txt_id_waehrung == 0)
          preis.Preis.FuturePreis.txt_id_waehrung = preis.WährungId;
        preis.Preis.FuturePreis.preis_kurs = TableKurs.GetActualKurs(preis.Preis.FuturePreis.txt_id_waehrung);

        // A new price gets a fresh log, is added to the context and is appended to PreisList. A
        // stored price gets a log line appended and is marked as updated.
        if (preis.Preis.FuturePreis.preis_id == 0)
        {
          preis.Preis.FuturePreis.preis_log = Utils.GetPreisLog(preis.Preis.FuturePreis.preis_value, preis.Preis.FuturePreis.preis_kurs);
          DBService.BDE.AddTopreis(preis.Preis.FuturePreis);
          preis.Preis.PreisList.Add(preis.Preis.FuturePreis);
        }
        else
        {
          preis.Preis.FuturePreis.preis_log = preis.Preis.FuturePreis.preis_log + "\n" + Utils.GetPreisLog(preis.Preis.FuturePreis.preis_value, preis.Preis.FuturePreis.preis_kurs);
          DBService.BDE.UpdateObject(preis.Preis.FuturePreis);
        }
        DBService.BDE.SaveChanges();

        // A price starting today or earlier replaces the actual price and clears the future slot.
        // A later start stays pending as the future price.
        if (preis.Preis.FuturePreis.preis_datumVon.Date <= DateTime.Today.Date)
        {
          preis.Preis.ActualPreis = preis.Preis.FuturePreis;
          preis.Preis.FuturePreis = null;
        }
        // Clearing Changed keeps a repeated validation of the same row from saving again.
        preis.Changed = false;
        preis.ShowInput();

        // Every article whose art_idfrom points at this item gets the same Preis object. Its
        // parent RecAbnehmerArtikelItem then has its prices recalculated.
        var abnehmerArtikel = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == preis.Art.art_id).ToList();
        foreach (var item in abnehmerArtikel)
        {
          item.Value.Preis = preis.Preis;
          Utils.UpdateAbnehmerArtikelPreise(item.Value.Parent as RecAbnehmerArtikelItem);
        }
      }
      catch (Exception exception)
      {
        BDEMessage.ShowError("Die Daten konnten nicht gespeichert werden", exception);
        // After a failed save the price entity is detached so the next SaveChanges does not retry it;
        // a stored price is attached again unchanged, so it can still be edited.
        var failedItem = ((RadRowItem) args.Row).Item as RecAbnehmerRohpreisItem;
        var failedPreis = failedItem?.Preis?.FuturePreis;
        if (failedPreis != null)
        {
          DBService.BDE.Detach(failedPreis);
          // Removing the unsaved price from PreisList keeps the list in line with what is stored.
          if (failedPreis.preis_id == 0)
            failedItem.Preis.PreisList.Remove(failedPreis);
          else
            DBService.BDE.AttachTo("preis", failedPreis);
        }
      }
    }

    private void DeletingExecute(GridViewDeletingEventArgs args)
    {
      // The deletion is cancelled when RecyclingContext.DeleteArtikel returns false.
      args.Cancel = !RecyclingContext.DeleteArtikel(args.Items.FirstOrDefault() as Artikel);
    }

    private void NewKursEvent(kurs newKurs)
    {
      // Only direct RecAbnehmerRohpreisItem children with the rate's currency are updated, and a
      // null kurs_value is passed as 0.
      foreach (var art in Childs)
      {
        if (art is RecAbnehmerRohpreisItem wertstoff)
        {
          if (wertstoff.WährungId == newKurs.txt_id_waehrung)
          {
            wertstoff.ChangeKurs(newKurs.kurs_value.GetValueOrDefault());
          }
        }
      }
      // A single SaveChanges call stores all rate changes, and it runs even when no child matched.
      DBService.BDE.SaveChanges();
    }
  }
}
