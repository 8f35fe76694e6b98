/*
 * Shows and maintains currency exchange rates. Kursliste is loaded on first access from the kurs
 * table, leaving out Franken, grouped by currency with the newest rate first, and each row is
 * wrapped in a KursHolder with the currency name. The context menu offers a new rate for euro and
 * dollar and a delete for the selected row. MenuAction saves the change, sets the current rate in
 * TableKurs, updates the list and raises UpdateEvents.NewKurs. IsRibbonVisible follows the base
 * class's ribbon enable and disable calls.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using Telerik.Windows.Controls;

#endregion

namespace MELVELIX.ViewModel
{

    public class KursHolder
    {
        public kurs KursItem { get; set; }

        public string Währung { get; set; }

        /// <summary>
        /// A missing date is shown as today and a missing value as 0.
        /// </summary>
        public DateTime Datum => KursItem.kurs_date ?? DateTime.Today;

        public double Kurs => KursItem.kurs_value.GetValueOrDefault();

    }

    public class RecKursViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until the first get of Kursliste. Setting it back to null makes the next get reload
        /// it from the database.
        /// </summary>
        private ObservableCollection<KursHolder> _kursliste;
        private bool _isRibbonVisible;

        public RecKursViewModel()
        {
            ViewModelSecName = "KursViewModel";
            LoadSecurity();
        }

        public ObservableCollection<KursHolder> Kursliste
        {
            get
            {
                if (_kursliste == null)
                {
                    List<KursHolder> kl = new List<KursHolder>();
                    var kurse = DBService.BDE.kurs.Where(o => o.txt_id_waehrung != TableTxt.GetWährungFranken()).OrderBy(o => o.txt_id_waehrung).ThenByDescending(o => o.kurs_date).ToList();
                    foreach (var kurs in kurse)
                    {
                        kl.Add(new KursHolder { Währung = TableTxt.GetTxt(kurs.txt_id_waehrung).txt_name, KursItem = kurs });
                    }
                    _kursliste = new ObservableCollection<KursHolder>();
                    _kursliste.AddRange(kl);
                }

                return _kursliste;
            }
            set { _kursliste = value; }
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
        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }
        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        /// <summary>
        /// Returns null in read-only mode. Only euro and dollar get a "new rate" entry, each
        /// carrying the currency's txt_id in Id for MenuAction, so other currencies from
        /// GetWährungen get none. A delete entry is added only when a row is given, and it carries
        /// that holder in Data.
        /// </summary>
        public IEnumerable GetMenuItems(KursHolder kh)
        {
            if (Sec.IsModelReadOnly)
                return null;
            ObservableCollection<ContextMenuItem> items = new ObservableCollection<ContextMenuItem>();
            foreach (var w in TableTxt.GetWährungen())
            {
                if (w.txt_id == TableTxt.GetWährungEuro())
                {
                    var item = new ContextMenuItem()
                    {
                        Text = "Neuer Kurs: " + w.txt_name,
                        Action = Constants.ContextMenuActions.New,
                        IconPath = "../images/currency_blueeuro.ico",
                        Id = w.txt_id
                    };
                    items.Add(item);
                }
                else if (w.txt_id == TableTxt.GetWährungDollar())
                {
                    var item = new ContextMenuItem()
                    {
                        Text = "Neuer Kurs: " + w.txt_name,
                        Action = Constants.ContextMenuActions.New,
                        IconPath = "../images/currency_greendollar.ico",
                        Id = w.txt_id
                    };
                    items.Add(item);
                }
            }
            if (kh != null)
            {
                var item = new ContextMenuItem()
                {
                    Text = "Kurs löschen",
                    Action = Constants.ContextMenuActions.Delete,
                    IconPath = "../images/delete.ico",
                    Data = kh
                };
                items.Add(item);
            }
            return items;
        }


        public void MenuAction(ContextMenuItem menu)
        {
            BusyIndicator.SetBusy();

            switch (menu.Action)
            {
                case Constants.ContextMenuActions.New:
                    var input = "";
                    // A false return means the dialog was cancelled, and nothing is saved.
                    var ret = BDEMessage.ShowInput($"Neuer {menu.Text} Kurs", "Bitte geben Sie den neuen Kurs ein:", ref input);
                    if (ret)
                    {
                        double dInput;
                        // Parsed with the current culture. If the text cannot be parsed, an info
                        // message is shown and nothing is stored.
                        if (!double.TryParse(input, out dInput))
                        {
                            BDEMessage.ShowInfo("Der Kurs konnte nicht eingelesen werden. Bitte geben Sie einen gültigen Kurswert ein.");
                            break;
                        }
                        // The busy indicator is set again because the dialogs above ran in
                        // between.
                        BusyIndicator.SetBusy();
                        var k = new kurs
                        {
                            txt_id_waehrung = menu.Id.GetValueOrDefault(),
                            kurs_date = DateTime.Now,
                            kurs_value = dInput
                        };
                        DBService.BDE.AddTokurs(k);
                        DBService.BDE.SaveChanges();
                        // A new rate always becomes the current rate of its currency, whatever
                        // date older rows have.
                        TableKurs.SetActualKurs(k);
                        // Inserted at index 0, so it appears at the top of the whole list instead
                        // of inside its currency's group.
                        Kursliste.Insert(0, new KursHolder { Währung = TableTxt.GetTxt(k.txt_id_waehrung).txt_name, KursItem = k });
                        UpdateEvents.NewKurs(k);

                    }

                    break;
                case Constants.ContextMenuActions.Delete:
                    var kh = menu.Data as KursHolder;
                    if (kh != null
                        && BDEMessage.ShowQuestion($"Wollen Sie wirklich den {kh.Währung}-Kurs {kh.Kurs} vom {kh.Datum:dd.MM.yyyy} löschen?"))
                    {
                        BusyIndicator.SetBusy();
                        // Looks for any other rate of the same currency. Deletion is refused when
                        // there is none, so each currency keeps at least one rate.
                        var andererKurs = DBService.BDE.kurs.Where(o => o.txt_id_waehrung == kh.KursItem.txt_id_waehrung && o.kurs_id != kh.KursItem.kurs_id).FirstOrDefault();
                        if (andererKurs == null)
                        {
                            BDEMessage.ShowInfo("Der Kurswert kann nicht gelöscht werden, da keine anderen Kurse für diese Währung vorhanden sind.");
                            break;
                        }
                        DBService.BDE.DeleteObject(kh.KursItem);
                        DBService.BDE.SaveChanges();
                        Kursliste.Remove(kh);
                        // After the delete, the v_kursMax row for the currency becomes the current
                        // rate. The matching kurs entity is then loaded and broadcast through
                        // NewKurs.
                        var alterKurs = DBService.BDE.v_kursMax.Where(o => o.txt_id_waehrung == kh.KursItem.txt_id_waehrung).FirstOrDefault();

                        TableKurs.SetActualKurs(alterKurs);
                        var neuerKurs =  DBService.BDE.kurs.Where(o => o.kurs_id == alterKurs.kurs_id).FirstOrDefault();
                        UpdateEvents.NewKurs(neuerKurs);
                    }
                    break;
            }
        }

    }
}
