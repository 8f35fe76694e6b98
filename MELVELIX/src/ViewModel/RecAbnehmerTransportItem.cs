/*
 * Exposes one transport article's fields and its two price records, ActualPreis and FuturePreis
 * held in Preis, for binding in a view. RecName and RecNr write straight into Art and save it,
 * while RecVolumen and RecTaxGewicht read from the article that Art.art_idfrom points to in
 * TableArt.ArtikelDictionary. The Eingabe properties edit FuturePreis and create Preis and
 * FuturePreis on first write; EingabeAnzahl, EingabePreis and EingabeDatumVon also set Changed.
 * ChangeKurs puts a new rate on the current price, either in place or as a new record dated today,
 * then hands the shared Preis to each article derived from this one.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using System;
using System.Linq;

namespace MELVELIX.ViewModel
{
    public class RecAbnehmerTransportItem:Artikel
    {
        /// <summary>
        /// Set by the EingabeAnzahl, EingabePreis and EingabeDatumVon setters; nothing in this
        /// class clears it.
        /// </summary>
        public bool Changed { get; set; }

        /// <summary>
        /// Last date entered through EingabeDatumVon, used as preis_datumVon whenever a FuturePreis
        /// has to be created later; null means today.
        /// </summary>
        DateTime? _datumVon;

        public override string Icon => "/MELVELIX;component/images/leer.png";

        public override string RecName
        {
            get => Art.art_name;
            set
            {
                // Only a real change saves Art and notifies, so rebinding the same text causes no
                // write.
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
            get => Art.art_nr;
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

        public double? RecVolumen
        {
            get
            {
                // A missing art_idfrom looks up key 0; when no entry exists, TryGetValue leaves
                // the out value null and the property returns null.
                TableArt.ArtikelDictionary.TryGetValue(Art.art_idfrom ?? 0, out var a);
                return a?.Art.art_volumen;
            }
        }

        public double? RecTaxGewicht
        {
            get
            {
                TableArt.ArtikelDictionary.TryGetValue(Art.art_idfrom ?? 0, out var a);
                return a?.Art.art_taxgewicht;
            }
        }

        /// <summary>
        /// With no ActualPreis the quantity shows 1 rather than null.
        /// </summary>
        public double? ActAnzahl => Preis?.ActualPreis?.preis_anz ?? 1;
        public double? ActPreis => Preis?.ActualPreis?.preis_value;
        public double? PreisBereinigt => Preis?.ActualPreis?.preis_bereinigt;
        /// <summary>
        /// Falls back to the Franken currency id from TableTxt when there is no ActualPreis.
        /// </summary>
        public int WährungId => Preis?.ActualPreis?.txt_id_waehrung ?? Service.TableTxt.GetWährungFranken();
        public DateTime? DatumVon => Preis?.ActualPreis?.preis_datumVon;
        public DateTime? ChangeDatum => Preis?.ActualPreis?.preis_changeDate;

        public double? EingabeAnzahl
        { 
            // Prefers the pending FuturePreis quantity, then the current one, then 1; e.g.
            // FuturePreis.preis_anz null and ActualPreis.preis_anz 5 shows 5.
            get => Preis?.FuturePreis?.preis_anz ?? Preis?.ActualPreis?.preis_anz ?? 1;
            set
            {
                // Compares against FuturePreis only, so entering the 5 that is shown from
                // ActualPreis still creates a FuturePreis, because null differs from 5.
                if (Preis?.FuturePreis?.preis_anz != value)
                {
                    // Preis and FuturePreis are created here on demand, dated from _datumVon or
                    // today, so the setter also works for an article that had no price yet.
                    if (Preis == null) Preis = new Preis() { FuturePreis = new preis { art_id = Art.art_id, preis_datumVon = _datumVon ?? DateTime.Today } };
                    if (Preis.FuturePreis == null) Preis.FuturePreis = new preis { art_id = Art.art_id, preis_datumVon = _datumVon ?? DateTime.Today };

                    Preis.FuturePreis.preis_anz = value;
                    Preis.FuturePreis.preis_changeDate = DateTime.Today;

                    Changed = true;
                    OnPropertyChanged(() => EingabeAnzahl);
                    // EingabeDatumVon is notified too, because a freshly created FuturePreis gains
                    // a date.
                    OnPropertyChanged(() => ChangeDatum);
                    OnPropertyChanged(() => EingabeDatumVon);
                }
            }
        }

        /// <summary>
        /// Does nothing when the rate is unchanged; otherwise preis_bereinigt becomes preis_value
        /// times rate, e.g. 100 at rate 0.95 gives 95. With no Preis at all, only the loop over
        /// derived articles runs.
        /// </summary>
        public void ChangeKurs(double newKurs)
        {
            if (Preis?.ActualPreis?.preis_kurs != newKurs)
            {
                // A price already starting today is edited in place and its log appended, so one
                // day does not get two records.
                if (Preis?.ActualPreis?.preis_datumVon == DateTime.Today) // actuell
                {
                    Preis.ActualPreis.preis_kurs = newKurs;
                    Preis.ActualPreis.preis_bereinigt = Preis.ActualPreis.preis_value * Preis.ActualPreis.preis_kurs;
                    Preis.ActualPreis.preis_changeDate = DateTime.Today;
                    Preis.ActualPreis.preis_log+= "\n" + Utils.GetPreisLog(Preis.ActualPreis.preis_value, Preis.ActualPreis.preis_kurs);
                    DBService.BDE.UpdateObject(Preis.ActualPreis);
                }
                else if (Preis?.ActualPreis != null)  // new actual price from today
                {
                    // The old record stays in PreisList as history; a copy dated today with the
                    // new rate replaces ActualPreis and is queued for insert.
                    preis actualPreis = Preis.ActualPreis;
                    Preis.ActualPreis = new preis
                    {
                        art_id = actualPreis.art_id,
                        preis_anz= actualPreis.preis_anz,
                        txt_id_waehrung= actualPreis.txt_id_waehrung,
                        preis_kurs = newKurs,
                        preis_value = actualPreis.preis_value,
                        preis_bereinigt = actualPreis.preis_value * newKurs,
                        
                        preis_datumVon = DateTime.Today,
                        preis_changeDate = DateTime.Today,
                        preis_log = Utils.GetPreisLog(actualPreis.preis_value, newKurs)
                    };
                    Preis.PreisList.Add(Preis.ActualPreis);
                    DBService.BDE.AddTopreis(Preis.ActualPreis);
                }
                // The nearest upcoming price in the same currency takes the same rate, so its
                // converted value matches the current one.
                if (Preis?.FuturePreis != null && EingabeWährungId == WährungId)  // update nearest future price
                {
                    Preis.FuturePreis.preis_kurs = newKurs;
                    Preis.FuturePreis.preis_bereinigt = Preis.FuturePreis.preis_value * Preis.FuturePreis.preis_kurs;
                    Preis.FuturePreis.preis_changeDate = DateTime.Today;
                    Preis.FuturePreis.preis_log += "\n" + Utils.GetPreisLog(Preis.FuturePreis.preis_value, Preis.FuturePreis.preis_kurs);
                    // A FuturePreis created by the Eingabe setters may not be in the context yet,
                    // so UpdateObject runs only when GetEntityDescriptor finds it there.
                    if (DBService.BDE.GetEntityDescriptor(Preis.FuturePreis) != null) DBService.BDE.UpdateObject(Preis.FuturePreis);
                }
                // Articles whose art_idfrom is this article's art_id get this same Preis object,
                // and their parent RecAbnehmerArtikelItem prices are recomputed; ToList takes a
                // snapshot before the loop.
                var artikel = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == Art.art_id).ToList();
                foreach (var item in artikel)
                {
                    item.Value.Preis = Preis;
                    Utils.UpdateAbnehmerArtikelPreise(item.Value.Parent as RecAbnehmerArtikelItem);
                }
            }
        }

        public double? EingabePreis 
        { 
            // Unlike EingabeAnzahl there is no fallback to ActualPreis: with no FuturePreis the
            // field is null.
            get => Preis?.FuturePreis?.preis_value; 
            set
            {
                if (Preis?.FuturePreis?.preis_value != value)
                {
                    if (Preis == null) Preis = new Preis() { FuturePreis = new preis { art_id = Art.art_id, preis_datumVon = _datumVon ?? DateTime.Today} };
                    if (Preis.FuturePreis == null) Preis.FuturePreis = new preis { art_id = Art.art_id, preis_datumVon = _datumVon ?? DateTime.Today };

                    Preis.FuturePreis.preis_value = value;
                    // A zero currency id marks a FuturePreis that never had a currency; it takes
                    // EingabeWährungId, which then resolves from ActualPreis or Franken, and its
                    // date is set again.
                    if (Preis.FuturePreis.txt_id_waehrung == 0)
                    {
                        Preis.FuturePreis.txt_id_waehrung = EingabeWährungId;
                        Preis.FuturePreis.preis_datumVon = _datumVon ?? DateTime.Today;
                    }
                    // The rate for the entry currency is read from TableKurs on each edit, e.g.
                    // value 200 at rate 1.1 gives preis_bereinigt 220.
                    Preis.FuturePreis.preis_kurs = Service.TableKurs.GetActualKurs(EingabeWährungId);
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

        public int EingabeWährungId
        { 
            get
            {
                // Zero counts as unset at both levels, so the order is FuturePreis, then
                // ActualPreis, then Franken.
                if(Preis?.FuturePreis?.txt_id_waehrung!=null && Preis.FuturePreis.txt_id_waehrung !=0) return Preis.FuturePreis.txt_id_waehrung; else
                if (Preis?.ActualPreis?.txt_id_waehrung != null && Preis.ActualPreis.txt_id_waehrung != 0) return Preis.ActualPreis.txt_id_waehrung; else return Service.TableTxt.GetWährungFranken();
            }
            set
            {
                // As with the other setters, choosing the currency already shown from ActualPreis
                // still creates a FuturePreis.
                if (Preis?.FuturePreis?.txt_id_waehrung != value)
                {
                    if (Preis == null) Preis = new Preis() { FuturePreis = new preis { art_id = Art.art_id, preis_datumVon = _datumVon ?? DateTime.Today } };
                    if (Preis.FuturePreis == null) Preis.FuturePreis = new preis { art_id = Art.art_id, preis_datumVon = _datumVon ?? DateTime.Today };

                    Preis.FuturePreis.txt_id_waehrung = value;
                    
                    // A new currency fetches its own rate and recomputes preis_bereinigt from the
                    // existing preis_value.
                    Preis.FuturePreis.preis_kurs = Service.TableKurs.GetActualKurs(Preis.FuturePreis.txt_id_waehrung);
                    Preis.FuturePreis.preis_bereinigt = Preis.FuturePreis.preis_value * Preis.FuturePreis.preis_kurs;
                    Preis.FuturePreis.preis_changeDate = DateTime.Today;

                    OnPropertyChanged(() => EingabeWährungId);
                    OnPropertyChanged(() => ChangeDatum);
                    OnPropertyChanged(() => EingabeDatumVon);
                }
            }
        }

        public DateTime? EingabeDatumVon 
        { 
            get => Preis?.FuturePreis?.preis_datumVon ?? null;
            set
            {
                if (Preis?.FuturePreis?.preis_datumVon != value)
                {
                    // Created without a date because the lines below set it anyway.
                    if (Preis == null) Preis = new Preis() { FuturePreis = new preis { art_id = Art.art_id } };
                    if (Preis.FuturePreis == null) Preis.FuturePreis = new preis { art_id = Art.art_id };
                    // Clearing the date stores today in FuturePreis but keeps null in _datumVon,
                    // so FuturePreis records created later also fall back to today.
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
        /// Raises notices for the current and entry price fields together so a bound view rereads
        /// them.
        /// </summary>
        public void ShowInput()
        {
            OnPropertyChanged(() => ActPreis);
            OnPropertyChanged(() => PreisBereinigt);
            OnPropertyChanged(() => ActAnzahl);
            OnPropertyChanged(() => WährungId);
            OnPropertyChanged(() => DatumVon);

            OnPropertyChanged(() => EingabePreis);
            OnPropertyChanged(() => EingabeDatumVon);
            OnPropertyChanged(() => EingabeAnzahl);
            OnPropertyChanged(() => ChangeDatum);
        }
    }
}
