/*
 * Shows a customer node whose display name comes from a linked address and falls back to the
 * article's own name. The node is built around an Art record. Name and number edits are written to
 * Art, stored through SaveArtikel and then announced through a change notification. The address
 * fields work on one adr object that is looked up once and kept. GetAdrName builds the label that
 * the other nodes in this document show for their customer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BDEModel;
using MELVELIX.Service;
using static MELVELIX.Utilities.Constants;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
  public class RecAbnehmer : Artikel
  {
    /// <summary>
    /// The menu has a single delete entry, which passes art_id and this node along for the handler.
    /// </summary>
    public override IEnumerable GetMenuItems()
    {
      var menuItems = new List<ContextMenuItem>();
      menuItems.Add(new ContextMenuItem {Text = "Abnehmer löschen", Action = ContextMenuActions.Art_Delete, Id = Art.art_id, Data = this, IconPath = "/MELVELIX;component/images/delete.ico"});

      return menuItems;
    }

    public override string RecName
    {
      get
      {
        // If adr_id is set but has no entry in AlleAdressenDic, the getter falls back to art_name.
        if (Art.adr_id.HasValue)
        {
          if (TableAdr.AlleAdressenDic.TryGetValue((int) Art.adr_id, out var adr))
            return Utils.GetRecName(adr);
        }

        return Art.art_name;
      }

      set
      {
        // The setter writes art_name even when the getter shows the address name, so the edit may
        // not be visible while adr_id resolves.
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

    public override string Icon => "/MELVELIX;component/images/leer.png";

    /// <summary>
    /// The address is cached after the first read, so later changes to Art.adr_id do not reach this
    /// property.
    /// </summary>
    private adr _adr;
    public adr Adr
    {
      get
      {
        if (_adr == null)
        {
          // A null adr_id becomes key 0 here. When no address is found, an empty adr is used
          // instead, so the field properties below never see a null Adr.
          if (!MELVELIX.Service.TableAdr.AlleAdressenDic.TryGetValue(Art.adr_id.GetValueOrDefault(), out _adr))
          {
            _adr = new adr();
          }
        }
        return _adr;
      }
    }

    /// <summary>
    /// The address setters only change the adr object in memory. Unlike RecName and RecNr, they
    /// make no SaveArtikel call.
    /// </summary>
    public string Firma
    {
      get { return Adr.adr_firma; }
      set
      {
        if (Adr.adr_firma != value)
        {
          Adr.adr_firma = value;
          OnPropertyChanged(() => Firma);
        }
      }
    }
    public string Vorname
    {
      get { return Adr.adr_vorname; }
      set
      {
        if (Adr.adr_vorname != value)
        {
          Adr.adr_vorname = value;
          OnPropertyChanged(() => Vorname);
        }
      }
    }
    public string Nachname
    {
      get { return Adr.adr_nachname; }
      set
      {
        if (Adr.adr_nachname != value)
        {
          Adr.adr_nachname = value;
          OnPropertyChanged(() => Nachname);
        }
      }
    }
    public string Strasse
    {
      get { return Adr.adr_strasse; }
      set
      {
        if (Adr.adr_strasse != value)
        {
          Adr.adr_strasse = value;
          OnPropertyChanged(() => Strasse);
        }
      }
    }
    public string Plz
    {
      get { return Adr.adr_plz; }
      set
      {
        if (Adr.adr_plz != value)
        {
          Adr.adr_plz = value;
          OnPropertyChanged(() => Plz);
        }
      }
    }
    public string Wohnort
    {
      get { return Adr.adr_wohnort; }
      set
      {
        if (Adr.adr_wohnort != value)
        {
          Adr.adr_wohnort = value;
          OnPropertyChanged(() => Wohnort);
        }
      }
    }

    /// <summary>
    /// Vorname and Nachname are joined without a separator, and with a Firma the name takes
    /// precedence over the place. Example: Firma F, Vorname V, Nachname N gives "F, VN". With Firma
    /// F, no Nachname and Plz 8000 with Wohnort W, it gives "F, 8000 W". With no Firma, it gives
    /// "VN, 8000 W".
    /// </summary>
    public string GetAdrName()
    {
      var n = Firma;
      if (!string.IsNullOrEmpty(n))
      {
        if (!string.IsNullOrEmpty(Nachname))
          n = n + ", " + Vorname + Nachname;
        else if (!string.IsNullOrEmpty(Plz))
          n = n + ", " + Plz + " " + Wohnort;
      }
      else
      {
        n = Vorname + Nachname;
        if (!string.IsNullOrEmpty(Plz))
          n = n + ", " + Plz + " " + Wohnort;
      }

      return n;
    }
  }
}
