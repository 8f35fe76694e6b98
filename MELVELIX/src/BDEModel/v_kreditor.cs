/*
 * Entity class that holds one credit line's detail columns (article number, name, quantity, unit
 * price, discount, gross and net amounts, surcharge, vehicle ids) next to its head columns (date,
 * number, invoice amount, skonto, status, document id). Nullable columns may be empty and need a
 * null check or GetValueOrDefault before arithmetic, while the plain int and DateTime columns
 * always hold a value.
 */
namespace BDEModel
{
    using System;
    using System.Collections.Generic;
    
    public partial class v_kreditor
    {
        /// <summary>
        /// Both navigation collections start as empty HashSets, so a new instance can be iterated
        /// or added to at once without a null check.
        /// </summary>
        public v_kreditor()
        {
            this.kreditordetail = new HashSet<kreditordetail>();
            this.v_projab_alle = new HashSet<v_projab_alle>();
        }
    
        /// <summary>
        /// kreditordetail_id and kreditorhead_id are non-nullable, so a fresh instance carries 0 in
        /// both until they are assigned.
        /// </summary>
        public int kreditordetail_id { get; set; }
        public int kreditorhead_id { get; set; }
        public string kreditordetail_artikelNr { get; set; }
        public string kreditordetail_artikelBez { get; set; }
        public string kreditordetail_artikelAdr { get; set; }
        public Nullable<double> kreditordetail_artikelMenge { get; set; }
        public Nullable<double> kreditordetail_epreis { get; set; }
        public Nullable<double> kreditordetail_bruttobetrag { get; set; }
        public string kreditordetail_nrDialog { get; set; }
        public Nullable<int> art_id_projabschnitt { get; set; }
        public Nullable<int> adr_id { get; set; }
        public Nullable<double> kreditordetail_rabatt { get; set; }
        public Nullable<double> kreditordetail_nettobetrag { get; set; }
        public string vekp_extern_code { get; set; }
        public int projstrukt_id { get; set; }
        public System.DateTime kreditorhead_datum { get; set; }
        public string kreditorhead_nr { get; set; }
        public Nullable<double> kreditorhead_rechnungsbetrag { get; set; }
        public Nullable<double> kreditorhead_skonto { get; set; }
        public Nullable<int> dok_id { get; set; }
        public int txt_id_status { get; set; }
        public Nullable<double> kreditordetail_aufpreis { get; set; }
        public Nullable<int> kreditordetail_lieferfz_id { get; set; }
        public Nullable<int> kreditordetail_leerfz_id { get; set; }
        public Nullable<System.DateTime> kreditordetail_aufpreisdatum { get; set; }
        public string kreditordetail_bemerkung { get; set; }
        public Nullable<int> inr_header { get; set; }
    
        /// <summary>
        /// These navigation sets are virtual and are only non-null by default because the
        /// constructor fills them.
        /// </summary>
        public virtual ICollection<kreditordetail> kreditordetail { get; set; }
        public virtual ICollection<v_projab_alle> v_projab_alle { get; set; }
    }
}
