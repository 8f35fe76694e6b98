/*
 * Client-side entity classes for a WCF Data Services model. Each class maps one entity set, named
 * by EntitySetAttribute, and names its int key property with DataServiceKeyAttribute. Data is
 * exposed through plain get/set properties over private backing fields. Every setter stores the
 * value and then calls the class's own OnPropertyChanged with the property's name, which raises
 * PropertyChanged when a handler is attached, so data binding or change tracking can see each
 * edit. The classes hold no references to each other: rows relate only through int or int?
 * properties whose names match another class's key, such as adr_id, dok_id or art_id. Nothing here
 * loads, saves or validates data.
 */
namespace BDEModel
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Common;

    /// <summary>
    /// Entity for the "abzug" set, keyed by abzug_id. Both attribute strings are matched by name.
    /// If abzug_id is renamed without updating DataServiceKeyAttribute, the attribute names a
    /// property that no longer exists.
    /// </summary>
    [EntitySetAttribute("abzug")]
    [DataServiceKeyAttribute("abzug_id")]
    public class abzug : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields start at the CLR defaults: 0 for int and double, false for bool and null
        /// for string. A new abzug therefore reports abzug_id 0 until a value is assigned.
        /// </summary>
        private int _abzug_id;
        private string _abzug_text;
        private bool _abzug_mitMwst;
        /// <summary>
        /// abzug_pos is a plain int with no range check in its setter, so negative or duplicate
        /// positions across rows are stored as given.
        /// </summary>
        private int _abzug_pos;
        /// <summary>
        /// A non-nullable double, so "no value" cannot be represented; a fresh instance reads 0.0.
        /// Being binary floating point, sums such as 0.1 + 0.2 do not come out exactly 0.3.
        /// </summary>
        private double _abzug_value;
        private bool _abzug_fix;
        private int _projstrukt_id;
        /// <summary>
        /// This is the setter pattern used throughout: assign the field first, then raise the
        /// notification, so a handler that reads abzug_id back already sees the new value. There is
        /// no equality check, so assigning 5 when the value is already 5 still raises one event.
        /// </summary>
        public int abzug_id { get { return this._abzug_id; } set { this._abzug_id = value; this.OnPropertyChanged("abzug_id"); } }
        public string abzug_text { get { return this._abzug_text; } set { this._abzug_text = value; this.OnPropertyChanged("abzug_text"); } }
        public bool abzug_mitMwst { get { return this._abzug_mitMwst; } set { this._abzug_mitMwst = value; this.OnPropertyChanged("abzug_mitMwst"); } }
        public int abzug_pos { get { return this._abzug_pos; } set { this._abzug_pos = value; this.OnPropertyChanged("abzug_pos"); } }
        public double abzug_value { get { return this._abzug_value; } set { this._abzug_value = value; this.OnPropertyChanged("abzug_value"); } }
        public bool abzug_fix { get { return this._abzug_fix; } set { this._abzug_fix = value; this.OnPropertyChanged("abzug_fix"); } }
        /// <summary>
        /// projstrukt_id is a non-nullable int, so every abzug carries some value here, 0 on a new
        /// instance. Nothing in the class checks that this value matches an existing row elsewhere.
        /// </summary>
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        /// <summary>
        /// Null while nothing subscribes. Data binding or a tracking collection attaches handlers
        /// here to learn which property a setter touched.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the name a setter passes in. The null check skips raising
        /// when no handler is attached, because invoking a null delegate would throw
        /// NullReferenceException. It is protected virtual, so a derived class can override it, and
        /// all setters of the class then go through the override.
        /// </summary>
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                // The sender is this instance. The event args carry only the property name, not
                // the old or new value, so listeners must read the property again to get the
                // value.
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    /// <summary>
    /// Entity for the "addressdok" set. Its adr_id has the same name and type as adr's key, but
    /// there is no navigation property. Keeping the value consistent with an existing adr row is
    /// left to the code that sets it.
    /// </summary>
    [EntitySetAttribute("addressdok")]
    [DataServiceKeyAttribute("addressdok_id")]
    public class addressdok : INotifyPropertyChanged
    {
        private int _addressdok_id;
        /// <summary>
        /// Non-nullable, so a new addressdok starts with adr_id 0. The property cannot tell "not
        /// yet set" apart from a real value of 0.
        /// </summary>
        private int _adr_id;
        private string _addressdok_name;
        /// <summary>
        /// addressdok_endung is a separate string. It is not derived from or checked against
        /// addressdok_name, so the two can disagree.
        /// </summary>
        private string _addressdok_endung;
        /// <summary>
        /// The key gets no special treatment in this class. Changing it raises the same
        /// notification as any other property, and nothing stops it from being set to 0 or to
        /// another row's value.
        /// </summary>
        public int addressdok_id { get { return this._addressdok_id; } set { this._addressdok_id = value; this.OnPropertyChanged("addressdok_id"); } }
        public int adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public string addressdok_name { get { return this._addressdok_name; } set { this._addressdok_name = value; this.OnPropertyChanged("addressdok_name"); } }
        public string addressdok_endung { get { return this._addressdok_endung; } set { this._addressdok_endung = value; this.OnPropertyChanged("addressdok_endung"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This is the same null-guarded raise as in the other classes. It is repeated in each
        /// class because each class declares its own PropertyChanged event rather than inheriting
        /// one.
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
    /// Entity for the "addressdokimage" set. It holds a byte array next to an addressdok_id that
    /// has the same name and type as addressdok's key.
    /// </summary>
    [EntitySetAttribute("addressdokimage")]
    [DataServiceKeyAttribute("addressdokimage_id")]
    public class addressdokimage : INotifyPropertyChanged
    {
        private int _addressdokimage_id;
        private int _addressdok_id;
        /// <summary>
        /// Holds whatever array reference was assigned. The setter does not clone it, so later
        /// writes into the same array change this object's data without raising PropertyChanged.
        /// </summary>
        private byte[] _addressdokimage_value;
        public int addressdokimage_id { get { return this._addressdokimage_id; } set { this._addressdokimage_id = value; this.OnPropertyChanged("addressdokimage_id"); } }
        public int addressdok_id { get { return this._addressdok_id; } set { this._addressdok_id = value; this.OnPropertyChanged("addressdok_id"); } }
        /// <summary>
        /// A notification is raised only when the whole array is replaced. Assigning null is
        /// accepted and raises one as well, so readers must allow for a null array.
        /// </summary>
        public byte[] addressdokimage_value { get { return this._addressdokimage_value; } set { this._addressdokimage_value = value; this.OnPropertyChanged("addressdokimage_value"); } }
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
    /// Entity for the "adr" set, keyed by adr_id. Most members are strings. Optional numbers and
    /// flags use int? and bool?, so null means no value given, rather than 0 or false.
    /// </summary>
    [EntitySetAttribute("adr")]
    [DataServiceKeyAttribute("adr_id")]
    public class adr : INotifyPropertyChanged
    {
        private int _adr_id;
        /// <summary>
        /// adr_nr is int? while adr_id is int: a fresh instance has adr_nr null but adr_id 0.
        /// </summary>
        private int? _adr_nr;
        private string _adr_kundenr;
        private string _adr_anrede;
        private string _adr_firma;
        private string _adr_nachname;
        private string _adr_vorname;
        private string _adr_position;
        private string _adr_strasse;
        private string _adr_postfach;
        /// <summary>
        /// Postal code, phone and mail members are plain strings stored exactly as assigned; no
        /// format or length check happens in these setters.
        /// </summary>
        private string _adr_plz;
        private string _adr_wohnort;
        private string _adr_telefonG;
        private string _adr_telefonP;
        private string _adr_telefonI;
        private string _adr_mobil;
        private string _adr_fax;
        private string _adr_emailG;
        private string _adr_emailP;
        private string _adr_homepage;
        private string _adr_bemerkung;
        /// <summary>
        /// The non-nullable bool flags default to false, so a freshly built adr reads adr_activ
        /// false until it is set.
        /// </summary>
        private bool _adr_activ;
        private bool _adr_activatecodeauthenticate;
        private string _adr_internetpwd;
        /// <summary>
        /// adr_idto is an int? named like this class's own key. Nothing here checks that it points
        /// at an existing adr or that it differs from adr_id.
        /// </summary>
        private int? _adr_idto;
        /// <summary>
        /// bool? gives three states. A test must handle null, for example adr_sammelrechnung ==
        /// true, because a plain if on a bool? does not compile.
        /// </summary>
        private bool? _adr_sammelrechnung;
        /// <summary>
        /// An optional int with no range check. Null, 0 and negative values are all stored as
        /// given, so callers must decide what each means.
        /// </summary>
        private int? _adr_DefaultZahlungsfrist;
        /// <summary>
        /// adr_refNumPosStart and adr_refNumPosLen are stored independently. This class does no
        /// pairing or range check, so one can be null while the other is set.
        /// </summary>
        private int? _adr_refNumPosStart;
        private int? _adr_refNumPosLen;
        private int? _proj_id_internet;
        private int? _proj_id_sammel;
        private int? _kunde_id;
        /// <summary>
        /// Each setter passes its own name as a string literal. If a property is renamed without
        /// changing that literal, listeners receive the old name and a bound control stops
        /// refreshing.
        /// </summary>
        public int adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public int? adr_nr { get { return this._adr_nr; } set { this._adr_nr = value; this.OnPropertyChanged("adr_nr"); } }
        public string adr_kundenr { get { return this._adr_kundenr; } set { this._adr_kundenr = value; this.OnPropertyChanged("adr_kundenr"); } }
        public string adr_anrede { get { return this._adr_anrede; } set { this._adr_anrede = value; this.OnPropertyChanged("adr_anrede"); } }
        public string adr_firma { get { return this._adr_firma; } set { this._adr_firma = value; this.OnPropertyChanged("adr_firma"); } }
        public string adr_nachname { get { return this._adr_nachname; } set { this._adr_nachname = value; this.OnPropertyChanged("adr_nachname"); } }
        public string adr_vorname { get { return this._adr_vorname; } set { this._adr_vorname = value; this.OnPropertyChanged("adr_vorname"); } }
        public string adr_position { get { return this._adr_position; } set { this._adr_position = value; this.OnPropertyChanged("adr_position"); } }
        public string adr_strasse { get { return this._adr_strasse; } set { this._adr_strasse = value; this.OnPropertyChanged("adr_strasse"); } }
        public string adr_postfach { get { return this._adr_postfach; } set { this._adr_postfach = value; this.OnPropertyChanged("adr_postfach"); } }
        public string adr_plz { get { return this._adr_plz; } set { this._adr_plz = value; this.OnPropertyChanged("adr_plz"); } }
        public string adr_wohnort { get { return this._adr_wohnort; } set { this._adr_wohnort = value; this.OnPropertyChanged("adr_wohnort"); } }
        public string adr_telefonG { get { return this._adr_telefonG; } set { this._adr_telefonG = value; this.OnPropertyChanged("adr_telefonG"); } }
        public string adr_telefonP { get { return this._adr_telefonP; } set { this._adr_telefonP = value; this.OnPropertyChanged("adr_telefonP"); } }
        public string adr_telefonI { get { return this._adr_telefonI; } set { this._adr_telefonI = value; this.OnPropertyChanged("adr_telefonI"); } }
        public string adr_mobil { get { return this._adr_mobil; } set { this._adr_mobil = value; this.OnPropertyChanged("adr_mobil"); } }
        public string adr_fax { get { return this._adr_fax; } set { this._adr_fax = value; this.OnPropertyChanged("adr_fax"); } }
        public string adr_emailG { get { return this._adr_emailG; } set { this._adr_emailG = value; this.OnPropertyChanged("adr_emailG"); } }
        public string adr_emailP { get { return this._adr_emailP; } set { this._adr_emailP = value; this.OnPropertyChanged("adr_emailP"); } }
        public string adr_homepage { get { return this._adr_homepage; } set { this._adr_homepage = value; this.OnPropertyChanged("adr_homepage"); } }
        public string adr_bemerkung { get { return this._adr_bemerkung; } set { this._adr_bemerkung = value; this.OnPropertyChanged("adr_bemerkung"); } }
        public bool adr_activ { get { return this._adr_activ; } set { this._adr_activ = value; this.OnPropertyChanged("adr_activ"); } }
        public bool adr_activatecodeauthenticate { get { return this._adr_activatecodeauthenticate; } set { this._adr_activatecodeauthenticate = value; this.OnPropertyChanged("adr_activatecodeauthenticate"); } }
        public string adr_internetpwd { get { return this._adr_internetpwd; } set { this._adr_internetpwd = value; this.OnPropertyChanged("adr_internetpwd"); } }
        public int? adr_idto { get { return this._adr_idto; } set { this._adr_idto = value; this.OnPropertyChanged("adr_idto"); } }
        public bool? adr_sammelrechnung { get { return this._adr_sammelrechnung; } set { this._adr_sammelrechnung = value; this.OnPropertyChanged("adr_sammelrechnung"); } }
        public int? adr_DefaultZahlungsfrist { get { return this._adr_DefaultZahlungsfrist; } set { this._adr_DefaultZahlungsfrist = value; this.OnPropertyChanged("adr_DefaultZahlungsfrist"); } }
        public int? adr_refNumPosStart { get { return this._adr_refNumPosStart; } set { this._adr_refNumPosStart = value; this.OnPropertyChanged("adr_refNumPosStart"); } }
        public int? adr_refNumPosLen { get { return this._adr_refNumPosLen; } set { this._adr_refNumPosLen = value; this.OnPropertyChanged("adr_refNumPosLen"); } }
        /// <summary>
        /// proj_id_internet, proj_id_sammel and kunde_id are int? values named like keys. Each may
        /// be null on its own, and assigning null still raises the notification.
        /// </summary>
        public int? proj_id_internet { get { return this._proj_id_internet; } set { this._proj_id_internet = value; this.OnPropertyChanged("proj_id_internet"); } }
        public int? proj_id_sammel { get { return this._proj_id_sammel; } set { this._proj_id_sammel = value; this.OnPropertyChanged("proj_id_sammel"); } }
        public int? kunde_id { get { return this._kunde_id; } set { this._kunde_id = value; this.OnPropertyChanged("kunde_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Shaped like the other classes' raise method. Overriding it in a subclass intercepts
        /// every adr setter at once, because all of them call this method.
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
    /// Entity for the "adr_kat" set. Besides its own key it holds exactly two non-nullable ints,
    /// adr_id and kat_id, named like the keys of adr and kat, so each row pairs one value of each.
    /// </summary>
    [EntitySetAttribute("adr_kat")]
    [DataServiceKeyAttribute("adr_kat_id")]
    public class adr_kat : INotifyPropertyChanged
    {
        private int _adr_kat_id;
        /// <summary>
        /// Both ints start at 0 on a new instance. Nothing here prevents two rows carrying the same
        /// adr_id and kat_id pair; only adr_kat_id tells them apart.
        /// </summary>
        private int _adr_id;
        private int _kat_id;
        public int adr_kat_id { get { return this._adr_kat_id; } set { this._adr_kat_id = value; this.OnPropertyChanged("adr_kat_id"); } }
        public int adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public int kat_id { get { return this._kat_id; } set { this._kat_id = value; this.OnPropertyChanged("kat_id"); } }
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
    /// Entity for the "adrtyp" set: an int key and two strings, adrtyp_name and adrtyp_sys, either
    /// of which may be null.
    /// </summary>
    [EntitySetAttribute("adrtyp")]
    [DataServiceKeyAttribute("adrtyp_id")]
    public class adrtyp : INotifyPropertyChanged
    {
        private int _adrtyp_id;
        private string _adrtyp_name;
        /// <summary>
        /// adrtyp_sys is stored as given, with no trimming, casing or uniqueness check, so
        /// comparisons against it depend on the exact text assigned.
        /// </summary>
        private string _adrtyp_sys;
        public int adrtyp_id { get { return this._adrtyp_id; } set { this._adrtyp_id = value; this.OnPropertyChanged("adrtyp_id"); } }
        public string adrtyp_name { get { return this._adrtyp_name; } set { this._adrtyp_name = value; this.OnPropertyChanged("adrtyp_name"); } }
        public string adrtyp_sys { get { return this._adrtyp_sys; } set { this._adrtyp_sys = value; this.OnPropertyChanged("adrtyp_sys"); } }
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
    /// Entity for the "anlass" set: an int key, a date and a name.
    /// </summary>
    [EntitySetAttribute("anlass")]
    [DataServiceKeyAttribute("anlass_id")]
    public class anlass : INotifyPropertyChanged
    {
        private int _anlass_id;
        /// <summary>
        /// A non-nullable DateTime, so a new anlass reads DateTime.MinValue until set rather than
        /// an absent date.
        /// </summary>
        private DateTime _anlass_datum;
        private string _anlass_name;
        public int anlass_id { get { return this._anlass_id; } set { this._anlass_id = value; this.OnPropertyChanged("anlass_id"); } }
        /// <summary>
        /// The setter stores the DateTime as given, including its Kind; nothing here converts it to
        /// local time or UTC.
        /// </summary>
        public DateTime anlass_datum { get { return this._anlass_datum; } set { this._anlass_datum = value; this.OnPropertyChanged("anlass_datum"); } }
        public string anlass_name { get { return this._anlass_name; } set { this._anlass_name = value; this.OnPropertyChanged("anlass_name"); } }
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
    /// Entity for the "anlassper" set. It pairs an anlass_id with a per_id, both non-nullable ints
    /// named like keys, and adds an optional flag and a note.
    /// </summary>
    [EntitySetAttribute("anlassper")]
    [DataServiceKeyAttribute("anlassper_id")]
    public class anlassper : INotifyPropertyChanged
    {
        private int _anlassper_id;
        private int _anlass_id;
        private int _per_id;
        /// <summary>
        /// bool?, so the flag can be unset as well as true or false, and a new row starts null. A
        /// grid bound to it may need a three-state checkbox to show null.
        /// </summary>
        private bool? _anlassper_angemeldet;
        private string _anlassper_bemerkung;
        public int anlassper_id { get { return this._anlassper_id; } set { this._anlassper_id = value; this.OnPropertyChanged("anlassper_id"); } }
        public int anlass_id { get { return this._anlass_id; } set { this._anlass_id = value; this.OnPropertyChanged("anlass_id"); } }
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public bool? anlassper_angemeldet { get { return this._anlassper_angemeldet; } set { this._anlassper_angemeldet = value; this.OnPropertyChanged("anlassper_angemeldet"); } }
        /// <summary>
        /// Free text stored as assigned; null and the empty string are both possible and are not
        /// unified here.
        /// </summary>
        public string anlassper_bemerkung { get { return this._anlassper_bemerkung; } set { this._anlassper_bemerkung = value; this.OnPropertyChanged("anlassper_bemerkung"); } }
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
    /// Entity for the "art" set, keyed by art_id. Most members are nullable, so most of its data is
    /// optional at the type level. The bool members without ? always hold true or false.
    /// </summary>
    [EntitySetAttribute("art")]
    [DataServiceKeyAttribute("art_id")]
    public class art : INotifyPropertyChanged
    {
        private int _art_id;
        /// <summary>
        /// art_nr is a string, not a number, so sorting on it is textual: "10" sorts before "9".
        /// </summary>
        private string _art_nr;
        private string _art_name;
        private string _art_kurzbez;
        private string _art_pos;
        private string _art_beschreibung;
        private string _art_hnr;
        private string _art_kontoNr;
        private string _art_verpackungseinheit;
        /// <summary>
        /// art_idto and art_idfrom are int? values named like art's own key. This class does not
        /// check that they point at existing rows, that they differ from art_id or that they form
        /// no cycle.
        /// </summary>
        private int? _art_idto;
        private int? _art_idfrom;
        /// <summary>
        /// art_sort is optional; code ordering by it must decide where null rows go. Under LINQ to
        /// Objects, OrderBy puts null before any number.
        /// </summary>
        private int? _art_sort;
        private bool _art_aktiv;
        private bool _art_ausblenden;
        private bool _art_isAbschnitt;
        private bool _art_arbeitsart;
        private bool _art_mobilie;
        /// <summary>
        /// This run of bool? flags starts null on a new instance, unlike the plain bool flags
        /// above, which start false. Code reading them must handle null separately.
        /// </summary>
        private bool? _art_auto;
        private bool? _art_freigabe;
        private bool? _art_gebinde;
        private bool? _art_lager;
        private bool? _art_regie;
        private bool? _art_freePos;
        private bool? _art_insertPos;
        private bool? _art_mwstPflicht;
        private bool _art_kommentarErzwingen;
        /// <summary>
        /// Amounts are double?, so arithmetic on them yields double? and carries null through:
        /// art_ekp null times art_marge 1.2 gives null, not 0. Use GetValueOrDefault or ?? where 0
        /// is meant.
        /// </summary>
        private double? _art_ekp;
        private double? _art_gkz;
        private double? _art_marge;
        private double? _art_menge;
        private double? _art_selbstkosten;
        private double? _art_mindestbestellmenge;
        /// <summary>
        /// art_lagerbestandSoll and art_lagerbestandIst are stored separately. Nothing here
        /// computes one from the other or raises a notification for one when the other changes.
        /// </summary>
        private double? _art_lagerbestandSoll;
        private double? _art_lagerbestandIst;
        private double? _art_schuettdichte;
        private double? _art_taxgewicht;
        private double? _art_volumen;
        /// <summary>
        /// art_foto keeps the assigned array reference. Edits inside that array raise no
        /// notification, because only the setter calls OnPropertyChanged.
        /// </summary>
        private byte[] _art_foto;
        /// <summary>
        /// A nullable DateTime, so unlike anlass_datum it can be absent; a new art reports null
        /// here.
        /// </summary>
        private DateTime? _art_herstellerAuswahldatum;
        /// <summary>
        /// These int? members hold values named like other classes' keys, such as adr_id and
        /// kunde_id. Each may be null independently, and none is checked here against existing
        /// rows.
        /// </summary>
        private int? _art_id_abnehmer;
        private int? _art_id_gebinde;
        private int? _art_id_rohmaterial;
        private int? _adr_id;
        private int? _kunde_id;
        private int? _txt_art_id;
        private int? _txt_einheit_id;
        private int? _txt_arbeitsart_id;
        private int? _txt_arbeitstyp_id;
        private int? _txt_produktiv_id;
        /// <summary>
        /// art_id is the property named in DataServiceKeyAttribute. It is an int, so it is never
        /// null, and a new art reports 0.
        /// </summary>
        public int art_id { get { return this._art_id; } set { this._art_id = value; this.OnPropertyChanged("art_id"); } }
        public string art_nr { get { return this._art_nr; } set { this._art_nr = value; this.OnPropertyChanged("art_nr"); } }
        public string art_name { get { return this._art_name; } set { this._art_name = value; this.OnPropertyChanged("art_name"); } }
        public string art_kurzbez { get { return this._art_kurzbez; } set { this._art_kurzbez = value; this.OnPropertyChanged("art_kurzbez"); } }
        public string art_pos { get { return this._art_pos; } set { this._art_pos = value; this.OnPropertyChanged("art_pos"); } }
        public string art_beschreibung { get { return this._art_beschreibung; } set { this._art_beschreibung = value; this.OnPropertyChanged("art_beschreibung"); } }
        public string art_hnr { get { return this._art_hnr; } set { this._art_hnr = value; this.OnPropertyChanged("art_hnr"); } }
        public string art_kontoNr { get { return this._art_kontoNr; } set { this._art_kontoNr = value; this.OnPropertyChanged("art_kontoNr"); } }
        public string art_verpackungseinheit { get { return this._art_verpackungseinheit; } set { this._art_verpackungseinheit = value; this.OnPropertyChanged("art_verpackungseinheit"); } }
        public int? art_idto { get { return this._art_idto; } set { this._art_idto = value; this.OnPropertyChanged("art_idto"); } }
        public int? art_idfrom { get { return this._art_idfrom; } set { this._art_idfrom = value; this.OnPropertyChanged("art_idfrom"); } }
        public int? art_sort { get { return this._art_sort; } set { this._art_sort = value; this.OnPropertyChanged("art_sort"); } }
        public bool art_aktiv { get { return this._art_aktiv; } set { this._art_aktiv = value; this.OnPropertyChanged("art_aktiv"); } }
        public bool art_ausblenden { get { return this._art_ausblenden; } set { this._art_ausblenden = value; this.OnPropertyChanged("art_ausblenden"); } }
        public bool art_isAbschnitt { get { return this._art_isAbschnitt; } set { this._art_isAbschnitt = value; this.OnPropertyChanged("art_isAbschnitt"); } }
        public bool art_arbeitsart { get { return this._art_arbeitsart; } set { this._art_arbeitsart = value; this.OnPropertyChanged("art_arbeitsart"); } }
        public bool art_mobilie { get { return this._art_mobilie; } set { this._art_mobilie = value; this.OnPropertyChanged("art_mobilie"); } }
        public bool? art_auto { get { return this._art_auto; } set { this._art_auto = value; this.OnPropertyChanged("art_auto"); } }
        public bool? art_freigabe { get { return this._art_freigabe; } set { this._art_freigabe = value; this.OnPropertyChanged("art_freigabe"); } }
        public bool? art_gebinde { get { return this._art_gebinde; } set { this._art_gebinde = value; this.OnPropertyChanged("art_gebinde"); } }
        public bool? art_lager { get { return this._art_lager; } set { this._art_lager = value; this.OnPropertyChanged("art_lager"); } }
        public bool? art_regie { get { return this._art_regie; } set { this._art_regie = value; this.OnPropertyChanged("art_regie"); } }
        public bool? art_freePos { get { return this._art_freePos; } set { this._art_freePos = value; this.OnPropertyChanged("art_freePos"); } }
        public bool? art_insertPos { get { return this._art_insertPos; } set { this._art_insertPos = value; this.OnPropertyChanged("art_insertPos"); } }
        public bool? art_mwstPflicht { get { return this._art_mwstPflicht; } set { this._art_mwstPflicht = value; this.OnPropertyChanged("art_mwstPflicht"); } }
        public bool art_kommentarErzwingen { get { return this._art_kommentarErzwingen; } set { this._art_kommentarErzwingen = value; this.OnPropertyChanged("art_kommentarErzwingen"); } }
        public double? art_ekp { get { return this._art_ekp; } set { this._art_ekp = value; this.OnPropertyChanged("art_ekp"); } }
        public double? art_gkz { get { return this._art_gkz; } set { this._art_gkz = value; this.OnPropertyChanged("art_gkz"); } }
        public double? art_marge { get { return this._art_marge; } set { this._art_marge = value; this.OnPropertyChanged("art_marge"); } }
        public double? art_menge { get { return this._art_menge; } set { this._art_menge = value; this.OnPropertyChanged("art_menge"); } }
        public double? art_selbstkosten { get { return this._art_selbstkosten; } set { this._art_selbstkosten = value; this.OnPropertyChanged("art_selbstkosten"); } }
        public double? art_mindestbestellmenge { get { return this._art_mindestbestellmenge; } set { this._art_mindestbestellmenge = value; this.OnPropertyChanged("art_mindestbestellmenge"); } }
        public double? art_lagerbestandSoll { get { return this._art_lagerbestandSoll; } set { this._art_lagerbestandSoll = value; this.OnPropertyChanged("art_lagerbestandSoll"); } }
        public double? art_lagerbestandIst { get { return this._art_lagerbestandIst; } set { this._art_lagerbestandIst = value; this.OnPropertyChanged("art_lagerbestandIst"); } }
        public double? art_schuettdichte { get { return this._art_schuettdichte; } set { this._art_schuettdichte = value; this.OnPropertyChanged("art_schuettdichte"); } }
        public double? art_taxgewicht { get { return this._art_taxgewicht; } set { this._art_taxgewicht = value; this.OnPropertyChanged("art_taxgewicht"); } }
        public double? art_volumen { get { return this._art_volumen; } set { this._art_volumen = value; this.OnPropertyChanged("art_volumen"); } }
        public byte[] art_foto { get { return this._art_foto; } set { this._art_foto = value; this.OnPropertyChanged("art_foto"); } }
        public DateTime? art_herstellerAuswahldatum { get { return this._art_herstellerAuswahldatum; } set { this._art_herstellerAuswahldatum = value; this.OnPropertyChanged("art_herstellerAuswahldatum"); } }
        public int? art_id_abnehmer { get { return this._art_id_abnehmer; } set { this._art_id_abnehmer = value; this.OnPropertyChanged("art_id_abnehmer"); } }
        public int? art_id_gebinde { get { return this._art_id_gebinde; } set { this._art_id_gebinde = value; this.OnPropertyChanged("art_id_gebinde"); } }
        public int? art_id_rohmaterial { get { return this._art_id_rohmaterial; } set { this._art_id_rohmaterial = value; this.OnPropertyChanged("art_id_rohmaterial"); } }
        public int? adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public int? kunde_id { get { return this._kunde_id; } set { this._kunde_id = value; this.OnPropertyChanged("kunde_id"); } }
        public int? txt_art_id { get { return this._txt_art_id; } set { this._txt_art_id = value; this.OnPropertyChanged("txt_art_id"); } }
        public int? txt_einheit_id { get { return this._txt_einheit_id; } set { this._txt_einheit_id = value; this.OnPropertyChanged("txt_einheit_id"); } }
        public int? txt_arbeitsart_id { get { return this._txt_arbeitsart_id; } set { this._txt_arbeitsart_id = value; this.OnPropertyChanged("txt_arbeitsart_id"); } }
        public int? txt_arbeitstyp_id { get { return this._txt_arbeitstyp_id; } set { this._txt_arbeitstyp_id = value; this.OnPropertyChanged("txt_arbeitstyp_id"); } }
        public int? txt_produktiv_id { get { return this._txt_produktiv_id; } set { this._txt_produktiv_id = value; this.OnPropertyChanged("txt_produktiv_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Shaped like every other raise method here. Because the art class has many properties, a
        /// handler that reacts to all names is called once per assignment, for example once for
        /// each field copied from a form.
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
    /// Entity for the "buchvalue" set: a byte array plus a non-nullable buchfile_id named like
    /// another class's key.
    /// </summary>
    [EntitySetAttribute("buchvalue")]
    [DataServiceKeyAttribute("buchvalue_id")]
    public class buchvalue : INotifyPropertyChanged
    {
        private int _buchvalue_id;
        private int _buchfile_id;
        /// <summary>
        /// Stores the assigned array by reference. Changing bytes in place is invisible to
        /// PropertyChanged listeners; assign a new array to signal a change.
        /// </summary>
        private byte[] _buchvalue_val;
        public int buchvalue_id { get { return this._buchvalue_id; } set { this._buchvalue_id = value; this.OnPropertyChanged("buchvalue_id"); } }
        public int buchfile_id { get { return this._buchfile_id; } set { this._buchfile_id = value; this.OnPropertyChanged("buchfile_id"); } }
        /// <summary>
        /// The setter accepts null and raises the notification, so a buchvalue can exist with no
        /// bytes at all.
        /// </summary>
        public byte[] buchvalue_val { get { return this._buchvalue_val; } set { this._buchvalue_val = value; this.OnPropertyChanged("buchvalue_val"); } }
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
    /// Entity for the "dok" set, keyed by dok_id. Apart from the key, every member is a string or
    /// nullable, so a new dok has dok_id 0 and everything else null.
    /// </summary>
    [EntitySetAttribute("dok")]
    [DataServiceKeyAttribute("dok_id")]
    public class dok : INotifyPropertyChanged
    {
        private int _dok_id;
        private string _dok_name;
        /// <summary>
        /// dok_erstelldatum, dok_inserted and dok_statusDatum are independent DateTime? values.
        /// Nothing here fills or updates them automatically when other members change.
        /// </summary>
        private DateTime? _dok_erstelldatum;
        private DateTime? _dok_inserted;
        private DateTime? _dok_statusDatum;
        private string _dok_ez;
        private string _dok_headerzeile;
        private string _dok_footerzeile;
        private string _dok_infozeile;
        private string _dok_rechnung;
        /// <summary>
        /// dok_rechnungsBetrag pairs with dok_rechnungsDatum, and dok_zahlungsBetrag with
        /// dok_zahlungsDatum. Each half is nullable and set separately, so an amount can be present
        /// without its date, or the reverse.
        /// </summary>
        private double? _dok_rechnungsBetrag;
        private DateTime? _dok_rechnungsDatum;
        private double? _dok_zahlungsBetrag;
        private DateTime? _dok_zahlungsDatum;
        /// <summary>
        /// An optional int next to two strings, each stored as given and set independently, so any
        /// one of them can be null while the others are set.
        /// </summary>
        private int? _dok_sharepointId;
        private string _dok_sharepointPath;
        private string _dok_sharepointVorlage;
        /// <summary>
        /// Each of these int? members holds a value named like another class's key, such as
        /// mandant_id or dokvorlage_id. Null means no value, and nothing here checks that the value
        /// exists elsewhere.
        /// </summary>
        private int? _proj_id;
        private int? _projstrukt_id;
        private int? _adr_id_kunde;
        private int? _mandant_id;
        private int? _dokvorlage_id;
        private int? _pdfdok_id;
        private int? _txt_doktype_id;
        private int? _txt_status_id;
        /// <summary>
        /// The key setter raises the notification like any other. Changing dok_id on a row that
        /// other rows reference through a matching dok_id does not update those rows.
        /// </summary>
        public int dok_id { get { return this._dok_id; } set { this._dok_id = value; this.OnPropertyChanged("dok_id"); } }
        public string dok_name { get { return this._dok_name; } set { this._dok_name = value; this.OnPropertyChanged("dok_name"); } }
        public DateTime? dok_erstelldatum { get { return this._dok_erstelldatum; } set { this._dok_erstelldatum = value; this.OnPropertyChanged("dok_erstelldatum"); } }
        public DateTime? dok_inserted { get { return this._dok_inserted; } set { this._dok_inserted = value; this.OnPropertyChanged("dok_inserted"); } }
        public DateTime? dok_statusDatum { get { return this._dok_statusDatum; } set { this._dok_statusDatum = value; this.OnPropertyChanged("dok_statusDatum"); } }
        public string dok_ez { get { return this._dok_ez; } set { this._dok_ez = value; this.OnPropertyChanged("dok_ez"); } }
        public string dok_headerzeile { get { return this._dok_headerzeile; } set { this._dok_headerzeile = value; this.OnPropertyChanged("dok_headerzeile"); } }
        public string dok_footerzeile { get { return this._dok_footerzeile; } set { this._dok_footerzeile = value; this.OnPropertyChanged("dok_footerzeile"); } }
        public string dok_infozeile { get { return this._dok_infozeile; } set { this._dok_infozeile = value; this.OnPropertyChanged("dok_infozeile"); } }
        public string dok_rechnung { get { return this._dok_rechnung; } set { this._dok_rechnung = value; this.OnPropertyChanged("dok_rechnung"); } }
        public double? dok_rechnungsBetrag { get { return this._dok_rechnungsBetrag; } set { this._dok_rechnungsBetrag = value; this.OnPropertyChanged("dok_rechnungsBetrag"); } }
        public DateTime? dok_rechnungsDatum { get { return this._dok_rechnungsDatum; } set { this._dok_rechnungsDatum = value; this.OnPropertyChanged("dok_rechnungsDatum"); } }
        public double? dok_zahlungsBetrag { get { return this._dok_zahlungsBetrag; } set { this._dok_zahlungsBetrag = value; this.OnPropertyChanged("dok_zahlungsBetrag"); } }
        public DateTime? dok_zahlungsDatum { get { return this._dok_zahlungsDatum; } set { this._dok_zahlungsDatum = value; this.OnPropertyChanged("dok_zahlungsDatum"); } }
        public int? dok_sharepointId { get { return this._dok_sharepointId; } set { this._dok_sharepointId = value; this.OnPropertyChanged("dok_sharepointId"); } }
        public string dok_sharepointPath { get { return this._dok_sharepointPath; } set { this._dok_sharepointPath = value; this.OnPropertyChanged("dok_sharepointPath"); } }
        public string dok_sharepointVorlage { get { return this._dok_sharepointVorlage; } set { this._dok_sharepointVorlage = value; this.OnPropertyChanged("dok_sharepointVorlage"); } }
        public int? proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int? projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public int? adr_id_kunde { get { return this._adr_id_kunde; } set { this._adr_id_kunde = value; this.OnPropertyChanged("adr_id_kunde"); } }
        public int? mandant_id { get { return this._mandant_id; } set { this._mandant_id = value; this.OnPropertyChanged("mandant_id"); } }
        public int? dokvorlage_id { get { return this._dokvorlage_id; } set { this._dokvorlage_id = value; this.OnPropertyChanged("dokvorlage_id"); } }
        public int? pdfdok_id { get { return this._pdfdok_id; } set { this._pdfdok_id = value; this.OnPropertyChanged("pdfdok_id"); } }
        public int? txt_doktype_id { get { return this._txt_doktype_id; } set { this._txt_doktype_id = value; this.OnPropertyChanged("txt_doktype_id"); } }
        /// <summary>
        /// txt_status_id changes do not touch dok_statusDatum. A caller that wants both updated
        /// must set each one, and each raises its own notification.
        /// </summary>
        public int? txt_status_id { get { return this._txt_status_id; } set { this._txt_status_id = value; this.OnPropertyChanged("txt_status_id"); } }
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
    /// Entity for the "dokimage" set: a byte array attached to a non-nullable dok_id named like
    /// dok's key.
    /// </summary>
    [EntitySetAttribute("dokimage")]
    [DataServiceKeyAttribute("dokimage_id")]
    public class dokimage : INotifyPropertyChanged
    {
        private int _dokimage_id;
        private int _dok_id;
        /// <summary>
        /// The array is stored by reference. A caller that keeps and later changes the same array
        /// alters this object's content without any notification.
        /// </summary>
        private byte[] _dokimage_value;
        public int dokimage_id { get { return this._dokimage_id; } set { this._dokimage_id = value; this.OnPropertyChanged("dokimage_id"); } }
        public int dok_id { get { return this._dok_id; } set { this._dok_id = value; this.OnPropertyChanged("dok_id"); } }
        /// <summary>
        /// Replacing the array, including with null, raises exactly one notification for
        /// "dokimage_value".
        /// </summary>
        public byte[] dokimage_value { get { return this._dokimage_value; } set { this._dokimage_value = value; this.OnPropertyChanged("dokimage_value"); } }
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
    /// Entity for the "doktemplate" set. It holds a name, an extension string and a byte array. The
    /// extension is a separate string; it is not derived from the name or checked against the
    /// array's content.
    /// </summary>
    [EntitySetAttribute("doktemplate")]
    [DataServiceKeyAttribute("doktemplate_id")]
    public class doktemplate : INotifyPropertyChanged
    {
        private int _doktemplate_id;
        private string _doktemplate_name;
        private string _doktemplate_ext;
        /// <summary>
        /// The content is kept as the assigned byte array reference, with no size limit or copy in
        /// the setter.
        /// </summary>
        private byte[] _doktemplate_value;
        /// <summary>
        /// txt_id_type and kunde_id are optional ints named like keys. A template with kunde_id
        /// null is stored the same way as one with a value; this class gives null no special
        /// meaning.
        /// </summary>
        private int? _txt_id_type;
        private int? _kunde_id;
        public int doktemplate_id { get { return this._doktemplate_id; } set { this._doktemplate_id = value; this.OnPropertyChanged("doktemplate_id"); } }
        public string doktemplate_name { get { return this._doktemplate_name; } set { this._doktemplate_name = value; this.OnPropertyChanged("doktemplate_name"); } }
        public string doktemplate_ext { get { return this._doktemplate_ext; } set { this._doktemplate_ext = value; this.OnPropertyChanged("doktemplate_ext"); } }
        public byte[] doktemplate_value { get { return this._doktemplate_value; } set { this._doktemplate_value = value; this.OnPropertyChanged("doktemplate_value"); } }
        public int? txt_id_type { get { return this._txt_id_type; } set { this._txt_id_type = value; this.OnPropertyChanged("txt_id_type"); } }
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
    /// Entity for the "dokvorlage" set, keyed by dokvorlage_id. Its members are display settings
    /// stored as independent values: strings, nullable flags and nullable sizes. Several text
    /// members each come with a _bold and a _size companion.
    /// </summary>
    [EntitySetAttribute("dokvorlage")]
    [DataServiceKeyAttribute("dokvorlage_id")]
    public class dokvorlage : INotifyPropertyChanged
    {
        private int _dokvorlage_id;
        private string _dokvorlage_name;
        /// <summary>
        /// dokvorlage_deactivated and dokvorlage_hideDetailPrice are the only plain bools in this
        /// class, so they start false, while all the other flags start null.
        /// </summary>
        private bool _dokvorlage_deactivated;
        /// <summary>
        /// txt_doktype_id and txt_font_id are optional ints named like keys; nothing here checks
        /// them against the values dok uses in its own txt_doktype_id.
        /// </summary>
        private int? _txt_doktype_id;
        private int? _txt_font_id;
        private string _dokvorlage_titel;
        private string _dokvorlage_header;
        private string _dokvorlage_footer;
        private string _dokvorlage_gruss;
        private string _dokvorlage_ort;
        private string _dokvorlage_email;
        /// <summary>
        /// The image members are strings, not byte arrays like the content members of dokimage or
        /// doktemplate. This class stores whatever string is assigned without checking it.
        /// </summary>
        private string _dokvorlage_image;
        private string _dokvorlage_reportheaderimage;
        private string _dokvorlage_footerImage;
        private string _dokvorlage_watermarkPic;
        /// <summary>
        /// A double? with no range check in the setter, so any value, negatives included, is stored
        /// as given, and null stays distinct from 0.
        /// </summary>
        private double? _dokvorlage_watermarkOpacity;
        /// <summary>
        /// An optional int. Null and 0 are different states here, so a reader that treats null as 0
        /// must do so explicitly.
        /// </summary>
        private int? _dokvorlage_leftMargin;
        private bool? _dokvorlage_imageLeft;
        private bool? _dokvorlage_addressLeft;
        /// <summary>
        /// dokvorlage_hidePrice is bool? while dokvorlage_hideDetailPrice is bool. The first can be
        /// null and the second cannot, so a combined test such as dokvorlage_hidePrice == true ||
        /// dokvorlage_hideDetailPrice treats null as not true.
        /// </summary>
        private bool? _dokvorlage_hidePrice;
        private bool _dokvorlage_hideDetailPrice;
        private bool? _dokvorlage_printPositionTotal;
        /// <summary>
        /// _kundeadr, _bez, _info and _detailtitel each have a _bold (bool?) and a _size (double?)
        /// companion, stored separately. Setting one raises a notification only for its own name,
        /// so a listener that cares about a whole group must watch all three names.
        /// </summary>
        private string _dokvorlage_kundeadr;
        private bool? _dokvorlage_kundeadr_bold;
        private double? _dokvorlage_kundeadr_size;
        private string _dokvorlage_rechnungadr;
        private string _dokvorlage_bez;
        private bool? _dokvorlage_bez_bold;
        private double? _dokvorlage_bez_size;
        private string _dokvorlage_info;
        private bool? _dokvorlage_info_bold;
        private double? _dokvorlage_info_size;
        /// <summary>
        /// dokvorlage_info_visible is a fourth companion that only the info group has. Like the
        /// other flags it starts null, and it is not tied to whether dokvorlage_info holds text.
        /// </summary>
        private bool? _dokvorlage_info_visible;
        private string _dokvorlage_detailtitel;
        private bool? _dokvorlage_detailtitel_bold;
        private double? _dokvorlage_detailtitel_size;
        /// <summary>
        /// positiontitel and position have only _bold and _size members, with no text member of
        /// their own in this class.
        /// </summary>
        private bool? _dokvorlage_positiontitel_bold;
        private double? _dokvorlage_positiontitel_size;
        private bool? _dokvorlage_position_bold;
        private double? _dokvorlage_position_size;
        /// <summary>
        /// The key is a plain int; a new dokvorlage reports 0, the same value a dok reports in its
        /// own dokvorlage_id only when that has been set to 0, since dok's is nullable.
        /// </summary>
        public int dokvorlage_id { get { return this._dokvorlage_id; } set { this._dokvorlage_id = value; this.OnPropertyChanged("dokvorlage_id"); } }
        public string dokvorlage_name { get { return this._dokvorlage_name; } set { this._dokvorlage_name = value; this.OnPropertyChanged("dokvorlage_name"); } }
        public bool dokvorlage_deactivated { get { return this._dokvorlage_deactivated; } set { this._dokvorlage_deactivated = value; this.OnPropertyChanged("dokvorlage_deactivated"); } }
        public int? txt_doktype_id { get { return this._txt_doktype_id; } set { this._txt_doktype_id = value; this.OnPropertyChanged("txt_doktype_id"); } }
        public int? txt_font_id { get { return this._txt_font_id; } set { this._txt_font_id = value; this.OnPropertyChanged("txt_font_id"); } }
        public string dokvorlage_titel { get { return this._dokvorlage_titel; } set { this._dokvorlage_titel = value; this.OnPropertyChanged("dokvorlage_titel"); } }
        public string dokvorlage_header { get { return this._dokvorlage_header; } set { this._dokvorlage_header = value; this.OnPropertyChanged("dokvorlage_header"); } }
        public string dokvorlage_footer { get { return this._dokvorlage_footer; } set { this._dokvorlage_footer = value; this.OnPropertyChanged("dokvorlage_footer"); } }
        public string dokvorlage_gruss { get { return this._dokvorlage_gruss; } set { this._dokvorlage_gruss = value; this.OnPropertyChanged("dokvorlage_gruss"); } }
        public string dokvorlage_ort { get { return this._dokvorlage_ort; } set { this._dokvorlage_ort = value; this.OnPropertyChanged("dokvorlage_ort"); } }
        public string dokvorlage_email { get { return this._dokvorlage_email; } set { this._dokvorlage_email = value; this.OnPropertyChanged("dokvorlage_email"); } }
        public string dokvorlage_image { get { return this._dokvorlage_image; } set { this._dokvorlage_image = value; this.OnPropertyChanged("dokvorlage_image"); } }
        public string dokvorlage_reportheaderimage { get { return this._dokvorlage_reportheaderimage; } set { this._dokvorlage_reportheaderimage = value; this.OnPropertyChanged("dokvorlage_reportheaderimage"); } }
        public string dokvorlage_footerImage { get { return this._dokvorlage_footerImage; } set { this._dokvorlage_footerImage = value; this.OnPropertyChanged("dokvorlage_footerImage"); } }
        public string dokvorlage_watermarkPic { get { return this._dokvorlage_watermarkPic; } set { this._dokvorlage_watermarkPic = value; this.OnPropertyChanged("dokvorlage_watermarkPic"); } }
        public double? dokvorlage_watermarkOpacity { get { return this._dokvorlage_watermarkOpacity; } set { this._dokvorlage_watermarkOpacity = value; this.OnPropertyChanged("dokvorlage_watermarkOpacity"); } }
        public int? dokvorlage_leftMargin { get { return this._dokvorlage_leftMargin; } set { this._dokvorlage_leftMargin = value; this.OnPropertyChanged("dokvorlage_leftMargin"); } }
        public bool? dokvorlage_imageLeft { get { return this._dokvorlage_imageLeft; } set { this._dokvorlage_imageLeft = value; this.OnPropertyChanged("dokvorlage_imageLeft"); } }
        public bool? dokvorlage_addressLeft { get { return this._dokvorlage_addressLeft; } set { this._dokvorlage_addressLeft = value; this.OnPropertyChanged("dokvorlage_addressLeft"); } }
        public bool? dokvorlage_hidePrice { get { return this._dokvorlage_hidePrice; } set { this._dokvorlage_hidePrice = value; this.OnPropertyChanged("dokvorlage_hidePrice"); } }
        public bool dokvorlage_hideDetailPrice { get { return this._dokvorlage_hideDetailPrice; } set { this._dokvorlage_hideDetailPrice = value; this.OnPropertyChanged("dokvorlage_hideDetailPrice"); } }
        public bool? dokvorlage_printPositionTotal { get { return this._dokvorlage_printPositionTotal; } set { this._dokvorlage_printPositionTotal = value; this.OnPropertyChanged("dokvorlage_printPositionTotal"); } }
        public string dokvorlage_kundeadr { get { return this._dokvorlage_kundeadr; } set { this._dokvorlage_kundeadr = value; this.OnPropertyChanged("dokvorlage_kundeadr"); } }
        public bool? dokvorlage_kundeadr_bold { get { return this._dokvorlage_kundeadr_bold; } set { this._dokvorlage_kundeadr_bold = value; this.OnPropertyChanged("dokvorlage_kundeadr_bold"); } }
        public double? dokvorlage_kundeadr_size { get { return this._dokvorlage_kundeadr_size; } set { this._dokvorlage_kundeadr_size = value; this.OnPropertyChanged("dokvorlage_kundeadr_size"); } }
        public string dokvorlage_rechnungadr { get { return this._dokvorlage_rechnungadr; } set { this._dokvorlage_rechnungadr = value; this.OnPropertyChanged("dokvorlage_rechnungadr"); } }
        public string dokvorlage_bez { get { return this._dokvorlage_bez; } set { this._dokvorlage_bez = value; this.OnPropertyChanged("dokvorlage_bez"); } }
        public bool? dokvorlage_bez_bold { get { return this._dokvorlage_bez_bold; } set { this._dokvorlage_bez_bold = value; this.OnPropertyChanged("dokvorlage_bez_bold"); } }
        public double? dokvorlage_bez_size { get { return this._dokvorlage_bez_size; } set { this._dokvorlage_bez_size = value; this.OnPropertyChanged("dokvorlage_bez_size"); } }
        public string dokvorlage_info { get { return this._dokvorlage_info; } set { this._dokvorlage_info = value; this.OnPropertyChanged("dokvorlage_info"); } }
        public bool? dokvorlage_info_bold { get { return this._dokvorlage_info_bold; } set { this._dokvorlage_info_bold = value; this.OnPropertyChanged("dokvorlage_info_bold"); } }
        public double? dokvorlage_info_size { get { return this._dokvorlage_info_size; } set { this._dokvorlage_info_size = value; this.OnPropertyChanged("dokvorlage_info_size"); } }
        public bool? dokvorlage_info_visible { get { return this._dokvorlage_info_visible; } set { this._dokvorlage_info_visible = value; this.OnPropertyChanged("dokvorlage_info_visible"); } }
        public string dokvorlage_detailtitel { get { return this._dokvorlage_detailtitel; } set { this._dokvorlage_detailtitel = value; this.OnPropertyChanged("dokvorlage_detailtitel"); } }
        public bool? dokvorlage_detailtitel_bold { get { return this._dokvorlage_detailtitel_bold; } set { this._dokvorlage_detailtitel_bold = value; this.OnPropertyChanged("dokvorlage_detailtitel_bold"); } }
        public double? dokvorlage_detailtitel_size { get { return this._dokvorlage_detailtitel_size; } set { this._dokvorlage_detailtitel_size = value; this.OnPropertyChanged("dokvorlage_detailtitel_size"); } }
        public bool? dokvorlage_positiontitel_bold { get { return this._dokvorlage_positiontitel_bold; } set { this._dokvorlage_positiontitel_bold = value; this.OnPropertyChanged("dokvorlage_positiontitel_bold"); } }
        public double? dokvorlage_positiontitel_size { get { return this._dokvorlage_positiontitel_size; } set { this._dokvorlage_positiontitel_size = value; this.OnPropertyChanged("dokvorlage_positiontitel_size"); } }
        public bool? dokvorlage_position_bold { get { return this._dokvorlage_position_bold; } set { this._dokvorlage_position_bold = value; this.OnPropertyChanged("dokvorlage_position_bold"); } }
        public double? dokvorlage_position_size { get { return this._dokvorlage_position_size; } set { this._dokvorlage_position_size = value; this.OnPropertyChanged("dokvorlage_position_size"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With many members, copying settings from one dokvorlage to another raises one
        /// notification per assigned property; nothing here groups them into a single event.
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
    /// Entity for the "fahrzeug" set: an int key with two strings, fahrzeug_nr and fahrzeug_typ,
    /// both stored as assigned and both possibly null.
    /// </summary>
    [EntitySetAttribute("fahrzeug")]
    [DataServiceKeyAttribute("fahrzeug_id")]
    public class fahrzeug : INotifyPropertyChanged
    {
        private int _fahrzeug_id;
        private string _fahrzeug_nr;
        private string _fahrzeug_typ;
        public int fahrzeug_id { get { return this._fahrzeug_id; } set { this._fahrzeug_id = value; this.OnPropertyChanged("fahrzeug_id"); } }
        public string fahrzeug_nr { get { return this._fahrzeug_nr; } set { this._fahrzeug_nr = value; this.OnPropertyChanged("fahrzeug_nr"); } }
        public string fahrzeug_typ { get { return this._fahrzeug_typ; } set { this._fahrzeug_typ = value; this.OnPropertyChanged("fahrzeug_typ"); } }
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
    /// Entity for the "favoriten" set. It pairs a user_id with a proj_id as two non-nullable ints,
    /// and nothing in the class stops duplicate pairs.
    /// </summary>
    [EntitySetAttribute("favoriten")]
    [DataServiceKeyAttribute("favoriten_id")]
    public class favoriten : INotifyPropertyChanged
    {
        private int _favoriten_id;
        /// <summary>
        /// Both ints start at 0 on a new instance, so a favoriten built but not filled in carries 0
        /// for both user_id and proj_id.
        /// </summary>
        private int _user_id;
        private int _proj_id;
        public int favoriten_id { get { return this._favoriten_id; } set { this._favoriten_id = value; this.OnPropertyChanged("favoriten_id"); } }
        public int user_id { get { return this._user_id; } set { this._user_id = value; this.OnPropertyChanged("user_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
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
    /// Entity for the "kat" set: key, two strings, an optional kat_idto and a kat_inhalt string.
    /// </summary>
    [EntitySetAttribute("kat")]
    [DataServiceKeyAttribute("kat_id")]
    public class kat : INotifyPropertyChanged
    {
        private int _kat_id;
        private string _kat_name;
        private string _kat_sys;
        /// <summary>
        /// kat_idto is an int? named like this class's own key. Null means no value, and no check
        /// prevents it from equalling kat_id or from forming a loop across rows.
        /// </summary>
        private int? _kat_idto;
        private string _kat_inhalt;
        public int kat_id { get { return this._kat_id; } set { this._kat_id = value; this.OnPropertyChanged("kat_id"); } }
        public string kat_name { get { return this._kat_name; } set { this._kat_name = value; this.OnPropertyChanged("kat_name"); } }
        public string kat_sys { get { return this._kat_sys; } set { this._kat_sys = value; this.OnPropertyChanged("kat_sys"); } }
        public int? kat_idto { get { return this._kat_idto; } set { this._kat_idto = value; this.OnPropertyChanged("kat_idto"); } }
        public string kat_inhalt { get { return this._kat_inhalt; } set { this._kat_inhalt = value; this.OnPropertyChanged("kat_inhalt"); } }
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
    /// Entity for the "kreditor" set. kreditorhead_id is a non-nullable int named like
    /// kreditorhead's key, while art_id_projabschnitt is optional.
    /// </summary>
    [EntitySetAttribute("kreditor")]
    [DataServiceKeyAttribute("kreditor_id")]
    public class kreditor : INotifyPropertyChanged
    {
        private int _kreditor_id;
        private int _kreditorhead_id;
        private int? _art_id_projabschnitt;
        /// <summary>
        /// An optional double amount. Adding rows in memory requires handling null, since null plus
        /// any number gives null.
        /// </summary>
        private double? _kreditor_bruttobetrag;
        private string _kreditor_bemerkung;
        public int kreditor_id { get { return this._kreditor_id; } set { this._kreditor_id = value; this.OnPropertyChanged("kreditor_id"); } }
        public int kreditorhead_id { get { return this._kreditorhead_id; } set { this._kreditorhead_id = value; this.OnPropertyChanged("kreditorhead_id"); } }
        public int? art_id_projabschnitt { get { return this._art_id_projabschnitt; } set { this._art_id_projabschnitt = value; this.OnPropertyChanged("art_id_projabschnitt"); } }
        public double? kreditor_bruttobetrag { get { return this._kreditor_bruttobetrag; } set { this._kreditor_bruttobetrag = value; this.OnPropertyChanged("kreditor_bruttobetrag"); } }
        public string kreditor_bemerkung { get { return this._kreditor_bemerkung; } set { this._kreditor_bemerkung = value; this.OnPropertyChanged("kreditor_bemerkung"); } }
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
    /// Entity for the "kreditordetail" set with nothing but its int key. It carries the same
    /// attribute pair and notification plumbing as the larger classes.
    /// </summary>
    [EntitySetAttribute("kreditordetail")]
    [DataServiceKeyAttribute("kreditordetail_id")]
    public class kreditordetail : INotifyPropertyChanged
    {
        private int _kreditordetail_id;
        /// <summary>
        /// With a single property, the only notification this class can raise is
        /// "kreditordetail_id".
        /// </summary>
        public int kreditordetail_id { get { return this._kreditordetail_id; } set { this._kreditordetail_id = value; this.OnPropertyChanged("kreditordetail_id"); } }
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
    /// Entity for the "kreditorhead" set. A new instance starts with kreditorhead_datum at
    /// DateTime.MinValue, the key, projstrukt_id and txt_id_status at 0, and adr_id and dok_id
    /// null.
    /// </summary>
    [EntitySetAttribute("kreditorhead")]
    [DataServiceKeyAttribute("kreditorhead_id")]
    public class kreditorhead : INotifyPropertyChanged
    {
        private int _kreditorhead_id;
        private string _kreditorhead_nr;
        private DateTime _kreditorhead_datum;
        /// <summary>
        /// kreditorhead_rechnungsbetrag and kreditorhead_skonto are stored independently. No
        /// computation between them, or against the kreditor_bruttobetrag values of kreditor rows,
        /// happens here.
        /// </summary>
        private double? _kreditorhead_rechnungsbetrag;
        private double? _kreditorhead_skonto;
        /// <summary>
        /// bool?, so there are three states; compare with == true before using it in a condition.
        /// </summary>
        private bool? _kreditorhead_manuel;
        private int? _kreditorhead_topalRechnungsId;
        private int? _adr_id;
        private int? _dok_id;
        private int _projstrukt_id;
        private int _txt_id_status;
        public int kreditorhead_id { get { return this._kreditorhead_id; } set { this._kreditorhead_id = value; this.OnPropertyChanged("kreditorhead_id"); } }
        public string kreditorhead_nr { get { return this._kreditorhead_nr; } set { this._kreditorhead_nr = value; this.OnPropertyChanged("kreditorhead_nr"); } }
        public DateTime kreditorhead_datum { get { return this._kreditorhead_datum; } set { this._kreditorhead_datum = value; this.OnPropertyChanged("kreditorhead_datum"); } }
        public double? kreditorhead_rechnungsbetrag { get { return this._kreditorhead_rechnungsbetrag; } set { this._kreditorhead_rechnungsbetrag = value; this.OnPropertyChanged("kreditorhead_rechnungsbetrag"); } }
        public double? kreditorhead_skonto { get { return this._kreditorhead_skonto; } set { this._kreditorhead_skonto = value; this.OnPropertyChanged("kreditorhead_skonto"); } }
        public bool? kreditorhead_manuel { get { return this._kreditorhead_manuel; } set { this._kreditorhead_manuel = value; this.OnPropertyChanged("kreditorhead_manuel"); } }
        public int? kreditorhead_topalRechnungsId { get { return this._kreditorhead_topalRechnungsId; } set { this._kreditorhead_topalRechnungsId = value; this.OnPropertyChanged("kreditorhead_topalRechnungsId"); } }
        public int? adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public int? dok_id { get { return this._dok_id; } set { this._dok_id = value; this.OnPropertyChanged("dok_id"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        /// <summary>
        /// txt_id_status is non-nullable here, unlike dok's nullable txt_status_id, so every
        /// kreditorhead carries some status value, 0 until one is assigned.
        /// </summary>
        public int txt_id_status { get { return this._txt_id_status; } set { this._txt_id_status = value; this.OnPropertyChanged("txt_id_status"); } }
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
    /// Entity for the "kurs" set. It holds a non-nullable txt_id_waehrung with an optional date and
    /// value. Nothing here orders rows by date or picks one for a given day.
    /// </summary>
    [EntitySetAttribute("kurs")]
    [DataServiceKeyAttribute("kurs_id")]
    public class kurs : INotifyPropertyChanged
    {
        private int _kurs_id;
        private int _txt_id_waehrung;
        private DateTime? _kurs_date;
        /// <summary>
        /// A double? value. Dividing by it requires a null check and a zero check, since double
        /// division by 0 yields infinity rather than throwing.
        /// </summary>
        private double? _kurs_value;
        public int kurs_id { get { return this._kurs_id; } set { this._kurs_id = value; this.OnPropertyChanged("kurs_id"); } }
        public int txt_id_waehrung { get { return this._txt_id_waehrung; } set { this._txt_id_waehrung = value; this.OnPropertyChanged("txt_id_waehrung"); } }
        public DateTime? kurs_date { get { return this._kurs_date; } set { this._kurs_date = value; this.OnPropertyChanged("kurs_date"); } }
        public double? kurs_value { get { return this._kurs_value; } set { this._kurs_value = value; this.OnPropertyChanged("kurs_value"); } }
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
    /// Entity for the "letzteprojekte" set: user_id, proj_id and a non-nullable DateTime
    /// letzter_aufruf.
    /// </summary>
    [EntitySetAttribute("letzteprojekte")]
    [DataServiceKeyAttribute("letzteprojekte_id")]
    public class letzteprojekte : INotifyPropertyChanged
    {
        private int _letzteprojekte_id;
        private int _user_id;
        private int _proj_id;
        private DateTime _letzter_aufruf;
        public int letzteprojekte_id { get { return this._letzteprojekte_id; } set { this._letzteprojekte_id = value; this.OnPropertyChanged("letzteprojekte_id"); } }
        public int user_id { get { return this._user_id; } set { this._user_id = value; this.OnPropertyChanged("user_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        /// <summary>
        /// The setter stores the DateTime exactly as passed; it does not stamp the current time
        /// itself. A new instance reads DateTime.MinValue.
        /// </summary>
        public DateTime letzter_aufruf { get { return this._letzter_aufruf; } set { this._letzter_aufruf = value; this.OnPropertyChanged("letzter_aufruf"); } }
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
    /// Entity for the "lohngruppe" set. lohngruppe_betrag is a non-nullable double, so it cannot be
    /// absent and starts at 0.0.
    /// </summary>
    [EntitySetAttribute("lohngruppe")]
    [DataServiceKeyAttribute("lohngruppe_id")]
    public class lohngruppe : INotifyPropertyChanged
    {
        private int _lohngruppe_id;
        private string _lohngruppe_name;
        private double _lohngruppe_betrag;
        /// <summary>
        /// lohngruppe_aktiv is a plain bool and starts false; a new lohngruppe reads as inactive
        /// until it is set.
        /// </summary>
        private bool _lohngruppe_aktiv;
        public int lohngruppe_id { get { return this._lohngruppe_id; } set { this._lohngruppe_id = value; this.OnPropertyChanged("lohngruppe_id"); } }
        public string lohngruppe_name { get { return this._lohngruppe_name; } set { this._lohngruppe_name = value; this.OnPropertyChanged("lohngruppe_name"); } }
        public double lohngruppe_betrag { get { return this._lohngruppe_betrag; } set { this._lohngruppe_betrag = value; this.OnPropertyChanged("lohngruppe_betrag"); } }
        public bool lohngruppe_aktiv { get { return this._lohngruppe_aktiv; } set { this._lohngruppe_aktiv = value; this.OnPropertyChanged("lohngruppe_aktiv"); } }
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
    /// Entity for the "mandant" set: a name, several strings, an optional default flag, an optional
    /// double and an optional standort_id.
    /// </summary>
    [EntitySetAttribute("mandant")]
    [DataServiceKeyAttribute("mandant_id")]
    public class mandant : INotifyPropertyChanged
    {
        private int _mandant_id;
        private string _mandant_name;
        /// <summary>
        /// bool?, so tests need == true. Nothing in this class ensures that only one mandant row
        /// has it set.
        /// </summary>
        private bool? _mandant_default;
        private string _mandant_konto;
        private string _mandant_esrid;
        private string _mandant_debitor;
        private string _mandant_debitorEuro;
        /// <summary>
        /// An optional double, stored independently of the strings above it; nothing here computes
        /// it from them.
        /// </summary>
        private double? _mandant_kursEuro;
        private int? _standort_id;
        public int mandant_id { get { return this._mandant_id; } set { this._mandant_id = value; this.OnPropertyChanged("mandant_id"); } }
        public string mandant_name { get { return this._mandant_name; } set { this._mandant_name = value; this.OnPropertyChanged("mandant_name"); } }
        public bool? mandant_default { get { return this._mandant_default; } set { this._mandant_default = value; this.OnPropertyChanged("mandant_default"); } }
        public string mandant_konto { get { return this._mandant_konto; } set { this._mandant_konto = value; this.OnPropertyChanged("mandant_konto"); } }
        public string mandant_esrid { get { return this._mandant_esrid; } set { this._mandant_esrid = value; this.OnPropertyChanged("mandant_esrid"); } }
        public string mandant_debitor { get { return this._mandant_debitor; } set { this._mandant_debitor = value; this.OnPropertyChanged("mandant_debitor"); } }
        public string mandant_debitorEuro { get { return this._mandant_debitorEuro; } set { this._mandant_debitorEuro = value; this.OnPropertyChanged("mandant_debitorEuro"); } }
        public double? mandant_kursEuro { get { return this._mandant_kursEuro; } set { this._mandant_kursEuro = value; this.OnPropertyChanged("mandant_kursEuro"); } }
        public int? standort_id { get { return this._standort_id; } set { this._standort_id = value; this.OnPropertyChanged("standort_id"); } }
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
    /// Entity for the "mobilie" set. Every member except the key is nullable, so a fresh mobilie
    /// has only mobilie_id at 0.
    /// </summary>
    [EntitySetAttribute("mobilie")]
    [DataServiceKeyAttribute("mobilie_id")]
    public class mobilie : INotifyPropertyChanged
    {
        private int _mobilie_id;
        private int? _art_id;
        private int? _art_id_projabschnitt;
        private int? _projstrukt_id;
        private int? _std_id;
        private DateTime? _mobilie_datum;
        /// <summary>
        /// mobilie_total is stored as its own double? and is not computed from mobilie_anzahl,
        /// mobilie_ekp or mobilie_gkz. Setting those raises only their own notifications and leaves
        /// mobilie_total unchanged.
        /// </summary>
        private double? _mobilie_anzahl;
        private double? _mobilie_ekp;
        private double? _mobilie_gkz;
        private double? _mobilie_total;
        public int mobilie_id { get { return this._mobilie_id; } set { this._mobilie_id = value; this.OnPropertyChanged("mobilie_id"); } }
        public int? art_id { get { return this._art_id; } set { this._art_id = value; this.OnPropertyChanged("art_id"); } }
        public int? art_id_projabschnitt { get { return this._art_id_projabschnitt; } set { this._art_id_projabschnitt = value; this.OnPropertyChanged("art_id_projabschnitt"); } }
        public int? projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public int? std_id { get { return this._std_id; } set { this._std_id = value; this.OnPropertyChanged("std_id"); } }
        public DateTime? mobilie_datum { get { return this._mobilie_datum; } set { this._mobilie_datum = value; this.OnPropertyChanged("mobilie_datum"); } }
        public double? mobilie_anzahl { get { return this._mobilie_anzahl; } set { this._mobilie_anzahl = value; this.OnPropertyChanged("mobilie_anzahl"); } }
        public double? mobilie_ekp { get { return this._mobilie_ekp; } set { this._mobilie_ekp = value; this.OnPropertyChanged("mobilie_ekp"); } }
        public double? mobilie_gkz { get { return this._mobilie_gkz; } set { this._mobilie_gkz = value; this.OnPropertyChanged("mobilie_gkz"); } }
        public double? mobilie_total { get { return this._mobilie_total; } set { this._mobilie_total = value; this.OnPropertyChanged("mobilie_total"); } }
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
    /// Entity for the "mobilienberechtigung" set. It pairs a per_id with an art_id, both
    /// non-nullable ints named like keys. Duplicate pairs are not prevented here.
    /// </summary>
    [EntitySetAttribute("mobilienberechtigung")]
    [DataServiceKeyAttribute("mobilienberechtigung_id")]
    public class mobilienberechtigung : INotifyPropertyChanged
    {
        private int _mobilienberechtigung_id;
        private int _per_id;
        private int _art_id;
        public int mobilienberechtigung_id { get { return this._mobilienberechtigung_id; } set { this._mobilienberechtigung_id = value; this.OnPropertyChanged("mobilienberechtigung_id"); } }
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public int art_id { get { return this._art_id; } set { this._art_id = value; this.OnPropertyChanged("art_id"); } }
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
    /// Entity for the "mwst" set. Each row holds a non-nullable mwsthead_id, a code, a rate and a
    /// von/bis pair of dates.
    /// </summary>
    [EntitySetAttribute("mwst")]
    [DataServiceKeyAttribute("mwst_id")]
    public class mwst : INotifyPropertyChanged
    {
        private int _mwst_id;
        private int _mwsthead_id;
        private string _mwst_code;
        /// <summary>
        /// mwst_satz is a plain double stored as given, with no range check, so any value including
        /// negatives is accepted.
        /// </summary>
        private double _mwst_satz;
        /// <summary>
        /// mwst_von and mwst_bis are non-nullable and stored separately, with no check here that
        /// von precedes bis. A new instance has both at DateTime.MinValue, so an open-ended period
        /// cannot be expressed with null.
        /// </summary>
        private DateTime _mwst_von;
        private DateTime _mwst_bis;
        public int mwst_id { get { return this._mwst_id; } set { this._mwst_id = value; this.OnPropertyChanged("mwst_id"); } }
        public int mwsthead_id { get { return this._mwsthead_id; } set { this._mwsthead_id = value; this.OnPropertyChanged("mwsthead_id"); } }
        public string mwst_code { get { return this._mwst_code; } set { this._mwst_code = value; this.OnPropertyChanged("mwst_code"); } }
        public double mwst_satz { get { return this._mwst_satz; } set { this._mwst_satz = value; this.OnPropertyChanged("mwst_satz"); } }
        public DateTime mwst_von { get { return this._mwst_von; } set { this._mwst_von = value; this.OnPropertyChanged("mwst_von"); } }
        public DateTime mwst_bis { get { return this._mwst_bis; } set { this._mwst_bis = value; this.OnPropertyChanged("mwst_bis"); } }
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
    /// Entity for the "mwsthead" set: an int key and a name. Its key shares its name and type with
    /// the mwsthead_id held by mwst rows, with no navigation property between them.
    /// </summary>
    [EntitySetAttribute("mwsthead")]
    [DataServiceKeyAttribute("mwsthead_id")]
    public class mwsthead : INotifyPropertyChanged
    {
        private int _mwsthead_id;
        private string _mwsthead_name;
        public int mwsthead_id { get { return this._mwsthead_id; } set { this._mwsthead_id = value; this.OnPropertyChanged("mwsthead_id"); } }
        public string mwsthead_name { get { return this._mwsthead_name; } set { this._mwsthead_name = value; this.OnPropertyChanged("mwsthead_name"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same null-guarded raise as the rest. A mwsthead raises notifications only for its own
        /// two properties, never for related mwst rows.
        /// </summary>
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
