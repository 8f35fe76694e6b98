/*
 * Client-side entity classes for use with the WCF Data Services client. Each class names its
 * entity set with EntitySetAttribute and its key property with DataServiceKeyAttribute, and holds
 * only scalar values: ids, strings, numbers, dates, times and byte arrays. Every property setter
 * writes its private backing field, then calls OnPropertyChanged with its own name, which raises
 * PropertyChanged when a handler is attached, so bindings or a change tracker see each assignment.
 * The classes hold no object references to one another; ids appear as integer properties whose
 * names match key properties of other classes here. No class validates, derives or defaults any
 * value, so every rule about the data lives with callers or the service.
 */
namespace BDEModel
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Common;

    /// <summary>
    /// Entity type for the pdfdok set, identified on the client by pdfdok_id. The key string in
    /// DataServiceKeyAttribute must name an existing property of this class. Only the key is
    /// non-nullable, so a freshly constructed instance has pdfdok_id 0 and every other property
    /// null until a caller or the materializer assigns it.
    /// </summary>
    [EntitySetAttribute("pdfdok")]
    [DataServiceKeyAttribute("pdfdok_id")]
    public class pdfdok : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing fields should be written only through their properties. Assigning a field
        /// directly skips OnPropertyChanged and leaves any listener holding a stale value.
        /// </summary>
        private int _pdfdok_id;
        private string _pdfdok_name;
        private string _pdfdok_beschreibung;
        private DateTime? _pdfdok_datum;
        private int? _txt_doktype_id;
        /// <summary>
        /// Trace: setting pdfdok_id to 5 stores 5, then raises PropertyChanged with the name
        /// pdfdok_id. The setter never compares old and new values, so assigning 5 again raises the
        /// event a second time.
        /// </summary>
        public int pdfdok_id { get { return this._pdfdok_id; } set { this._pdfdok_id = value; this.OnPropertyChanged("pdfdok_id"); } }
        /// <summary>
        /// The literal passed to OnPropertyChanged must stay identical to the property name. A
        /// handler or binding that looks the name up would miss a property that was renamed without
        /// its literal.
        /// </summary>
        public string pdfdok_name { get { return this._pdfdok_name; } set { this._pdfdok_name = value; this.OnPropertyChanged("pdfdok_name"); } }
        public string pdfdok_beschreibung { get { return this._pdfdok_beschreibung; } set { this._pdfdok_beschreibung = value; this.OnPropertyChanged("pdfdok_beschreibung"); } }
        /// <summary>
        /// Null means no date is set. A non-null value is stored exactly as given, with its Kind
        /// and time of day, because the setter does no conversion.
        /// </summary>
        public DateTime? pdfdok_datum { get { return this._pdfdok_datum; } set { this._pdfdok_datum = value; this.OnPropertyChanged("pdfdok_datum"); } }
        public int? txt_doktype_id { get { return this._txt_doktype_id; } set { this._txt_doktype_id = value; this.OnPropertyChanged("txt_doktype_id"); } }
        /// <summary>
        /// This is a field-like event: it is null until the first handler is added, which is why
        /// OnPropertyChanged tests it before invoking.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Protected virtual, so a subclass can override it to react to or filter notifications. An
        /// override that does not call this base method stops PropertyChanged for every property of
        /// the class.
        /// </summary>
        protected virtual void OnPropertyChanged(String property)
        {
            // With no subscribers the method does nothing. Setting properties on an unbound
            // instance therefore neither raises an event nor throws.
            if ((this.PropertyChanged != null))
            {
                // Runs after the setter has written the field, so a handler that reads the
                // property sees the new value. The sender argument is this instance.
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the pdfdokimage set, keyed by pdfdokimage_id. It pairs a byte array with a
    /// non-nullable pdfdok_id whose name matches the key of pdfdok.
    /// </summary>
    [EntitySetAttribute("pdfdokimage")]
    [DataServiceKeyAttribute("pdfdokimage_id")]
    public class pdfdokimage : INotifyPropertyChanged
    {
        private int _pdfdokimage_id;
        private int _pdfdok_id;
        /// <summary>
        /// The setter stores the array reference it is given; nothing is copied. Writing into the
        /// array's elements later raises no PropertyChanged, so assign a new array when listeners
        /// must notice the change.
        /// </summary>
        private byte[] _pdfdokimage_value;
        public int pdfdokimage_id { get { return this._pdfdokimage_id; } set { this._pdfdokimage_id = value; this.OnPropertyChanged("pdfdokimage_id"); } }
        /// <summary>
        /// Non-nullable, so an instance whose id was never set carries 0. This class cannot tell
        /// that 0 apart from a real id of 0.
        /// </summary>
        public int pdfdok_id { get { return this._pdfdok_id; } set { this._pdfdok_id = value; this.OnPropertyChanged("pdfdok_id"); } }
        public byte[] pdfdokimage_value { get { return this._pdfdokimage_value; } set { this._pdfdokimage_value = value; this.OnPropertyChanged("pdfdokimage_value"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                // PropertyChangedEventArgs carries only the property name, not the old or new
                // value. Handlers must read the property to get the value.
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the per set, keyed by per_id. Every property except the key is nullable, so
    /// null rather than 0 or false marks a value that was never supplied.
    /// </summary>
    [EntitySetAttribute("per")]
    [DataServiceKeyAttribute("per_id")]
    public class per : INotifyPropertyChanged
    {
        private int _per_id;
        /// <summary>
        /// Its name matches adr_id_pl and adr_id_arbeiter in projektleiteradr only in stem. Nothing
        /// in this class checks the value against another instance.
        /// </summary>
        private int? _adr_id;
        private int? _per_nr;
        private string _per_kurzbez;
        private string _per_ahv;
        private string _per_bank;
        private string _per_heimatort;
        private DateTime? _per_gebu;
        /// <summary>
        /// Holds raw bytes exactly as passed in, with no check on format or size. The array is
        /// shared with the caller that assigned it.
        /// </summary>
        private byte[] _per_foto;
        private int? _per_korrekturdienstalter;
        /// <summary>
        /// Has three states: true, false and null. A test such as per_produktion == true puts null
        /// on the false side, while a check on HasValue separates null from false.
        /// </summary>
        private bool? _per_produktion;
        /// <summary>
        /// The txt_ prefixed ids here share their stem with txt_id, the key of the txt class.
        /// Nothing in this class verifies that a matching txt instance exists.
        /// </summary>
        private int? _txt_ausbildung_id;
        private int? _txt_buchungstatus_id;
        private int? _txt_geschlecht_id;
        private int? _txt_zivil_id;
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public int? adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public int? per_nr { get { return this._per_nr; } set { this._per_nr = value; this.OnPropertyChanged("per_nr"); } }
        public string per_kurzbez { get { return this._per_kurzbez; } set { this._per_kurzbez = value; this.OnPropertyChanged("per_kurzbez"); } }
        public string per_ahv { get { return this._per_ahv; } set { this._per_ahv = value; this.OnPropertyChanged("per_ahv"); } }
        public string per_bank { get { return this._per_bank; } set { this._per_bank = value; this.OnPropertyChanged("per_bank"); } }
        public string per_heimatort { get { return this._per_heimatort; } set { this._per_heimatort = value; this.OnPropertyChanged("per_heimatort"); } }
        /// <summary>
        /// Nullable birth-style date with no range check. Any DateTime, including one in the
        /// future, is stored unchanged.
        /// </summary>
        public DateTime? per_gebu { get { return this._per_gebu; } set { this._per_gebu = value; this.OnPropertyChanged("per_gebu"); } }
        public byte[] per_foto { get { return this._per_foto; } set { this._per_foto = value; this.OnPropertyChanged("per_foto"); } }
        public int? per_korrekturdienstalter { get { return this._per_korrekturdienstalter; } set { this._per_korrekturdienstalter = value; this.OnPropertyChanged("per_korrekturdienstalter"); } }
        public bool? per_produktion { get { return this._per_produktion; } set { this._per_produktion = value; this.OnPropertyChanged("per_produktion"); } }
        public int? txt_ausbildung_id { get { return this._txt_ausbildung_id; } set { this._txt_ausbildung_id = value; this.OnPropertyChanged("txt_ausbildung_id"); } }
        public int? txt_buchungstatus_id { get { return this._txt_buchungstatus_id; } set { this._txt_buchungstatus_id = value; this.OnPropertyChanged("txt_buchungstatus_id"); } }
        public int? txt_geschlecht_id { get { return this._txt_geschlecht_id; } set { this._txt_geschlecht_id = value; this.OnPropertyChanged("txt_geschlecht_id"); } }
        public int? txt_zivil_id { get { return this._txt_zivil_id; } set { this._txt_zivil_id = value; this.OnPropertyChanged("txt_zivil_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification path as the other classes. Each setter of per calls this once per
        /// assignment, so setting all fifteen properties raises fifteen events.
        /// </summary>
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the perdok set, keyed by perdok_id. Its per_id is non-nullable, unlike
    /// per_id in perjahr, perreg, std and user, so every instance carries some per_id, 0 if never
    /// assigned.
    /// </summary>
    [EntitySetAttribute("perdok")]
    [DataServiceKeyAttribute("perdok_id")]
    public class perdok : INotifyPropertyChanged
    {
        private int _perdok_id;
        private int _per_id;
        private string _perdok_name;
        private string _perdok_bemerkung;
        /// <summary>
        /// Nullable. The class does not fill it when an instance is created, so it stays null
        /// unless a caller or the materializer sets it.
        /// </summary>
        private DateTime? _perdok_erstelldatum;
        /// <summary>
        /// The three properties that follow are independent plain values with no rule tying them
        /// together here. Setting one raises PropertyChanged for that one only.
        /// </summary>
        private int? _perdok_sharepointId;
        private string _perdok_sharepointPath;
        private string _perdok_sharepointVorlage;
        private int? _txt_doktype_id;
        public int perdok_id { get { return this._perdok_id; } set { this._perdok_id = value; this.OnPropertyChanged("perdok_id"); } }
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public string perdok_name { get { return this._perdok_name; } set { this._perdok_name = value; this.OnPropertyChanged("perdok_name"); } }
        public string perdok_bemerkung { get { return this._perdok_bemerkung; } set { this._perdok_bemerkung = value; this.OnPropertyChanged("perdok_bemerkung"); } }
        public DateTime? perdok_erstelldatum { get { return this._perdok_erstelldatum; } set { this._perdok_erstelldatum = value; this.OnPropertyChanged("perdok_erstelldatum"); } }
        public int? perdok_sharepointId { get { return this._perdok_sharepointId; } set { this._perdok_sharepointId = value; this.OnPropertyChanged("perdok_sharepointId"); } }
        public string perdok_sharepointPath { get { return this._perdok_sharepointPath; } set { this._perdok_sharepointPath = value; this.OnPropertyChanged("perdok_sharepointPath"); } }
        public string perdok_sharepointVorlage { get { return this._perdok_sharepointVorlage; } set { this._perdok_sharepointVorlage = value; this.OnPropertyChanged("perdok_sharepointVorlage"); } }
        /// <summary>
        /// Shares its name with txt_doktype_id in pdfdok. The two classes keep separate values;
        /// setting one does not touch the other.
        /// </summary>
        public int? txt_doktype_id { get { return this._txt_doktype_id; } set { this._txt_doktype_id = value; this.OnPropertyChanged("txt_doktype_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the perdokimage set, keyed by perdokimage_id. It has the same shape as
    /// pdfdokimage, with perdok_id in place of pdfdok_id.
    /// </summary>
    [EntitySetAttribute("perdokimage")]
    [DataServiceKeyAttribute("perdokimage_id")]
    public class perdokimage : INotifyPropertyChanged
    {
        private int _perdokimage_id;
        private int _perdok_id;
        /// <summary>
        /// A null array and an empty array are distinct values here, and the class treats neither
        /// specially.
        /// </summary>
        private byte[] _perdokimage_value;
        public int perdokimage_id { get { return this._perdokimage_id; } set { this._perdokimage_id = value; this.OnPropertyChanged("perdokimage_id"); } }
        /// <summary>
        /// Non-nullable id whose name matches the key of perdok. It defaults to 0 on a new
        /// instance.
        /// </summary>
        public int perdok_id { get { return this._perdok_id; } set { this._perdok_id = value; this.OnPropertyChanged("perdok_id"); } }
        public byte[] perdokimage_value { get { return this._perdokimage_value; } set { this._perdokimage_value = value; this.OnPropertyChanged("perdokimage_value"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the perjahr set, keyed by perjahr_id. perjahr_datum is its only non-nullable
    /// value besides the key, and the four double? amounts may each be null on their own.
    /// </summary>
    [EntitySetAttribute("perjahr")]
    [DataServiceKeyAttribute("perjahr_id")]
    public class perjahr : INotifyPropertyChanged
    {
        private int _perjahr_id;
        private int? _per_id;
        /// <summary>
        /// A new instance holds DateTime.MinValue here until assigned. That is a real date value,
        /// not an absent one, so code cannot use null to detect it.
        /// </summary>
        private DateTime _perjahr_datum;
        /// <summary>
        /// double? accepts NaN and the infinities as well as null. The setter passes any of them
        /// through unchanged.
        /// </summary>
        private double? _perjahr_saldoferienstd;
        private double? _perjahr_saldoueberstd;
        private double? _perjahr_sollferienstd;
        private double? _perjahr_ausbezueber;
        public int perjahr_id { get { return this._perjahr_id; } set { this._perjahr_id = value; this.OnPropertyChanged("perjahr_id"); } }
        /// <summary>
        /// Nullable here although perdok and wpma declare per_id as int. The same name therefore
        /// carries different nullability across classes.
        /// </summary>
        public int? per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public DateTime perjahr_datum { get { return this._perjahr_datum; } set { this._perjahr_datum = value; this.OnPropertyChanged("perjahr_datum"); } }
        public double? perjahr_saldoferienstd { get { return this._perjahr_saldoferienstd; } set { this._perjahr_saldoferienstd = value; this.OnPropertyChanged("perjahr_saldoferienstd"); } }
        public double? perjahr_saldoueberstd { get { return this._perjahr_saldoueberstd; } set { this._perjahr_saldoueberstd = value; this.OnPropertyChanged("perjahr_saldoueberstd"); } }
        public double? perjahr_sollferienstd { get { return this._perjahr_sollferienstd; } set { this._perjahr_sollferienstd = value; this.OnPropertyChanged("perjahr_sollferienstd"); } }
        public double? perjahr_ausbezueber { get { return this._perjahr_ausbezueber; } set { this._perjahr_ausbezueber = value; this.OnPropertyChanged("perjahr_ausbezueber"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the perreg set, keyed by perreg_id. standort_id is non-nullable, while
    /// per_id and both ends of the date range are nullable.
    /// </summary>
    [EntitySetAttribute("perreg")]
    [DataServiceKeyAttribute("perreg_id")]
    public class perreg : INotifyPropertyChanged
    {
        private int _perreg_id;
        private int? _per_id;
        /// <summary>
        /// Name matches the key of standort. Because it is non-nullable, it reads 0 until set.
        /// </summary>
        private int _standort_id;
        /// <summary>
        /// perreg_von and perreg_bis are independent nullable dates. The class does not require the
        /// first to precede the second, and either may be null while the other is set.
        /// </summary>
        private DateTime? _perreg_von;
        private DateTime? _perreg_bis;
        private int? _perreg_arbeitszeit;
        private int? _txt_perart_id;
        private int? _lohngruppe_id;
        /// <summary>
        /// Any double is stored as given; the class applies no rounding or sign check.
        /// </summary>
        private double? _perreg_spesen;
        public int perreg_id { get { return this._perreg_id; } set { this._perreg_id = value; this.OnPropertyChanged("perreg_id"); } }
        public int? per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public int standort_id { get { return this._standort_id; } set { this._standort_id = value; this.OnPropertyChanged("standort_id"); } }
        public DateTime? perreg_von { get { return this._perreg_von; } set { this._perreg_von = value; this.OnPropertyChanged("perreg_von"); } }
        public DateTime? perreg_bis { get { return this._perreg_bis; } set { this._perreg_bis = value; this.OnPropertyChanged("perreg_bis"); } }
        public int? perreg_arbeitszeit { get { return this._perreg_arbeitszeit; } set { this._perreg_arbeitszeit = value; this.OnPropertyChanged("perreg_arbeitszeit"); } }
        public int? txt_perart_id { get { return this._txt_perart_id; } set { this._txt_perart_id = value; this.OnPropertyChanged("txt_perart_id"); } }
        public int? lohngruppe_id { get { return this._lohngruppe_id; } set { this._lohngruppe_id = value; this.OnPropertyChanged("lohngruppe_id"); } }
        public double? perreg_spesen { get { return this._perreg_spesen; } set { this._perreg_spesen = value; this.OnPropertyChanged("perreg_spesen"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the preis set, keyed by preis_id. art_id, txt_id_waehrung, both dates and
    /// preis_kurs are non-nullable; the other numbers are nullable doubles.
    /// </summary>
    [EntitySetAttribute("preis")]
    [DataServiceKeyAttribute("preis_id")]
    public class preis : INotifyPropertyChanged
    {
        private int _preis_id;
        private int _art_id;
        private int _txt_id_waehrung;
        private DateTime _preis_datumVon;
        /// <summary>
        /// Not refreshed by the class when other properties change. It holds whatever value was
        /// last assigned, or DateTime.MinValue on a new instance.
        /// </summary>
        private DateTime _preis_changeDate;
        private double? _preis_anz;
        private double? _preis_value;
        /// <summary>
        /// Starts at 0.0 on a new instance, because nothing here sets a different default.
        /// </summary>
        private double _preis_kurs;
        private double? _preis_bereinigt;
        private double? _preis_eingabe;
        private double? _preis_marge;
        /// <summary>
        /// A plain string. Setting it replaces the whole text; nothing here appends to it.
        /// </summary>
        private string _preis_log;
        private bool? _preis_manuelleEingabe;
        public int preis_id { get { return this._preis_id; } set { this._preis_id = value; this.OnPropertyChanged("preis_id"); } }
        public int art_id { get { return this._art_id; } set { this._art_id = value; this.OnPropertyChanged("art_id"); } }
        /// <summary>
        /// This property spells the stem with ae, whereas proj spells its counterpart
        /// txt_id_währung. They are two distinct names and must each match their own literal.
        /// </summary>
        public int txt_id_waehrung { get { return this._txt_id_waehrung; } set { this._txt_id_waehrung = value; this.OnPropertyChanged("txt_id_waehrung"); } }
        public DateTime preis_datumVon { get { return this._preis_datumVon; } set { this._preis_datumVon = value; this.OnPropertyChanged("preis_datumVon"); } }
        public DateTime preis_changeDate { get { return this._preis_changeDate; } set { this._preis_changeDate = value; this.OnPropertyChanged("preis_changeDate"); } }
        /// <summary>
        /// preis_anz, preis_value, preis_bereinigt, preis_eingabe and preis_marge are stored side
        /// by side. None is computed from the others in this class.
        /// </summary>
        public double? preis_anz { get { return this._preis_anz; } set { this._preis_anz = value; this.OnPropertyChanged("preis_anz"); } }
        public double? preis_value { get { return this._preis_value; } set { this._preis_value = value; this.OnPropertyChanged("preis_value"); } }
        public double preis_kurs { get { return this._preis_kurs; } set { this._preis_kurs = value; this.OnPropertyChanged("preis_kurs"); } }
        public double? preis_bereinigt { get { return this._preis_bereinigt; } set { this._preis_bereinigt = value; this.OnPropertyChanged("preis_bereinigt"); } }
        public double? preis_eingabe { get { return this._preis_eingabe; } set { this._preis_eingabe = value; this.OnPropertyChanged("preis_eingabe"); } }
        public double? preis_marge { get { return this._preis_marge; } set { this._preis_marge = value; this.OnPropertyChanged("preis_marge"); } }
        public string preis_log { get { return this._preis_log; } set { this._preis_log = value; this.OnPropertyChanged("preis_log"); } }
        public bool? preis_manuelleEingabe { get { return this._preis_manuelleEingabe; } set { this._preis_manuelleEingabe = value; this.OnPropertyChanged("preis_manuelleEingabe"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the profile set, keyed by profile_id, with a single name string that may be
    /// null.
    /// </summary>
    [EntitySetAttribute("profile")]
    [DataServiceKeyAttribute("profile_id")]
    public class profile : INotifyPropertyChanged
    {
        private int _profile_id;
        private string _profile_name;
        public int profile_id { get { return this._profile_id; } set { this._profile_id = value; this.OnPropertyChanged("profile_id"); } }
        public string profile_name { get { return this._profile_name; } set { this._profile_name = value; this.OnPropertyChanged("profile_name"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the profileaction set, keyed by profileaction_id. It carries two free
    /// strings whose values nothing here restricts.
    /// </summary>
    [EntitySetAttribute("profileaction")]
    [DataServiceKeyAttribute("profileaction_id")]
    public class profileaction : INotifyPropertyChanged
    {
        private int _profileaction_id;
        private string _profileaction_model;
        private string _profileaction_itemname;
        public int profileaction_id { get { return this._profileaction_id; } set { this._profileaction_id = value; this.OnPropertyChanged("profileaction_id"); } }
        public string profileaction_model { get { return this._profileaction_model; } set { this._profileaction_model = value; this.OnPropertyChanged("profileaction_model"); } }
        public string profileaction_itemname { get { return this._profileaction_itemname; } set { this._profileaction_itemname = value; this.OnPropertyChanged("profileaction_itemname"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the profiledetail set, keyed by profiledetail_id. Its profile_id and
    /// profileaction_id share names with the keys of profile and profileaction, and both are
    /// non-nullable.
    /// </summary>
    [EntitySetAttribute("profiledetail")]
    [DataServiceKeyAttribute("profiledetail_id")]
    public class profiledetail : INotifyPropertyChanged
    {
        private int _profiledetail_id;
        private int _profile_id;
        private int _profileaction_id;
        /// <summary>
        /// A free string, not an enum or flag value. Any interpretation of its content happens
        /// outside this class.
        /// </summary>
        private string _profiledetail_right;
        public int profiledetail_id { get { return this._profiledetail_id; } set { this._profiledetail_id = value; this.OnPropertyChanged("profiledetail_id"); } }
        public int profile_id { get { return this._profile_id; } set { this._profile_id = value; this.OnPropertyChanged("profile_id"); } }
        public int profileaction_id { get { return this._profileaction_id; } set { this._profileaction_id = value; this.OnPropertyChanged("profileaction_id"); } }
        public string profiledetail_right { get { return this._profiledetail_right; } set { this._profiledetail_right = value; this.OnPropertyChanged("profiledetail_right"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the proj set, keyed by proj_id. Apart from the key, only proj_onlyPl and
    /// proj_regie are non-nullable, so those two start false on a new instance while every other
    /// property starts null.
    /// </summary>
    [EntitySetAttribute("proj")]
    [DataServiceKeyAttribute("proj_id")]
    public class proj : INotifyPropertyChanged
    {
        private int _proj_id;
        /// <summary>
        /// Held as a string, so comparing project numbers through it follows string rules. In
        /// ordinal order "10" sorts before "9" because the first characters are compared first.
        /// </summary>
        private string _proj_nr;
        private string _proj_name;
        private string _proj_kurzbez;
        private string _proj_bestellnr;
        private DateTime? _proj_bestelldatum;
        /// <summary>
        /// No range check is made. Any double, whether inside or outside a 0 to 1 or 0 to 100
        /// scale, is stored as given.
        /// </summary>
        private double? _proj_bestellwahrscheinlichkeit;
        private DateTime? _proj_erstelldatum;
        private DateTime? _proj_updatedatum;
        private DateTime? _proj_endrgdatum;
        private DateTime? _proj_kalkdatum;
        /// <summary>
        /// proj_fristrg and proj_fristskonto are nullable ints with no unit attached here. Negative
        /// values are accepted.
        /// </summary>
        private int? _proj_fristrg;
        private int? _proj_fristskonto;
        private double? _proj_skonto;
        private double? _proj_rabatt;
        private double? _proj_stundensatzRegie;
        private string _proj_inbetriebnahme;
        private bool _proj_onlyPl;
        private bool _proj_regie;
        private bool? _proj_sammelprojekt;
        private int? _mandant_id;
        private int? _mwsthead_id;
        /// <summary>
        /// The identifier contains ä, which C# allows. The literal passed to OnPropertyChanged
        /// spells it the same way, so both must change together.
        /// </summary>
        private int? _txt_id_währung;
        private int? _txt_objart_id;
        private int? _txt_projstatus_id;
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public string proj_kurzbez { get { return this._proj_kurzbez; } set { this._proj_kurzbez = value; this.OnPropertyChanged("proj_kurzbez"); } }
        public string proj_bestellnr { get { return this._proj_bestellnr; } set { this._proj_bestellnr = value; this.OnPropertyChanged("proj_bestellnr"); } }
        public DateTime? proj_bestelldatum { get { return this._proj_bestelldatum; } set { this._proj_bestelldatum = value; this.OnPropertyChanged("proj_bestelldatum"); } }
        public double? proj_bestellwahrscheinlichkeit { get { return this._proj_bestellwahrscheinlichkeit; } set { this._proj_bestellwahrscheinlichkeit = value; this.OnPropertyChanged("proj_bestellwahrscheinlichkeit"); } }
        public DateTime? proj_erstelldatum { get { return this._proj_erstelldatum; } set { this._proj_erstelldatum = value; this.OnPropertyChanged("proj_erstelldatum"); } }
        public DateTime? proj_updatedatum { get { return this._proj_updatedatum; } set { this._proj_updatedatum = value; this.OnPropertyChanged("proj_updatedatum"); } }
        public DateTime? proj_endrgdatum { get { return this._proj_endrgdatum; } set { this._proj_endrgdatum = value; this.OnPropertyChanged("proj_endrgdatum"); } }
        public DateTime? proj_kalkdatum { get { return this._proj_kalkdatum; } set { this._proj_kalkdatum = value; this.OnPropertyChanged("proj_kalkdatum"); } }
        public int? proj_fristrg { get { return this._proj_fristrg; } set { this._proj_fristrg = value; this.OnPropertyChanged("proj_fristrg"); } }
        public int? proj_fristskonto { get { return this._proj_fristskonto; } set { this._proj_fristskonto = value; this.OnPropertyChanged("proj_fristskonto"); } }
        /// <summary>
        /// proj_skonto and proj_rabatt are stored as raw doubles. The class applies neither to any
        /// amount.
        /// </summary>
        public double? proj_skonto { get { return this._proj_skonto; } set { this._proj_skonto = value; this.OnPropertyChanged("proj_skonto"); } }
        public double? proj_rabatt { get { return this._proj_rabatt; } set { this._proj_rabatt = value; this.OnPropertyChanged("proj_rabatt"); } }
        public double? proj_stundensatzRegie { get { return this._proj_stundensatzRegie; } set { this._proj_stundensatzRegie = value; this.OnPropertyChanged("proj_stundensatzRegie"); } }
        public string proj_inbetriebnahme { get { return this._proj_inbetriebnahme; } set { this._proj_inbetriebnahme = value; this.OnPropertyChanged("proj_inbetriebnahme"); } }
        /// <summary>
        /// Plain bool rather than bool?, so it cannot express an unknown state; unset reads false.
        /// </summary>
        public bool proj_onlyPl { get { return this._proj_onlyPl; } set { this._proj_onlyPl = value; this.OnPropertyChanged("proj_onlyPl"); } }
        public bool proj_regie { get { return this._proj_regie; } set { this._proj_regie = value; this.OnPropertyChanged("proj_regie"); } }
        /// <summary>
        /// Unlike the two bools above it, this one is nullable. Null and false stay distinct.
        /// </summary>
        public bool? proj_sammelprojekt { get { return this._proj_sammelprojekt; } set { this._proj_sammelprojekt = value; this.OnPropertyChanged("proj_sammelprojekt"); } }
        public int? mandant_id { get { return this._mandant_id; } set { this._mandant_id = value; this.OnPropertyChanged("mandant_id"); } }
        public int? mwsthead_id { get { return this._mwsthead_id; } set { this._mwsthead_id = value; this.OnPropertyChanged("mwsthead_id"); } }
        public int? txt_id_währung { get { return this._txt_id_währung; } set { this._txt_id_währung = value; this.OnPropertyChanged("txt_id_währung"); } }
        public int? txt_objart_id { get { return this._txt_objart_id; } set { this._txt_objart_id = value; this.OnPropertyChanged("txt_objart_id"); } }
        public int? txt_projstatus_id { get { return this._txt_projstatus_id; } set { this._txt_projstatus_id = value; this.OnPropertyChanged("txt_projstatus_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the projartikel set, whose key is id, not projartikel_id. The client
    /// identifies instances by id, so projartikel_id is an ordinary value that nothing in this
    /// class keeps unique.
    /// </summary>
    [EntitySetAttribute("projartikel")]
    [DataServiceKeyAttribute("id")]
    public class projartikel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field of the key. The setter lets the key change like any other property and
        /// raises PropertyChanged for it.
        /// </summary>
        private int _id;
        private int _projartikel_id;
        private int _projstrukt_id;
        private int? _projstrukt_id_nachtrag;
        private int? _art_id_projabschnitt;
        private int? _projartikel_idfrom;
        private int? _projartikel_idto;
        /// <summary>
        /// A plain int with no enum behind it here, so this class does not fix its allowed values.
        /// </summary>
        private int _projartikel_itemtype;
        private int _projartikel_mainPos;
        /// <summary>
        /// projartikel_order and projartikel_nachtragOrder are nullable. Code that sorts by them
        /// has to decide where null rows go, since the class does not sort.
        /// </summary>
        private int? _projartikel_order;
        private int? _projartikel_nachtragOrder;
        private string _projartikel_pos;
        private string _projartikel_nummer;
        private string _projartikel_name;
        private string _projartikel_beschreibung;
        /// <summary>
        /// projartikel_total is stored, not computed. With projartikel_menge 2 and
        /// projartikel_preis 5, total still holds whatever was last assigned rather than 10, unless
        /// a caller keeps the three in step.
        /// </summary>
        private double? _projartikel_menge;
        private double? _projartikel_istmenge;
        private double? _projartikel_ekp;
        private double? _projartikel_gkz;
        private double? _projartikel_marge;
        private double? _projartikel_preis;
        private double? _projartikel_total;
        private double? _proartikel_selbstkosten;
        private double? _projartikel_vist_mat;
        private double? _projartikel_vist_std;
        /// <summary>
        /// The class does not evaluate projartikel_ausmassFormel. projartikel_ausmassValue is a
        /// separate stored number that nothing here derives from the formula.
        /// </summary>
        private string _projartikel_ausmassFormel;
        private double? _projartikel_ausmassValue;
        private bool _projartikel_arbeitsart;
        private bool? _projartikel_regie;
        /// <summary>
        /// projartikel_isExpanded, projartikel_isDropped and projartikel_beschreibungIsVisible are
        /// public properties like the rest and raise PropertyChanged the same way. If an instance
        /// is tracked through a DataServiceCollection, changing one of them marks the entity for
        /// update like any data property.
        /// </summary>
        private bool _projartikel_isExpanded;
        private bool _projartikel_isDropped;
        private bool _projartikel_beschreibungIsVisible;
        private int? _projartikel_prireroType;
        private string _projartikel_prireroPosName;
        private int? _txt_art_id;
        private int? _txt_einheit_id;
        public int id { get { return this._id; } set { this._id = value; this.OnPropertyChanged("id"); } }
        public int projartikel_id { get { return this._projartikel_id; } set { this._projartikel_id = value; this.OnPropertyChanged("projartikel_id"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public int? projstrukt_id_nachtrag { get { return this._projstrukt_id_nachtrag; } set { this._projstrukt_id_nachtrag = value; this.OnPropertyChanged("projstrukt_id_nachtrag"); } }
        public int? art_id_projabschnitt { get { return this._art_id_projabschnitt; } set { this._art_id_projabschnitt = value; this.OnPropertyChanged("art_id_projabschnitt"); } }
        public int? projartikel_idfrom { get { return this._projartikel_idfrom; } set { this._projartikel_idfrom = value; this.OnPropertyChanged("projartikel_idfrom"); } }
        public int? projartikel_idto { get { return this._projartikel_idto; } set { this._projartikel_idto = value; this.OnPropertyChanged("projartikel_idto"); } }
        public int projartikel_itemtype { get { return this._projartikel_itemtype; } set { this._projartikel_itemtype = value; this.OnPropertyChanged("projartikel_itemtype"); } }
        public int projartikel_mainPos { get { return this._projartikel_mainPos; } set { this._projartikel_mainPos = value; this.OnPropertyChanged("projartikel_mainPos"); } }
        public int? projartikel_order { get { return this._projartikel_order; } set { this._projartikel_order = value; this.OnPropertyChanged("projartikel_order"); } }
        public int? projartikel_nachtragOrder { get { return this._projartikel_nachtragOrder; } set { this._projartikel_nachtragOrder = value; this.OnPropertyChanged("projartikel_nachtragOrder"); } }
        public string projartikel_pos { get { return this._projartikel_pos; } set { this._projartikel_pos = value; this.OnPropertyChanged("projartikel_pos"); } }
        public string projartikel_nummer { get { return this._projartikel_nummer; } set { this._projartikel_nummer = value; this.OnPropertyChanged("projartikel_nummer"); } }
        public string projartikel_name { get { return this._projartikel_name; } set { this._projartikel_name = value; this.OnPropertyChanged("projartikel_name"); } }
        public string projartikel_beschreibung { get { return this._projartikel_beschreibung; } set { this._projartikel_beschreibung = value; this.OnPropertyChanged("projartikel_beschreibung"); } }
        public double? projartikel_menge { get { return this._projartikel_menge; } set { this._projartikel_menge = value; this.OnPropertyChanged("projartikel_menge"); } }
        public double? projartikel_istmenge { get { return this._projartikel_istmenge; } set { this._projartikel_istmenge = value; this.OnPropertyChanged("projartikel_istmenge"); } }
        public double? projartikel_ekp { get { return this._projartikel_ekp; } set { this._projartikel_ekp = value; this.OnPropertyChanged("projartikel_ekp"); } }
        public double? projartikel_gkz { get { return this._projartikel_gkz; } set { this._projartikel_gkz = value; this.OnPropertyChanged("projartikel_gkz"); } }
        public double? projartikel_marge { get { return this._projartikel_marge; } set { this._projartikel_marge = value; this.OnPropertyChanged("projartikel_marge"); } }
        public double? projartikel_preis { get { return this._projartikel_preis; } set { this._projartikel_preis = value; this.OnPropertyChanged("projartikel_preis"); } }
        public double? projartikel_total { get { return this._projartikel_total; } set { this._projartikel_total = value; this.OnPropertyChanged("projartikel_total"); } }
        public double? proartikel_selbstkosten { get { return this._proartikel_selbstkosten; } set { this._proartikel_selbstkosten = value; this.OnPropertyChanged("proartikel_selbstkosten"); } }
        public double? projartikel_vist_mat { get { return this._projartikel_vist_mat; } set { this._projartikel_vist_mat = value; this.OnPropertyChanged("projartikel_vist_mat"); } }
        public double? projartikel_vist_std { get { return this._projartikel_vist_std; } set { this._projartikel_vist_std = value; this.OnPropertyChanged("projartikel_vist_std"); } }
        public string projartikel_ausmassFormel { get { return this._projartikel_ausmassFormel; } set { this._projartikel_ausmassFormel = value; this.OnPropertyChanged("projartikel_ausmassFormel"); } }
        public double? projartikel_ausmassValue { get { return this._projartikel_ausmassValue; } set { this._projartikel_ausmassValue = value; this.OnPropertyChanged("projartikel_ausmassValue"); } }
        public bool projartikel_arbeitsart { get { return this._projartikel_arbeitsart; } set { this._projartikel_arbeitsart = value; this.OnPropertyChanged("projartikel_arbeitsart"); } }
        public bool? projartikel_regie { get { return this._projartikel_regie; } set { this._projartikel_regie = value; this.OnPropertyChanged("projartikel_regie"); } }
        public bool projartikel_isExpanded { get { return this._projartikel_isExpanded; } set { this._projartikel_isExpanded = value; this.OnPropertyChanged("projartikel_isExpanded"); } }
        public bool projartikel_isDropped { get { return this._projartikel_isDropped; } set { this._projartikel_isDropped = value; this.OnPropertyChanged("projartikel_isDropped"); } }
        public bool projartikel_beschreibungIsVisible { get { return this._projartikel_beschreibungIsVisible; } set { this._projartikel_beschreibungIsVisible = value; this.OnPropertyChanged("projartikel_beschreibungIsVisible"); } }
        /// <summary>
        /// A nullable int with no enum behind it; projartikel_prireroPosName next to it is a free
        /// string.
        /// </summary>
        public int? projartikel_prireroType { get { return this._projartikel_prireroType; } set { this._projartikel_prireroType = value; this.OnPropertyChanged("projartikel_prireroType"); } }
        public string projartikel_prireroPosName { get { return this._projartikel_prireroPosName; } set { this._projartikel_prireroPosName = value; this.OnPropertyChanged("projartikel_prireroPosName"); } }
        public int? txt_art_id { get { return this._txt_art_id; } set { this._txt_art_id = value; this.OnPropertyChanged("txt_art_id"); } }
        public int? txt_einheit_id { get { return this._txt_einheit_id; } set { this._txt_einheit_id = value; this.OnPropertyChanged("txt_einheit_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the projektleiteradr set, keyed by projektleiteradr_id. It pairs two
    /// non-nullable ids, adr_id_pl and adr_id_arbeiter, and carries nothing else.
    /// </summary>
    [EntitySetAttribute("projektleiteradr")]
    [DataServiceKeyAttribute("projektleiteradr_id")]
    public class projektleiteradr : INotifyPropertyChanged
    {
        private int _projektleiteradr_id;
        /// <summary>
        /// Nothing here stops both ids from holding the same value, or the same pair from appearing
        /// in several instances.
        /// </summary>
        private int _adr_id_pl;
        private int _adr_id_arbeiter;
        public int projektleiteradr_id { get { return this._projektleiteradr_id; } set { this._projektleiteradr_id = value; this.OnPropertyChanged("projektleiteradr_id"); } }
        public int adr_id_pl { get { return this._adr_id_pl; } set { this._adr_id_pl = value; this.OnPropertyChanged("adr_id_pl"); } }
        public int adr_id_arbeiter { get { return this._adr_id_arbeiter; } set { this._adr_id_arbeiter = value; this.OnPropertyChanged("adr_id_arbeiter"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the projplan set, keyed by projplan_id. proj_id, projplan_datum,
    /// projplan_anzahl and projplan_aenderungdatum are non-nullable; txt_arbeitsart_id and
    /// projplan_aenderunguserid are nullable.
    /// </summary>
    [EntitySetAttribute("projplan")]
    [DataServiceKeyAttribute("projplan_id")]
    public class projplan : INotifyPropertyChanged
    {
        private int _projplan_id;
        private int _proj_id;
        private DateTime _projplan_datum;
        /// <summary>
        /// Reads 0.0 on a new instance, which this class cannot tell apart from a deliberate zero.
        /// </summary>
        private double _projplan_anzahl;
        private int? _txt_arbeitsart_id;
        /// <summary>
        /// Not stamped automatically. Editing projplan_anzahl leaves this date unchanged unless the
        /// caller also sets it.
        /// </summary>
        private DateTime _projplan_aenderungdatum;
        private int? _projplan_aenderunguserid;
        public int projplan_id { get { return this._projplan_id; } set { this._projplan_id = value; this.OnPropertyChanged("projplan_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public DateTime projplan_datum { get { return this._projplan_datum; } set { this._projplan_datum = value; this.OnPropertyChanged("projplan_datum"); } }
        public double projplan_anzahl { get { return this._projplan_anzahl; } set { this._projplan_anzahl = value; this.OnPropertyChanged("projplan_anzahl"); } }
        public int? txt_arbeitsart_id { get { return this._txt_arbeitsart_id; } set { this._txt_arbeitsart_id = value; this.OnPropertyChanged("txt_arbeitsart_id"); } }
        public DateTime projplan_aenderungdatum { get { return this._projplan_aenderungdatum; } set { this._projplan_aenderungdatum = value; this.OnPropertyChanged("projplan_aenderungdatum"); } }
        public int? projplan_aenderunguserid { get { return this._projplan_aenderunguserid; } set { this._projplan_aenderunguserid = value; this.OnPropertyChanged("projplan_aenderunguserid"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the projstrukt set, keyed by projstrukt_id. proj_id and txt_projstatus_id
    /// are non-nullable here, while proj declares txt_projstatus_id as int?, so the same name
    /// carries different nullability in the two classes.
    /// </summary>
    [EntitySetAttribute("projstrukt")]
    [DataServiceKeyAttribute("projstrukt_id")]
    public class projstrukt : INotifyPropertyChanged
    {
        private int _projstrukt_id;
        private int _proj_id;
        /// <summary>
        /// Shares its stem with this class's own key. Nothing here checks that it differs from
        /// projstrukt_id or that following such ids ends anywhere.
        /// </summary>
        private int? _projstrukt_idfrom;
        private string _projstrukt_name;
        private int _txt_projstatus_id;
        /// <summary>
        /// A plain int?, with nothing limiting it to a particular range of years.
        /// </summary>
        private int? _projstrukt_verrechnungsjahr;
        private bool? _projstrukt_vorlage;
        private bool? _projstrukt_keineStundenerfassung;
        /// <summary>
        /// The GKZ and vist values are stored as assigned. The class sums nothing from projartikel,
        /// although projartikel_vist_mat and projartikel_vist_std share these names' endings.
        /// </summary>
        private double? _projstrukt_matGKZ;
        private double? _projstrukt_stdGKZ;
        private double? _projstrukt_vist_mat;
        private double? _projstrukt_vist_std;
        /// <summary>
        /// Like projplan_aenderungdatum, it is not refreshed when other properties change.
        /// </summary>
        private DateTime? _projstrukt_changedTime;
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int? projstrukt_idfrom { get { return this._projstrukt_idfrom; } set { this._projstrukt_idfrom = value; this.OnPropertyChanged("projstrukt_idfrom"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public int txt_projstatus_id { get { return this._txt_projstatus_id; } set { this._txt_projstatus_id = value; this.OnPropertyChanged("txt_projstatus_id"); } }
        public int? projstrukt_verrechnungsjahr { get { return this._projstrukt_verrechnungsjahr; } set { this._projstrukt_verrechnungsjahr = value; this.OnPropertyChanged("projstrukt_verrechnungsjahr"); } }
        public bool? projstrukt_vorlage { get { return this._projstrukt_vorlage; } set { this._projstrukt_vorlage = value; this.OnPropertyChanged("projstrukt_vorlage"); } }
        public bool? projstrukt_keineStundenerfassung { get { return this._projstrukt_keineStundenerfassung; } set { this._projstrukt_keineStundenerfassung = value; this.OnPropertyChanged("projstrukt_keineStundenerfassung"); } }
        public double? projstrukt_matGKZ { get { return this._projstrukt_matGKZ; } set { this._projstrukt_matGKZ = value; this.OnPropertyChanged("projstrukt_matGKZ"); } }
        public double? projstrukt_stdGKZ { get { return this._projstrukt_stdGKZ; } set { this._projstrukt_stdGKZ = value; this.OnPropertyChanged("projstrukt_stdGKZ"); } }
        public double? projstrukt_vist_mat { get { return this._projstrukt_vist_mat; } set { this._projstrukt_vist_mat = value; this.OnPropertyChanged("projstrukt_vist_mat"); } }
        public double? projstrukt_vist_std { get { return this._projstrukt_vist_std; } set { this._projstrukt_vist_std = value; this.OnPropertyChanged("projstrukt_vist_std"); } }
        public DateTime? projstrukt_changedTime { get { return this._projstrukt_changedTime; } set { this._projstrukt_changedTime = value; this.OnPropertyChanged("projstrukt_changedTime"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the recmarge set, keyed by recmarge_id: a name plus two nullable doubles,
    /// recmarge_von and recmarge_marge.
    /// </summary>
    [EntitySetAttribute("recmarge")]
    [DataServiceKeyAttribute("recmarge_id")]
    public class recmarge : INotifyPropertyChanged
    {
        private int _recmarge_id;
        private string _recmarge_name;
        /// <summary>
        /// No lookup logic lives here. The class does not order instances by recmarge_von or pick
        /// one for a given amount.
        /// </summary>
        private double? _recmarge_von;
        private double? _recmarge_marge;
        public int recmarge_id { get { return this._recmarge_id; } set { this._recmarge_id = value; this.OnPropertyChanged("recmarge_id"); } }
        public string recmarge_name { get { return this._recmarge_name; } set { this._recmarge_name = value; this.OnPropertyChanged("recmarge_name"); } }
        public double? recmarge_von { get { return this._recmarge_von; } set { this._recmarge_von = value; this.OnPropertyChanged("recmarge_von"); } }
        public double? recmarge_marge { get { return this._recmarge_marge; } set { this._recmarge_marge = value; this.OnPropertyChanged("recmarge_marge"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the sollstunden set, keyed by sollstunden_id. It has a non-nullable
    /// standort_id and fourteen non-nullable doubles arranged as seven Soll and Calc pairs, one
    /// pair for each prefix mo, di, mi, do, fr, sa and so.
    /// </summary>
    [EntitySetAttribute("sollstunden")]
    [DataServiceKeyAttribute("sollstunden_id")]
    public class sollstunden : INotifyPropertyChanged
    {
        private int _sollstunden_id;
        private int _standort_id;
        /// <summary>
        /// All fourteen are double, not double?, so a day that was never set reads 0.0 rather than
        /// null.
        /// </summary>
        private double _sollstunden_moSoll;
        /// <summary>
        /// The Calc values are stored, not computed. Setting sollstunden_moSoll to 8.5 leaves
        /// sollstunden_moCalc unchanged, and that assignment raises PropertyChanged for
        /// sollstunden_moSoll alone.
        /// </summary>
        private double _sollstunden_moCalc;
        private double _sollstunden_diSoll;
        private double _sollstunden_diCalc;
        private double _sollstunden_miSoll;
        private double _sollstunden_miCalc;
        private double _sollstunden_doSoll;
        private double _sollstunden_doCalc;
        private double _sollstunden_frSoll;
        private double _sollstunden_frCalc;
        private double _sollstunden_saSoll;
        private double _sollstunden_saCalc;
        private double _sollstunden_soSoll;
        private double _sollstunden_soCalc;
        public int sollstunden_id { get { return this._sollstunden_id; } set { this._sollstunden_id = value; this.OnPropertyChanged("sollstunden_id"); } }
        public int standort_id { get { return this._standort_id; } set { this._standort_id = value; this.OnPropertyChanged("standort_id"); } }
        public double sollstunden_moSoll { get { return this._sollstunden_moSoll; } set { this._sollstunden_moSoll = value; this.OnPropertyChanged("sollstunden_moSoll"); } }
        public double sollstunden_moCalc { get { return this._sollstunden_moCalc; } set { this._sollstunden_moCalc = value; this.OnPropertyChanged("sollstunden_moCalc"); } }
        public double sollstunden_diSoll { get { return this._sollstunden_diSoll; } set { this._sollstunden_diSoll = value; this.OnPropertyChanged("sollstunden_diSoll"); } }
        public double sollstunden_diCalc { get { return this._sollstunden_diCalc; } set { this._sollstunden_diCalc = value; this.OnPropertyChanged("sollstunden_diCalc"); } }
        public double sollstunden_miSoll { get { return this._sollstunden_miSoll; } set { this._sollstunden_miSoll = value; this.OnPropertyChanged("sollstunden_miSoll"); } }
        public double sollstunden_miCalc { get { return this._sollstunden_miCalc; } set { this._sollstunden_miCalc = value; this.OnPropertyChanged("sollstunden_miCalc"); } }
        public double sollstunden_doSoll { get { return this._sollstunden_doSoll; } set { this._sollstunden_doSoll = value; this.OnPropertyChanged("sollstunden_doSoll"); } }
        public double sollstunden_doCalc { get { return this._sollstunden_doCalc; } set { this._sollstunden_doCalc = value; this.OnPropertyChanged("sollstunden_doCalc"); } }
        public double sollstunden_frSoll { get { return this._sollstunden_frSoll; } set { this._sollstunden_frSoll = value; this.OnPropertyChanged("sollstunden_frSoll"); } }
        public double sollstunden_frCalc { get { return this._sollstunden_frCalc; } set { this._sollstunden_frCalc = value; this.OnPropertyChanged("sollstunden_frCalc"); } }
        public double sollstunden_saSoll { get { return this._sollstunden_saSoll; } set { this._sollstunden_saSoll = value; this.OnPropertyChanged("sollstunden_saSoll"); } }
        public double sollstunden_saCalc { get { return this._sollstunden_saCalc; } set { this._sollstunden_saCalc = value; this.OnPropertyChanged("sollstunden_saCalc"); } }
        public double sollstunden_soSoll { get { return this._sollstunden_soSoll; } set { this._sollstunden_soSoll = value; this.OnPropertyChanged("sollstunden_soSoll"); } }
        public double sollstunden_soCalc { get { return this._sollstunden_soCalc; } set { this._sollstunden_soCalc = value; this.OnPropertyChanged("sollstunden_soCalc"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the standort set, keyed by standort_id. kunde_id, proj_id and projstrukt_id
    /// are nullable ids, so an instance may carry any combination of them or none.
    /// </summary>
    [EntitySetAttribute("standort")]
    [DataServiceKeyAttribute("standort_id")]
    public class standort : INotifyPropertyChanged
    {
        private int _standort_id;
        private string _standort_name;
        /// <summary>
        /// Not parsed here. Any format check or conversion of the text happens elsewhere, and null
        /// is accepted.
        /// </summary>
        private string _standort_farbe;
        private int? _kunde_id;
        private int? _proj_id;
        private int? _projstrukt_id;
        public int standort_id { get { return this._standort_id; } set { this._standort_id = value; this.OnPropertyChanged("standort_id"); } }
        public string standort_name { get { return this._standort_name; } set { this._standort_name = value; this.OnPropertyChanged("standort_name"); } }
        public string standort_farbe { get { return this._standort_farbe; } set { this._standort_farbe = value; this.OnPropertyChanged("standort_farbe"); } }
        public int? kunde_id { get { return this._kunde_id; } set { this._kunde_id = value; this.OnPropertyChanged("kunde_id"); } }
        public int? proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int? projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the std set, keyed by std_id. per_id and tempma_id are both nullable, and
    /// nothing here requires exactly one of them to be set.
    /// </summary>
    [EntitySetAttribute("std")]
    [DataServiceKeyAttribute("std_id")]
    public class std : INotifyPropertyChanged
    {
        private int _std_id;
        private int? _per_id;
        private int? _tempma_id;
        private int? _projstrukt_id;
        private int? _art_id_projabschnitt;
        private int? _art_id_arbeitsart;
        private int? _projartikel_id_regie;
        /// <summary>
        /// Non-nullable, so an unset instance reads DateTime.MinValue. The time part is kept
        /// separately from std_von and std_bis.
        /// </summary>
        private DateTime _std_datum;
        /// <summary>
        /// std_von, std_bis and std_pause are nullable TimeSpan values kept apart from std_anz.
        /// With von 07:00, bis 12:00 and pause 00:30, std_anz still holds whatever was assigned
        /// rather than 4.5, because the class derives nothing.
        /// </summary>
        private TimeSpan? _std_von;
        private TimeSpan? _std_bis;
        private TimeSpan? _std_pause;
        private double _std_anz;
        private string _std_bemerkungen;
        private bool _std_mittagessen;
        /// <summary>
        /// std_kmprivat and std_kmgeschaeft are plain ints, so negative values are accepted; 0 is
        /// the default on a new instance.
        /// </summary>
        private int _std_kmprivat;
        private int _std_kmgeschaeft;
        /// <summary>
        /// A byte, so it holds 0 to 255. Assigning a larger int needs an explicit cast, which in an
        /// unchecked context keeps the low eight bits: 300 becomes 44.
        /// </summary>
        private byte _std_absenzfreigabe;
        /// <summary>
        /// std_freigabe and std_rejected are independent flags. Nothing here prevents both from
        /// being true at once.
        /// </summary>
        private bool _std_freigabe;
        private bool _std_rejected;
        private bool _std_regie;
        public int std_id { get { return this._std_id; } set { this._std_id = value; this.OnPropertyChanged("std_id"); } }
        public int? per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public int? tempma_id { get { return this._tempma_id; } set { this._tempma_id = value; this.OnPropertyChanged("tempma_id"); } }
        public int? projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public int? art_id_projabschnitt { get { return this._art_id_projabschnitt; } set { this._art_id_projabschnitt = value; this.OnPropertyChanged("art_id_projabschnitt"); } }
        public int? art_id_arbeitsart { get { return this._art_id_arbeitsart; } set { this._art_id_arbeitsart = value; this.OnPropertyChanged("art_id_arbeitsart"); } }
        /// <summary>
        /// Its name ends like projartikel_id, but projartikel is keyed by id, not by
        /// projartikel_id.
        /// </summary>
        public int? projartikel_id_regie { get { return this._projartikel_id_regie; } set { this._projartikel_id_regie = value; this.OnPropertyChanged("projartikel_id_regie"); } }
        public DateTime std_datum { get { return this._std_datum; } set { this._std_datum = value; this.OnPropertyChanged("std_datum"); } }
        public TimeSpan? std_von { get { return this._std_von; } set { this._std_von = value; this.OnPropertyChanged("std_von"); } }
        public TimeSpan? std_bis { get { return this._std_bis; } set { this._std_bis = value; this.OnPropertyChanged("std_bis"); } }
        public TimeSpan? std_pause { get { return this._std_pause; } set { this._std_pause = value; this.OnPropertyChanged("std_pause"); } }
        public double std_anz { get { return this._std_anz; } set { this._std_anz = value; this.OnPropertyChanged("std_anz"); } }
        public string std_bemerkungen { get { return this._std_bemerkungen; } set { this._std_bemerkungen = value; this.OnPropertyChanged("std_bemerkungen"); } }
        public bool std_mittagessen { get { return this._std_mittagessen; } set { this._std_mittagessen = value; this.OnPropertyChanged("std_mittagessen"); } }
        public int std_kmprivat { get { return this._std_kmprivat; } set { this._std_kmprivat = value; this.OnPropertyChanged("std_kmprivat"); } }
        public int std_kmgeschaeft { get { return this._std_kmgeschaeft; } set { this._std_kmgeschaeft = value; this.OnPropertyChanged("std_kmgeschaeft"); } }
        public byte std_absenzfreigabe { get { return this._std_absenzfreigabe; } set { this._std_absenzfreigabe = value; this.OnPropertyChanged("std_absenzfreigabe"); } }
        public bool std_freigabe { get { return this._std_freigabe; } set { this._std_freigabe = value; this.OnPropertyChanged("std_freigabe"); } }
        public bool std_rejected { get { return this._std_rejected; } set { this._std_rejected = value; this.OnPropertyChanged("std_rejected"); } }
        public bool std_regie { get { return this._std_regie; } set { this._std_regie = value; this.OnPropertyChanged("std_regie"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the stdpt set, keyed by stdpt_id. It has a non-nullable standort_id, a
    /// nullable date and two nullable doubles.
    /// </summary>
    [EntitySetAttribute("stdpt")]
    [DataServiceKeyAttribute("stdpt_id")]
    public class stdpt : INotifyPropertyChanged
    {
        private int _stdpt_id;
        private int _standort_id;
        private DateTime? _stdpt_datum;
        /// <summary>
        /// stdpt_sollstd and stdpt_calcstd are stored side by side; the class does not derive
        /// either one from the other.
        /// </summary>
        private double? _stdpt_sollstd;
        private double? _stdpt_calcstd;
        private string _stdpt_bemerkung;
        /// <summary>
        /// Spelled art_id_projab here, whereas std and projartikel use art_id_projabschnitt. These
        /// are distinct property names, each with its own literal.
        /// </summary>
        private int? _art_id_projab;
        public int stdpt_id { get { return this._stdpt_id; } set { this._stdpt_id = value; this.OnPropertyChanged("stdpt_id"); } }
        public int standort_id { get { return this._standort_id; } set { this._standort_id = value; this.OnPropertyChanged("standort_id"); } }
        public DateTime? stdpt_datum { get { return this._stdpt_datum; } set { this._stdpt_datum = value; this.OnPropertyChanged("stdpt_datum"); } }
        public double? stdpt_sollstd { get { return this._stdpt_sollstd; } set { this._stdpt_sollstd = value; this.OnPropertyChanged("stdpt_sollstd"); } }
        public double? stdpt_calcstd { get { return this._stdpt_calcstd; } set { this._stdpt_calcstd = value; this.OnPropertyChanged("stdpt_calcstd"); } }
        public string stdpt_bemerkung { get { return this._stdpt_bemerkung; } set { this._stdpt_bemerkung = value; this.OnPropertyChanged("stdpt_bemerkung"); } }
        public int? art_id_projab { get { return this._art_id_projab; } set { this._art_id_projab = value; this.OnPropertyChanged("art_id_projab"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the stuecklistehead set, keyed by stuecklistehead_id. projstrukt_id is
    /// nullable, so an instance may carry no projstrukt_id at all.
    /// </summary>
    [EntitySetAttribute("stuecklistehead")]
    [DataServiceKeyAttribute("stuecklistehead_id")]
    public class stuecklistehead : INotifyPropertyChanged
    {
        private int _stuecklistehead_id;
        private int? _projstrukt_id;
        private string _stuecklistehead_name;
        private DateTime? _stuecklistehead_datum;
        private bool? _stuecklistehead_vorlage;
        public int stuecklistehead_id { get { return this._stuecklistehead_id; } set { this._stuecklistehead_id = value; this.OnPropertyChanged("stuecklistehead_id"); } }
        public int? projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string stuecklistehead_name { get { return this._stuecklistehead_name; } set { this._stuecklistehead_name = value; this.OnPropertyChanged("stuecklistehead_name"); } }
        public DateTime? stuecklistehead_datum { get { return this._stuecklistehead_datum; } set { this._stuecklistehead_datum = value; this.OnPropertyChanged("stuecklistehead_datum"); } }
        /// <summary>
        /// Null, false and true are all distinct values. Code that filters with == true leaves both
        /// null and false out.
        /// </summary>
        public bool? stuecklistehead_vorlage { get { return this._stuecklistehead_vorlage; } set { this._stuecklistehead_vorlage = value; this.OnPropertyChanged("stuecklistehead_vorlage"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the tempmatage set, keyed by tempmatage_id, with two non-nullable values:
    /// tempma_id and tempmatage_datum.
    /// </summary>
    [EntitySetAttribute("tempmatage")]
    [DataServiceKeyAttribute("tempmatage_id")]
    public class tempmatage : INotifyPropertyChanged
    {
        private int _tempmatage_id;
        private int _tempma_id;
        /// <summary>
        /// Non-nullable DateTime whose time part is kept as given. Two values on the same day but
        /// at different times therefore compare unequal.
        /// </summary>
        private DateTime _tempmatage_datum;
        public int tempmatage_id { get { return this._tempmatage_id; } set { this._tempmatage_id = value; this.OnPropertyChanged("tempmatage_id"); } }
        public int tempma_id { get { return this._tempma_id; } set { this._tempma_id = value; this.OnPropertyChanged("tempma_id"); } }
        public DateTime tempmatage_datum { get { return this._tempmatage_datum; } set { this._tempmatage_datum = value; this.OnPropertyChanged("tempmatage_datum"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the termin set, keyed by termin_id. proj_id, user_id and termin_date are
    /// non-nullable, and termin_fix is a nullable bool.
    /// </summary>
    [EntitySetAttribute("termin")]
    [DataServiceKeyAttribute("termin_id")]
    public class termin : INotifyPropertyChanged
    {
        private int _termin_id;
        private int _proj_id;
        /// <summary>
        /// Its name matches the key of user. It is non-nullable here, while ticket keeps its user
        /// ids nullable.
        /// </summary>
        private int _user_id;
        private DateTime _termin_date;
        private string _termin_bem;
        private bool? _termin_fix;
        public int termin_id { get { return this._termin_id; } set { this._termin_id = value; this.OnPropertyChanged("termin_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int user_id { get { return this._user_id; } set { this._user_id = value; this.OnPropertyChanged("user_id"); } }
        public DateTime termin_date { get { return this._termin_date; } set { this._termin_date = value; this.OnPropertyChanged("termin_date"); } }
        public string termin_bem { get { return this._termin_bem; } set { this._termin_bem = value; this.OnPropertyChanged("termin_bem"); } }
        public bool? termin_fix { get { return this._termin_fix; } set { this._termin_fix = value; this.OnPropertyChanged("termin_fix"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the terminplantask set, keyed by terminplantask_id. Besides the name string,
    /// art_id_arbeitsart is its only nullable value.
    /// </summary>
    [EntitySetAttribute("terminplantask")]
    [DataServiceKeyAttribute("terminplantask_id")]
    public class terminplantask : INotifyPropertyChanged
    {
        private int _terminplantask_id;
        private int _projstrukt_id;
        private int _art_id_abschnitt;
        private int? _art_id_arbeitsart;
        private string _terminplantask_name;
        /// <summary>
        /// No ordering rule is enforced: terminplantask_bis may be set earlier than
        /// terminplantask_von and nothing here rejects it. Both default to DateTime.MinValue.
        /// </summary>
        private DateTime _terminplantask_von;
        private DateTime _terminplantask_bis;
        /// <summary>
        /// A double, so fractional counts such as 1.5 can be represented. terminplantask_anzStunden
        /// is stored alongside and not computed from the dates.
        /// </summary>
        private double _terminplantask_anzPersonen;
        private double _terminplantask_anzStunden;
        public int terminplantask_id { get { return this._terminplantask_id; } set { this._terminplantask_id = value; this.OnPropertyChanged("terminplantask_id"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public int art_id_abschnitt { get { return this._art_id_abschnitt; } set { this._art_id_abschnitt = value; this.OnPropertyChanged("art_id_abschnitt"); } }
        public int? art_id_arbeitsart { get { return this._art_id_arbeitsart; } set { this._art_id_arbeitsart = value; this.OnPropertyChanged("art_id_arbeitsart"); } }
        public string terminplantask_name { get { return this._terminplantask_name; } set { this._terminplantask_name = value; this.OnPropertyChanged("terminplantask_name"); } }
        public DateTime terminplantask_von { get { return this._terminplantask_von; } set { this._terminplantask_von = value; this.OnPropertyChanged("terminplantask_von"); } }
        public DateTime terminplantask_bis { get { return this._terminplantask_bis; } set { this._terminplantask_bis = value; this.OnPropertyChanged("terminplantask_bis"); } }
        public double terminplantask_anzPersonen { get { return this._terminplantask_anzPersonen; } set { this._terminplantask_anzPersonen = value; this.OnPropertyChanged("terminplantask_anzPersonen"); } }
        public double terminplantask_anzStunden { get { return this._terminplantask_anzStunden; } set { this._terminplantask_anzStunden = value; this.OnPropertyChanged("terminplantask_anzStunden"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the ticket set, keyed by ticket_id. Every other property is nullable except
    /// ticket_controlliert, a plain bool that starts false.
    /// </summary>
    [EntitySetAttribute("ticket")]
    [DataServiceKeyAttribute("ticket_id")]
    public class ticket : INotifyPropertyChanged
    {
        private int _ticket_id;
        private int? _proj_id;
        private int? _projstrukt_id;
        private string _ticket_betreff;
        private string _ticket_kontakt;
        /// <summary>
        /// ticket_time, ticket_termin and ticket_abschluss are three independent nullable dates. No
        /// order among them is checked.
        /// </summary>
        private DateTime? _ticket_time;
        private DateTime? _ticket_termin;
        private DateTime? _ticket_abschluss;
        /// <summary>
        /// A double, not a flag. No range is enforced, and the class does not set it when
        /// ticket_abschluss is filled.
        /// </summary>
        private double? _ticket_erledigt;
        private bool _ticket_controlliert;
        private int? _txt_id_meldung;
        private int? _txt_id_status;
        private int? _txt_ticketprio_id;
        /// <summary>
        /// Two nullable ids named after the user key. Both may hold the same value, and either may
        /// be null.
        /// </summary>
        private int? _user_id_erfasser;
        private int? _user_id_zustaendig;
        public int ticket_id { get { return this._ticket_id; } set { this._ticket_id = value; this.OnPropertyChanged("ticket_id"); } }
        public int? proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int? projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string ticket_betreff { get { return this._ticket_betreff; } set { this._ticket_betreff = value; this.OnPropertyChanged("ticket_betreff"); } }
        public string ticket_kontakt { get { return this._ticket_kontakt; } set { this._ticket_kontakt = value; this.OnPropertyChanged("ticket_kontakt"); } }
        public DateTime? ticket_time { get { return this._ticket_time; } set { this._ticket_time = value; this.OnPropertyChanged("ticket_time"); } }
        public DateTime? ticket_termin { get { return this._ticket_termin; } set { this._ticket_termin = value; this.OnPropertyChanged("ticket_termin"); } }
        public DateTime? ticket_abschluss { get { return this._ticket_abschluss; } set { this._ticket_abschluss = value; this.OnPropertyChanged("ticket_abschluss"); } }
        public double? ticket_erledigt { get { return this._ticket_erledigt; } set { this._ticket_erledigt = value; this.OnPropertyChanged("ticket_erledigt"); } }
        public bool ticket_controlliert { get { return this._ticket_controlliert; } set { this._ticket_controlliert = value; this.OnPropertyChanged("ticket_controlliert"); } }
        public int? txt_id_meldung { get { return this._txt_id_meldung; } set { this._txt_id_meldung = value; this.OnPropertyChanged("txt_id_meldung"); } }
        public int? txt_id_status { get { return this._txt_id_status; } set { this._txt_id_status = value; this.OnPropertyChanged("txt_id_status"); } }
        public int? txt_ticketprio_id { get { return this._txt_ticketprio_id; } set { this._txt_ticketprio_id = value; this.OnPropertyChanged("txt_ticketprio_id"); } }
        public int? user_id_erfasser { get { return this._user_id_erfasser; } set { this._user_id_erfasser = value; this.OnPropertyChanged("user_id_erfasser"); } }
        public int? user_id_zustaendig { get { return this._user_id_zustaendig; } set { this._user_id_zustaendig = value; this.OnPropertyChanged("user_id_zustaendig"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the txt set, keyed by txt_id. It holds several text fields, an optional sort
    /// number and an optional kunde_id.
    /// </summary>
    [EntitySetAttribute("txt")]
    [DataServiceKeyAttribute("txt_id")]
    public class txt : INotifyPropertyChanged
    {
        private int _txt_id;
        /// <summary>
        /// A free string. Nothing here limits it to known values or groups instances by it.
        /// </summary>
        private string _txt_art;
        private string _txt_sys;
        private string _txt_name;
        private string _txt_kurzbez;
        private string _txt_icon;
        /// <summary>
        /// Nullable. The class does not sort anything, so callers that order by it must decide
        /// where null rows go.
        /// </summary>
        private int? _txt_sort;
        private int? _kunde_id;
        public int txt_id { get { return this._txt_id; } set { this._txt_id = value; this.OnPropertyChanged("txt_id"); } }
        public string txt_art { get { return this._txt_art; } set { this._txt_art = value; this.OnPropertyChanged("txt_art"); } }
        public string txt_sys { get { return this._txt_sys; } set { this._txt_sys = value; this.OnPropertyChanged("txt_sys"); } }
        public string txt_name { get { return this._txt_name; } set { this._txt_name = value; this.OnPropertyChanged("txt_name"); } }
        public string txt_kurzbez { get { return this._txt_kurzbez; } set { this._txt_kurzbez = value; this.OnPropertyChanged("txt_kurzbez"); } }
        public string txt_icon { get { return this._txt_icon; } set { this._txt_icon = value; this.OnPropertyChanged("txt_icon"); } }
        public int? txt_sort { get { return this._txt_sort; } set { this._txt_sort = value; this.OnPropertyChanged("txt_sort"); } }
        public int? kunde_id { get { return this._kunde_id; } set { this._kunde_id = value; this.OnPropertyChanged("kunde_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the user set, keyed by user_id. Besides the key, txt_auftragstatus_id and
    /// user_insertToProjAdr are its only non-nullable values.
    /// </summary>
    [EntitySetAttribute("user")]
    [DataServiceKeyAttribute("user_id")]
    public class user : INotifyPropertyChanged
    {
        private int _user_id;
        private string _user_name;
        private string _user_passwort;
        private int? _per_id;
        private int? _profile_id;
        private int? _kat_intern_id;
        private int _txt_auftragstatus_id;
        private int? _txt_id_sperrtage;
        private string _user_bemerkungen;
        private string _user_ezServerName;
        private string _user_ezPrinterName;
        private int? _user_ezPrinterTopPos;
        private bool _user_insertToProjAdr;
        /// <summary>
        /// These are stored limits only. Nothing here compares them with each other or with std_anz
        /// values.
        /// </summary>
        private double? _user_maxStdPerDay;
        private double? _user_maxStdPerWeek;
        private bool? _user_mittagskontrolle;
        private bool? _user_zeiteingabecheck;
        public int user_id { get { return this._user_id; } set { this._user_id = value; this.OnPropertyChanged("user_id"); } }
        public string user_name { get { return this._user_name; } set { this._user_name = value; this.OnPropertyChanged("user_name"); } }
        public string user_passwort { get { return this._user_passwort; } set { this._user_passwort = value; this.OnPropertyChanged("user_passwort"); } }
        public int? per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        /// <summary>
        /// Its name matches the key of profile. It is nullable, so an instance may carry no
        /// profile_id.
        /// </summary>
        public int? profile_id { get { return this._profile_id; } set { this._profile_id = value; this.OnPropertyChanged("profile_id"); } }
        public int? kat_intern_id { get { return this._kat_intern_id; } set { this._kat_intern_id = value; this.OnPropertyChanged("kat_intern_id"); } }
        public int txt_auftragstatus_id { get { return this._txt_auftragstatus_id; } set { this._txt_auftragstatus_id = value; this.OnPropertyChanged("txt_auftragstatus_id"); } }
        public int? txt_id_sperrtage { get { return this._txt_id_sperrtage; } set { this._txt_id_sperrtage = value; this.OnPropertyChanged("txt_id_sperrtage"); } }
        public string user_bemerkungen { get { return this._user_bemerkungen; } set { this._user_bemerkungen = value; this.OnPropertyChanged("user_bemerkungen"); } }
        public string user_ezServerName { get { return this._user_ezServerName; } set { this._user_ezServerName = value; this.OnPropertyChanged("user_ezServerName"); } }
        public string user_ezPrinterName { get { return this._user_ezPrinterName; } set { this._user_ezPrinterName = value; this.OnPropertyChanged("user_ezPrinterName"); } }
        public int? user_ezPrinterTopPos { get { return this._user_ezPrinterTopPos; } set { this._user_ezPrinterTopPos = value; this.OnPropertyChanged("user_ezPrinterTopPos"); } }
        public bool user_insertToProjAdr { get { return this._user_insertToProjAdr; } set { this._user_insertToProjAdr = value; this.OnPropertyChanged("user_insertToProjAdr"); } }
        public double? user_maxStdPerDay { get { return this._user_maxStdPerDay; } set { this._user_maxStdPerDay = value; this.OnPropertyChanged("user_maxStdPerDay"); } }
        public double? user_maxStdPerWeek { get { return this._user_maxStdPerWeek; } set { this._user_maxStdPerWeek = value; this.OnPropertyChanged("user_maxStdPerWeek"); } }
        /// <summary>
        /// user_mittagskontrolle and user_zeiteingabecheck are bool?, so an unset value reads null,
        /// not false.
        /// </summary>
        public bool? user_mittagskontrolle { get { return this._user_mittagskontrolle; } set { this._user_mittagskontrolle = value; this.OnPropertyChanged("user_mittagskontrolle"); } }
        public bool? user_zeiteingabecheck { get { return this._user_zeiteingabecheck; } set { this._user_zeiteingabecheck = value; this.OnPropertyChanged("user_zeiteingabecheck"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the version set with a single property, its key version_id; it carries no
    /// other data.
    /// </summary>
    [EntitySetAttribute("version")]
    [DataServiceKeyAttribute("version_id")]
    public class version : INotifyPropertyChanged
    {
        private int _version_id;
        public int version_id { get { return this._version_id; } set { this._version_id = value; this.OnPropertyChanged("version_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the versioninfo set, keyed by versioninfo_id. versioninfo_version is a
    /// string, so comparisons follow string rules: ordinally "1.10" sorts before "1.9", because '1'
    /// is less than '9' at the third character.
    /// </summary>
    [EntitySetAttribute("versioninfo")]
    [DataServiceKeyAttribute("versioninfo_id")]
    public class versioninfo : INotifyPropertyChanged
    {
        private int _versioninfo_id;
        private string _versioninfo_version;
        public int versioninfo_id { get { return this._versioninfo_id; } set { this._versioninfo_id = value; this.OnPropertyChanged("versioninfo_id"); } }
        public string versioninfo_version { get { return this._versioninfo_version; } set { this._versioninfo_version = value; this.OnPropertyChanged("versioninfo_version"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the wpma set, keyed by wpma_id. It holds two non-nullable ids, wochenplan_id
    /// and per_id, and nothing else.
    /// </summary>
    [EntitySetAttribute("wpma")]
    [DataServiceKeyAttribute("wpma_id")]
    public class wpma : INotifyPropertyChanged
    {
        private int _wpma_id;
        private int _wochenplan_id;
        private int _per_id;
        public int wpma_id { get { return this._wpma_id; } set { this._wpma_id = value; this.OnPropertyChanged("wpma_id"); } }
        /// <summary>
        /// Nothing here keeps a wochenplan_id and per_id pair unique across instances.
        /// </summary>
        public int wochenplan_id { get { return this._wochenplan_id; } set { this._wochenplan_id = value; this.OnPropertyChanged("wochenplan_id"); } }
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the wptempma set, keyed by wptempma_id. It has the same shape as wpma, with
    /// tempma_id in place of per_id.
    /// </summary>
    [EntitySetAttribute("wptempma")]
    [DataServiceKeyAttribute("wptempma_id")]
    public class wptempma : INotifyPropertyChanged
    {
        private int _wptempma_id;
        private int _wochenplan_id;
        /// <summary>
        /// Its name matches tempma_id in std and tempmatage. It is non-nullable here but nullable
        /// in std.
        /// </summary>
        private int _tempma_id;
        public int wptempma_id { get { return this._wptempma_id; } set { this._wptempma_id = value; this.OnPropertyChanged("wptempma_id"); } }
        public int wochenplan_id { get { return this._wochenplan_id; } set { this._wochenplan_id = value; this.OnPropertyChanged("wochenplan_id"); } }
        public int tempma_id { get { return this._tempma_id; } set { this._tempma_id = value; this.OnPropertyChanged("tempma_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity type for the zolldeklaration set, keyed by zolldeklaration_id. Every property besides
    /// the key is nullable, and its eight amounts use decimal? where the other classes here use
    /// double.
    /// </summary>
    [EntitySetAttribute("zolldeklaration")]
    [DataServiceKeyAttribute("zolldeklaration_id")]
    public class zolldeklaration : INotifyPropertyChanged
    {
        private int _zolldeklaration_id;
        private int? _projstrukt_id;
        private string _zolldeklaration_key;
        private string _zolldeklaration_typ;
        private string _zolldeklaration_filename;
        private string _zolldeklaration_usr;
        private DateTime? _zolldeklaration_importtime;
        private int? _zolldeklaration_versionsnummer;
        private int? _zolldeklaration_korrekturcode;
        private int? _zolldeklaration_mandantennummer;
        private int? _zolldeklaration_auftragsnummer;
        private int? _zolldeklaration_blattnummer;
        private DateTime? _zolldeklaration_annahmedatum;
        /// <summary>
        /// The time is kept as a string, apart from zolldeklaration_annahmedatum. The class never
        /// combines the two into one DateTime.
        /// </summary>
        private string _zolldeklaration_annahmezeit;
        private DateTime? _zolldeklaration_IODatum;
        /// <summary>
        /// Held as a string, so leading zeros survive that an int would drop; "00123" stays
        /// "00123".
        /// </summary>
        private string _zolldeklaration_EDIFACTNachrichtenNr;
        private int? _zolldeklaration_importeurkundennummer;
        /// <summary>
        /// This identifier contains ä, as does zolldeklaration_gebühren below. When editing, keep
        /// the identifier and its name literal identical.
        /// </summary>
        private int? _zolldeklaration_empfängerkundennummer;
        private int? _zolldeklaration_versenderkundennummer;
        private int? _zolldeklaration_spediteurkundennummer;
        private string _zolldeklaration_posName;
        private string _zolldeklaration_beschreibung;
        private string _zolldeklaration_kontozoll;
        private string _zolldeklaration_kontomwst;
        /// <summary>
        /// Each flag is independent of the account string before it. Setting
        /// zolldeklaration_kontozoll does not change zolldeklaration_kontozollEin.
        /// </summary>
        private bool? _zolldeklaration_kontozollEin;
        private bool? _zolldeklaration_kontomwstEin;
        /// <summary>
        /// decimal keeps base-10 amounts exact: 0.1m + 0.2m equals 0.3m, while the same sum in
        /// double does not equal 0.3.
        /// </summary>
        private decimal? _zolldeklaration_zollabgaben;
        /// <summary>
        /// Each amount has an Evv counterpart stored separately. The class keeps no total and no
        /// relation between the two values of a pair.
        /// </summary>
        private decimal? _zolldeklaration_zollabgabenEvv;
        private decimal? _zolldeklaration_mwstabgaben;
        private decimal? _zolldeklaration_mwstabgabenEvv;
        private decimal? _zolldeklaration_zusatzabgaben;
        private decimal? _zolldeklaration_zusatzabgabenEvv;
        private decimal? _zolldeklaration_gebühren;
        private decimal? _zolldeklaration_gebührenEvv;
        public int zolldeklaration_id { get { return this._zolldeklaration_id; } set { this._zolldeklaration_id = value; this.OnPropertyChanged("zolldeklaration_id"); } }
        public int? projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string zolldeklaration_key { get { return this._zolldeklaration_key; } set { this._zolldeklaration_key = value; this.OnPropertyChanged("zolldeklaration_key"); } }
        public string zolldeklaration_typ { get { return this._zolldeklaration_typ; } set { this._zolldeklaration_typ = value; this.OnPropertyChanged("zolldeklaration_typ"); } }
        public string zolldeklaration_filename { get { return this._zolldeklaration_filename; } set { this._zolldeklaration_filename = value; this.OnPropertyChanged("zolldeklaration_filename"); } }
        public string zolldeklaration_usr { get { return this._zolldeklaration_usr; } set { this._zolldeklaration_usr = value; this.OnPropertyChanged("zolldeklaration_usr"); } }
        /// <summary>
        /// Not set automatically when an instance is created or imported. It stays null until
        /// assigned.
        /// </summary>
        public DateTime? zolldeklaration_importtime { get { return this._zolldeklaration_importtime; } set { this._zolldeklaration_importtime = value; this.OnPropertyChanged("zolldeklaration_importtime"); } }
        public int? zolldeklaration_versionsnummer { get { return this._zolldeklaration_versionsnummer; } set { this._zolldeklaration_versionsnummer = value; this.OnPropertyChanged("zolldeklaration_versionsnummer"); } }
        public int? zolldeklaration_korrekturcode { get { return this._zolldeklaration_korrekturcode; } set { this._zolldeklaration_korrekturcode = value; this.OnPropertyChanged("zolldeklaration_korrekturcode"); } }
        public int? zolldeklaration_mandantennummer { get { return this._zolldeklaration_mandantennummer; } set { this._zolldeklaration_mandantennummer = value; this.OnPropertyChanged("zolldeklaration_mandantennummer"); } }
        public int? zolldeklaration_auftragsnummer { get { return this._zolldeklaration_auftragsnummer; } set { this._zolldeklaration_auftragsnummer = value; this.OnPropertyChanged("zolldeklaration_auftragsnummer"); } }
        public int? zolldeklaration_blattnummer { get { return this._zolldeklaration_blattnummer; } set { this._zolldeklaration_blattnummer = value; this.OnPropertyChanged("zolldeklaration_blattnummer"); } }
        public DateTime? zolldeklaration_annahmedatum { get { return this._zolldeklaration_annahmedatum; } set { this._zolldeklaration_annahmedatum = value; this.OnPropertyChanged("zolldeklaration_annahmedatum"); } }
        public string zolldeklaration_annahmezeit { get { return this._zolldeklaration_annahmezeit; } set { this._zolldeklaration_annahmezeit = value; this.OnPropertyChanged("zolldeklaration_annahmezeit"); } }
        public DateTime? zolldeklaration_IODatum { get { return this._zolldeklaration_IODatum; } set { this._zolldeklaration_IODatum = value; this.OnPropertyChanged("zolldeklaration_IODatum"); } }
        public string zolldeklaration_EDIFACTNachrichtenNr { get { return this._zolldeklaration_EDIFACTNachrichtenNr; } set { this._zolldeklaration_EDIFACTNachrichtenNr = value; this.OnPropertyChanged("zolldeklaration_EDIFACTNachrichtenNr"); } }
        public int? zolldeklaration_importeurkundennummer { get { return this._zolldeklaration_importeurkundennummer; } set { this._zolldeklaration_importeurkundennummer = value; this.OnPropertyChanged("zolldeklaration_importeurkundennummer"); } }
        public int? zolldeklaration_empfängerkundennummer { get { return this._zolldeklaration_empfängerkundennummer; } set { this._zolldeklaration_empfängerkundennummer = value; this.OnPropertyChanged("zolldeklaration_empfängerkundennummer"); } }
        public int? zolldeklaration_versenderkundennummer { get { return this._zolldeklaration_versenderkundennummer; } set { this._zolldeklaration_versenderkundennummer = value; this.OnPropertyChanged("zolldeklaration_versenderkundennummer"); } }
        public int? zolldeklaration_spediteurkundennummer { get { return this._zolldeklaration_spediteurkundennummer; } set { this._zolldeklaration_spediteurkundennummer = value; this.OnPropertyChanged("zolldeklaration_spediteurkundennummer"); } }
        public string zolldeklaration_posName { get { return this._zolldeklaration_posName; } set { this._zolldeklaration_posName = value; this.OnPropertyChanged("zolldeklaration_posName"); } }
        public string zolldeklaration_beschreibung { get { return this._zolldeklaration_beschreibung; } set { this._zolldeklaration_beschreibung = value; this.OnPropertyChanged("zolldeklaration_beschreibung"); } }
        public string zolldeklaration_kontozoll { get { return this._zolldeklaration_kontozoll; } set { this._zolldeklaration_kontozoll = value; this.OnPropertyChanged("zolldeklaration_kontozoll"); } }
        public string zolldeklaration_kontomwst { get { return this._zolldeklaration_kontomwst; } set { this._zolldeklaration_kontomwst = value; this.OnPropertyChanged("zolldeklaration_kontomwst"); } }
        public bool? zolldeklaration_kontozollEin { get { return this._zolldeklaration_kontozollEin; } set { this._zolldeklaration_kontozollEin = value; this.OnPropertyChanged("zolldeklaration_kontozollEin"); } }
        public bool? zolldeklaration_kontomwstEin { get { return this._zolldeklaration_kontomwstEin; } set { this._zolldeklaration_kontomwstEin = value; this.OnPropertyChanged("zolldeklaration_kontomwstEin"); } }
        public decimal? zolldeklaration_zollabgaben { get { return this._zolldeklaration_zollabgaben; } set { this._zolldeklaration_zollabgaben = value; this.OnPropertyChanged("zolldeklaration_zollabgaben"); } }
        public decimal? zolldeklaration_zollabgabenEvv { get { return this._zolldeklaration_zollabgabenEvv; } set { this._zolldeklaration_zollabgabenEvv = value; this.OnPropertyChanged("zolldeklaration_zollabgabenEvv"); } }
        public decimal? zolldeklaration_mwstabgaben { get { return this._zolldeklaration_mwstabgaben; } set { this._zolldeklaration_mwstabgaben = value; this.OnPropertyChanged("zolldeklaration_mwstabgaben"); } }
        public decimal? zolldeklaration_mwstabgabenEvv { get { return this._zolldeklaration_mwstabgabenEvv; } set { this._zolldeklaration_mwstabgabenEvv = value; this.OnPropertyChanged("zolldeklaration_mwstabgabenEvv"); } }
        public decimal? zolldeklaration_zusatzabgaben { get { return this._zolldeklaration_zusatzabgaben; } set { this._zolldeklaration_zusatzabgaben = value; this.OnPropertyChanged("zolldeklaration_zusatzabgaben"); } }
        public decimal? zolldeklaration_zusatzabgabenEvv { get { return this._zolldeklaration_zusatzabgabenEvv; } set { this._zolldeklaration_zusatzabgabenEvv = value; this.OnPropertyChanged("zolldeklaration_zusatzabgabenEvv"); } }
        public decimal? zolldeklaration_gebühren { get { return this._zolldeklaration_gebühren; } set { this._zolldeklaration_gebühren = value; this.OnPropertyChanged("zolldeklaration_gebühren"); } }
        public decimal? zolldeklaration_gebührenEvv { get { return this._zolldeklaration_gebührenEvv; } set { this._zolldeklaration_gebührenEvv = value; this.OnPropertyChanged("zolldeklaration_gebührenEvv"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                // Raised once per assignment, so a caller filling all thirty-four properties of
                // zolldeklaration triggers thirty-four events.
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
