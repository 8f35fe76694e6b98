namespace BDEModel {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Data.Services.Common;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// There are no comments for v_perPensum in the schema.
    /// </summary>
    [EntitySetAttribute("v_perPensum")]
    [DataServiceKeyAttribute(new String[] {
                "jahr",
                "per_id"})]
    public class v_perPensum : INotifyPropertyChanged {
        /// <summary>
        /// Create a new v_perPensum object.
        /// </summary>
        /// <param name="per_id">Initial value of the per_id property.</param>
        /// <param name="jahr">Initial value of the jahr property.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static v_perPensum Createv_perPensum(int per_id, int jahr) {
            v_perPensum v_perPensum = new v_perPensum();
            v_perPensum.per_id = per_id;
            v_perPensum.jahr = jahr;
            return v_perPensum;
        }
        /// <summary>
        /// There are no comments for Property per_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int per_id {
            get {
                return this._per_id;
            }
            set {
                this._per_id = value;
                this.OnPropertyChanged("per_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _per_id;
        /// <summary>
        /// There are no comments for Property jahr in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int jahr {
            get {
                return this._jahr;
            }
            set {
                this._jahr = value;
                this.OnPropertyChanged("jahr");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _jahr;


        /// <summary>
        /// There are no comments for Property pensum in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> pensum {
            get {
                return this._pensum;
            }
            set {
                this._pensum = value;
                this.OnPropertyChanged("pensum");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _pensum;

        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;

        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
    
    /// <summary>
    /// There are no comments for v_newPerNr in the schema.
    /// </summary>
    /// <KeyProperties>
    /// Key
    /// </KeyProperties>
    [EntitySetAttribute("v_newPerNr")]
    [DataServiceKeyAttribute("Key")]
    public class v_newPerNr : INotifyPropertyChanged {
        
        /// <summary>
        /// Create a new v_newPerNr object.
        /// </summary>
        /// <param name="key">Initial value of the Key property.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static v_newPerNr Createv_newPerNr(int key) {
            v_newPerNr v_newPerNr = new v_newPerNr();
            v_newPerNr.Key = key;
            return v_newPerNr;
        }
        /// <summary>
        /// There are no comments for Property NewPerNr in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> NewPerNr {
            get {
                return this._NewPerNr;
            }
            set {
                this._NewPerNr = value;
                this.OnPropertyChanged("NewPerNr");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _NewPerNr;
        /// <summary>
        /// There are no comments for Property Key in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int Key {
            get {
                return this._Key;
            }
            set {
                this._Key = value;
                this.OnPropertyChanged("Key");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _Key;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;

        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
    
    /// <summary>
    /// There are no comments for v_spesen in the schema.
    /// </summary>
    [EntitySetAttribute("v_spesen")]
    [DataServiceKeyAttribute(new String[] {
                "jahr",
                "monat",
                "per_id"})]
    public class v_spesen : INotifyPropertyChanged {
        /// <summary>
        /// Create a new v_spesen object.
        /// </summary>
        /// <param name="monat">Initial value of the monat property.</param>
        /// <param name="jahr">Initial value of the jahr property.</param>
        /// <param name="per_id">Initial value of the per_id property.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static v_spesen Createv_spesen(int monat, int jahr, int per_id) {
            v_spesen v_spesen = new v_spesen();
            v_spesen.monat = monat;
            v_spesen.jahr = jahr;
            v_spesen.per_id = per_id;
            return v_spesen;
        }
        /// <summary>
        /// There are no comments for Property monat in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int monat {
            get {
                return this._monat;
            }
            set {
                this._monat = value;
                this.OnPropertyChanged("monat");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _monat;
        /// <summary>
        /// There are no comments for Property jahr in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int jahr {
            get {
                return this._jahr;
            }
            set {
                this._jahr = value;
                this.OnPropertyChanged("jahr");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _jahr;
        /// <summary>
        /// There are no comments for Property per_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int per_id {
            get {
                return this._per_id;
            }
            set {
                this._per_id = value;
                this.OnPropertyChanged("per_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _per_id;
        /// <summary>
        /// There are no comments for Property adr_anrede in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string adr_anrede {
            get {
                return this._adr_anrede;
            }
            set {
                this._adr_anrede = value;
                this.OnPropertyChanged("adr_anrede");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _adr_anrede;
        /// <summary>
        /// There are no comments for Property adr_vorname in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string adr_vorname {
            get {
                return this._adr_vorname;
            }
            set {
                this._adr_vorname = value;
                this.OnPropertyChanged("adr_vorname");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _adr_vorname;
        /// <summary>
        /// There are no comments for Property adr_nachname in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string adr_nachname {
            get {
                return this._adr_nachname;
            }
            set {
                this._adr_nachname = value;
                this.OnPropertyChanged("adr_nachname");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _adr_nachname;
        /// <summary>
        /// There are no comments for Property adr_strasse in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string adr_strasse {
            get {
                return this._adr_strasse;
            }
            set {
                this._adr_strasse = value;
                this.OnPropertyChanged("adr_strasse");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _adr_strasse;
        /// <summary>
        /// There are no comments for Property adr_plz in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string adr_plz {
            get {
                return this._adr_plz;
            }
            set {
                this._adr_plz = value;
                this.OnPropertyChanged("adr_plz");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _adr_plz;
        /// <summary>
        /// There are no comments for Property adr_wohnort in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string adr_wohnort {
            get {
                return this._adr_wohnort;
            }
            set {
                this._adr_wohnort = value;
                this.OnPropertyChanged("adr_wohnort");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _adr_wohnort;
        /// <summary>
        /// There are no comments for Property per_nr in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> per_nr {
            get {
                return this._per_nr;
            }
            set {
                this._per_nr = value;
                this.OnPropertyChanged("per_nr");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _per_nr;

        /// <summary>
        /// There are no comments for Property spesen in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> spesen {
            get {
                return this._spesen;
            }
            set {
                this._spesen = value;
                this.OnPropertyChanged("spesen");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _spesen;
        /// <summary>
        /// There are no comments for Property mittag in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> mittag {
            get {
                return this._mittag;
            }
            set {
                this._mittag = value;
                this.OnPropertyChanged("mittag");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _mittag;
        /// <summary>
        /// There are no comments for Property km in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> km {
            get {
                return this._km;
            }
            set {
                this._km = value;
                this.OnPropertyChanged("km");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _km;

        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;

        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
    
    /// <summary>
    /// There are no comments for v_offeneRechnungen in the schema.
    /// </summary>
    [EntitySetAttribute("v_offeneRechnungen")]
    [DataServiceKeyAttribute(new String[] {
                "dok_id",
                "proj_nr"})]
    public class v_offeneRechnungen : INotifyPropertyChanged {
        /// <summary>
        /// Create a new v_offeneRechnungen object.
        /// </summary>
        /// <param name="dok_id">Initial value of the dok_id property.</param>
        /// <param name="proj_nr">Initial value of the proj_nr property.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static v_offeneRechnungen Createv_offeneRechnungen(int dok_id, string proj_nr) {
            v_offeneRechnungen v_offeneRechnungen = new v_offeneRechnungen();
            v_offeneRechnungen.dok_id = dok_id;
            v_offeneRechnungen.proj_nr = proj_nr;
            return v_offeneRechnungen;
        }
        /// <summary>
        /// There are no comments for Property dok_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int dok_id {
            get {
                return this._dok_id;
            }
            set {
                this._dok_id = value;
                this.OnPropertyChanged("dok_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _dok_id;
        /// <summary>
        /// There are no comments for Property proj_name in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string proj_name {
            get {
                return this._proj_name;
            }
            set {
                this._proj_name = value;
                this.OnPropertyChanged("proj_name");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _proj_name;
        /// <summary>
        /// There are no comments for Property projstrukt_name in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string projstrukt_name {
            get {
                return this._projstrukt_name;
            }
            set {
                this._projstrukt_name = value;
                this.OnPropertyChanged("projstrukt_name");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _projstrukt_name;
        /// <summary>
        /// There are no comments for Property dok_name in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string dok_name {
            get {
                return this._dok_name;
            }
            set {
                this._dok_name = value;
                this.OnPropertyChanged("dok_name");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _dok_name;
        /// <summary>
        /// There are no comments for Property dok_rechnungsDatum in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<System.DateTime> dok_rechnungsDatum {
            get {
                return this._dok_rechnungsDatum;
            }
            set {
                this._dok_rechnungsDatum = value;
                this.OnPropertyChanged("dok_rechnungsDatum");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<System.DateTime> _dok_rechnungsDatum;
        /// <summary>
        /// There are no comments for Property dok_rechnungsBetrag in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> dok_rechnungsBetrag {
            get {
                return this._dok_rechnungsBetrag;
            }
            set {
                this._dok_rechnungsBetrag = value;
                this.OnPropertyChanged("dok_rechnungsBetrag");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _dok_rechnungsBetrag;
        /// <summary>
        /// There are no comments for Property dok_bezahlungszeile in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string dok_bezahlungszeile {
            get {
                return this._dok_bezahlungszeile;
            }
            set {
                this._dok_bezahlungszeile = value;
                this.OnPropertyChanged("dok_bezahlungszeile");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _dok_bezahlungszeile;
        /// <summary>
        /// There are no comments for Property projektleiter in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string projektleiter {
            get {
                return this._projektleiter;
            }
            set {
                this._projektleiter = value;
                this.OnPropertyChanged("projektleiter");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _projektleiter;
        /// <summary>
        /// There are no comments for Property k_firma in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_firma {
            get {
                return this._k_firma;
            }
            set {
                this._k_firma = value;
                this.OnPropertyChanged("k_firma");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_firma;
        /// <summary>
        /// There are no comments for Property k_anrede in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_anrede {
            get {
                return this._k_anrede;
            }
            set {
                this._k_anrede = value;
                this.OnPropertyChanged("k_anrede");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_anrede;
        /// <summary>
        /// There are no comments for Property k_name in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_name {
            get {
                return this._k_name;
            }
            set {
                this._k_name = value;
                this.OnPropertyChanged("k_name");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_name;
        /// <summary>
        /// There are no comments for Property k_strasse in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_strasse {
            get {
                return this._k_strasse;
            }
            set {
                this._k_strasse = value;
                this.OnPropertyChanged("k_strasse");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_strasse;
        /// <summary>
        /// There are no comments for Property k_wohnort in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_wohnort {
            get {
                return this._k_wohnort;
            }
            set {
                this._k_wohnort = value;
                this.OnPropertyChanged("k_wohnort");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_wohnort;
        /// <summary>
        /// There are no comments for Property k_telefonP in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_telefonP {
            get {
                return this._k_telefonP;
            }
            set {
                this._k_telefonP = value;
                this.OnPropertyChanged("k_telefonP");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_telefonP;
        /// <summary>
        /// There are no comments for Property k_telefonG in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_telefonG {
            get {
                return this._k_telefonG;
            }
            set {
                this._k_telefonG = value;
                this.OnPropertyChanged("k_telefonG");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_telefonG;
        /// <summary>
        /// There are no comments for Property k_mobil in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_mobil {
            get {
                return this._k_mobil;
            }
            set {
                this._k_mobil = value;
                this.OnPropertyChanged("k_mobil");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_mobil;
        /// <summary>
        /// There are no comments for Property k_emailP in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_emailP {
            get {
                return this._k_emailP;
            }
            set {
                this._k_emailP = value;
                this.OnPropertyChanged("k_emailP");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_emailP;
        /// <summary>
        /// There are no comments for Property k_emailG in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_emailG {
            get {
                return this._k_emailG;
            }
            set {
                this._k_emailG = value;
                this.OnPropertyChanged("k_emailG");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_emailG;
        /// <summary>
        /// There are no comments for Property k_homepage in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string k_homepage {
            get {
                return this._k_homepage;
            }
            set {
                this._k_homepage = value;
                this.OnPropertyChanged("k_homepage");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _k_homepage;
        /// <summary>
        /// There are no comments for Property a_anrede in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string a_anrede {
            get {
                return this._a_anrede;
            }
            set {
                this._a_anrede = value;
                this.OnPropertyChanged("a_anrede");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _a_anrede;
        /// <summary>
        /// There are no comments for Property a_name in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string a_name {
            get {
                return this._a_name;
            }
            set {
                this._a_name = value;
                this.OnPropertyChanged("a_name");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _a_name;
        /// <summary>
        /// There are no comments for Property a_strasse in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string a_strasse {
            get {
                return this._a_strasse;
            }
            set {
                this._a_strasse = value;
                this.OnPropertyChanged("a_strasse");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _a_strasse;
        /// <summary>
        /// There are no comments for Property a_wohnort in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string a_wohnort {
            get {
                return this._a_wohnort;
            }
            set {
                this._a_wohnort = value;
                this.OnPropertyChanged("a_wohnort");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _a_wohnort;
        /// <summary>
        /// There are no comments for Property a_telefonP in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string a_telefonP {
            get {
                return this._a_telefonP;
            }
            set {
                this._a_telefonP = value;
                this.OnPropertyChanged("a_telefonP");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _a_telefonP;
        /// <summary>
        /// There are no comments for Property a_telefonG in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string a_telefonG {
            get {
                return this._a_telefonG;
            }
            set {
                this._a_telefonG = value;
                this.OnPropertyChanged("a_telefonG");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _a_telefonG;
        /// <summary>
        /// There are no comments for Property a_mobil in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string a_mobil {
            get {
                return this._a_mobil;
            }
            set {
                this._a_mobil = value;
                this.OnPropertyChanged("a_mobil");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _a_mobil;
        /// <summary>
        /// There are no comments for Property a_emailP in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string a_emailP {
            get {
                return this._a_emailP;
            }
            set {
                this._a_emailP = value;
                this.OnPropertyChanged("a_emailP");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _a_emailP;
        /// <summary>
        /// There are no comments for Property a_emailG in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string a_emailG {
            get {
                return this._a_emailG;
            }
            set {
                this._a_emailG = value;
                this.OnPropertyChanged("a_emailG");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _a_emailG;
        /// <summary>
        /// There are no comments for Property proj_nr in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string proj_nr {
            get {
                return this._proj_nr;
            }
            set {
                this._proj_nr = value;
                this.OnPropertyChanged("proj_nr");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _proj_nr;

        /// <summary>
        /// There are no comments for Property proj_fristrg in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> proj_fristrg {
            get {
                return this._proj_fristrg;
            }
            set {
                this._proj_fristrg = value;
                this.OnPropertyChanged("proj_fristrg");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _proj_fristrg;

        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;

        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
    
    /// <summary>
    /// There are no comments for stuecklisteEinteilung in the schema.
    /// </summary>
    /// <KeyProperties>
    /// stuecklisteEinteilung_id
    /// </KeyProperties>
    [EntitySetAttribute("stuecklisteEinteilung")]
    [DataServiceKeyAttribute("stuecklisteEinteilung_id")]
    public class stuecklisteEinteilung : INotifyPropertyChanged {
        
        /// <summary>
        /// Create a new stuecklisteEinteilung object.
        /// </summary>
        /// <param name="stuecklisteEinteilung_id">Initial value of the stuecklisteEinteilung_id property.</param>
        /// <param name="stuecklisteEinteilung_value">Initial value of the stuecklisteEinteilung_value property.</param>
        /// <param name="stuecklisteHead_id">Initial value of the stuecklisteHead_id property.</param>
        /// <param name="art_id_projabschnitt">Initial value of the art_id_projabschnitt property.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static stuecklisteEinteilung CreatestuecklisteEinteilung(int stuecklisteEinteilung_id, double stuecklisteEinteilung_value, int stuecklisteHead_id, int art_id_projabschnitt) {
            stuecklisteEinteilung stuecklisteEinteilung = new stuecklisteEinteilung();
            stuecklisteEinteilung.stuecklisteEinteilung_id = stuecklisteEinteilung_id;
            stuecklisteEinteilung.stuecklisteEinteilung_value = stuecklisteEinteilung_value;
            stuecklisteEinteilung.stuecklisteHead_id = stuecklisteHead_id;
            stuecklisteEinteilung.art_id_projabschnitt = art_id_projabschnitt;
            return stuecklisteEinteilung;
        }
        /// <summary>
        /// There are no comments for Property stuecklisteEinteilung_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int stuecklisteEinteilung_id {
            get {
                return this._stuecklisteEinteilung_id;
            }
            set {
                this._stuecklisteEinteilung_id = value;
                this.OnPropertyChanged("stuecklisteEinteilung_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _stuecklisteEinteilung_id;
        /// <summary>
        /// There are no comments for Property stuecklisteEinteilung_value in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public double stuecklisteEinteilung_value {
            get {
                return this._stuecklisteEinteilung_value;
            }
            set {
                this._stuecklisteEinteilung_value = value;
                this.OnPropertyChanged("stuecklisteEinteilung_value");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private double _stuecklisteEinteilung_value;
        /// <summary>
        /// There are no comments for Property stuecklisteHead_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int stuecklisteHead_id {
            get {
                return this._stuecklisteHead_id;
            }
            set {
                this._stuecklisteHead_id = value;
                this.OnPropertyChanged("stuecklisteHead_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _stuecklisteHead_id;
        /// <summary>
        /// There are no comments for Property art_id_projabschnitt in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int art_id_projabschnitt {
            get {
                return this._art_id_projabschnitt;
            }
            set {
                this._art_id_projabschnitt = value;
                this.OnPropertyChanged("art_id_projabschnitt");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _art_id_projabschnitt;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public stuecklistehead stuecklistehead {
            get {
                return this._stuecklistehead;
            }
            set {
                this._stuecklistehead = value;
                this.OnPropertyChanged("stuecklistehead");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private stuecklistehead _stuecklistehead;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public art art {
            get {
                return this._art;
            }
            set {
                this._art = value;
                this.OnPropertyChanged("art");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private art _art;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;

        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
