/*
 * Two view-model row types handle price editing for recycling articles, each price kept as a
 * current price (ActualPreis) plus a pending entered price (FuturePreis) on a shared Preis object.
 * In RecAbnehmerRohpreisItem, the input setters create the future price on demand, convert it with
 * the current exchange rate and set Changed, but write nothing to the database.
 * RecAbnehmerTransport is a grid parent: its row-validating command stores a changed
 * RecAbnehmerTransportItem's future price, makes it current once its start date is reached, and
 * hands the Preis to articles derived from it. It also listens for new exchange rates, calls
 * ChangeKurs on child items in that currency, and then saves everything once through the shared
 * DBService.BDE context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Grid row for an article's price that shows the current price read-only and takes a new
    /// price, currency and start date as input.
    /// </summary>
    public class RecAbnehmerRohpreisItem : Artikel
    {
        /// <summary>
        /// Set to true by each input setter below to mark that the future price has edits not yet
        /// stored.
        /// </summary>
        public bool Changed { get; set; }
        /// <summary>
        /// Static, so the start date last entered on any row becomes the default start date of the
        /// next new future price on every row of this type; its initial value is computed once,
        /// when the type is first used.
        /// </summary>
        private static DateTime? _datumVon = DateTime.Today;

        public override string Icon
        {
            get { return "/MELVELIX;component/images/leer.png"; }
        }

        /// <summary>
        /// Unlike the price inputs, name and number changes are written to the article and saved
        /// right away through SaveArtikel.
        /// </summary>
        public override string RecName
        {
            get
            {
                return Art.art_name;
            }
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

        public double? ActPreis
        {
            get {
                return Preis?.ActualPreis?.preis_value;
            }
        }

        public double? PreisBereinigt
        {
            get
            {
                return Preis?.ActualPreis?.preis_bereinigt;
            }
        }

        /// <summary>
        /// With no current price, or no currency on it, this falls back to the Franken currency id.
        /// </summary>
        public int WährungId
        {
            get
            {
                return Preis?.ActualPreis?.txt_id_waehrung ?? TableTxt.GetWährungFranken();
            }
        }

        public DateTime? DatumVon
        {
            get
            {
                return Preis?.ActualPreis?.preis_datumVon;
            }
        }

        public DateTime? ChangeDatum
        {
            get { return Preis?.ActualPreis?.preis_changeDate; }
        }

        /// <summary>
        /// Applies a new exchange rate to the current price and to a future price in the same
        /// currency, but only adds or updates entities; the caller has to call SaveChanges. If
        /// Preis is null the rate comparison is still true, so only the derived-article loop runs
        /// and hands each derived article a null Preis.
        /// </summary>
        public void ChangeKurs(double newKurs)
        {
            if (Preis?.ActualPreis?.preis_kurs != newKurs)
            {
                // A price that already starts today is rewritten in place, so repeated rate
                // changes on one day leave a single price row, e.g. value 100 with rate 1.08 gives
                // a converted value of 108.
                if (Preis?.ActualPreis?.preis_datumVon == DateTime.Today)
                {
                    Preis.ActualPreis.preis_kurs = newKurs;
                    Preis.ActualPreis.preis_bereinigt = Preis.ActualPreis.preis_value * Preis.ActualPreis.preis_kurs;
                    Preis.ActualPreis.preis_changeDate = DateTime.Today;
                    Preis.ActualPreis.preis_log += "\n" + Utils.GetPreisLog(Preis.ActualPreis.preis_value,
                        Preis.ActualPreis.preis_kurs);
                    DBService.BDE.UpdateObject(Preis.ActualPreis);
                } else if (Preis?.ActualPreis != null)
                {
                    // An older current price is kept unchanged as history, and a copy with the new
                    // rate starting today becomes the current price.
                    var act = Preis.ActualPreis;
                    Preis.ActualPreis = new preis
                    {
                        art_id = act.art_id, preis_anz = act.preis_anz, txt_id_waehrung = act.txt_id_waehrung,
                        preis_kurs = newKurs, preis_value = act.preis_value,
                        preis_bereinigt = act.preis_value * newKurs, preis_datumVon = DateTime.Today,
                        preis_changeDate = DateTime.Today, preis_log = Utils.GetPreisLog(act.preis_value, newKurs)
                    };
                    Preis.PreisList.Add(Preis.ActualPreis);
                    DBService.BDE.AddTopreis(Preis.ActualPreis);
                }

                // The pending future price in the same currency is converted with the new rate as
                // well, so it is not left at an outdated rate when it takes effect.
                if (Preis?.FuturePreis != null && Preis.FuturePreis.txt_id_waehrung == WährungId)
                {
                    Preis.FuturePreis.preis_kurs = newKurs;
                    Preis.FuturePreis.preis_bereinigt = Preis.FuturePreis.preis_value * Preis.FuturePreis.preis_kurs;
                    Preis.FuturePreis.preis_changeDate = DateTime.Today;
                    Preis.FuturePreis.preis_log += "\n" + Utils.GetPreisLog(Preis.FuturePreis.preis_value,
                        Preis.FuturePreis.preis_kurs);
                    // The context is updated only if it tracks this future price; an untracked,
                    // unsaved one is changed in memory only.
                    if (DBService.BDE.GetEntityDescriptor(Preis.FuturePreis) != null) DBService.BDE.UpdateObject(Preis.FuturePreis);
                }

                // Derived articles point at this article through art_idfrom; they share the same
                // Preis object and have their customer article prices recomputed.
                var childs = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == Art.art_id).ToList();
                foreach (var arti in childs)
                {
                    arti.Value.Preis = Preis;
                    Utils.UpdateAbnehmerArtikelPreise(arti.Value.Parent as RecAbnehmerArtikelItem);
                }
            }
        }

        /// <summary>
        /// The setter creates Preis and FuturePreis when missing and always converts with the
        /// current rate of the future currency, e.g. input 50 at rate 0.95 gives a converted value
        /// of 47.5; a null input leaves the converted value null.
        /// </summary>
        public double? EingabePreis
        {
            get
            {
                return Preis?.FuturePreis?.preis_value;
            }
            set
            {
                if (Preis?.FuturePreis?.preis_value != value)
                {
                    if (Preis == null)
                        Preis = new Preis {FuturePreis = new preis {art_id = Art.art_id}};
                    if (Preis.FuturePreis == null)
                        Preis.FuturePreis = new preis {art_id = Art.art_id};
                    Preis.FuturePreis.preis_value = value;
                    // A currency id of 0 means none has been chosen yet; only in that case are the
                    // currency and the start date filled in, with the start date taken from the
                    // shared _datumVon or today.
                    if (Preis.FuturePreis.txt_id_waehrung == 0)
                    {
                        {
                            Preis.FuturePreis.txt_id_waehrung = EingabeWährungId;
                            Preis.FuturePreis.preis_datumVon = _datumVon ?? DateTime.Today;
                        }
                    }
                    Preis.FuturePreis.preis_kurs = TableKurs.GetActualKurs(Preis.FuturePreis.txt_id_waehrung);
                    Preis.FuturePreis.preis_bereinigt = value * Preis.FuturePreis.preis_kurs;
                    Preis.FuturePreis.preis_changeDate = DateTime.Today;
                    Changed = true;
                    OnPropertyChanged(() => EingabePreis);
                    OnPropertyChanged(() => EingabeWährungId);
                    OnPropertyChanged(() => EingabeDatumVon);
                    OnPropertyChanged(() => ChangeDatum);
                }
            }
        }

        /// <summary>
        /// Currency resolution goes from the future price to the current price to Franken, treating
        /// 0 as unset at each step.
        /// </summary>
        public int EingabeWährungId
        {
            get {
                if (Preis?.FuturePreis?.txt_id_waehrung != null &&
                    Preis.FuturePreis.txt_id_waehrung != 0)
                    return Preis.FuturePreis.txt_id_waehrung;
                if (Preis?.ActualPreis?.txt_id_waehrung != null &&
                    Preis.ActualPreis.txt_id_waehrung != 0)
                    return Preis.ActualPreis.txt_id_waehrung;
                return TableTxt.GetWährungFranken(); }
            set
            {
                // A future price created here starts today; the converted value is recomputed at
                // the new currency's current rate and stays null while no amount has been entered.
                if (Preis?.FuturePreis?.txt_id_waehrung != value)
                {
                    if (Preis == null)
                        Preis = new Preis
                        {
                            FuturePreis = new preis { art_id = Art.art_id, preis_datumVon = DateTime.Today }
                        };
                    if (Preis.FuturePreis == null)
                        Preis.FuturePreis = new preis { art_id = Art.art_id, preis_datumVon = DateTime.Today };
                    Preis.FuturePreis.txt_id_waehrung = value;
                    Preis.FuturePreis.preis_kurs = TableKurs.GetActualKurs(Preis.FuturePreis.txt_id_waehrung);
                    Preis.FuturePreis.preis_bereinigt = Preis.FuturePreis.preis_value * Preis.FuturePreis.preis_kurs;
                    Preis.FuturePreis.preis_changeDate = DateTime.Today;
                    Changed = true;
                    OnPropertyChanged(() => EingabeWährungId);
                    OnPropertyChanged(() => ChangeDatum);
                }
            }
        }

        public DateTime? EingabeDatumVon
        {
            get
            {
                return Preis?.FuturePreis?.preis_datumVon;
            }
            set
            {
                if (Preis?.FuturePreis?.preis_datumVon != value)
                {
                    if (Preis == null)
                        Preis = new Preis { FuturePreis = new preis { art_id = Art.art_id } };
                    if (Preis.FuturePreis == null)
                        Preis.FuturePreis = new preis { art_id = Art.art_id };
                    // A null input stores today on the price, while _datumVon keeps null, so the
                    // next new future price on any row also defaults to today.
                    Preis.FuturePreis.preis_datumVon = value ?? DateTime.Today;
                    Preis.FuturePreis.preis_changeDate = DateTime.Today;
                    _datumVon = value;
                    Changed = true;
                    OnPropertyChanged(() => EingabeDatumVon);
                    OnPropertyChanged(() => ChangeDatum);
                }
            }
        }

        /// <summary>
        /// Raises change notifications for the displayed price fields after Preis has been replaced
        /// or reset from outside, for example after validation moved the future price to current.
        /// </summary>
        public void ShowInput()
        {
            OnPropertyChanged(() => ActPreis);
            OnPropertyChanged(() => PreisBereinigt);
            OnPropertyChanged(() => WährungId);
            OnPropertyChanged(() => DatumVon);
            OnPropertyChanged(() => EingabePreis);
            OnPropertyChanged(() => EingabeDatumVon);
            OnPropertyChanged(() => ChangeDatum);
        }
    }

    /// <summary>
    /// Grid parent row for a customer's transport costs that wires the grid's validate and delete
    /// commands and keeps its child items in step with exchange-rate updates.
    /// </summary>
    public class RecAbnehmerTransport : Artikel
    {
        public override string Icon { get; }

        public RecAbnehmerTransport(RecyclingViewModel model)
        {
            // The context is stored before anything else because MenuClick and DeletingExecute
            // forward to it.
            RecyclingContext = model;
            Icon = TableTxt.GetTxt(TableTxt.RecAbnehmerTransportId).txt_icon;
            RowValidating = new GalaSoft.MvvmLight.Command.RelayCommand<GridViewRowValidatingEventArgs>(ValidatingExecute);
            RowDeleting = new GalaSoft.MvvmLight.Command.RelayCommand<GridViewDeletingEventArgs>(DeletingExecute);
            // Subscribing here means every new exchange rate reaches NewKursEvent for as long as
            // this object is referenced by the event.
            UpdateEvents.NewKursEvent += NewKursEvent;
        }

        public override string RecName
        {
            get 
            { 
                return Art.art_name;
            }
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

        public RecyclingViewModel RecyclingContext { get; set; }
        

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
                // If Parent is not a RecAbnehmer, the name part is empty and the title ends after
                // "Transportkosten von ".
                var abnehmer = Parent as RecAbnehmer;
                return "Transportkosten von " + abnehmer?.GetAdrName();
            }
        }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        /// <summary>
        /// Returns an empty list when no article is given; otherwise it returns two entries, price
        /// history and delete, whose actions are handled by the view model through MenuClick.
        /// </summary>
        public IEnumerable GetMenuItems(Artikel art)
        {
            List<ContextMenuItem> items = new List<ContextMenuItem>();
            if (art == null) return items;
            items.Add(new ContextMenuItem() { Text = "Preisverlauf anzeigen", Action = ContextMenuActions.Art_ShowPreisliste, IconPath = @"../images/steuern.ico" });
            items.Add(new ContextMenuItem() { Text = "Transportkosten löschen", Action = ContextMenuActions.Art_Delete, IconPath = @"../images/delete.ico" });
            return items;
        }
        public void MenuClick(ContextMenuItem menu, Artikel artikel)
        {
            // A null menu entry is ignored; every other click is handled by the recycling view
            // model.
            if (menu == null) return;
            RecyclingContext.MenuClick(menu, artikel);
        }

        /// <summary>
        /// Stores the edited future price when a grid row is committed; IsValid is always true, so
        /// the row is never rejected and bad input is corrected or dropped instead.
        /// </summary>
        private void ValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            try
            {
                BusyIndicator.SetBusy();
                args.IsValid = true;
                var ati = ((RadRowItem)args.Row).Item as RecAbnehmerTransportItem;
                // Rows that are not transport items, are unchanged or have no entered amount are
                // accepted without saving.
                if (ati == null || !ati.Changed || ati.Preis?.FuturePreis?.preis_value == null) return;
                // The new start date must be strictly later than that of the current price; an
                // unsaved future price is then discarded, and a stored one is moved to the day
                // after the current start date.
                if (ati.Preis.ActualPreis != null && ati.Preis.FuturePreis.preis_datumVon <= ati.Preis.ActualPreis.preis_datumVon)
                {
                    BDEMessage.ShowInfo(
                        "Das 'Gültig ab'- Datum muss grösser sein als das Datum des aktuellen Preises. Um den aktuellen Preis zu ändern, öffnen Sie bitte den Preisverlauf");
                    if (ati.Preis.FuturePreis.preis_id == 0)
                        ati.Preis.FuturePreis = null;
                    else
                        ati.Preis.FuturePreis.preis_datumVon = ati.Preis.ActualPreis.preis_datumVon.AddDays(1);
                    ati.ShowInput();
                    return;
                }

                // Missing quantity defaults to the current price's quantity or 1, and a missing
                // currency to the row's currency.
                if (ati.Preis.FuturePreis.preis_anz == null)
                    ati.Preis.FuturePreis.preis_anz = ati.Preis.ActualPreis?.preis_anz ?? 1;
                if (ati.Preis.FuturePreis.txt_id_waehrung == 0)
                    ati.Preis.FuturePreis.txt_id_waehrung = ati.WährungId;
                ati.Preis.FuturePreis.preis_kurs = TableKurs.GetActualKurs(ati.Preis.FuturePreis.txt_id_waehrung);
                // A preis_id of 0 marks a price not yet in the database, so it is inserted, added
                // to the history list and gets a fresh log; a stored one has a line appended to
                // its log and is updated.
                if (ati.Preis.FuturePreis.preis_id == 0)
                {
                    ati.Preis.FuturePreis.preis_log = Utils.GetPreisLog(ati.Preis.FuturePreis.preis_value, ati.Preis.FuturePreis.preis_kurs);
                    DBService.BDE.AddTopreis(ati.Preis.FuturePreis);
                    ati.Preis.PreisList.Add(ati.Preis.FuturePreis);
                }
                else
                {
                    ati.Preis.FuturePreis.preis_log += "\n" + Utils.GetPreisLog(ati.Preis.FuturePreis.preis_value, ati.Preis.FuturePreis.preis_kurs);
                    DBService.BDE.UpdateObject(ati.Preis.FuturePreis);
                }
                
                DBService.BDE.SaveChanges();
                // The price is stored first and only then made current if its start date has come:
                // a start date of today takes effect at once, while tomorrow keeps it as the
                // future price.
                if (ati.Preis.FuturePreis.preis_datumVon.Date <= DateTime.Today.Date)
                {
                    ati.Preis.ActualPreis = ati.Preis.FuturePreis;
                    ati.Preis.FuturePreis = null;
                }
                // Clearing Changed keeps a later validation of the same unchanged row from saving
                // again.
                ati.Changed = false;
                ati.ShowInput();

                // As in ChangeKurs, derived articles receive the same Preis object and recompute
                // their customer prices.
                var childs = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == ati.Art.art_id).ToList();
                foreach (var arti in childs)
                {
                    arti.Value.Preis = ati.Preis;
                    Utils.UpdateAbnehmerArtikelPreise(arti.Value.Parent as RecAbnehmerArtikelItem);
                }
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Die Daten konnten nicht gespeichert werden", e);
                // The failed price is detached so the next SaveChanges does not retry it; a stored
                // price is attached again unchanged, so it can still be edited.
                var failedItem = ((RadRowItem)args.Row).Item as RecAbnehmerTransportItem;
                var failed = failedItem?.Preis?.FuturePreis;
                if (failed != null)
                {
                    DBService.BDE.Detach(failed);
                    if (failed.preis_id == 0)
                        failedItem.Preis.PreisList.Remove(failed);
                    else
                        DBService.BDE.AttachTo("preis", failed);
                }
            }
        }

        private void DeletingExecute(GridViewDeletingEventArgs args)
        {
            // Deletion is cancelled when the view model refuses it; only the first selected item
            // is passed on.
            args.Cancel = !RecyclingContext.DeleteArtikel(args.Items.FirstOrDefault() as Artikel);
        }

        /// <summary>
        /// For each child transport item whose current currency matches the new rate, the rate is
        /// applied through ChangeKurs; a null rate value is passed as 0.
        /// </summary>
        private void NewKursEvent(kurs newKurs)
        {
            foreach (var artikel in Childs)
            {
                var ati = artikel as RecAbnehmerTransportItem;
                if (ati == null || ati.WährungId != newKurs.txt_id_waehrung) continue;
                ati.ChangeKurs(newKurs.kurs_value.GetValueOrDefault());
            }

            // One SaveChanges commits all price rows that ChangeKurs added or updated across the
            // children.
            DBService.BDE.SaveChanges();
        }
    }
}
