/*
 * Shows an article node whose customer sits two levels up the tree. Its component children are
 * added up into a displayed price. A price-change event refreshes that total. When a grid row is
 * deleted, the deletion is handed to RecyclingViewModel.DeleteArtikel and the article prices are
 * then recalculated through Utils.UpdateAbnehmerArtikelPreise. The context menus offer an
 * activate/deactivate toggle plus delete for the node, and a separate delete for single entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.View;
using static MELVELIX.Utilities.Constants;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
  public class RecAbnehmerArtikelItem : Artikel
  {
    public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

    public RecyclingViewModel RecyclingContext { get; set; }
    public RecAbnehmerArtikelItem(RecyclingViewModel model) 
    {
      RecyclingContext = model;

      RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(DeletingExecute);

      // PreisChanged ignores the article id, so every subscribed instance refreshes its sum
      // whenever any article's price changes.
      UpdateEvents.AbnehmerartikelPreisChangedEvent += PreisChanged;
    }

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

    public override IEnumerable GetMenuItems()
    {
      var menuItems = new List<ContextMenuItem>();
      // Which toggle entry appears depends on ArtAktiv: active articles offer deactivation and
      // inactive ones offer activation.
      if (ArtAktiv)
        menuItems.Add(new ContextMenuItem { Text = "Artikel deaktivieren", Action = ContextMenuActions.Art_Deactivate, Id = Art.art_id, Data = this, IconPath = "/MELVELIX;component/images/delete2.png" });
      else
        menuItems.Add(new ContextMenuItem { Text = "Artikel aktivieren", Action = ContextMenuActions.Art_Activate, Id = Art.art_id, Data = this, IconPath = "/MELVELIX;component/images/check.ico" });
      menuItems.Add(new ContextMenuItem { Text = "Artikel löschen", Action = ContextMenuActions.Art_Delete, Id = Art.art_id,Data = this, IconPath = "/MELVELIX;component/images/delete.ico" });

      return menuItems;
    }

    /// <summary>
    /// The entry menu disables "Eintrag löschen" only for a component entry (TxtArtId equals
    /// RecAbnehmerArtikelItemKomponenteId) that is linked to a raw material through
    /// art_id_rohmaterial. Every other entry can be deleted.
    /// </summary>
    public IEnumerable GetMenuItems(Artikel artikel)
    {
      var menuItems = new List<ContextMenuItem>();
      
      menuItems.Add(new ContextMenuItem
      {
        Text = "Eintrag löschen", Action = ContextMenuActions.Art_EintragLöschen, IconPath = "/MELVELIX;component/images/delete.ico",
        IsEnabled = !(artikel.TxtArtId == TableTxt.RecAbnehmerArtikelItemKomponenteId && artikel.Art.art_id_rohmaterial != null)
      });

      return menuItems;
    }

    public override string Icon => "/MELVELIX;component/images/leer.png";

    public string Abnehmer
    {
      get
      {
        // The result is null when the grandparent is not a RecAbnehmer.
        return (Parent.Parent as RecAbnehmer)?.GetAdrName();
      }
    }

    /// <summary>
    /// Non-Gebinde component prices are added up, with a null price counted as 0, and children that
    /// are not components are ignored. Each Gebinde component then gets its own line showing that
    /// sum plus its own price, sorted by name. Example: plain components 2.50 and 1.00 plus Gebinde
    /// "Kiste" 0.30 and "Fass" 0.75 give "Fass:\t4.25" and "Kiste:\t3.80" on two lines. Without any
    /// Gebinde the result is just "3.50".
    /// </summary>
    public string RecPreisSumme
    {
      get 
      {
        var summe = 0.0;
        var gebindeList = new List<RecAbnehmerArtikelItemKomponente>();
        foreach (Artikel art in Childs)
        {
          if (art is RecAbnehmerArtikelItemKomponente komponente)
          {
            if (!komponente.IsGebinde)
              summe += komponente.ActPreis.GetValueOrDefault();
            else gebindeList.Add(komponente);
          }
        }

        if (!gebindeList.Any())
        {
          return $"{summe:N2}";
        }

        string preise = "";
        foreach (RecAbnehmerArtikelItemKomponente art in gebindeList.OrderBy(o => o.RecName))
        {
          if (preise != "") preise += System.Environment.NewLine;
          preise += $"{art.RecName}:\t{summe + art.ActPreis.GetValueOrDefault():N2}";
        }

        return preise;
      }
    }

    /// <summary>
    /// These are plain stored values and are not tied to an address object the way they are in
    /// RecAbnehmer.
    /// </summary>
    public string Firma { get; set; }
    public string Vorname { get; set; }
    public string Nachname { get; set; }
    public string Strasse { get; set; }
    public string Plz { get; set; }
    public string Wohnort { get; set; }

    #region PRIVATE METHODES

    private void PreisChanged(int artId)
    {
      OnPropertyChanged(() => RecPreisSumme);
    }

    private void DeletingExecute(GridViewDeletingEventArgs args)
    {
      // The deletion is cancelled when DeleteArtikel returns false. Only the first selected item
      // is passed, and it is null if it is not an Artikel.
      args.Cancel = !RecyclingContext.DeleteArtikel(args.Items.FirstOrDefault() as Artikel);

      // The busy indicator and the price recalculation run even when the deletion was cancelled.
      BusyIndicator.SetBusy();
      Utils.UpdateAbnehmerArtikelPreise(this);
    }

    #endregion
  }
}
