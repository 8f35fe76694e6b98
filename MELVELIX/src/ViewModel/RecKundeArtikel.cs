/*
 * Models a customer article whose price is built from its component children and kept as dated
 * preis records through DBService.BDE. UpdatePreis sums the RecKundeArtikelKomponente children,
 * each priced from a linked raw-material article or from its own current price, adds the margin
 * from GetMargeBetrag, and then creates a new preis record or updates the current one.
 * EingabePreis lets the user override the computed price, and setting MargeProzent stores a margin
 * and reruns UpdatePreis. The margin amount and percentage are cached in fields keyed by the base
 * price held in _margenPreis.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using static MELVELIX.Utilities.Constants;
using GridViewDeletingEventArgs = Telerik.Windows.Controls.GridViewDeletingEventArgs;

namespace MELVELIX.ViewModel
{
    public class RecKundeArtikel : Artikel
    {
        /// <summary>
        /// Packaging and buyer taken from the raw-material components during UpdatePreis; they are
        /// held only in memory.
        /// </summary>
        private string _gebinde;
        private string _abnehmer;
        /// <summary>
        /// Base price for which _margeProzent and _margeBetrag were last computed by
        /// Utils.GetMarge; when ActPreis differs from it, the getters recompute.
        /// </summary>
        private double? _margenPreis;
        private double? _margeProzent;
        private double? _margeBetrag;

        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        public RecyclingViewModel RecyclingContext { get; set; }

        public RecKundeArtikel(RecyclingViewModel model)
        {
            this.RecyclingContext = model;
            // Grid deletions go through DeletingExecute, which can veto them.
            this.RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(new Action<GridViewDeletingEventArgs>(this.DeletingExecute));
        }

        public override System.Collections.IEnumerable GetMenuItems() => new List<ContextMenuItem>()
        {
            new ContextMenuItem()
            {
                Text = "Artikel löschen",
                Action = MELVELIX.Utilities.Constants.ContextMenuActions.Art_Delete,
                Id = this.Art.art_id,
                Data = this,
                IconPath = "/MELVELIX;component/images/delete.ico"
            }
        };

        public override string RecName
        {
            get
            {
                return Art.art_name;
            }
            set
            {
                if (!(Art.art_name != value))
                    return;
                Art.art_name = value;
                SaveArtikel();
                OnPropertyChanged(() => RecName);
            }
        }

        public override string RecNr
        {
            get
            {
                return Art.art_nr;
            }
            set
            {
                if (!(Art.art_nr != value))
                    return;
                Art.art_nr = value;
                SaveArtikel();
                this.OnPropertyChanged(() => RecNr);
            }
        }

        /// <summary>
        /// Sum of the component prices without margin, as written to preis_value by UpdatePreis;
        /// null when there is no current price record.
        /// </summary>
        public double? ActPreis
        {
            get
            {
                return Preis?.ActualPreis?.preis_value;
            }
        }

        /// <summary>
        /// Component sum plus the margin amount, stored as preis_bereinigt; for example, a sum of
        /// 150 with a stored margin of 10 gives 165.
        /// </summary>
        public double? MargePreis
        {
            get
            {
                return Preis?.ActualPreis?.preis_bereinigt;
            }
        }

        public string Gebinde
        {
            get
            {
                return _gebinde;
            }
            set
            {
                if (!(_gebinde != value))
                    return;
                _gebinde = value;
                this.OnPropertyChanged(() => Gebinde);
            }
        }

        public string Abnehmer
        {
            get
            {
                return _abnehmer;
            }
            set
            {
                if (!(_abnehmer != value))
                    return;
                _abnehmer = value;
                OnPropertyChanged(() => Abnehmer);
            }
        }

        public double? EingabePreis
        {
            get
            {
                return Preis?.ActualPreis?.preis_eingabe;
            }
            set
            {
                // Acts only on a real change; null is accepted and means a return to the computed
                // price.
                if (Preis?.ActualPreis?.preis_eingabe != value)
                {
                    double actualKurs = TableKurs.GetActualKurs(TableTxt.GetWährungFranken());
                    DateTime? preisDatumVon = Preis?.ActualPreis?.preis_datumVon;
                    DateTime today = DateTime.Today;
                    // A current record dated before today is kept as history and a successor is
                    // created; one dated today, or one without preis_datumVon, is edited in place.
                    // Example: a record from yesterday gets a new record that carries over value,
                    // computed price and margin, while a second edit on the same day only appends
                    // to the log of today's record.
                    if ((preisDatumVon.HasValue && preisDatumVon.GetValueOrDefault() < today) || Preis?.ActualPreis == null)
                    {
                        double? preisValue = Preis?.ActualPreis?.preis_value;
                        double? preisBereinigt = Preis?.ActualPreis?.preis_bereinigt;
                        double? preisMarge = Preis?.ActualPreis?.preis_marge;
                        // No price holder exists yet, so one is created to carry the new record.
                        if (Preis == null)
                            Preis = new Preis();
                        Preis.ActualPreis = new preis()
                        {
                            art_id = Art.art_id,
                            preis_value = preisValue,
                            preis_bereinigt = preisBereinigt,
                            txt_id_waehrung = TableTxt.GetWährungFranken(),
                            preis_kurs = actualKurs,
                            preis_marge = preisMarge,
                            preis_log = Utilities.Utils.GetPreisLog(value, actualKurs)
                        };
                        // The new record joins both the in-memory history and DBService.BDE, so
                        // the SaveChanges below stores it.
                        Preis.PreisList.Add(Preis.ActualPreis);
                        DBService.BDE.AddTopreis(Preis.ActualPreis);
                    }
                    else
                    {
                        preis actualPreis = Preis.ActualPreis;
                        actualPreis.preis_log = actualPreis.preis_log + "\n" + Utilities.Utils.GetPreisLog(value, actualKurs);
                        DBService.BDE.UpdateObject(Preis.ActualPreis);
                    }
                    // Null restores the computed preis_bereinigt and clears the manual flag, which
                    // turns PreisBackcolor back to white.
                    Preis.ActualPreis.preis_eingabe = value.HasValue ? value : Preis?.ActualPreis.preis_bereinigt;
                    Preis.ActualPreis.preis_manuelleEingabe = value.HasValue;
                    // Dates move to today, so further edits on the same day take the in-place
                    // branch above.
                    Preis.ActualPreis.preis_datumVon = DateTime.Today;
                    Preis.ActualPreis.preis_changeDate = DateTime.Today;
                    DBService.BDE.SaveChanges();
                    OnPropertyChanged(() => EingabePreis);
                    OnPropertyChanged(() => PreisBackcolor);
                }
            }
        }

        public override string Icon
        {
            get
            {
                return "/MELVELIX;component/images/leer.png";
            }
        }

        /// <summary>
        /// Menu for an entry row; the argument is not used, and the single item carries no Id or
        /// Data.
        /// </summary>
        public System.Collections.IEnumerable GetMenuItems(Artikel artikel)
        {
            return new List<ContextMenuItem>()
            {
                new ContextMenuItem()
                {
                    Text = "Eintrag löschen",
                    Action = MELVELIX.Utilities.Constants.ContextMenuActions.Art_EintragLöschen,
                    IconPath = "/MELVELIX;component/images/delete.ico"
                }
            };
        }

        /// <summary>
        /// Light yellow marks an explicitly stored margin percentage, as opposed to one supplied by
        /// Utils.GetMarge.
        /// </summary>
        public Brush MargeBackcolor
        {
            get
            {
                return Preis != null && Preis.ActualPreis != null && Preis.ActualPreis.preis_marge.HasValue ? Brushes.LightYellow : Brushes.White;
            }
        }

        /// <summary>
        /// Light yellow marks a manually entered price; a missing price or flag counts as not
        /// manual.
        /// </summary>
        public Brush PreisBackcolor
        {
            get
            {
                var preisManuelleEingabe = Preis?.ActualPreis?.preis_manuelleEingabe;
                return preisManuelleEingabe.GetValueOrDefault() ? Brushes.LightYellow : Brushes.White;
            }
        }

        /// <summary>
        /// A stored preis_marge takes precedence. Otherwise the percentage comes from
        /// Utils.GetMarge for the current ActPreis and is recomputed only when ActPreis differs
        /// from _margenPreis.
        /// </summary>
        public double? MargeProzent
        {
            get
            {
                if (Preis != null && Preis.ActualPreis != null && Preis.ActualPreis.preis_marge.HasValue)
                    return Preis?.ActualPreis?.preis_marge;
                if (_margenPreis != ActPreis)
                {
                    GetMargeBetrag(ActPreis);
                }
                return _margeProzent;
            }
            set
            {
                _margeProzent = value;
                // With a current record the percentage is written and saved at once; setting null
                // removes the stored margin, so Utils.GetMarge supplies it again.
                if (Preis?.ActualPreis != null)
                {
                    Preis.ActualPreis.preis_marge = value;
                    DBService.BDE.UpdateObject(Preis.ActualPreis);
                    DBService.BDE.SaveChanges();
                }
                // Clearing the cache key makes GetMargeBetrag recompute for any non-null ActPreis.
                _margenPreis = null;
                GetMargeBetrag(ActPreis);
                this.OnPropertyChanged(() => MargeProzent);
                this.OnPropertyChanged(() => MargeBetrag);
                this.OnPropertyChanged(() => MargeBackcolor);
                // Recomputes preis_bereinigt with the new margin, which may create or update a
                // preis record.
                UpdatePreis();
            }
        }

        /// <summary>
        /// Margin amount for the current ActPreis, served from the same cache as MargeProzent.
        /// </summary>
        public double? MargeBetrag
        {
            get
            {
                if (_margenPreis != ActPreis)
                {
                    GetMargeBetrag(ActPreis);
                }
                return _margeBetrag;
            }
        }

        /// <summary>
        /// Recomputes this article's price from its children; passing false for properyChanged
        /// skips the notifications at the end.
        /// </summary>
        public void UpdatePreis(bool properyChanged = true)
        {
            try
            {
                BusyIndicator.SetBusy();
                DateTime v_preisDatumVon = DateTime.MinValue;
                DateTime v_preisChangeDate = DateTime.MinValue;
                // Running sum of component prices. The two dates track the latest valid-from and
                // change dates among the components and start at DateTime.MinValue, so any real
                // date replaces them.
                double actPreis = 0.0;
                foreach (Artikel childArtikel in Childs)
                {
                    RecKundeArtikelKomponente kundeArtikelKomponente = childArtikel as RecKundeArtikelKomponente;
                    // Children of other types add nothing to the price.
                    if (kundeArtikelKomponente != null)
                    {
                        if (childArtikel.Art.art_id_rohmaterial.HasValue)
                        {
                            // A component linked to a raw material takes that material's current
                            // price; a link that is not in PriceArtikelDictionary adds nothing.
                            if (TableArt.PriceArtikelDictionary.TryGetValue(childArtikel.Art.art_id_rohmaterial.GetValueOrDefault(), out Artikel artikel))
                            {
                                PreisHelper artikelPrice = Utilities.Utils.GetArtikelPrice(artikel);
                                if (artikelPrice != null)
                                {
                                    // The component gets a fresh in-memory price holder showing
                                    // the raw-material price; art_id -1 ties it to no article, and
                                    // it is not added to DBService.BDE here.
                                    kundeArtikelKomponente.Preis = new Preis()
                                    {
                                        ActualPreis = new preis()
                                        {
                                            art_id = -1,
                                            preis_bereinigt = artikelPrice.ActPreis,
                                            preis_datumVon = artikelPrice.GültigAb,
                                            preis_changeDate = artikelPrice.ChangeDate ?? DateTime.Today
                                        }
                                    };
                                }
                                // These are overwritten for each linked component, so the last one
                                // wins; a null helper sets both to null.
                                Gebinde = artikelPrice?.Gebinde;
                                Abnehmer = artikelPrice?.Abnehmer;
                                // A missing helper or a missing price counts as 0.
                                actPreis += (artikelPrice?.ActPreis).GetValueOrDefault();
                                // This is a lifted comparison, so a null date compares false and
                                // leaves the maximum unchanged.
                                if (v_preisDatumVon < artikelPrice?.GültigAb)
                                    v_preisDatumVon = artikelPrice.GültigAb;
                                if (v_preisChangeDate < artikelPrice?.ChangeDate)
                                    v_preisChangeDate = artikelPrice.ChangeDate ?? DateTime.Today;
                            }
                        }
                        else if (childArtikel.Preis?.ActualPreis != null)
                        {
                            // For an unlinked component, its own current preis_bereinigt is added,
                            // with null counting as 0.
                            actPreis += kundeArtikelKomponente.Preis.ActualPreis.preis_bereinigt.GetValueOrDefault();
                            if (v_preisDatumVon < childArtikel.Preis.ActualPreis.preis_datumVon)
                                v_preisDatumVon = childArtikel.Preis.ActualPreis.preis_datumVon;
                            if (v_preisChangeDate < childArtikel.Preis.ActualPreis.preis_changeDate)
                                v_preisChangeDate = childArtikel.Preis.ActualPreis.preis_changeDate;
                        }
                    }
                }
                // Applies the margin to the sum. Example: components of 100 and 50 give 150, a
                // stored preis_marge of 10 adds 15, and v_preisBereinigt is 165.
                double v_preisBereinigt = (actPreis + GetMargeBetrag(actPreis)).GetValueOrDefault();
                if (Preis == null)
                    Preis = new Preis();
                double actualKurs = TableKurs.GetActualKurs(TableTxt.GetWährungFranken());
                // Log entry with the current time, computed price, exchange rate and user id,
                // appended to preis_log.
                string str = $"D={DateTime.Now:yyyy.MM.dd HH:mm},P={v_preisBereinigt},K={actualKurs},U={Utils.UserId}";
                // A new record starts when there is none or when a component became valid later
                // than the current record's valid-from date. Otherwise the current record is
                // updated, but only if the computed price changed.
                if (Preis.ActualPreis == null || Preis.ActualPreis.preis_datumVon < v_preisDatumVon)
                {
                    // The initializer below reads Preis.ActualPreis before the assignment replaces
                    // it, so the manual flag, entered price and margin carry over from the
                    // previous record.
                    bool manuelleEingabe = (Preis?.ActualPreis?.preis_manuelleEingabe).GetValueOrDefault();
                    Preis.ActualPreis = new preis()
                    {
                        art_id = Art.art_id,
                        preis_value = actPreis,
                        preis_bereinigt = v_preisBereinigt,
                        preis_eingabe = manuelleEingabe ? Preis?.ActualPreis?.preis_eingabe : v_preisBereinigt,
                        preis_manuelleEingabe = manuelleEingabe,
                        preis_marge = Preis?.ActualPreis?.preis_marge,
                        preis_datumVon = v_preisDatumVon,
                        preis_changeDate = DateTime.Today,
                        preis_log = str,
                        txt_id_waehrung = TableTxt.GetWährungFranken(),
                        preis_kurs = actualKurs
                    };
                    DBService.BDE.AddTopreis(Preis.ActualPreis);
                    Preis.PreisList.Add(Preis.ActualPreis);
                    DBService.BDE.SaveChanges();
                }
                else
                {
                    // An unchanged price writes nothing, so repeated calls do not grow the log.
                    if (Preis.ActualPreis.preis_bereinigt != v_preisBereinigt)
                    {
                        Preis.ActualPreis.preis_datumVon = v_preisDatumVon;
                        Preis.ActualPreis.preis_value = actPreis;
                        Preis.ActualPreis.preis_bereinigt = v_preisBereinigt;
                        // A manual entry is kept, and only an automatic one follows the new price.
                        if (!(Preis?.ActualPreis?.preis_manuelleEingabe).GetValueOrDefault())
                            Preis.ActualPreis.preis_eingabe = v_preisBereinigt;
                        Preis.ActualPreis.preis_changeDate = v_preisChangeDate;
                        preis actualPreis = Preis.ActualPreis;
                        actualPreis.preis_log = actualPreis.preis_log + "\n" + str;
                        DBService.BDE.UpdateObject(Preis.ActualPreis);
                        DBService.BDE.SaveChanges();
                    }
                }
                if (!properyChanged)
                    return;
                this.OnPropertyChanged(() => Gebinde);
                this.OnPropertyChanged(() => Abnehmer);
                this.OnPropertyChanged(() => ActPreis);
                this.OnPropertyChanged(() => MargePreis);
                this.OnPropertyChanged(() => EingabePreis);
            }
            catch (Exception ex)
            {
                // On failure the error is shown and the current price record is detached from
                // DBService.BDE.
                BDEMessage.ShowError(string.Format("Der Preis des Kundenartikels '{0}' konnte nicht aktualisiert werden", ArtName), ex);
                if (Preis?.ActualPreis != null)
                    DBService.BDE.Detach(Preis.ActualPreis);
            }
        }

        /// <summary>
        /// With a stored preis_marge, the amount is the absolute price times the margin divided by
        /// 100 (a price of -200 with a margin of 5 gives 10), and the cache key is left alone.
        /// Otherwise Utils.GetMarge fills both percentage and amount, but only when the price
        /// differs from _margenPreis; a null price is passed in as 0.
        /// </summary>
        private double? GetMargeBetrag(double? actualPreis)
        {
            if (Preis != null && Preis.ActualPreis != null && Preis.ActualPreis.preis_marge.HasValue)
            {
                _margeBetrag = Math.Abs(actualPreis.GetValueOrDefault()) * Preis?.ActualPreis?.preis_marge / 100.0;
                return _margeBetrag;
            }
            if (_margenPreis != actualPreis)
            {
                Utils.GetMarge(actualPreis.GetValueOrDefault(), out _margeProzent, out _margeBetrag);
                _margenPreis = actualPreis;
            }
            return _margeBetrag;
        }

        private void DeletingExecute(GridViewDeletingEventArgs args)
        {
            // Only the first selected item is handed to DeleteArtikel, and an item that is not an
            // Artikel is passed as null. The grid deletion is cancelled when DeleteArtikel returns
            // false.
            args.Cancel = !this.RecyclingContext.DeleteArtikel(args.Items.FirstOrDefault() as Artikel);
        }
    }
}
