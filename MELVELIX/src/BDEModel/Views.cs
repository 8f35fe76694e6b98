/*
 * Declares client-side entity types for the WCF Data Services client, one class per entity set
 * named in its EntitySetAttribute, each holding the columns of one row as private backing fields
 * behind public properties. Every property setter first stores the value in its field and then
 * calls the class's own OnPropertyChanged with the property's name as a string literal, which
 * raises PropertyChanged only when a handler is attached. DataServiceKeyAttribute names the
 * property or properties whose values together identify a row to the client, which builds entity
 * URIs from them and matches materialized rows to objects it already tracks. The classes share no
 * state and never call one another; nothing here validates, converts or compares values, so every
 * assignment notifies and Nullable types mark the only value-typed columns that can arrive without
 * a value.
 */
namespace BDEModel
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Common;

    /// <summary>
    /// Rows of the v_abzug set are identified by abzug_id alone, so the client addresses one as
    /// v_abzug(12); two rows that both carried abzug_id 12 would resolve to a single tracked
    /// object.
    /// </summary>
    [EntitySetAttribute("v_abzug")]
    [DataServiceKeyAttribute("abzug_id")]
    public class v_abzug : INotifyPropertyChanged
    {
        /// <summary>
        /// This class declares no constructor, so a new instance starts with 0 in the int and
        /// double fields, false in the bool fields and null in the string and Nullable fields, and
        /// raises no notification until a setter runs.
        /// </summary>
        private int _abzug_id;
        private int _proj_id;
        private int _projstrukt_id;
        private string _projstrukt_name;
        /// <summary>
        /// _txt_projstatus_id is the only Nullable value field here, so it alone can hold a missing
        /// value; a null arriving for abzug_pos, abzug_value or the bool flags has no place to go
        /// in a non-nullable field and the client materializer fails on that row.
        /// </summary>
        private Nullable<int> _txt_projstatus_id;
        private bool _abzug_fix;
        private int _abzug_pos;
        private string _abzug_text;
        /// <summary>
        /// _abzug_value is a binary double, so sums carry rounding error: adding 0.1 and 0.2 gives
        /// 0.30000000000000004, and an equality test against 0.3 is false unless the result is
        /// rounded or compared with a tolerance.
        /// </summary>
        private double _abzug_value;
        private bool _abzug_mitMwst;
        /// <summary>
        /// The setter assigns before it notifies, so a handler that reads abzug_id sees the new
        /// value; there is no old-versus-new check, so assigning 12 over 12 still raises
        /// PropertyChanged for "abzug_id".
        /// </summary>
        public int abzug_id { get { return this._abzug_id; } set { this._abzug_id = value; this.OnPropertyChanged("abzug_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        /// <summary>
        /// Strings are stored as given, including null or empty, since the setter neither trims nor
        /// checks them.
        /// </summary>
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public Nullable<int> txt_projstatus_id { get { return this._txt_projstatus_id; } set { this._txt_projstatus_id = value; this.OnPropertyChanged("txt_projstatus_id"); } }
        public bool abzug_fix { get { return this._abzug_fix; } set { this._abzug_fix = value; this.OnPropertyChanged("abzug_fix"); } }
        public int abzug_pos { get { return this._abzug_pos; } set { this._abzug_pos = value; this.OnPropertyChanged("abzug_pos"); } }
        public string abzug_text { get { return this._abzug_text; } set { this._abzug_text = value; this.OnPropertyChanged("abzug_text"); } }
        public double abzug_value { get { return this._abzug_value; } set { this._abzug_value = value; this.OnPropertyChanged("abzug_value"); } }
        public bool abzug_mitMwst { get { return this._abzug_mitMwst; } set { this._abzug_mitMwst = value; this.OnPropertyChanged("abzug_mitMwst"); } }
        /// <summary>
        /// A field-like event: it stays null until a handler is added, which is why
        /// OnPropertyChanged tests it before invoking.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The ?. operator makes this a no-op when nobody subscribes; otherwise handlers run
        /// synchronously inside the setter, each receiving a fresh PropertyChangedEventArgs. The
        /// name passed in must equal the property name exactly, because bindings match on that
        /// string; it is a literal, so renaming a property without editing the literal breaks
        /// notification for it. Being protected virtual, a subclass can override it to see every
        /// change.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The key pairs adr_id with proj_id, giving URIs of the form
    /// v_adressprojekte(adr_id=5,proj_id=9); one adr_id may appear with many proj_id values and the
    /// reverse, and only the pair has to be unique.
    /// </summary>
    [EntitySetAttribute("v_adressprojekte")]
    [DataServiceKeyAttribute("adr_id", "proj_id")]
    public class v_adressprojekte : INotifyPropertyChanged
    {
        /// <summary>
        /// Both key fields are plain ints, so each row must carry a value for them; on a new
        /// instance they read 0 until set.
        /// </summary>
        private int _adr_id;
        private int _proj_id;
        private string _gui_name;
        /// <summary>
        /// _proj_onlyPl is a non-nullable bool and therefore reads false both when the row says
        /// false and on a fresh object that has not been filled yet.
        /// </summary>
        private bool _proj_onlyPl;
        public int adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        /// <summary>
        /// If an instance sits in a DataServiceCollection, the event raised here is what marks the
        /// entity as modified, so even reassigning an unchanged name makes it part of the next
        /// save.
        /// </summary>
        public string gui_name { get { return this._gui_name; } set { this._gui_name = value; this.OnPropertyChanged("gui_name"); } }
        public bool proj_onlyPl { get { return this._proj_onlyPl; } set { this._proj_onlyPl = value; this.OnPropertyChanged("proj_onlyPl"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Handlers run before the setter returns; if one throws, the exception leaves through the
        /// setter while the field already holds the new value, and handlers later in the invocation
        /// list are skipped.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Identity rests on proj_id and projstrukt_id only, while the other id columns are Nullable;
    /// if the set ever returns several rows for one pair, the client sees them as one entity, and
    /// under the default append-only merge the first materialized values are the ones kept.
    /// </summary>
    [EntitySetAttribute("v_checkdeleteprojstrukt")]
    [DataServiceKeyAttribute("proj_id", "projstrukt_id")]
    public class v_checkdeleteprojstrukt : INotifyPropertyChanged
    {
        /// <summary>
        /// The two key fields are the only non-nullable value fields in this class.
        /// </summary>
        private int _proj_id;
        private int _projstrukt_id;
        /// <summary>
        /// Each further id column is Nullable&lt;int&gt;: HasValue tells whether the column had a
        /// value, and reading Value on an empty one throws InvalidOperationException, so use
        /// HasValue or GetValueOrDefault, which yields 0.
        /// </summary>
        private Nullable<int> _stuecklistehead_id;
        private string _stuecklistehead_name;
        private Nullable<int> _ticket_id;
        private Nullable<int> _mobilie_id;
        /// <summary>
        /// _art_name, like the other string fields, may be null independently of its neighbouring
        /// id column; nothing here keeps an id and its name in step.
        /// </summary>
        private string _art_name;
        private Nullable<int> _std_id;
        /// <summary>
        /// _std_datum is Nullable&lt;DateTime&gt;; comparisons against it are lifted, so std_datum
        /// &lt; someDate is false rather than an error when it has no value.
        /// </summary>
        private Nullable<DateTime> _std_datum;
        private Nullable<int> _dok_id;
        private string _dok_name;
        private Nullable<int> _kreditorhead_id;
        private string _kreditorhead_nr;
        /// <summary>
        /// Same store-then-notify setter as every property in this class; the literal "proj_id"
        /// must stay equal to the property name.
        /// </summary>
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public Nullable<int> stuecklistehead_id { get { return this._stuecklistehead_id; } set { this._stuecklistehead_id = value; this.OnPropertyChanged("stuecklistehead_id"); } }
        public string stuecklistehead_name { get { return this._stuecklistehead_name; } set { this._stuecklistehead_name = value; this.OnPropertyChanged("stuecklistehead_name"); } }
        public Nullable<int> ticket_id { get { return this._ticket_id; } set { this._ticket_id = value; this.OnPropertyChanged("ticket_id"); } }
        public Nullable<int> mobilie_id { get { return this._mobilie_id; } set { this._mobilie_id = value; this.OnPropertyChanged("mobilie_id"); } }
        public string art_name { get { return this._art_name; } set { this._art_name = value; this.OnPropertyChanged("art_name"); } }
        public Nullable<int> std_id { get { return this._std_id; } set { this._std_id = value; this.OnPropertyChanged("std_id"); } }
        /// <summary>
        /// Assigning null is allowed and raises PropertyChanged like any other value.
        /// </summary>
        public Nullable<DateTime> std_datum { get { return this._std_datum; } set { this._std_datum = value; this.OnPropertyChanged("std_datum"); } }
        public Nullable<int> dok_id { get { return this._dok_id; } set { this._dok_id = value; this.OnPropertyChanged("dok_id"); } }
        public string dok_name { get { return this._dok_name; } set { this._dok_name = value; this.OnPropertyChanged("dok_name"); } }
        public Nullable<int> kreditorhead_id { get { return this._kreditorhead_id; } set { this._kreditorhead_id = value; this.OnPropertyChanged("kreditorhead_id"); } }
        public string kreditorhead_nr { get { return this._kreditorhead_nr; } set { this._kreditorhead_nr = value; this.OnPropertyChanged("kreditorhead_nr"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property only when at least one handler is
        /// attached.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The key combines projstrukt_id_master and art_id_projabschnitt, both ints, e.g.
    /// v_createStueckliste(projstrukt_id_master=4,art_id_projabschnitt=21); art_id is separate from
    /// the key and may be empty.
    /// </summary>
    [EntitySetAttribute("v_createStueckliste")]
    [DataServiceKeyAttribute("projstrukt_id_master", "art_id_projabschnitt")]
    public class v_createStueckliste : INotifyPropertyChanged
    {
        /// <summary>
        /// With no constructor, a new instance has 0 in both key fields and null everywhere else.
        /// </summary>
        private int _projstrukt_id_master;
        private int _art_id_projabschnitt;
        private string _abschnittName;
        private string _art_name;
        private string _stamm;
        /// <summary>
        /// _art_id is Nullable&lt;int&gt; while art_id_projabschnitt is a plain int, so only the
        /// latter is guaranteed to carry a number.
        /// </summary>
        private Nullable<int> _art_id;
        private string _art_nr;
        private string _txt_name;
        private string _art_verpackungseinheit;
        /// <summary>
        /// The three quantity and price fields are Nullable&lt;double&gt;. C# lifts arithmetic over
        /// them: istMenge 3 times art_ekp 2.5 gives 7.5, but if either side is null the product is
        /// null, not 0, and a Sum over such values skips the nulls.
        /// </summary>
        private Nullable<double> _istMenge;
        private Nullable<double> _art_ekp;
        private Nullable<double> _art_gkz;
        public int projstrukt_id_master { get { return this._projstrukt_id_master; } set { this._projstrukt_id_master = value; this.OnPropertyChanged("projstrukt_id_master"); } }
        public int art_id_projabschnitt { get { return this._art_id_projabschnitt; } set { this._art_id_projabschnitt = value; this.OnPropertyChanged("art_id_projabschnitt"); } }
        public string abschnittName { get { return this._abschnittName; } set { this._abschnittName = value; this.OnPropertyChanged("abschnittName"); } }
        public string art_name { get { return this._art_name; } set { this._art_name = value; this.OnPropertyChanged("art_name"); } }
        /// <summary>
        /// stamm is a free string, stored exactly as assigned.
        /// </summary>
        public string stamm { get { return this._stamm; } set { this._stamm = value; this.OnPropertyChanged("stamm"); } }
        public Nullable<int> art_id { get { return this._art_id; } set { this._art_id = value; this.OnPropertyChanged("art_id"); } }
        public string art_nr { get { return this._art_nr; } set { this._art_nr = value; this.OnPropertyChanged("art_nr"); } }
        public string txt_name { get { return this._txt_name; } set { this._txt_name = value; this.OnPropertyChanged("txt_name"); } }
        public string art_verpackungseinheit { get { return this._art_verpackungseinheit; } set { this._art_verpackungseinheit = value; this.OnPropertyChanged("art_verpackungseinheit"); } }
        /// <summary>
        /// Comparisons on Nullable&lt;double&gt; are lifted too, so istMenge &gt; 0 is false when
        /// istMenge is null; test HasValue first where an empty quantity has to be told apart from
        /// a zero one.
        /// </summary>
        public Nullable<double> istMenge { get { return this._istMenge; } set { this._istMenge = value; this.OnPropertyChanged("istMenge"); } }
        public Nullable<double> art_ekp { get { return this._art_ekp; } set { this._art_ekp = value; this.OnPropertyChanged("art_ekp"); } }
        public Nullable<double> art_gkz { get { return this._art_gkz; } set { this._art_gkz = value; this.OnPropertyChanged("art_gkz"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Nothing is raised while PropertyChanged has no subscriber.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The sole key is a DateTime, so two values on the same day but at different times of day are
    /// different keys, since DateTime equality compares the full tick count.
    /// </summary>
    [EntitySetAttribute("v_date")]
    [DataServiceKeyAttribute("date")]
    public class v_date : INotifyPropertyChanged
    {
        /// <summary>
        /// An unset _date holds DateTime.MinValue; the field cannot be null, so a row without a
        /// date cannot be represented.
        /// </summary>
        private DateTime _date;
        /// <summary>
        /// Raises "date" on each assignment, including one that stores the same instant again.
        /// </summary>
        public DateTime date { get { return this._date; } set { this._date = value; this.OnPropertyChanged("date"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Handlers get this instance as sender and can read the new date from it.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by dok_id, e.g. v_dok(31); projstrukt_id is Nullable and not part of the key, so a
    /// document row may carry no projstrukt_id.
    /// </summary>
    [EntitySetAttribute("v_dok")]
    [DataServiceKeyAttribute("dok_id")]
    public class v_dok : INotifyPropertyChanged
    {
        private int _dok_id;
        /// <summary>
        /// _projstrukt_id is Nullable&lt;int&gt;; code that joins v_dok to projstrukt-keyed types
        /// has to handle HasValue false.
        /// </summary>
        private Nullable<int> _projstrukt_id;
        private string _dokvorlage_typ;
        /// <summary>
        /// _dok_zahlungsBetrag and _dok_zahlungsDatum are independent Nullables; a row may have
        /// either, both or neither, and nothing here forces them to be set together.
        /// </summary>
        private Nullable<double> _dok_zahlungsBetrag;
        private Nullable<DateTime> _dok_zahlungsDatum;
        public int dok_id { get { return this._dok_id; } set { this._dok_id = value; this.OnPropertyChanged("dok_id"); } }
        public Nullable<int> projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        /// <summary>
        /// dokvorlage_typ is a string stored unchanged; comparing it to other strings is
        /// case-sensitive unless the caller chooses otherwise.
        /// </summary>
        public string dokvorlage_typ { get { return this._dokvorlage_typ; } set { this._dokvorlage_typ = value; this.OnPropertyChanged("dokvorlage_typ"); } }
        public Nullable<double> dok_zahlungsBetrag { get { return this._dok_zahlungsBetrag; } set { this._dok_zahlungsBetrag = value; this.OnPropertyChanged("dok_zahlungsBetrag"); } }
        public Nullable<DateTime> dok_zahlungsDatum { get { return this._dok_zahlungsDatum; } set { this._dok_zahlungsDatum = value; this.OnPropertyChanged("dok_zahlungsDatum"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine as the other classes in this namespace; it reports only the
        /// property name, not the old value.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// One row per doktemplate_id, e.g. v_doktemplate(8); txt_id_type and kunde_id are Nullable and
    /// not part of the key.
    /// </summary>
    [EntitySetAttribute("v_doktemplate")]
    [DataServiceKeyAttribute("doktemplate_id")]
    public class v_doktemplate : INotifyPropertyChanged
    {
        /// <summary>
        /// Only _doktemplate_id is a non-nullable value field, so it is the only column a row must
        /// always supply.
        /// </summary>
        private int _doktemplate_id;
        private string _doktemplate_name;
        /// <summary>
        /// _doktemplate_ext is kept as a raw string; the setter neither adds nor strips characters.
        /// </summary>
        private string _doktemplate_ext;
        private Nullable<int> _txt_id_type;
        private string _txt_name;
        private string _txt_art;
        /// <summary>
        /// _kunde_id is Nullable&lt;int&gt;, so code must be able to tell an empty value from an
        /// actual id 0, which GetValueOrDefault alone cannot do.
        /// </summary>
        private Nullable<int> _kunde_id;
        public int doktemplate_id { get { return this._doktemplate_id; } set { this._doktemplate_id = value; this.OnPropertyChanged("doktemplate_id"); } }
        public string doktemplate_name { get { return this._doktemplate_name; } set { this._doktemplate_name = value; this.OnPropertyChanged("doktemplate_name"); } }
        public string doktemplate_ext { get { return this._doktemplate_ext; } set { this._doktemplate_ext = value; this.OnPropertyChanged("doktemplate_ext"); } }
        public Nullable<int> txt_id_type { get { return this._txt_id_type; } set { this._txt_id_type = value; this.OnPropertyChanged("txt_id_type"); } }
        public string txt_name { get { return this._txt_name; } set { this._txt_name = value; this.OnPropertyChanged("txt_name"); } }
        public string txt_art { get { return this._txt_art; } set { this._txt_art = value; this.OnPropertyChanged("txt_art"); } }
        public Nullable<int> kunde_id { get { return this._kunde_id; } set { this._kunde_id = value; this.OnPropertyChanged("kunde_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event synchronously on the thread that ran the setter.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by favoriten_id, e.g. v_favoriten(3); user_id and proj_id are plain ints outside the
    /// key, so the same pair may occur under different favoriten_id values as far as this class is
    /// concerned.
    /// </summary>
    [EntitySetAttribute("v_favoriten")]
    [DataServiceKeyAttribute("favoriten_id")]
    public class v_favoriten : INotifyPropertyChanged
    {
        /// <summary>
        /// The three int fields cannot be null; a fresh instance reads 0 for each until filled.
        /// </summary>
        private int _favoriten_id;
        private int _user_id;
        private int _proj_id;
        /// <summary>
        /// proj_nr and proj_name are strings copied per row; changing one here affects only this
        /// object's field.
        /// </summary>
        private string _proj_nr;
        private string _proj_name;
        public int favoriten_id { get { return this._favoriten_id; } set { this._favoriten_id = value; this.OnPropertyChanged("favoriten_id"); } }
        public int user_id { get { return this._user_id; } set { this._user_id = value; this.OnPropertyChanged("user_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same store-then-notify pattern; subscribers learn which property changed but not its
        /// previous value.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Three ints form the key, so identity is per per_id, jahr and monat together: per_id 7 with
    /// monat 3 and per_id 7 with monat 4 in the same jahr are two distinct entities,
    /// v_JahresStd(per_id=7,jahr=…,monat=3) and v_JahresStd(per_id=7,jahr=…,monat=4).
    /// </summary>
    [EntitySetAttribute("v_JahresStd")]
    [DataServiceKeyAttribute("per_id", "jahr", "monat")]
    public class v_JahresStd : INotifyPropertyChanged
    {
        private int _per_id;
        private int _jahr;
        private int _monat;
        /// <summary>
        /// The three hour fields are Nullable&lt;double&gt;; adding sollstd and iststd yields null
        /// if either is empty, so totals built from them need GetValueOrDefault when an empty value
        /// should count as 0.
        /// </summary>
        private Nullable<double> _sollstd;
        private Nullable<double> _iststd;
        /// <summary>
        /// Subtracting lifted doubles keeps the sign: iststd 160.5 minus sollstd 168 gives -7.5,
        /// and stays null if either is missing.
        /// </summary>
        private Nullable<double> _ferienstd;
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public int jahr { get { return this._jahr; } set { this._jahr = value; this.OnPropertyChanged("jahr"); } }
        /// <summary>
        /// Nothing limits monat to any range; the setter stores whatever int it receives.
        /// </summary>
        public int monat { get { return this._monat; } set { this._monat = value; this.OnPropertyChanged("monat"); } }
        public Nullable<double> sollstd { get { return this._sollstd; } set { this._sollstd = value; this.OnPropertyChanged("sollstd"); } }
        public Nullable<double> iststd { get { return this._iststd; } set { this._iststd = value; this.OnPropertyChanged("iststd"); } }
        public Nullable<double> ferienstd { get { return this._ferienstd; } set { this._ferienstd = value; this.OnPropertyChanged("ferienstd"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Fires once per assignment, with no batching across several properties set in a row.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// One row per proj_id, e.g. v_kostenAufuOff(14); both cost columns are Nullable so they can be
    /// empty independently.
    /// </summary>
    [EntitySetAttribute("v_kostenAufuOff")]
    [DataServiceKeyAttribute("proj_id")]
    public class v_kostenAufuOff : INotifyPropertyChanged
    {
        private int _proj_id;
        /// <summary>
        /// Lifted difference: offertkosten 1200.5 minus auftragskosten 1000 gives 200.5, but null
        /// if either is empty; the double type carries binary rounding, so round before showing or
        /// comparing money-like values.
        /// </summary>
        private Nullable<double> _offertkosten;
        private Nullable<double> _auftragskosten;
        /// <summary>
        /// Setting proj_id on a tracked instance changes the value its key is read from, yet the
        /// setter does nothing beyond storing and notifying.
        /// </summary>
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public Nullable<double> offertkosten { get { return this._offertkosten; } set { this._offertkosten = value; this.OnPropertyChanged("offertkosten"); } }
        public Nullable<double> auftragskosten { get { return this._auftragskosten; } set { this._auftragskosten = value; this.OnPropertyChanged("auftragskosten"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// No handler attached means nothing happens beyond the field assignment.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    [EntitySetAttribute("v_kreditor")]
    [DataServiceKeyAttribute("kreditordetail_id")]
    public partial class v_kreditor : INotifyPropertyChanged
    {
        /// <summary>
        /// _dok_sharepointId is Nullable&lt;int&gt; and _dok_sharepointPath a string, so both can
        /// be absent and nothing here ties one to the other.
        /// </summary>
        private Nullable<int> _dok_sharepointId;
        private string _dok_sharepointPath;
        /// <summary>
        /// _kreditor_id, _kreditor_bruttobetrag and _proj_id are non-nullable, so every row
        /// materialized into this class must carry values for them; on a new instance they read 0.
        /// </summary>
        private int _kreditor_id;
        /// <summary>
        /// _kreditor_bruttobetrag is a double, with the usual binary rounding: summing 0.1 and 0.2
        /// gives 0.30000000000000004.
        /// </summary>
        private double _kreditor_bruttobetrag;
        private string _kreditor_bemerkung;
        /// <summary>
        /// _kreditorhead_manuel is Nullable&lt;bool&gt;, so it has three states; if
        /// (kreditorhead_manuel) does not compile, and a test must be written as == true or
        /// GetValueOrDefault(), which treats empty as false.
        /// </summary>
        private Nullable<bool> _kreditorhead_manuel;
        private string _kundenName;
        private int _proj_id;
        private string _projstrukt_name;
        /// <summary>
        /// _txt_projstatus_id is Nullable&lt;int&gt;, matching the same column in v_abzug and
        /// v_mobilie.
        /// </summary>
        private Nullable<int> _txt_projstatus_id;
        /// <summary>
        /// The setter stores and notifies in that order, so handlers observe the new id.
        /// </summary>
        public Nullable<int> dok_sharepointId { get { return this._dok_sharepointId; } set { this._dok_sharepointId = value; this.OnPropertyChanged("dok_sharepointId"); } }
        public string dok_sharepointPath { get { return this._dok_sharepointPath; } set { this._dok_sharepointPath = value; this.OnPropertyChanged("dok_sharepointPath"); } }
        public int kreditor_id { get { return this._kreditor_id; } set { this._kreditor_id = value; this.OnPropertyChanged("kreditor_id"); } }
        public double kreditor_bruttobetrag { get { return this._kreditor_bruttobetrag; } set { this._kreditor_bruttobetrag = value; this.OnPropertyChanged("kreditor_bruttobetrag"); } }
        public string kreditor_bemerkung { get { return this._kreditor_bemerkung; } set { this._kreditor_bemerkung = value; this.OnPropertyChanged("kreditor_bemerkung"); } }
        /// <summary>
        /// Assigning null clears the flag and still raises the event.
        /// </summary>
        public Nullable<bool> kreditorhead_manuel { get { return this._kreditorhead_manuel; } set { this._kreditorhead_manuel = value; this.OnPropertyChanged("kreditorhead_manuel"); } }
        public string kundenName { get { return this._kundenName; } set { this._kundenName = value; this.OnPropertyChanged("kundenName"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public Nullable<int> txt_projstatus_id { get { return this._txt_projstatus_id; } set { this._txt_projstatus_id = value; this.OnPropertyChanged("txt_projstatus_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Protected virtual, so a derived class can intercept every property notification of this
        /// type.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by kreditorhead_id alone, e.g. v_kreditorcheck(40); kreditorhead_nr is a string
    /// outside the key, so equal numbers do not merge two rows.
    /// </summary>
    [EntitySetAttribute("v_kreditorcheck")]
    [DataServiceKeyAttribute("kreditorhead_id")]
    public class v_kreditorcheck : INotifyPropertyChanged
    {
        /// <summary>
        /// Of the value fields only _dok_id and the three amounts are Nullable; _txt_id_status and
        /// _kreditorhead_datum must always be supplied.
        /// </summary>
        private int _kreditorhead_id;
        private string _kreditorhead_nr;
        private int _txt_id_status;
        private Nullable<int> _dok_id;
        /// <summary>
        /// _kreditorhead_datum is a non-nullable DateTime and reads DateTime.MinValue on a fresh
        /// object, a value that cannot be told apart from a real one without extra checks.
        /// </summary>
        private DateTime _kreditorhead_datum;
        /// <summary>
        /// Three Nullable&lt;double&gt; amounts; arithmetic over them propagates null, e.g.
        /// rechnungsbetrag 100 minus skonto null is null, while 100 minus 2 is 98.
        /// </summary>
        private Nullable<double> _kreditorhead_rechnungsbetrag;
        private Nullable<double> _kreditorhead_skonto;
        private Nullable<double> _kreditorhead_betrag;
        public int kreditorhead_id { get { return this._kreditorhead_id; } set { this._kreditorhead_id = value; this.OnPropertyChanged("kreditorhead_id"); } }
        public string kreditorhead_nr { get { return this._kreditorhead_nr; } set { this._kreditorhead_nr = value; this.OnPropertyChanged("kreditorhead_nr"); } }
        public int txt_id_status { get { return this._txt_id_status; } set { this._txt_id_status = value; this.OnPropertyChanged("txt_id_status"); } }
        public Nullable<int> dok_id { get { return this._dok_id; } set { this._dok_id = value; this.OnPropertyChanged("dok_id"); } }
        /// <summary>
        /// Notifies under the exact string "kreditorhead_datum", which bound controls use to
        /// refresh.
        /// </summary>
        public DateTime kreditorhead_datum { get { return this._kreditorhead_datum; } set { this._kreditorhead_datum = value; this.OnPropertyChanged("kreditorhead_datum"); } }
        public Nullable<double> kreditorhead_rechnungsbetrag { get { return this._kreditorhead_rechnungsbetrag; } set { this._kreditorhead_rechnungsbetrag = value; this.OnPropertyChanged("kreditorhead_rechnungsbetrag"); } }
        public Nullable<double> kreditorhead_skonto { get { return this._kreditorhead_skonto; } set { this._kreditorhead_skonto = value; this.OnPropertyChanged("kreditorhead_skonto"); } }
        public Nullable<double> kreditorhead_betrag { get { return this._kreditorhead_betrag; } set { this._kreditorhead_betrag = value; this.OnPropertyChanged("kreditorhead_betrag"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each raise allocates a new PropertyChangedEventArgs carrying only the property name.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// One row per proj_id, e.g. v_kundeNameHelp(14), carrying a single string next to it.
    /// </summary>
    [EntitySetAttribute("v_kundeNameHelp")]
    [DataServiceKeyAttribute("proj_id")]
    public class v_kundeNameHelp : INotifyPropertyChanged
    {
        private int _proj_id;
        /// <summary>
        /// _kundeName may be null; the setter stores it without substitution.
        /// </summary>
        private string _kundeName;
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        /// <summary>
        /// Raises "kundeName" even when the same string is reassigned.
        /// </summary>
        public string kundeName { get { return this._kundeName; } set { this._kundeName = value; this.OnPropertyChanged("kundeName"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscriber the call returns immediately.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The key is adr_id alone, so although rechnungsDatum and umsatz sit beside it, the client
    /// keeps at most one tracked row per adr_id; rows that differed only in rechnungsDatum would
    /// share identity.
    /// </summary>
    [EntitySetAttribute("v_kundenUmsatz")]
    [DataServiceKeyAttribute("adr_id")]
    public class v_kundenUmsatz : INotifyPropertyChanged
    {
        private int _adr_id;
        /// <summary>
        /// _rechnungsDatum is Nullable&lt;DateTime&gt;; sorting with LINQ OrderBy places null
        /// before any value.
        /// </summary>
        private Nullable<DateTime> _rechnungsDatum;
        /// <summary>
        /// _umsatz is Nullable&lt;double&gt;; LINQ Sum over such values ignores nulls and returns 0
        /// when every value is null, while Average returns null in that case.
        /// </summary>
        private Nullable<double> _umsatz;
        public int adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public Nullable<DateTime> rechnungsDatum { get { return this._rechnungsDatum; } set { this._rechnungsDatum = value; this.OnPropertyChanged("rechnungsDatum"); } }
        public Nullable<double> umsatz { get { return this._umsatz; } set { this._umsatz = value; this.OnPropertyChanged("umsatz"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same synchronous notification as the other classes.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by kurs_id, e.g. v_kursMax(5); txt_id_waehrung is a plain int outside the key.
    /// </summary>
    [EntitySetAttribute("v_kursMax")]
    [DataServiceKeyAttribute("kurs_id")]
    public class v_kursMax : INotifyPropertyChanged
    {
        private int _kurs_id;
        /// <summary>
        /// _txt_id_waehrung cannot be null and reads 0 on a new instance.
        /// </summary>
        private int _txt_id_waehrung;
        /// <summary>
        /// _kurs_value is Nullable&lt;double&gt;; multiplying an amount by it gives null when it is
        /// empty, e.g. 250 times 1.08 is 270, but 250 times null is null.
        /// </summary>
        private Nullable<double> _kurs_value;
        public int kurs_id { get { return this._kurs_id; } set { this._kurs_id = value; this.OnPropertyChanged("kurs_id"); } }
        public int txt_id_waehrung { get { return this._txt_id_waehrung; } set { this._txt_id_waehrung = value; this.OnPropertyChanged("txt_id_waehrung"); } }
        /// <summary>
        /// Stores then notifies; nothing checks that the value is positive or non-zero, so dividing
        /// by it can yield infinity or NaN for a zero rate.
        /// </summary>
        public Nullable<double> kurs_value { get { return this._kurs_value; } set { this._kurs_value = value; this.OnPropertyChanged("kurs_value"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notification routine shared in form with every class here.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// One row per projstrukt_id, e.g. v_leistungsdatum(60), with a single optional date.
    /// </summary>
    [EntitySetAttribute("v_leistungsdatum")]
    [DataServiceKeyAttribute("projstrukt_id")]
    public class v_leistungsdatum : INotifyPropertyChanged
    {
        private int _projstrukt_id;
        /// <summary>
        /// _leistungsdatum is Nullable&lt;DateTime&gt;; Value throws InvalidOperationException when
        /// empty, so read it through HasValue or GetValueOrDefault, which returns
        /// DateTime.MinValue.
        /// </summary>
        private Nullable<DateTime> _leistungsdatum;
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        /// <summary>
        /// Assigning null raises the event like any other value.
        /// </summary>
        public Nullable<DateTime> leistungsdatum { get { return this._leistungsdatum; } set { this._leistungsdatum = value; this.OnPropertyChanged("leistungsdatum"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Handlers run before the setter returns.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by mobilie_id, e.g. v_mobilie(77); proj_id and projstrukt_id are plain ints outside
    /// the key, so many rows can share them.
    /// </summary>
    [EntitySetAttribute("v_mobilie")]
    [DataServiceKeyAttribute("mobilie_id")]
    public class v_mobilie : INotifyPropertyChanged
    {
        /// <summary>
        /// The four non-nullable value fields are the ids and _mobilie_datum; every row must supply
        /// them, and a new instance has 0 and DateTime.MinValue there.
        /// </summary>
        private int _mobilie_id;
        private int _proj_id;
        private int _projstrukt_id;
        /// <summary>
        /// _art_id_projabschnitt and _art_id are Nullable&lt;int&gt;, unlike the int key fields, so
        /// they may be empty on any row.
        /// </summary>
        private Nullable<int> _art_id_projabschnitt;
        private DateTime _mobilie_datum;
        private string _art_name;
        /// <summary>
        /// _mobilie_total is a Nullable&lt;double&gt; kept as delivered; nothing in this class
        /// derives it from _mobilie_anzahl, _mobilie_ekp or _mobilie_gkz, so changing those fields
        /// leaves it untouched.
        /// </summary>
        private Nullable<double> _mobilie_total;
        private string _abschnittName;
        private Nullable<int> _art_id;
        private string _txt_name;
        private string _projstrukt_name;
        private Nullable<int> _txt_projstatus_id;
        /// <summary>
        /// The quantity and price fields are Nullable&lt;double&gt;, and lifted arithmetic applies:
        /// anzahl 4 times ekp 12.5 gives 50, and any null operand makes the result null.
        /// </summary>
        private Nullable<double> _mobilie_anzahl;
        private Nullable<double> _mobilie_ekp;
        private Nullable<double> _mobilie_gkz;
        /// <summary>
        /// _art_gkz and _mobilie_gkz are separate fields, and setting one never changes the other.
        /// </summary>
        private Nullable<double> _art_gkz;
        public int mobilie_id { get { return this._mobilie_id; } set { this._mobilie_id = value; this.OnPropertyChanged("mobilie_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public Nullable<int> art_id_projabschnitt { get { return this._art_id_projabschnitt; } set { this._art_id_projabschnitt = value; this.OnPropertyChanged("art_id_projabschnitt"); } }
        public DateTime mobilie_datum { get { return this._mobilie_datum; } set { this._mobilie_datum = value; this.OnPropertyChanged("mobilie_datum"); } }
        public string art_name { get { return this._art_name; } set { this._art_name = value; this.OnPropertyChanged("art_name"); } }
        /// <summary>
        /// Raising "mobilie_total" does not raise notifications for any other property.
        /// </summary>
        public Nullable<double> mobilie_total { get { return this._mobilie_total; } set { this._mobilie_total = value; this.OnPropertyChanged("mobilie_total"); } }
        public string abschnittName { get { return this._abschnittName; } set { this._abschnittName = value; this.OnPropertyChanged("abschnittName"); } }
        public Nullable<int> art_id { get { return this._art_id; } set { this._art_id = value; this.OnPropertyChanged("art_id"); } }
        public string txt_name { get { return this._txt_name; } set { this._txt_name = value; this.OnPropertyChanged("txt_name"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public Nullable<int> txt_projstatus_id { get { return this._txt_projstatus_id; } set { this._txt_projstatus_id = value; this.OnPropertyChanged("txt_projstatus_id"); } }
        public Nullable<double> mobilie_anzahl { get { return this._mobilie_anzahl; } set { this._mobilie_anzahl = value; this.OnPropertyChanged("mobilie_anzahl"); } }
        public Nullable<double> mobilie_ekp { get { return this._mobilie_ekp; } set { this._mobilie_ekp = value; this.OnPropertyChanged("mobilie_ekp"); } }
        public Nullable<double> mobilie_gkz { get { return this._mobilie_gkz; } set { this._mobilie_gkz = value; this.OnPropertyChanged("mobilie_gkz"); } }
        public Nullable<double> art_gkz { get { return this._art_gkz; } set { this._art_gkz = value; this.OnPropertyChanged("art_gkz"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same store-then-notify routine; a handler exception surfaces from the setter after the
        /// field is already updated.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Composite key per_id plus art_id, e.g. v_mobilienberechtigung(per_id=7,art_id=21); the same
    /// art_id can appear for many per_id values and the reverse.
    /// </summary>
    [EntitySetAttribute("v_mobilienberechtigung")]
    [DataServiceKeyAttribute("per_id", "art_id")]
    public class v_mobilienberechtigung : INotifyPropertyChanged
    {
        /// <summary>
        /// Both key fields are plain ints and read 0 until set.
        /// </summary>
        private int _per_id;
        private int _art_id;
        /// <summary>
        /// _art_name is the only non-key column and may be null.
        /// </summary>
        private string _art_name;
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public int art_id { get { return this._art_id; } set { this._art_id = value; this.OnPropertyChanged("art_id"); } }
        public string art_name { get { return this._art_name; } set { this._art_name = value; this.OnPropertyChanged("art_name"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only for the property whose setter ran.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by projstrukt_id, e.g. v_moveKreditor(60); proj_id is an int outside the key, so
    /// several rows may share one proj_id.
    /// </summary>
    [EntitySetAttribute("v_moveKreditor")]
    [DataServiceKeyAttribute("projstrukt_id")]
    public class v_moveKreditor : INotifyPropertyChanged
    {
        private int _proj_id;
        private string _proj_nr;
        private string _proj_name;
        private int _projstrukt_id;
        /// <summary>
        /// _art_abschnitt_id is Nullable&lt;int&gt;, so a row may lack it while its key is always
        /// present.
        /// </summary>
        private Nullable<int> _art_abschnitt_id;
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        /// <summary>
        /// Reassigning the key property of a tracked object only stores the value and notifies;
        /// nothing else in this class reacts to it.
        /// </summary>
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public Nullable<int> art_abschnitt_id { get { return this._art_abschnitt_id; } set { this._art_abschnitt_id = value; this.OnPropertyChanged("art_abschnitt_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// No subscribers means no work beyond the assignment.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// One row per per_id, e.g. v_per(7); per_nr, adr_id and the two dates are Nullable and not
    /// part of the key.
    /// </summary>
    [EntitySetAttribute("v_per")]
    [DataServiceKeyAttribute("per_id")]
    public class v_per : INotifyPropertyChanged
    {
        private int _per_id;
        /// <summary>
        /// _per_nr is Nullable&lt;int&gt; while _per_id is a plain int, so per_id is the field
        /// guaranteed to have a value.
        /// </summary>
        private Nullable<int> _per_nr;
        private string _per_name;
        private Nullable<int> _adr_id;
        private string _adr_name;
        /// <summary>
        /// _standort_id cannot be null and reads 0 on a fresh object.
        /// </summary>
        private int _standort_id;
        /// <summary>
        /// _perreg_von and _perreg_bis are independent Nullable&lt;DateTime&gt; values; a range
        /// test such as perreg_von &lt;= d &amp;&amp; d &lt;= perreg_bis is false whenever either
        /// bound is empty, because lifted comparisons with null return false.
        /// </summary>
        private Nullable<DateTime> _perreg_von;
        private Nullable<DateTime> _perreg_bis;
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public Nullable<int> per_nr { get { return this._per_nr; } set { this._per_nr = value; this.OnPropertyChanged("per_nr"); } }
        public string per_name { get { return this._per_name; } set { this._per_name = value; this.OnPropertyChanged("per_name"); } }
        public Nullable<int> adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public string adr_name { get { return this._adr_name; } set { this._adr_name = value; this.OnPropertyChanged("adr_name"); } }
        public int standort_id { get { return this._standort_id; } set { this._standort_id = value; this.OnPropertyChanged("standort_id"); } }
        /// <summary>
        /// Stores and notifies; nothing checks that perreg_von precedes perreg_bis.
        /// </summary>
        public Nullable<DateTime> perreg_von { get { return this._perreg_von; } set { this._perreg_von = value; this.OnPropertyChanged("perreg_von"); } }
        public Nullable<DateTime> perreg_bis { get { return this._perreg_bis; } set { this._perreg_bis = value; this.OnPropertyChanged("perreg_bis"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine as the other classes.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The key names per_id and jahr, e.g. v_perjahr(per_id=7,jahr=…), so a person appears once per
    /// jahr in the client's identity map.
    /// </summary>
    [EntitySetAttribute("v_perjahr")]
    [DataServiceKeyAttribute("per_id", "jahr")]
    public class v_perjahr : INotifyPropertyChanged
    {
        private Nullable<int> _per_id;
        private int _jahr;
        /// <summary>
        /// _perjahr_datum is a non-nullable DateTime, MinValue until set.
        /// </summary>
        private DateTime _perjahr_datum;
        /// <summary>
        /// The four balance fields are Nullable&lt;double&gt;; lifted subtraction like
        /// sollferienstd 200 minus saldoferienstd 40 gives 160, and null whenever one side is
        /// empty.
        /// </summary>
        private Nullable<double> _perjahr_sollferienstd;
        private Nullable<double> _perjahr_saldoferienstd;
        private Nullable<double> _perjahr_saldoueberstd;
        private Nullable<double> _perjahr_ausbezueber;
        /// <summary>
        /// _per_name and _per_nr are carried here as well as in v_per; the two classes keep
        /// separate copies and nothing keeps them in step.
        /// </summary>
        private string _per_name;
        private Nullable<int> _per_nr;
        public Nullable<int> per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public int jahr { get { return this._jahr; } set { this._jahr = value; this.OnPropertyChanged("jahr"); } }
        public DateTime perjahr_datum { get { return this._perjahr_datum; } set { this._perjahr_datum = value; this.OnPropertyChanged("perjahr_datum"); } }
        /// <summary>
        /// Assignment order is store then notify, so handlers see the new balance.
        /// </summary>
        public Nullable<double> perjahr_sollferienstd { get { return this._perjahr_sollferienstd; } set { this._perjahr_sollferienstd = value; this.OnPropertyChanged("perjahr_sollferienstd"); } }
        public Nullable<double> perjahr_saldoferienstd { get { return this._perjahr_saldoferienstd; } set { this._perjahr_saldoferienstd = value; this.OnPropertyChanged("perjahr_saldoferienstd"); } }
        public Nullable<double> perjahr_saldoueberstd { get { return this._perjahr_saldoueberstd; } set { this._perjahr_saldoueberstd = value; this.OnPropertyChanged("perjahr_saldoueberstd"); } }
        public Nullable<double> perjahr_ausbezueber { get { return this._perjahr_ausbezueber; } set { this._perjahr_ausbezueber = value; this.OnPropertyChanged("perjahr_ausbezueber"); } }
        public string per_name { get { return this._per_name; } set { this._per_name = value; this.OnPropertyChanged("per_name"); } }
        public Nullable<int> per_nr { get { return this._per_nr; } set { this._per_nr = value; this.OnPropertyChanged("per_nr"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// One row per per_id, e.g. v_personalAktiv(7), with an optional adr_id beside it.
    /// </summary>
    [EntitySetAttribute("v_personalAktiv")]
    [DataServiceKeyAttribute("per_id")]
    public class v_personalAktiv : INotifyPropertyChanged
    {
        private int _per_id;
        /// <summary>
        /// _adr_id is Nullable&lt;int&gt; and may be empty even though per_id is always set.
        /// </summary>
        private Nullable<int> _adr_id;
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        /// <summary>
        /// Assigning null to adr_id is allowed and notifies.
        /// </summary>
        public Nullable<int> adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine as the rest of the namespace.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Three properties form the key: per_id, jahr and the string txt, giving URIs like
    /// v_personalStunden(per_id=7,jahr=…,txt='x'); string key values are quoted, and an apostrophe
    /// inside one is written doubled.
    /// </summary>
    [EntitySetAttribute("v_personalStunden")]
    [DataServiceKeyAttribute("per_id", "jahr", "txt")]
    public class v_personalStunden : INotifyPropertyChanged
    {
        private int _per_id;
        /// <summary>
        /// _jahr and _monat are Nullable&lt;int&gt;, while _per_id is a plain int.
        /// </summary>
        private Nullable<int> _jahr;
        private Nullable<int> _monat;
        /// <summary>
        /// _txt and _txt_sys are separate strings; setting one does not change the other.
        /// </summary>
        private string _txt;
        private string _txt_sys;
        /// <summary>
        /// _std is Nullable&lt;double&gt;; summing it with LINQ Sum skips empty values, so a month
        /// with no value adds 0 to the total.
        /// </summary>
        private Nullable<double> _std;
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public Nullable<int> jahr { get { return this._jahr; } set { this._jahr = value; this.OnPropertyChanged("jahr"); } }
        public Nullable<int> monat { get { return this._monat; } set { this._monat = value; this.OnPropertyChanged("monat"); } }
        /// <summary>
        /// The setter stores the string as given; key comparison on it is exact, so text that
        /// differs only in case counts as a different key.
        /// </summary>
        public string txt { get { return this._txt; } set { this._txt = value; this.OnPropertyChanged("txt"); } }
        public string txt_sys { get { return this._txt_sys; } set { this._txt_sys = value; this.OnPropertyChanged("txt_sys"); } }
        public Nullable<double> std { get { return this._std; } set { this._std = value; this.OnPropertyChanged("std"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Handlers run synchronously, one after another, in subscription order.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by per_id, jahr and monat, all plain ints, e.g.
    /// v_produktivMit(per_id=7,jahr=…,monat=3).
    /// </summary>
    [EntitySetAttribute("v_produktivMit")]
    [DataServiceKeyAttribute("per_id", "jahr", "monat")]
    public class v_produktivMit : INotifyPropertyChanged
    {
        private int _per_id;
        private int _jahr;
        private int _monat;
        /// <summary>
        /// _typ is a free string, not part of the key.
        /// </summary>
        private string _typ;
        /// <summary>
        /// _anzahl is Nullable&lt;double&gt;, so a row may report no count at all, which differs
        /// from a count of 0.
        /// </summary>
        private Nullable<double> _anzahl;
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public int jahr { get { return this._jahr; } set { this._jahr = value; this.OnPropertyChanged("jahr"); } }
        public int monat { get { return this._monat; } set { this._monat = value; this.OnPropertyChanged("monat"); } }
        /// <summary>
        /// Raises "typ" on each assignment, including null.
        /// </summary>
        public string typ { get { return this._typ; } set { this._typ = value; this.OnPropertyChanged("typ"); } }
        public Nullable<double> anzahl { get { return this._anzahl; } set { this._anzahl = value; this.OnPropertyChanged("anzahl"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same store-then-notify pattern.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by standort_id alone, e.g. v_produktivUbs(2), with jahr as a plain int beside it.
    /// </summary>
    [EntitySetAttribute("v_produktivUbs")]
    [DataServiceKeyAttribute("standort_id")]
    public class v_produktivUbs : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields are non-nullable ints and read 0 on a new instance.
        /// </summary>
        private int _standort_id;
        private int _jahr;
        public int standort_id { get { return this._standort_id; } set { this._standort_id = value; this.OnPropertyChanged("standort_id"); } }
        /// <summary>
        /// Stores any int for jahr; no range is enforced.
        /// </summary>
        public int jahr { get { return this._jahr; } set { this._jahr = value; this.OnPropertyChanged("jahr"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The key mixes an int and a string, e.g.
    /// v_profileaction(profile_id=3,profileaction_itemname='x'); string key comparison is exact, so
    /// names differing only in case are different entities.
    /// </summary>
    [EntitySetAttribute("v_profileaction")]
    [DataServiceKeyAttribute("profile_id", "profileaction_itemname")]
    public class v_profileaction : INotifyPropertyChanged
    {
        private int _profile_id;
        /// <summary>
        /// _profileaction_itemname is a string key field and may not be null on a row the service
        /// sends, since a key part without a value gives no address; other string fields here may
        /// be null.
        /// </summary>
        private string _profileaction_itemname;
        private string _profileaction_model;
        /// <summary>
        /// _profileaction_model and _profiledetail_right are stored as plain strings; nothing here
        /// interprets their content.
        /// </summary>
        private string _profiledetail_right;
        public int profile_id { get { return this._profile_id; } set { this._profile_id = value; this.OnPropertyChanged("profile_id"); } }
        public string profileaction_itemname { get { return this._profileaction_itemname; } set { this._profileaction_itemname = value; this.OnPropertyChanged("profileaction_itemname"); } }
        public string profileaction_model { get { return this._profileaction_model; } set { this._profileaction_model = value; this.OnPropertyChanged("profileaction_model"); } }
        /// <summary>
        /// Store then notify, as in every setter of this class.
        /// </summary>
        public string profiledetail_right { get { return this._profiledetail_right; } set { this._profiledetail_right = value; this.OnPropertyChanged("profiledetail_right"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// A handler exception propagates out of the setter after the field is already set.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Composite key art_abschnitt_id plus projstrukt_id, e.g.
    /// v_projab(art_abschnitt_id=21,projstrukt_id=60); proj_id is an int outside the key.
    /// </summary>
    [EntitySetAttribute("v_projab")]
    [DataServiceKeyAttribute("art_abschnitt_id", "projstrukt_id")]
    public class v_projab : INotifyPropertyChanged
    {
        /// <summary>
        /// The three id fields are plain ints and read 0 on a new instance.
        /// </summary>
        private int _art_abschnitt_id;
        private int _proj_id;
        private int _projstrukt_id;
        private string _abschnitt_name;
        private string _art_name;
        /// <summary>
        /// _txt_sys and _txt_produktiv_sys are strings stored unchanged; comparisons against them
        /// are ordinal unless the caller picks another comparison.
        /// </summary>
        private string _txt_sys;
        private string _txt_produktiv_sys;
        /// <summary>
        /// _projartikel_name may be null independently of _art_name.
        /// </summary>
        private string _projartikel_name;
        public int art_abschnitt_id { get { return this._art_abschnitt_id; } set { this._art_abschnitt_id = value; this.OnPropertyChanged("art_abschnitt_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string abschnitt_name { get { return this._abschnitt_name; } set { this._abschnitt_name = value; this.OnPropertyChanged("abschnitt_name"); } }
        public string art_name { get { return this._art_name; } set { this._art_name = value; this.OnPropertyChanged("art_name"); } }
        public string txt_sys { get { return this._txt_sys; } set { this._txt_sys = value; this.OnPropertyChanged("txt_sys"); } }
        public string txt_produktiv_sys { get { return this._txt_produktiv_sys; } set { this._txt_produktiv_sys = value; this.OnPropertyChanged("txt_produktiv_sys"); } }
        public string projartikel_name { get { return this._projartikel_name; } set { this._projartikel_name = value; this.OnPropertyChanged("projartikel_name"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine as elsewhere.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Same key shape as v_projab, art_abschnitt_id plus projstrukt_id, but with project, status
    /// and mandant columns added, so the two classes describe rows under the same key names in
    /// different entity sets.
    /// </summary>
    [EntitySetAttribute("v_projab_alle")]
    [DataServiceKeyAttribute("art_abschnitt_id", "projstrukt_id")]
    public class v_projab_alle : INotifyPropertyChanged
    {
        /// <summary>
        /// Only the three ids are non-nullable value fields; _mandant_id is Nullable&lt;int&gt;.
        /// </summary>
        private int _art_abschnitt_id;
        private int _proj_id;
        private string _proj_nr;
        private string _proj_name;
        private int _projstrukt_id;
        private string _projstrukt_name;
        /// <summary>
        /// _projstrukt_status_sys is a string kept as delivered; nothing here converts it to a
        /// number or enum.
        /// </summary>
        private string _projstrukt_status_sys;
        private string _abschnitt_name;
        /// <summary>
        /// _mandant_id may be empty, so filtering with mandant_id == someId is false for empty rows
        /// because lifted equality with null gives false unless someId is also null.
        /// </summary>
        private Nullable<int> _mandant_id;
        private string _art_name;
        private string _projartikel_name;
        private string _txt_art;
        public int art_abschnitt_id { get { return this._art_abschnitt_id; } set { this._art_abschnitt_id = value; this.OnPropertyChanged("art_abschnitt_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public string projstrukt_status_sys { get { return this._projstrukt_status_sys; } set { this._projstrukt_status_sys = value; this.OnPropertyChanged("projstrukt_status_sys"); } }
        public string abschnitt_name { get { return this._abschnitt_name; } set { this._abschnitt_name = value; this.OnPropertyChanged("abschnitt_name"); } }
        /// <summary>
        /// Assigning null notifies like any other value.
        /// </summary>
        public Nullable<int> mandant_id { get { return this._mandant_id; } set { this._mandant_id = value; this.OnPropertyChanged("mandant_id"); } }
        public string art_name { get { return this._art_name; } set { this._art_name = value; this.OnPropertyChanged("art_name"); } }
        public string projartikel_name { get { return this._projartikel_name; } set { this._projartikel_name = value; this.OnPropertyChanged("projartikel_name"); } }
        public string txt_art { get { return this._txt_art; } set { this._txt_art = value; this.OnPropertyChanged("txt_art"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only for the property whose setter ran.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by projadr_id, e.g. v_projadr(90); proj_id, kat_id and adr_id sit outside the key, so
    /// the same proj_id and adr_id pair may appear in several rows.
    /// </summary>
    [EntitySetAttribute("v_projadr")]
    [DataServiceKeyAttribute("projadr_id")]
    public class v_projadr : INotifyPropertyChanged
    {
        private int _projadr_id;
        private int _proj_id;
        /// <summary>
        /// _kat_id is a plain int while _adr_id is Nullable&lt;int&gt;, so a row always has a
        /// kat_id but may lack an adr_id.
        /// </summary>
        private int _kat_id;
        /// <summary>
        /// _adrtyp_sys is a string kept exactly as delivered.
        /// </summary>
        private string _adrtyp_sys;
        private Nullable<int> _adr_id;
        public int projadr_id { get { return this._projadr_id; } set { this._projadr_id = value; this.OnPropertyChanged("projadr_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int kat_id { get { return this._kat_id; } set { this._kat_id = value; this.OnPropertyChanged("kat_id"); } }
        public string adrtyp_sys { get { return this._adrtyp_sys; } set { this._adrtyp_sys = value; this.OnPropertyChanged("adrtyp_sys"); } }
        /// <summary>
        /// Setter stores then notifies under "adr_id".
        /// </summary>
        public Nullable<int> adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by adr_id and txt_id, both ints, e.g. v_projadrfilter(adr_id=5,txt_id=12).
    /// </summary>
    [EntitySetAttribute("v_projadrfilter")]
    [DataServiceKeyAttribute("adr_id", "txt_id")]
    public class v_projadrfilter : INotifyPropertyChanged
    {
        private int _adr_id;
        private int _txt_id;
        /// <summary>
        /// _txt_objart_id is Nullable&lt;int&gt; and not part of the key.
        /// </summary>
        private Nullable<int> _txt_objart_id;
        private string _txt_art;
        public int adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public int txt_id { get { return this._txt_id; } set { this._txt_id = value; this.OnPropertyChanged("txt_id"); } }
        public Nullable<int> txt_objart_id { get { return this._txt_objart_id; } set { this._txt_objart_id = value; this.OnPropertyChanged("txt_objart_id"); } }
        /// <summary>
        /// txt_art is a plain string, stored as given.
        /// </summary>
        public string txt_art { get { return this._txt_art; } set { this._txt_art = value; this.OnPropertyChanged("txt_art"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The key names projstrukt_id and art_id_projabschnitt, giving URIs like
    /// v_projektartikelUsed(projstrukt_id=60,art_id_projabschnitt=21).
    /// </summary>
    [EntitySetAttribute("v_projektartikelUsed")]
    [DataServiceKeyAttribute("projstrukt_id", "art_id_projabschnitt")]
    public class v_projektartikelUsed : INotifyPropertyChanged
    {
        /// <summary>
        /// _projstrukt_id is an int; _art_id_projabschnitt and _art_id_arbeitsart are
        /// Nullable&lt;int&gt;.
        /// </summary>
        private int _projstrukt_id;
        private Nullable<int> _art_id_projabschnitt;
        private Nullable<int> _art_id_arbeitsart;
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        /// <summary>
        /// Stores null or a number and notifies either way.
        /// </summary>
        public Nullable<int> art_id_projabschnitt { get { return this._art_id_projabschnitt; } set { this._art_id_projabschnitt = value; this.OnPropertyChanged("art_id_projabschnitt"); } }
        public Nullable<int> art_id_arbeitsart { get { return this._art_id_arbeitsart; } set { this._art_id_arbeitsart = value; this.OnPropertyChanged("art_id_arbeitsart"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same store-then-notify pattern.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by projstrukt_id, so a project with several projstrukt rows yields several entities
    /// that repeat the same proj_* column values; editing proj_name on one of them changes only
    /// that object.
    /// </summary>
    [EntitySetAttribute("v_projekteInPanelbar")]
    [DataServiceKeyAttribute("projstrukt_id")]
    public class v_projekteInPanelbar : INotifyPropertyChanged
    {
        /// <summary>
        /// The non-nullable value fields are _proj_id, _proj_onlyPl, _proj_regie, _projstrukt_id,
        /// _hastermin and _openStd; every row must supply them, and a fresh object reads 0 or false
        /// there.
        /// </summary>
        private int _proj_id;
        private string _proj_nr;
        private string _proj_name;
        private string _proj_kurzbez;
        private string _proj_bestellnr;
        /// <summary>
        /// The proj_* date fields are independent Nullable&lt;DateTime&gt; values; lifted
        /// comparisons with an empty one are false, so a filter like proj_bestelldatum &gt;= d
        /// drops rows without a date.
        /// </summary>
        private Nullable<DateTime> _proj_bestelldatum;
        /// <summary>
        /// _proj_bestellwahrscheinlichkeit is a Nullable&lt;double&gt; with no enforced range; the
        /// setter accepts any double, including negative values or NaN.
        /// </summary>
        private Nullable<double> _proj_bestellwahrscheinlichkeit;
        private Nullable<DateTime> _proj_erstelldatum;
        private Nullable<DateTime> _proj_updatedatum;
        private Nullable<DateTime> _proj_endrgdatum;
        private Nullable<DateTime> _proj_kalkdatum;
        /// <summary>
        /// _proj_fristrg and _proj_fristskonto are Nullable&lt;int&gt;; adding one as days to a
        /// date needs a value, since AddDays takes a double and Value throws on empty.
        /// </summary>
        private Nullable<int> _proj_fristrg;
        private Nullable<int> _proj_fristskonto;
        private Nullable<double> _proj_skonto;
        private Nullable<double> _proj_stundensatzRegie;
        private string _proj_inbetriebnahme;
        private bool _proj_onlyPl;
        private bool _proj_regie;
        private Nullable<int> _mandant_id;
        /// <summary>
        /// _txt_id_währung uses a non-ASCII identifier; the literal passed in its setter uses the
        /// same characters, and a binding path must spell it identically to receive updates.
        /// </summary>
        private Nullable<int> _txt_id_währung;
        private Nullable<int> _txt_objart_id;
        private string _txt_objart;
        private string _txt_objbez;
        private Nullable<int> _txt_projstatus_id;
        private string _txt_projstatus_sys;
        private string _txt_name;
        private int _projstrukt_id;
        /// <summary>
        /// _projstrukt_idfrom is Nullable&lt;int&gt; and separate from the key projstrukt_id;
        /// nothing here relates the two values.
        /// </summary>
        private Nullable<int> _projstrukt_idfrom;
        private string _projstrukt_name;
        private Nullable<int> _projstrukt_typ;
        /// <summary>
        /// The projstrukt_* flags are Nullable&lt;bool&gt;; with three-valued logic, null &amp;
        /// false is false and null | true is true, while null &amp; true stays null.
        /// </summary>
        private Nullable<bool> _projstrukt_katintern;
        private Nullable<bool> _projstrukt_keineStundenerfassung;
        private Nullable<int> _projstrukt_verrechnungsjahr;
        private Nullable<bool> _projstrukt_vorlage;
        private Nullable<int> _txt_teilprojart_id;
        private Nullable<int> _txt_teilprojstatus_id;
        /// <summary>
        /// _teilprojekt_status and _teilprojekt_type are strings kept next to the
        /// Nullable&lt;int&gt; ids _txt_teilprojart_id and _txt_teilprojstatus_id; setting one
        /// never updates the other.
        /// </summary>
        private string _teilprojekt_status;
        private string _teilprojekt_type;
        private string _kundenName;
        private string _plVorname;
        private string _plNachname;
        private string _email;
        private Nullable<int> _user_id;
        private string _kat_id_intern_sys;
        /// <summary>
        /// _hastermin is a plain int and _openStd a plain bool, so neither can signal a missing
        /// value.
        /// </summary>
        private int _hastermin;
        private bool _openStd;
        /// <summary>
        /// _sum_kosten, _sum_stunden and _zahlungsbetrag are Nullable&lt;double&gt; delivered by
        /// the set; nothing in this class recomputes them when other fields change.
        /// </summary>
        private Nullable<double> _sum_kosten;
        private Nullable<double> _sum_stunden;
        private Nullable<double> _zahlungsbetrag;
        private Nullable<bool> _proj_sammelprojekt;
        private Nullable<DateTime> _teilprojekt_von;
        /// <summary>
        /// Each of the properties below stores then raises PropertyChanged with its own name; none
        /// notifies for another property.
        /// </summary>
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public string proj_kurzbez { get { return this._proj_kurzbez; } set { this._proj_kurzbez = value; this.OnPropertyChanged("proj_kurzbez"); } }
        public string proj_bestellnr { get { return this._proj_bestellnr; } set { this._proj_bestellnr = value; this.OnPropertyChanged("proj_bestellnr"); } }
        public Nullable<DateTime> proj_bestelldatum { get { return this._proj_bestelldatum; } set { this._proj_bestelldatum = value; this.OnPropertyChanged("proj_bestelldatum"); } }
        public Nullable<double> proj_bestellwahrscheinlichkeit { get { return this._proj_bestellwahrscheinlichkeit; } set { this._proj_bestellwahrscheinlichkeit = value; this.OnPropertyChanged("proj_bestellwahrscheinlichkeit"); } }
        public Nullable<DateTime> proj_erstelldatum { get { return this._proj_erstelldatum; } set { this._proj_erstelldatum = value; this.OnPropertyChanged("proj_erstelldatum"); } }
        public Nullable<DateTime> proj_updatedatum { get { return this._proj_updatedatum; } set { this._proj_updatedatum = value; this.OnPropertyChanged("proj_updatedatum"); } }
        public Nullable<DateTime> proj_endrgdatum { get { return this._proj_endrgdatum; } set { this._proj_endrgdatum = value; this.OnPropertyChanged("proj_endrgdatum"); } }
        public Nullable<DateTime> proj_kalkdatum { get { return this._proj_kalkdatum; } set { this._proj_kalkdatum = value; this.OnPropertyChanged("proj_kalkdatum"); } }
        public Nullable<int> proj_fristrg { get { return this._proj_fristrg; } set { this._proj_fristrg = value; this.OnPropertyChanged("proj_fristrg"); } }
        public Nullable<int> proj_fristskonto { get { return this._proj_fristskonto; } set { this._proj_fristskonto = value; this.OnPropertyChanged("proj_fristskonto"); } }
        public Nullable<double> proj_skonto { get { return this._proj_skonto; } set { this._proj_skonto = value; this.OnPropertyChanged("proj_skonto"); } }
        public Nullable<double> proj_stundensatzRegie { get { return this._proj_stundensatzRegie; } set { this._proj_stundensatzRegie = value; this.OnPropertyChanged("proj_stundensatzRegie"); } }
        public string proj_inbetriebnahme { get { return this._proj_inbetriebnahme; } set { this._proj_inbetriebnahme = value; this.OnPropertyChanged("proj_inbetriebnahme"); } }
        /// <summary>
        /// proj_onlyPl is a plain bool here, matching the field of the same name in
        /// v_adressprojekte.
        /// </summary>
        public bool proj_onlyPl { get { return this._proj_onlyPl; } set { this._proj_onlyPl = value; this.OnPropertyChanged("proj_onlyPl"); } }
        public bool proj_regie { get { return this._proj_regie; } set { this._proj_regie = value; this.OnPropertyChanged("proj_regie"); } }
        public Nullable<int> mandant_id { get { return this._mandant_id; } set { this._mandant_id = value; this.OnPropertyChanged("mandant_id"); } }
        /// <summary>
        /// The notification string contains "ä", matching the property name exactly.
        /// </summary>
        public Nullable<int> txt_id_währung { get { return this._txt_id_währung; } set { this._txt_id_währung = value; this.OnPropertyChanged("txt_id_währung"); } }
        public Nullable<int> txt_objart_id { get { return this._txt_objart_id; } set { this._txt_objart_id = value; this.OnPropertyChanged("txt_objart_id"); } }
        public string txt_objart { get { return this._txt_objart; } set { this._txt_objart = value; this.OnPropertyChanged("txt_objart"); } }
        public string txt_objbez { get { return this._txt_objbez; } set { this._txt_objbez = value; this.OnPropertyChanged("txt_objbez"); } }
        public Nullable<int> txt_projstatus_id { get { return this._txt_projstatus_id; } set { this._txt_projstatus_id = value; this.OnPropertyChanged("txt_projstatus_id"); } }
        public string txt_projstatus_sys { get { return this._txt_projstatus_sys; } set { this._txt_projstatus_sys = value; this.OnPropertyChanged("txt_projstatus_sys"); } }
        public string txt_name { get { return this._txt_name; } set { this._txt_name = value; this.OnPropertyChanged("txt_name"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public Nullable<int> projstrukt_idfrom { get { return this._projstrukt_idfrom; } set { this._projstrukt_idfrom = value; this.OnPropertyChanged("projstrukt_idfrom"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public Nullable<int> projstrukt_typ { get { return this._projstrukt_typ; } set { this._projstrukt_typ = value; this.OnPropertyChanged("projstrukt_typ"); } }
        public Nullable<bool> projstrukt_katintern { get { return this._projstrukt_katintern; } set { this._projstrukt_katintern = value; this.OnPropertyChanged("projstrukt_katintern"); } }
        public Nullable<bool> projstrukt_keineStundenerfassung { get { return this._projstrukt_keineStundenerfassung; } set { this._projstrukt_keineStundenerfassung = value; this.OnPropertyChanged("projstrukt_keineStundenerfassung"); } }
        public Nullable<int> projstrukt_verrechnungsjahr { get { return this._projstrukt_verrechnungsjahr; } set { this._projstrukt_verrechnungsjahr = value; this.OnPropertyChanged("projstrukt_verrechnungsjahr"); } }
        public Nullable<bool> projstrukt_vorlage { get { return this._projstrukt_vorlage; } set { this._projstrukt_vorlage = value; this.OnPropertyChanged("projstrukt_vorlage"); } }
        public Nullable<int> txt_teilprojart_id { get { return this._txt_teilprojart_id; } set { this._txt_teilprojart_id = value; this.OnPropertyChanged("txt_teilprojart_id"); } }
        public Nullable<int> txt_teilprojstatus_id { get { return this._txt_teilprojstatus_id; } set { this._txt_teilprojstatus_id = value; this.OnPropertyChanged("txt_teilprojstatus_id"); } }
        public string teilprojekt_status { get { return this._teilprojekt_status; } set { this._teilprojekt_status = value; this.OnPropertyChanged("teilprojekt_status"); } }
        public string teilprojekt_type { get { return this._teilprojekt_type; } set { this._teilprojekt_type = value; this.OnPropertyChanged("teilprojekt_type"); } }
        public string kundenName { get { return this._kundenName; } set { this._kundenName = value; this.OnPropertyChanged("kundenName"); } }
        public string plVorname { get { return this._plVorname; } set { this._plVorname = value; this.OnPropertyChanged("plVorname"); } }
        public string plNachname { get { return this._plNachname; } set { this._plNachname = value; this.OnPropertyChanged("plNachname"); } }
        public string email { get { return this._email; } set { this._email = value; this.OnPropertyChanged("email"); } }
        public Nullable<int> user_id { get { return this._user_id; } set { this._user_id = value; this.OnPropertyChanged("user_id"); } }
        public string kat_id_intern_sys { get { return this._kat_id_intern_sys; } set { this._kat_id_intern_sys = value; this.OnPropertyChanged("kat_id_intern_sys"); } }
        /// <summary>
        /// hastermin is exposed as an int, not a bool; a handler or binding that tests it must
        /// compare the number.
        /// </summary>
        public int hastermin { get { return this._hastermin; } set { this._hastermin = value; this.OnPropertyChanged("hastermin"); } }
        public bool openStd { get { return this._openStd; } set { this._openStd = value; this.OnPropertyChanged("openStd"); } }
        public Nullable<double> sum_kosten { get { return this._sum_kosten; } set { this._sum_kosten = value; this.OnPropertyChanged("sum_kosten"); } }
        public Nullable<double> sum_stunden { get { return this._sum_stunden; } set { this._sum_stunden = value; this.OnPropertyChanged("sum_stunden"); } }
        public Nullable<double> zahlungsbetrag { get { return this._zahlungsbetrag; } set { this._zahlungsbetrag = value; this.OnPropertyChanged("zahlungsbetrag"); } }
        public Nullable<bool> proj_sammelprojekt { get { return this._proj_sammelprojekt; } set { this._proj_sammelprojekt = value; this.OnPropertyChanged("proj_sammelprojekt"); } }
        public Nullable<DateTime> teilprojekt_von { get { return this._teilprojekt_von; } set { this._teilprojekt_von = value; this.OnPropertyChanged("teilprojekt_von"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine; with many properties bound, each assignment triggers a
        /// separate event.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by proj_id and the string adr_email, e.g. v_projektEmail(proj_id=14,adr_email='x');
    /// email comparison as a key is exact, so addresses differing only in letter case are different
    /// entities.
    /// </summary>
    [EntitySetAttribute("v_projektEmail")]
    [DataServiceKeyAttribute("proj_id", "adr_email")]
    public class v_projektEmail : INotifyPropertyChanged
    {
        /// <summary>
        /// _proj_id is the only non-nullable value field; _kat_id_intern is Nullable&lt;int&gt;.
        /// </summary>
        private int _proj_id;
        private string _kat_name;
        private Nullable<int> _kat_id_intern;
        /// <summary>
        /// The name and company fields are separate strings, any of which may be null on a row.
        /// </summary>
        private string _adr_firma;
        private string _adr_nachname;
        private string _adr_vorname;
        private string _adr_email;
        private string _art;
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string kat_name { get { return this._kat_name; } set { this._kat_name = value; this.OnPropertyChanged("kat_name"); } }
        public Nullable<int> kat_id_intern { get { return this._kat_id_intern; } set { this._kat_id_intern = value; this.OnPropertyChanged("kat_id_intern"); } }
        public string adr_firma { get { return this._adr_firma; } set { this._adr_firma = value; this.OnPropertyChanged("adr_firma"); } }
        public string adr_nachname { get { return this._adr_nachname; } set { this._adr_nachname = value; this.OnPropertyChanged("adr_nachname"); } }
        public string adr_vorname { get { return this._adr_vorname; } set { this._adr_vorname = value; this.OnPropertyChanged("adr_vorname"); } }
        public string adr_email { get { return this._adr_email; } set { this._adr_email = value; this.OnPropertyChanged("adr_email"); } }
        /// <summary>
        /// art is a free string, stored unchanged.
        /// </summary>
        public string art { get { return this._art; } set { this._art = value; this.OnPropertyChanged("art"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The key pairs proj_id with per_id, e.g. v_projektleiterHelp(proj_id=14,per_id=7); the class
    /// carries nothing beyond the key.
    /// </summary>
    [EntitySetAttribute("v_projektleiterHelp")]
    [DataServiceKeyAttribute("proj_id", "per_id")]
    public class v_projektleiterHelp : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields are plain ints and read 0 on a new instance.
        /// </summary>
        private int _proj_id;
        private int _per_id;
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        /// <summary>
        /// Store then notify, as throughout.
        /// </summary>
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by projstrukt_id, e.g. v_projektName(60); proj_nr, proj_name and the contact strings
    /// repeat across rows that share a project.
    /// </summary>
    [EntitySetAttribute("v_projektName")]
    [DataServiceKeyAttribute("projstrukt_id")]
    public class v_projektName : INotifyPropertyChanged
    {
        private int _projstrukt_id;
        private string _proj_nr;
        private string _proj_name;
        private string _projstrukt_name;
        /// <summary>
        /// _projektleiter is a single string field; nothing here builds it from other fields.
        /// </summary>
        private string _projektleiter;
        /// <summary>
        /// _mandant_id is Nullable&lt;int&gt;, so a row can lack it.
        /// </summary>
        private Nullable<int> _mandant_id;
        /// <summary>
        /// _adr_telefonI and _adr_emailG are stored as delivered without format checks.
        /// </summary>
        private string _adr_telefonI;
        private string _adr_emailG;
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public string projektleiter { get { return this._projektleiter; } set { this._projektleiter = value; this.OnPropertyChanged("projektleiter"); } }
        public Nullable<int> mandant_id { get { return this._mandant_id; } set { this._mandant_id = value; this.OnPropertyChanged("mandant_id"); } }
        public string adr_telefonI { get { return this._adr_telefonI; } set { this._adr_telefonI = value; this.OnPropertyChanged("adr_telefonI"); } }
        public string adr_emailG { get { return this._adr_emailG; } set { this._adr_emailG = value; this.OnPropertyChanged("adr_emailG"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// One row per proj_id, e.g. v_projektTemplateValues(14); every other column is a string or
    /// Nullable value, so proj_id is the only column a row must always carry.
    /// </summary>
    [EntitySetAttribute("v_projektTemplateValues")]
    [DataServiceKeyAttribute("proj_id")]
    public class v_projektTemplateValues : INotifyPropertyChanged
    {
        private int _proj_id;
        private string _proj_nr;
        private string _proj_name;
        /// <summary>
        /// _txt_objart_name and the two Nullable&lt;DateTime&gt; fields sit beside the project
        /// number and name without being part of the key.
        /// </summary>
        private string _txt_objart_name;
        private Nullable<DateTime> _proj_erstelldatum;
        private Nullable<DateTime> _proj_bestelldatum;
        private string _projstrukt_name;
        /// <summary>
        /// _Kunde and the Kunde_adr_* fields form one group and _projektleiter with the
        /// Projektleiter_adr_* fields another, with matching suffixes; each field is set on its
        /// own, and changing a value in one group never touches the other.
        /// </summary>
        private string _Kunde;
        /// <summary>
        /// _Kunde_adr_nr is Nullable&lt;int&gt;, the only value-typed field in the Kunde group, so
        /// a missing number is null rather than 0.
        /// </summary>
        private Nullable<int> _Kunde_adr_nr;
        private string _Kunde_adr_firma;
        private string _Kunde_adr_position;
        private string _Kunde_adr_anrede;
        private string _Kunde_adr_vorname;
        private string _Kunde_adr_nachname;
        private string _Kunde_adr_strasse;
        private string _Kunde_adr_postfach;
        private string _Kunde_adr_plz;
        private string _Kunde_adr_wohnort;
        private string _Kunde_adr_telefonP;
        private string _Kunde_adr_telefonG;
        private string _Kunde_adr_telefonI;
        private string _Kunde_adr_mobil;
        private string _Kunde_adr_emailP;
        private string _Kunde_adr_emailG;
        private string _Kunde_adr_homepage;
        /// <summary>
        /// _Kunde_adr_nachvorname, _Kunde_adr_vornachname and _Kunde_adr_plzwohnort are separate
        /// stored strings; nothing in this class derives them from the vorname, nachname, plz or
        /// wohnort fields, so editing those leaves these unchanged.
        /// </summary>
        private string _Kunde_adr_nachvorname;
        private string _Kunde_adr_vornachname;
        private string _Kunde_adr_plzwohnort;
        /// <summary>
        /// _projektleiter starts with a lower-case letter while the Projektleiter_adr_* fields
        /// start with a capital; C# names are case-sensitive, so "projektleiter" and
        /// "Projektleiter_adr_nr" are unrelated properties and notifications use those exact
        /// spellings.
        /// </summary>
        private string _projektleiter;
        /// <summary>
        /// _Projektleiter_adr_nr is Nullable&lt;int&gt;, mirroring _Kunde_adr_nr.
        /// </summary>
        private Nullable<int> _Projektleiter_adr_nr;
        private string _Projektleiter_adr_firma;
        private string _Projektleiter_adr_position;
        private string _Projektleiter_adr_anrede;
        private string _Projektleiter_adr_vorname;
        private string _Projektleiter_adr_nachname;
        private string _Projektleiter_adr_strasse;
        private string _Projektleiter_adr_postfach;
        private string _Projektleiter_adr_plz;
        private string _Projektleiter_adr_wohnort;
        private string _Projektleiter_adr_telefonP;
        private string _Projektleiter_adr_telefonG;
        private string _Projektleiter_adr_telefonI;
        private string _Projektleiter_adr_mobil;
        private string _Projektleiter_adr_emailP;
        private string _Projektleiter_adr_emailG;
        private string _Projektleiter_adr_homepage;
        /// <summary>
        /// These three Projektleiter fields are stored strings, like their Kunde counterparts, with
        /// no link to the single-part fields.
        /// </summary>
        private string _Projektleiter_adr_nachvorname;
        private string _Projektleiter_adr_vornachname;
        private string _Projektleiter_adr_plzwohnort;
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public string txt_objart_name { get { return this._txt_objart_name; } set { this._txt_objart_name = value; this.OnPropertyChanged("txt_objart_name"); } }
        public Nullable<DateTime> proj_erstelldatum { get { return this._proj_erstelldatum; } set { this._proj_erstelldatum = value; this.OnPropertyChanged("proj_erstelldatum"); } }
        public Nullable<DateTime> proj_bestelldatum { get { return this._proj_bestelldatum; } set { this._proj_bestelldatum = value; this.OnPropertyChanged("proj_bestelldatum"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        /// <summary>
        /// Kunde has a capital K, so bindings and notifications use "Kunde", distinct from names
        /// such as kundeName in other classes.
        /// </summary>
        public string Kunde { get { return this._Kunde; } set { this._Kunde = value; this.OnPropertyChanged("Kunde"); } }
        public Nullable<int> Kunde_adr_nr { get { return this._Kunde_adr_nr; } set { this._Kunde_adr_nr = value; this.OnPropertyChanged("Kunde_adr_nr"); } }
        public string Kunde_adr_firma { get { return this._Kunde_adr_firma; } set { this._Kunde_adr_firma = value; this.OnPropertyChanged("Kunde_adr_firma"); } }
        public string Kunde_adr_position { get { return this._Kunde_adr_position; } set { this._Kunde_adr_position = value; this.OnPropertyChanged("Kunde_adr_position"); } }
        public string Kunde_adr_anrede { get { return this._Kunde_adr_anrede; } set { this._Kunde_adr_anrede = value; this.OnPropertyChanged("Kunde_adr_anrede"); } }
        public string Kunde_adr_vorname { get { return this._Kunde_adr_vorname; } set { this._Kunde_adr_vorname = value; this.OnPropertyChanged("Kunde_adr_vorname"); } }
        public string Kunde_adr_nachname { get { return this._Kunde_adr_nachname; } set { this._Kunde_adr_nachname = value; this.OnPropertyChanged("Kunde_adr_nachname"); } }
        public string Kunde_adr_strasse { get { return this._Kunde_adr_strasse; } set { this._Kunde_adr_strasse = value; this.OnPropertyChanged("Kunde_adr_strasse"); } }
        public string Kunde_adr_postfach { get { return this._Kunde_adr_postfach; } set { this._Kunde_adr_postfach = value; this.OnPropertyChanged("Kunde_adr_postfach"); } }
        public string Kunde_adr_plz { get { return this._Kunde_adr_plz; } set { this._Kunde_adr_plz = value; this.OnPropertyChanged("Kunde_adr_plz"); } }
        public string Kunde_adr_wohnort { get { return this._Kunde_adr_wohnort; } set { this._Kunde_adr_wohnort = value; this.OnPropertyChanged("Kunde_adr_wohnort"); } }
        public string Kunde_adr_telefonP { get { return this._Kunde_adr_telefonP; } set { this._Kunde_adr_telefonP = value; this.OnPropertyChanged("Kunde_adr_telefonP"); } }
        public string Kunde_adr_telefonG { get { return this._Kunde_adr_telefonG; } set { this._Kunde_adr_telefonG = value; this.OnPropertyChanged("Kunde_adr_telefonG"); } }
        public string Kunde_adr_telefonI { get { return this._Kunde_adr_telefonI; } set { this._Kunde_adr_telefonI = value; this.OnPropertyChanged("Kunde_adr_telefonI"); } }
        public string Kunde_adr_mobil { get { return this._Kunde_adr_mobil; } set { this._Kunde_adr_mobil = value; this.OnPropertyChanged("Kunde_adr_mobil"); } }
        public string Kunde_adr_emailP { get { return this._Kunde_adr_emailP; } set { this._Kunde_adr_emailP = value; this.OnPropertyChanged("Kunde_adr_emailP"); } }
        public string Kunde_adr_emailG { get { return this._Kunde_adr_emailG; } set { this._Kunde_adr_emailG = value; this.OnPropertyChanged("Kunde_adr_emailG"); } }
        public string Kunde_adr_homepage { get { return this._Kunde_adr_homepage; } set { this._Kunde_adr_homepage = value; this.OnPropertyChanged("Kunde_adr_homepage"); } }
        public string Kunde_adr_nachvorname { get { return this._Kunde_adr_nachvorname; } set { this._Kunde_adr_nachvorname = value; this.OnPropertyChanged("Kunde_adr_nachvorname"); } }
        public string Kunde_adr_vornachname { get { return this._Kunde_adr_vornachname; } set { this._Kunde_adr_vornachname = value; this.OnPropertyChanged("Kunde_adr_vornachname"); } }
        public string Kunde_adr_plzwohnort { get { return this._Kunde_adr_plzwohnort; } set { this._Kunde_adr_plzwohnort = value; this.OnPropertyChanged("Kunde_adr_plzwohnort"); } }
        /// <summary>
        /// Notifies under the lower-case "projektleiter", matching this property and no other.
        /// </summary>
        public string projektleiter { get { return this._projektleiter; } set { this._projektleiter = value; this.OnPropertyChanged("projektleiter"); } }
        public Nullable<int> Projektleiter_adr_nr { get { return this._Projektleiter_adr_nr; } set { this._Projektleiter_adr_nr = value; this.OnPropertyChanged("Projektleiter_adr_nr"); } }
        public string Projektleiter_adr_firma { get { return this._Projektleiter_adr_firma; } set { this._Projektleiter_adr_firma = value; this.OnPropertyChanged("Projektleiter_adr_firma"); } }
        public string Projektleiter_adr_position { get { return this._Projektleiter_adr_position; } set { this._Projektleiter_adr_position = value; this.OnPropertyChanged("Projektleiter_adr_position"); } }
        public string Projektleiter_adr_anrede { get { return this._Projektleiter_adr_anrede; } set { this._Projektleiter_adr_anrede = value; this.OnPropertyChanged("Projektleiter_adr_anrede"); } }
        public string Projektleiter_adr_vorname { get { return this._Projektleiter_adr_vorname; } set { this._Projektleiter_adr_vorname = value; this.OnPropertyChanged("Projektleiter_adr_vorname"); } }
        public string Projektleiter_adr_nachname { get { return this._Projektleiter_adr_nachname; } set { this._Projektleiter_adr_nachname = value; this.OnPropertyChanged("Projektleiter_adr_nachname"); } }
        public string Projektleiter_adr_strasse { get { return this._Projektleiter_adr_strasse; } set { this._Projektleiter_adr_strasse = value; this.OnPropertyChanged("Projektleiter_adr_strasse"); } }
        public string Projektleiter_adr_postfach { get { return this._Projektleiter_adr_postfach; } set { this._Projektleiter_adr_postfach = value; this.OnPropertyChanged("Projektleiter_adr_postfach"); } }
        public string Projektleiter_adr_plz { get { return this._Projektleiter_adr_plz; } set { this._Projektleiter_adr_plz = value; this.OnPropertyChanged("Projektleiter_adr_plz"); } }
        public string Projektleiter_adr_wohnort { get { return this._Projektleiter_adr_wohnort; } set { this._Projektleiter_adr_wohnort = value; this.OnPropertyChanged("Projektleiter_adr_wohnort"); } }
        public string Projektleiter_adr_telefonP { get { return this._Projektleiter_adr_telefonP; } set { this._Projektleiter_adr_telefonP = value; this.OnPropertyChanged("Projektleiter_adr_telefonP"); } }
        public string Projektleiter_adr_telefonG { get { return this._Projektleiter_adr_telefonG; } set { this._Projektleiter_adr_telefonG = value; this.OnPropertyChanged("Projektleiter_adr_telefonG"); } }
        public string Projektleiter_adr_telefonI { get { return this._Projektleiter_adr_telefonI; } set { this._Projektleiter_adr_telefonI = value; this.OnPropertyChanged("Projektleiter_adr_telefonI"); } }
        public string Projektleiter_adr_mobil { get { return this._Projektleiter_adr_mobil; } set { this._Projektleiter_adr_mobil = value; this.OnPropertyChanged("Projektleiter_adr_mobil"); } }
        public string Projektleiter_adr_emailP { get { return this._Projektleiter_adr_emailP; } set { this._Projektleiter_adr_emailP = value; this.OnPropertyChanged("Projektleiter_adr_emailP"); } }
        public string Projektleiter_adr_emailG { get { return this._Projektleiter_adr_emailG; } set { this._Projektleiter_adr_emailG = value; this.OnPropertyChanged("Projektleiter_adr_emailG"); } }
        public string Projektleiter_adr_homepage { get { return this._Projektleiter_adr_homepage; } set { this._Projektleiter_adr_homepage = value; this.OnPropertyChanged("Projektleiter_adr_homepage"); } }
        public string Projektleiter_adr_nachvorname { get { return this._Projektleiter_adr_nachvorname; } set { this._Projektleiter_adr_nachvorname = value; this.OnPropertyChanged("Projektleiter_adr_nachvorname"); } }
        public string Projektleiter_adr_vornachname { get { return this._Projektleiter_adr_vornachname; } set { this._Projektleiter_adr_vornachname = value; this.OnPropertyChanged("Projektleiter_adr_vornachname"); } }
        public string Projektleiter_adr_plzwohnort { get { return this._Projektleiter_adr_plzwohnort; } set { this._Projektleiter_adr_plzwohnort = value; this.OnPropertyChanged("Projektleiter_adr_plzwohnort"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine; with dozens of properties, filling one object raises one
        /// event per property set.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The only column, number, is also the key, e.g. v_projnumber(1001); each distinct number is
    /// its own entity.
    /// </summary>
    [EntitySetAttribute("v_projnumber")]
    [DataServiceKeyAttribute("number")]
    public class v_projnumber : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain int that reads 0 on a new instance; values near int.MaxValue wrap in unchecked
        /// arithmetic, so 2147483647 + 1 gives -2147483648.
        /// </summary>
        private int _number;
        /// <summary>
        /// Stores then notifies under "number".
        /// </summary>
        public int number { get { return this._number; } set { this._number = value; this.OnPropertyChanged("number"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by projstrukt_id, e.g. v_projrabatt(60), with proj_id as a plain int outside the key.
    /// </summary>
    [EntitySetAttribute("v_projrabatt")]
    [DataServiceKeyAttribute("projstrukt_id")]
    public class v_projrabatt : INotifyPropertyChanged
    {
        private int _proj_id;
        private int _projstrukt_id;
        /// <summary>
        /// _proj_rabatt, _proj_skonto and _mwst_satz are Nullable&lt;double&gt; and stored as
        /// given; the class does not combine them into any price, and nothing here fixes whether a
        /// value like 8.1 or 0.081 is meant.
        /// </summary>
        private Nullable<double> _proj_rabatt;
        private Nullable<double> _proj_skonto;
        /// <summary>
        /// _proj_fristrg and _proj_fristskonto are Nullable&lt;int&gt;, the same columns as in
        /// v_projekteInPanelbar, kept as separate copies.
        /// </summary>
        private Nullable<int> _proj_fristrg;
        private Nullable<int> _proj_fristskonto;
        private Nullable<double> _mwst_satz;
        /// <summary>
        /// _mwst_code is a string kept next to _mwst_satz; nothing ties one to the other.
        /// </summary>
        private string _mwst_code;
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public Nullable<double> proj_rabatt { get { return this._proj_rabatt; } set { this._proj_rabatt = value; this.OnPropertyChanged("proj_rabatt"); } }
        public Nullable<double> proj_skonto { get { return this._proj_skonto; } set { this._proj_skonto = value; this.OnPropertyChanged("proj_skonto"); } }
        public Nullable<int> proj_fristrg { get { return this._proj_fristrg; } set { this._proj_fristrg = value; this.OnPropertyChanged("proj_fristrg"); } }
        public Nullable<int> proj_fristskonto { get { return this._proj_fristskonto; } set { this._proj_fristskonto = value; this.OnPropertyChanged("proj_fristskonto"); } }
        public Nullable<double> mwst_satz { get { return this._mwst_satz; } set { this._mwst_satz = value; this.OnPropertyChanged("mwst_satz"); } }
        public string mwst_code { get { return this._mwst_code; } set { this._mwst_code = value; this.OnPropertyChanged("mwst_code"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same store-then-notify pattern.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by dok_id, e.g. v_rechnung(31); every other value field, proj_id included, is
    /// Nullable, so a row may carry a dok_id and little else.
    /// </summary>
    [EntitySetAttribute("v_rechnung")]
    [DataServiceKeyAttribute("dok_id")]
    public class v_rechnung : INotifyPropertyChanged
    {
        private int _dok_id;
        private Nullable<int> _projstrukt_id;
        /// <summary>
        /// _dok_statusDatum, _dok_rechnungsDatum and _dok_inserted are independent
        /// Nullable&lt;DateTime&gt; values.
        /// </summary>
        private Nullable<DateTime> _dok_statusDatum;
        private Nullable<int> _adr_id_kunde;
        private Nullable<int> _proj_id;
        private string _proj_nr;
        private string _proj_name;
        private string _projstrukt_name;
        private Nullable<int> _mandant_id;
        private string _doktype;
        private Nullable<int> _dokvorlage_id;
        private string _dok_rechnung;
        /// <summary>
        /// _dok_rechnungsBetrag is a Nullable&lt;double&gt;; LINQ Sum over it skips empty rows, and
        /// the binary double type shows rounding in totals, e.g. 0.1 plus 0.2 gives
        /// 0.30000000000000004.
        /// </summary>
        private Nullable<double> _dok_rechnungsBetrag;
        private Nullable<DateTime> _dok_rechnungsDatum;
        private string _dok_ez;
        private Nullable<DateTime> _dok_inserted;
        /// <summary>
        /// _txt_id_währung uses the same non-ASCII identifier as in v_projekteInPanelbar; binding
        /// paths must spell the "ä" exactly.
        /// </summary>
        private Nullable<int> _txt_id_währung;
        public int dok_id { get { return this._dok_id; } set { this._dok_id = value; this.OnPropertyChanged("dok_id"); } }
        public Nullable<int> projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public Nullable<DateTime> dok_statusDatum { get { return this._dok_statusDatum; } set { this._dok_statusDatum = value; this.OnPropertyChanged("dok_statusDatum"); } }
        public Nullable<int> adr_id_kunde { get { return this._adr_id_kunde; } set { this._adr_id_kunde = value; this.OnPropertyChanged("adr_id_kunde"); } }
        public Nullable<int> proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public Nullable<int> mandant_id { get { return this._mandant_id; } set { this._mandant_id = value; this.OnPropertyChanged("mandant_id"); } }
        /// <summary>
        /// doktype is a plain string, stored unchanged, and compared by exact value.
        /// </summary>
        public string doktype { get { return this._doktype; } set { this._doktype = value; this.OnPropertyChanged("doktype"); } }
        public Nullable<int> dokvorlage_id { get { return this._dokvorlage_id; } set { this._dokvorlage_id = value; this.OnPropertyChanged("dokvorlage_id"); } }
        public string dok_rechnung { get { return this._dok_rechnung; } set { this._dok_rechnung = value; this.OnPropertyChanged("dok_rechnung"); } }
        public Nullable<double> dok_rechnungsBetrag { get { return this._dok_rechnungsBetrag; } set { this._dok_rechnungsBetrag = value; this.OnPropertyChanged("dok_rechnungsBetrag"); } }
        public Nullable<DateTime> dok_rechnungsDatum { get { return this._dok_rechnungsDatum; } set { this._dok_rechnungsDatum = value; this.OnPropertyChanged("dok_rechnungsDatum"); } }
        public string dok_ez { get { return this._dok_ez; } set { this._dok_ez = value; this.OnPropertyChanged("dok_ez"); } }
        public Nullable<DateTime> dok_inserted { get { return this._dok_inserted; } set { this._dok_inserted = value; this.OnPropertyChanged("dok_inserted"); } }
        public Nullable<int> txt_id_währung { get { return this._txt_id_währung; } set { this._txt_id_währung = value; this.OnPropertyChanged("txt_id_währung"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by per_id, jahr and monat, e.g. v_spesenReport(per_id=7,jahr=…,monat=3).
    /// </summary>
    [EntitySetAttribute("v_spesenReport")]
    [DataServiceKeyAttribute("per_id", "jahr", "monat")]
    public class v_spesenReport : INotifyPropertyChanged
    {
        private int _per_id;
        private int _jahr;
        private int _monat;
        /// <summary>
        /// _mittag and _km are Nullable&lt;int&gt; counts, while _sumMittag and _sumKm are
        /// Nullable&lt;double&gt; amounts; nothing here derives the sums from the counts.
        /// </summary>
        private Nullable<int> _mittag;
        private Nullable<double> _sumMittag;
        /// <summary>
        /// Multiplying a Nullable&lt;int&gt; by a double lifts to Nullable&lt;double&gt;: km 120
        /// times 0.7 gives 84, and an empty km gives null.
        /// </summary>
        private Nullable<int> _km;
        private Nullable<double> _sumKm;
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public int jahr { get { return this._jahr; } set { this._jahr = value; this.OnPropertyChanged("jahr"); } }
        public int monat { get { return this._monat; } set { this._monat = value; this.OnPropertyChanged("monat"); } }
        public Nullable<int> mittag { get { return this._mittag; } set { this._mittag = value; this.OnPropertyChanged("mittag"); } }
        public Nullable<double> sumMittag { get { return this._sumMittag; } set { this._sumMittag = value; this.OnPropertyChanged("sumMittag"); } }
        public Nullable<int> km { get { return this._km; } set { this._km = value; this.OnPropertyChanged("km"); } }
        /// <summary>
        /// Stores then notifies under "sumKm".
        /// </summary>
        public Nullable<double> sumKm { get { return this._sumKm; } set { this._sumKm = value; this.OnPropertyChanged("sumKm"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by std_id, e.g. v_std_alle(500); per_id, proj_id and projstrukt_id are Nullable and
    /// outside the key, so a row may lack any of them.
    /// </summary>
    [EntitySetAttribute("v_std_alle")]
    [DataServiceKeyAttribute("std_id")]
    public class v_std_alle : INotifyPropertyChanged
    {
        private int _std_id;
        /// <summary>
        /// _std_datum is a non-nullable DateTime and reads MinValue on a new instance.
        /// </summary>
        private DateTime _std_datum;
        private Nullable<int> _per_id;
        private Nullable<int> _per_nr;
        private string _adr_name;
        private string _per_guiname;
        private Nullable<int> _proj_id;
        private string _proj_guiname;
        private Nullable<int> _projstrukt_id;
        private string _projstrukt_name;
        private Nullable<int> _txt_projstatus_id;
        /// <summary>
        /// _jahr and _monat are Nullable&lt;int&gt; stored separately from _std_datum; nothing
        /// keeps them consistent with it.
        /// </summary>
        private Nullable<int> _jahr;
        private Nullable<int> _monat;
        /// <summary>
        /// _std_anz is a non-nullable double; summing it across rows carries binary rounding error,
        /// so round totals before comparing.
        /// </summary>
        private double _std_anz;
        private string _std_bemerkungen;
        private bool _std_mittagessen;
        /// <summary>
        /// _std_kmprivat and _std_kmgeschaeft are plain ints; adding them is exact, but a sum past
        /// int.MaxValue wraps in unchecked arithmetic.
        /// </summary>
        private int _std_kmprivat;
        private int _std_kmgeschaeft;
        /// <summary>
        /// _std_absenzfreigabe is a byte, range 0 to 255; storing an int needs a cast, and in an
        /// unchecked context (byte)256 is 0 and (byte)-1 is 255.
        /// </summary>
        private byte _std_absenzfreigabe;
        /// <summary>
        /// _std_freigabe and _std_rejected are two independent bools; nothing here prevents both
        /// being true.
        /// </summary>
        private bool _std_freigabe;
        private bool _std_rejected;
        /// <summary>
        /// _std_von, _std_bis and _std_pause are Nullable&lt;TimeSpan&gt;; lifted subtraction
        /// std_bis minus std_von minus std_pause gives 17:00 minus 08:00 minus 00:30 = 08:30, and
        /// null if any of the three is empty.
        /// </summary>
        private Nullable<TimeSpan> _std_von;
        private Nullable<TimeSpan> _std_bis;
        private Nullable<TimeSpan> _std_pause;
        private string _abschnitt_name;
        private string _arbeitsart_name;
        /// <summary>
        /// The art_* ids and flags are Nullable; _art_kommentarErzwingen and _art_regie are
        /// Nullable&lt;bool&gt;, so they must be tested with == true or GetValueOrDefault().
        /// </summary>
        private Nullable<int> _art_id_arbeitsart;
        private Nullable<int> _art_id_projabschnitt;
        private Nullable<bool> _art_kommentarErzwingen;
        private Nullable<bool> _art_regie;
        private string _txt_produktiv_sys;
        private string _txt_abschnitt_sys;
        /// <summary>
        /// _stdpt_calcstd and _stdpt_sollstd are Nullable&lt;double&gt; kept as delivered and not
        /// computed from _std_anz here.
        /// </summary>
        private Nullable<double> _stdpt_calcstd;
        private Nullable<double> _stdpt_sollstd;
        private string _projartikel_name;
        /// <summary>
        /// _projartikel_id_regie, _mobilie_id and _art_id_mobilie are Nullable&lt;int&gt; ids that
        /// may each be empty on their own.
        /// </summary>
        private Nullable<int> _projartikel_id_regie;
        private Nullable<int> _mobilie_id;
        private Nullable<int> _art_id_mobilie;
        private string _mobilie_name;
        public int std_id { get { return this._std_id; } set { this._std_id = value; this.OnPropertyChanged("std_id"); } }
        public DateTime std_datum { get { return this._std_datum; } set { this._std_datum = value; this.OnPropertyChanged("std_datum"); } }
        public Nullable<int> per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public Nullable<int> per_nr { get { return this._per_nr; } set { this._per_nr = value; this.OnPropertyChanged("per_nr"); } }
        public string adr_name { get { return this._adr_name; } set { this._adr_name = value; this.OnPropertyChanged("adr_name"); } }
        public string per_guiname { get { return this._per_guiname; } set { this._per_guiname = value; this.OnPropertyChanged("per_guiname"); } }
        public Nullable<int> proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_guiname { get { return this._proj_guiname; } set { this._proj_guiname = value; this.OnPropertyChanged("proj_guiname"); } }
        public Nullable<int> projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public Nullable<int> txt_projstatus_id { get { return this._txt_projstatus_id; } set { this._txt_projstatus_id = value; this.OnPropertyChanged("txt_projstatus_id"); } }
        public Nullable<int> jahr { get { return this._jahr; } set { this._jahr = value; this.OnPropertyChanged("jahr"); } }
        public Nullable<int> monat { get { return this._monat; } set { this._monat = value; this.OnPropertyChanged("monat"); } }
        public double std_anz { get { return this._std_anz; } set { this._std_anz = value; this.OnPropertyChanged("std_anz"); } }
        public string std_bemerkungen { get { return this._std_bemerkungen; } set { this._std_bemerkungen = value; this.OnPropertyChanged("std_bemerkungen"); } }
        public bool std_mittagessen { get { return this._std_mittagessen; } set { this._std_mittagessen = value; this.OnPropertyChanged("std_mittagessen"); } }
        public int std_kmprivat { get { return this._std_kmprivat; } set { this._std_kmprivat = value; this.OnPropertyChanged("std_kmprivat"); } }
        public int std_kmgeschaeft { get { return this._std_kmgeschaeft; } set { this._std_kmgeschaeft = value; this.OnPropertyChanged("std_kmgeschaeft"); } }
        /// <summary>
        /// Setter takes a byte, so callers holding an int must cast, with the wrap-around noted at
        /// its field.
        /// </summary>
        public byte std_absenzfreigabe { get { return this._std_absenzfreigabe; } set { this._std_absenzfreigabe = value; this.OnPropertyChanged("std_absenzfreigabe"); } }
        public bool std_freigabe { get { return this._std_freigabe; } set { this._std_freigabe = value; this.OnPropertyChanged("std_freigabe"); } }
        public bool std_rejected { get { return this._std_rejected; } set { this._std_rejected = value; this.OnPropertyChanged("std_rejected"); } }
        /// <summary>
        /// Assigning null to std_von is allowed and notifies, after which any lifted span
        /// arithmetic using it yields null.
        /// </summary>
        public Nullable<TimeSpan> std_von { get { return this._std_von; } set { this._std_von = value; this.OnPropertyChanged("std_von"); } }
        public Nullable<TimeSpan> std_bis { get { return this._std_bis; } set { this._std_bis = value; this.OnPropertyChanged("std_bis"); } }
        public Nullable<TimeSpan> std_pause { get { return this._std_pause; } set { this._std_pause = value; this.OnPropertyChanged("std_pause"); } }
        public string abschnitt_name { get { return this._abschnitt_name; } set { this._abschnitt_name = value; this.OnPropertyChanged("abschnitt_name"); } }
        public string arbeitsart_name { get { return this._arbeitsart_name; } set { this._arbeitsart_name = value; this.OnPropertyChanged("arbeitsart_name"); } }
        public Nullable<int> art_id_arbeitsart { get { return this._art_id_arbeitsart; } set { this._art_id_arbeitsart = value; this.OnPropertyChanged("art_id_arbeitsart"); } }
        public Nullable<int> art_id_projabschnitt { get { return this._art_id_projabschnitt; } set { this._art_id_projabschnitt = value; this.OnPropertyChanged("art_id_projabschnitt"); } }
        public Nullable<bool> art_kommentarErzwingen { get { return this._art_kommentarErzwingen; } set { this._art_kommentarErzwingen = value; this.OnPropertyChanged("art_kommentarErzwingen"); } }
        public Nullable<bool> art_regie { get { return this._art_regie; } set { this._art_regie = value; this.OnPropertyChanged("art_regie"); } }
        public string txt_produktiv_sys { get { return this._txt_produktiv_sys; } set { this._txt_produktiv_sys = value; this.OnPropertyChanged("txt_produktiv_sys"); } }
        public string txt_abschnitt_sys { get { return this._txt_abschnitt_sys; } set { this._txt_abschnitt_sys = value; this.OnPropertyChanged("txt_abschnitt_sys"); } }
        public Nullable<double> stdpt_calcstd { get { return this._stdpt_calcstd; } set { this._stdpt_calcstd = value; this.OnPropertyChanged("stdpt_calcstd"); } }
        public Nullable<double> stdpt_sollstd { get { return this._stdpt_sollstd; } set { this._stdpt_sollstd = value; this.OnPropertyChanged("stdpt_sollstd"); } }
        public string projartikel_name { get { return this._projartikel_name; } set { this._projartikel_name = value; this.OnPropertyChanged("projartikel_name"); } }
        public Nullable<int> projartikel_id_regie { get { return this._projartikel_id_regie; } set { this._projartikel_id_regie = value; this.OnPropertyChanged("projartikel_id_regie"); } }
        public Nullable<int> mobilie_id { get { return this._mobilie_id; } set { this._mobilie_id = value; this.OnPropertyChanged("mobilie_id"); } }
        public Nullable<int> art_id_mobilie { get { return this._art_id_mobilie; } set { this._art_id_mobilie = value; this.OnPropertyChanged("art_id_mobilie"); } }
        public string mobilie_name { get { return this._mobilie_name; } set { this._mobilie_name = value; this.OnPropertyChanged("mobilie_name"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same store-then-notify routine; a handler exception leaves the new value in place.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by id, e.g. v_stdpm(3); date, jahr and monat are all Nullable and outside the key.
    /// </summary>
    [EntitySetAttribute("v_stdpm")]
    [DataServiceKeyAttribute("id")]
    public class v_stdpm : INotifyPropertyChanged
    {
        private int _id;
        /// <summary>
        /// _date, _jahr and _monat are stored separately; nothing here keeps jahr and monat
        /// consistent with date.
        /// </summary>
        private Nullable<DateTime> _date;
        private Nullable<int> _jahr;
        private Nullable<int> _monat;
        public int id { get { return this._id; } set { this._id = value; this.OnPropertyChanged("id"); } }
        public Nullable<DateTime> date { get { return this._date; } set { this._date = value; this.OnPropertyChanged("date"); } }
        /// <summary>
        /// Stores then notifies; no range is enforced on jahr.
        /// </summary>
        public Nullable<int> jahr { get { return this._jahr; } set { this._jahr = value; this.OnPropertyChanged("jahr"); } }
        public Nullable<int> monat { get { return this._monat; } set { this._monat = value; this.OnPropertyChanged("monat"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by std_id, e.g. v_stdTabSperre(500), the same key name as v_std_alle but in a
    /// different entity set, so the client tracks them as different entities.
    /// </summary>
    [EntitySetAttribute("v_stdTabSperre")]
    [DataServiceKeyAttribute("std_id")]
    public class v_stdTabSperre : INotifyPropertyChanged
    {
        /// <summary>
        /// _proj_id is a plain int here while v_std_alle carries proj_id as Nullable&lt;int&gt;;
        /// copying from that class needs a value or an explicit default.
        /// </summary>
        private int _std_id;
        private int _proj_id;
        private Nullable<int> _per_id;
        /// <summary>
        /// _std_datum is non-nullable and reads MinValue until set.
        /// </summary>
        private DateTime _std_datum;
        /// <summary>
        /// _std_freigabe is a plain bool, false on a new instance.
        /// </summary>
        private bool _std_freigabe;
        public int std_id { get { return this._std_id; } set { this._std_id = value; this.OnPropertyChanged("std_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public Nullable<int> per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public DateTime std_datum { get { return this._std_datum; } set { this._std_datum = value; this.OnPropertyChanged("std_datum"); } }
        public bool std_freigabe { get { return this._std_freigabe; } set { this._std_freigabe = value; this.OnPropertyChanged("std_freigabe"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by stuecklistehead_id alone, although _stueckliste_id sits beside it; if a set returns
    /// several stueckliste rows under one stuecklistehead_id, the client resolves them to one
    /// entity.
    /// </summary>
    [EntitySetAttribute("v_stueckliste")]
    [DataServiceKeyAttribute("stuecklistehead_id")]
    public class v_stueckliste : INotifyPropertyChanged
    {
        /// <summary>
        /// The non-nullable value fields are the ids _stuecklistehead_id, _proj_id, _projstrukt_id
        /// and _stueckliste_id; they read 0 on a new object.
        /// </summary>
        private int _stuecklistehead_id;
        private int _proj_id;
        private string _projstrukt_name;
        private string _stueckliste_stamm;
        private string _stuecklistehead_name;
        private string _art_name;
        private int _projstrukt_id;
        /// <summary>
        /// _stuecklistehead_datum is Nullable&lt;DateTime&gt; and _stuecklistehead_vorlage a
        /// Nullable&lt;bool&gt;, which needs == true in a condition.
        /// </summary>
        private Nullable<DateTime> _stuecklistehead_datum;
        private Nullable<bool> _stuecklistehead_vorlage;
        private Nullable<int> _txt_projstatus_id;
        private int _stueckliste_id;
        private Nullable<int> _art_id;
        private string _art_nr;
        private string _txt_name;
        private string _art_verpackungseinheit;
        /// <summary>
        /// Quantity, returns and prices are Nullable&lt;double&gt;; lifted arithmetic gives anzahl
        /// 10 minus retouren 2 = 8, times ekp 3.5 = 28, and null if any operand is empty.
        /// </summary>
        private Nullable<double> _stueckliste_anzahl;
        private string _stueckliste_bemerkung;
        private Nullable<double> _stueckliste_retouren;
        /// <summary>
        /// _stueckliste_ekp and _stueckliste_gkz are separate from _art_ekp and _art_gkz; nothing
        /// in this class copies one pair into the other.
        /// </summary>
        private Nullable<double> _stueckliste_ekp;
        private Nullable<double> _stueckliste_gkz;
        private Nullable<double> _art_ekp;
        private Nullable<double> _art_gkz;
        public int stuecklistehead_id { get { return this._stuecklistehead_id; } set { this._stuecklistehead_id = value; this.OnPropertyChanged("stuecklistehead_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        /// <summary>
        /// stueckliste_stamm is a plain string stored unchanged.
        /// </summary>
        public string stueckliste_stamm { get { return this._stueckliste_stamm; } set { this._stueckliste_stamm = value; this.OnPropertyChanged("stueckliste_stamm"); } }
        public string stuecklistehead_name { get { return this._stuecklistehead_name; } set { this._stuecklistehead_name = value; this.OnPropertyChanged("stuecklistehead_name"); } }
        public string art_name { get { return this._art_name; } set { this._art_name = value; this.OnPropertyChanged("art_name"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public Nullable<DateTime> stuecklistehead_datum { get { return this._stuecklistehead_datum; } set { this._stuecklistehead_datum = value; this.OnPropertyChanged("stuecklistehead_datum"); } }
        public Nullable<bool> stuecklistehead_vorlage { get { return this._stuecklistehead_vorlage; } set { this._stuecklistehead_vorlage = value; this.OnPropertyChanged("stuecklistehead_vorlage"); } }
        public Nullable<int> txt_projstatus_id { get { return this._txt_projstatus_id; } set { this._txt_projstatus_id = value; this.OnPropertyChanged("txt_projstatus_id"); } }
        public int stueckliste_id { get { return this._stueckliste_id; } set { this._stueckliste_id = value; this.OnPropertyChanged("stueckliste_id"); } }
        public Nullable<int> art_id { get { return this._art_id; } set { this._art_id = value; this.OnPropertyChanged("art_id"); } }
        public string art_nr { get { return this._art_nr; } set { this._art_nr = value; this.OnPropertyChanged("art_nr"); } }
        public string txt_name { get { return this._txt_name; } set { this._txt_name = value; this.OnPropertyChanged("txt_name"); } }
        public string art_verpackungseinheit { get { return this._art_verpackungseinheit; } set { this._art_verpackungseinheit = value; this.OnPropertyChanged("art_verpackungseinheit"); } }
        public Nullable<double> stueckliste_anzahl { get { return this._stueckliste_anzahl; } set { this._stueckliste_anzahl = value; this.OnPropertyChanged("stueckliste_anzahl"); } }
        public string stueckliste_bemerkung { get { return this._stueckliste_bemerkung; } set { this._stueckliste_bemerkung = value; this.OnPropertyChanged("stueckliste_bemerkung"); } }
        public Nullable<double> stueckliste_retouren { get { return this._stueckliste_retouren; } set { this._stueckliste_retouren = value; this.OnPropertyChanged("stueckliste_retouren"); } }
        public Nullable<double> stueckliste_ekp { get { return this._stueckliste_ekp; } set { this._stueckliste_ekp = value; this.OnPropertyChanged("stueckliste_ekp"); } }
        public Nullable<double> stueckliste_gkz { get { return this._stueckliste_gkz; } set { this._stueckliste_gkz = value; this.OnPropertyChanged("stueckliste_gkz"); } }
        public Nullable<double> art_ekp { get { return this._art_ekp; } set { this._art_ekp = value; this.OnPropertyChanged("art_ekp"); } }
        public Nullable<double> art_gkz { get { return this._art_gkz; } set { this._art_gkz = value; this.OnPropertyChanged("art_gkz"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// A one-column set: per_id is both the only data and the key, e.g. v_stundencheckAlle(7).
    /// </summary>
    [EntitySetAttribute("v_stundencheckAlle")]
    [DataServiceKeyAttribute("per_id")]
    public class v_stundencheckAlle : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain int, 0 until set.
        /// </summary>
        private int _per_id;
        /// <summary>
        /// Stores then notifies under "per_id".
        /// </summary>
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The key names proj_id and adr_id, e.g. v_stundenerfProj(proj_id=14,adr_id=5).
    /// </summary>
    [EntitySetAttribute("v_stundenerfProj")]
    [DataServiceKeyAttribute("proj_id", "adr_id")]
    public class v_stundenerfProj : INotifyPropertyChanged
    {
        /// <summary>
        /// _proj_id is a plain int and _adr_id a Nullable&lt;int&gt;.
        /// </summary>
        private int _proj_id;
        private string _proj_nr;
        private string _proj_name;
        /// <summary>
        /// _proj_guiname is its own stored string; nothing here builds it from _proj_nr and
        /// _proj_name, so changing those leaves it unchanged.
        /// </summary>
        private string _proj_guiname;
        private Nullable<int> _adr_id;
        private string _txt_sys;
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public string proj_guiname { get { return this._proj_guiname; } set { this._proj_guiname = value; this.OnPropertyChanged("proj_guiname"); } }
        public Nullable<int> adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        /// <summary>
        /// txt_sys is a plain string, compared by exact value.
        /// </summary>
        public string txt_sys { get { return this._txt_sys; } set { this._txt_sys = value; this.OnPropertyChanged("txt_sys"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by proj_id, e.g. v_stundenerfProjDatum(14), carrying the same project strings as
    /// v_stundenerfProj plus an update date.
    /// </summary>
    [EntitySetAttribute("v_stundenerfProjDatum")]
    [DataServiceKeyAttribute("proj_id")]
    public class v_stundenerfProjDatum : INotifyPropertyChanged
    {
        private int _proj_id;
        private string _proj_guiname;
        private string _txt_sys;
        /// <summary>
        /// _proj_updatedatum is Nullable&lt;DateTime&gt;; ordering rows by it with LINQ puts empty
        /// values first in ascending order.
        /// </summary>
        private Nullable<DateTime> _proj_updatedatum;
        private string _proj_nr;
        private string _proj_name;
        /// <summary>
        /// Store then notify, as throughout.
        /// </summary>
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_guiname { get { return this._proj_guiname; } set { this._proj_guiname = value; this.OnPropertyChanged("proj_guiname"); } }
        public string txt_sys { get { return this._txt_sys; } set { this._txt_sys = value; this.OnPropertyChanged("txt_sys"); } }
        public Nullable<DateTime> proj_updatedatum { get { return this._proj_updatedatum; } set { this._proj_updatedatum = value; this.OnPropertyChanged("proj_updatedatum"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by projstrukt_id alone, e.g. v_summeRegieArtikel(60), with projektartikel_id beside it
    /// as a plain int.
    /// </summary>
    [EntitySetAttribute("v_summeRegieArtikel")]
    [DataServiceKeyAttribute("projstrukt_id")]
    public class v_summeRegieArtikel : INotifyPropertyChanged
    {
        private int _projstrukt_id;
        /// <summary>
        /// _anz is Nullable&lt;double&gt;; a missing value is null, not 0, so Sum over several rows
        /// skips it while arithmetic on a single one yields null.
        /// </summary>
        private Nullable<double> _anz;
        /// <summary>
        /// _projektartikel_id cannot be null and reads 0 on a new instance.
        /// </summary>
        private int _projektartikel_id;
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public Nullable<double> anz { get { return this._anz; } set { this._anz = value; this.OnPropertyChanged("anz"); } }
        public int projektartikel_id { get { return this._projektartikel_id; } set { this._projektartikel_id = value; this.OnPropertyChanged("projektartikel_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by ticket_id, e.g. v_ticket(250); proj_id is a plain int and projstrukt_id a
    /// Nullable&lt;int&gt;, both outside the key.
    /// </summary>
    [EntitySetAttribute("v_ticket")]
    [DataServiceKeyAttribute("ticket_id")]
    public class v_ticket : INotifyPropertyChanged
    {
        private int _ticket_id;
        private int _proj_id;
        private string _proj_name;
        private Nullable<int> _projstrukt_id;
        private string _projstrukt_name;
        private string _kundeName;
        private string _ticket_betreff;
        private string _ticket_kontakt;
        /// <summary>
        /// _ticket_time, _ticket_termin and _ticket_abschluss are independent
        /// Nullable&lt;DateTime&gt; values; a test like ticket_termin &lt; now is false when the
        /// termin is empty.
        /// </summary>
        private Nullable<DateTime> _ticket_time;
        private Nullable<DateTime> _ticket_termin;
        private Nullable<DateTime> _ticket_abschluss;
        /// <summary>
        /// _ticket_erledigt is a Nullable&lt;double&gt;, not a bool, so any numeric value can be
        /// stored; no range is enforced.
        /// </summary>
        private Nullable<double> _ticket_erledigt;
        /// <summary>
        /// _ticket_controlliert is a plain bool and reads false on a new instance.
        /// </summary>
        private bool _ticket_controlliert;
        /// <summary>
        /// Each Nullable&lt;int&gt; id here is paired with a string name field (meldung, status,
        /// prio, erfasser, zustaendig); setting an id never updates its name, and the reverse holds
        /// as well.
        /// </summary>
        private Nullable<int> _txt_id_meldung;
        private string _meldung_name;
        private Nullable<int> _txt_id_status;
        private string _status_name;
        private Nullable<int> _txt_ticketprio_id;
        private string _prio_name;
        private Nullable<int> _user_id_erfasser;
        private string _erfasser_name;
        private Nullable<int> _user_id_zustaendig;
        private string _zustaendig_name;
        /// <summary>
        /// _user_id_pl has no matching name field in this class.
        /// </summary>
        private Nullable<int> _user_id_pl;
        public int ticket_id { get { return this._ticket_id; } set { this._ticket_id = value; this.OnPropertyChanged("ticket_id"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public Nullable<int> projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public string kundeName { get { return this._kundeName; } set { this._kundeName = value; this.OnPropertyChanged("kundeName"); } }
        public string ticket_betreff { get { return this._ticket_betreff; } set { this._ticket_betreff = value; this.OnPropertyChanged("ticket_betreff"); } }
        public string ticket_kontakt { get { return this._ticket_kontakt; } set { this._ticket_kontakt = value; this.OnPropertyChanged("ticket_kontakt"); } }
        public Nullable<DateTime> ticket_time { get { return this._ticket_time; } set { this._ticket_time = value; this.OnPropertyChanged("ticket_time"); } }
        public Nullable<DateTime> ticket_termin { get { return this._ticket_termin; } set { this._ticket_termin = value; this.OnPropertyChanged("ticket_termin"); } }
        public Nullable<DateTime> ticket_abschluss { get { return this._ticket_abschluss; } set { this._ticket_abschluss = value; this.OnPropertyChanged("ticket_abschluss"); } }
        public Nullable<double> ticket_erledigt { get { return this._ticket_erledigt; } set { this._ticket_erledigt = value; this.OnPropertyChanged("ticket_erledigt"); } }
        /// <summary>
        /// Notifies under the exact spelling "ticket_controlliert".
        /// </summary>
        public bool ticket_controlliert { get { return this._ticket_controlliert; } set { this._ticket_controlliert = value; this.OnPropertyChanged("ticket_controlliert"); } }
        public Nullable<int> txt_id_meldung { get { return this._txt_id_meldung; } set { this._txt_id_meldung = value; this.OnPropertyChanged("txt_id_meldung"); } }
        public string meldung_name { get { return this._meldung_name; } set { this._meldung_name = value; this.OnPropertyChanged("meldung_name"); } }
        public Nullable<int> txt_id_status { get { return this._txt_id_status; } set { this._txt_id_status = value; this.OnPropertyChanged("txt_id_status"); } }
        public string status_name { get { return this._status_name; } set { this._status_name = value; this.OnPropertyChanged("status_name"); } }
        public Nullable<int> txt_ticketprio_id { get { return this._txt_ticketprio_id; } set { this._txt_ticketprio_id = value; this.OnPropertyChanged("txt_ticketprio_id"); } }
        public string prio_name { get { return this._prio_name; } set { this._prio_name = value; this.OnPropertyChanged("prio_name"); } }
        public Nullable<int> user_id_erfasser { get { return this._user_id_erfasser; } set { this._user_id_erfasser = value; this.OnPropertyChanged("user_id_erfasser"); } }
        public string erfasser_name { get { return this._erfasser_name; } set { this._erfasser_name = value; this.OnPropertyChanged("erfasser_name"); } }
        public Nullable<int> user_id_zustaendig { get { return this._user_id_zustaendig; } set { this._user_id_zustaendig = value; this.OnPropertyChanged("user_id_zustaendig"); } }
        public string zustaendig_name { get { return this._zustaendig_name; } set { this._zustaendig_name = value; this.OnPropertyChanged("zustaendig_name"); } }
        public Nullable<int> user_id_pl { get { return this._user_id_pl; } set { this._user_id_pl = value; this.OnPropertyChanged("user_id_pl"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same store-then-notify routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by wpfz_id, e.g. v_wpfz(900); wochenplan_id, proj_id and fahrzeug_id are plain ints
    /// outside the key.
    /// </summary>
    [EntitySetAttribute("v_wpfz")]
    [DataServiceKeyAttribute("wpfz_id")]
    public class v_wpfz : INotifyPropertyChanged
    {
        /// <summary>
        /// Every value field is non-nullable, so each row must carry all five columns; a fresh
        /// object has 0s and DateTime.MinValue.
        /// </summary>
        private int _wpfz_id;
        private int _wochenplan_id;
        /// <summary>
        /// _wochenplan_datum is kept separately from _wochenplan_id; nothing here checks that they
        /// agree.
        /// </summary>
        private DateTime _wochenplan_datum;
        private int _proj_id;
        private int _fahrzeug_id;
        public int wpfz_id { get { return this._wpfz_id; } set { this._wpfz_id = value; this.OnPropertyChanged("wpfz_id"); } }
        public int wochenplan_id { get { return this._wochenplan_id; } set { this._wochenplan_id = value; this.OnPropertyChanged("wochenplan_id"); } }
        public DateTime wochenplan_datum { get { return this._wochenplan_datum; } set { this._wochenplan_datum = value; this.OnPropertyChanged("wochenplan_datum"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public int fahrzeug_id { get { return this._fahrzeug_id; } set { this._fahrzeug_id = value; this.OnPropertyChanged("fahrzeug_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Same shape as v_wpfz with per_id in place of fahrzeug_id, keyed by wpma_id, e.g.
    /// v_wpma(901).
    /// </summary>
    [EntitySetAttribute("v_wpma")]
    [DataServiceKeyAttribute("wpma_id")]
    public class v_wpma : INotifyPropertyChanged
    {
        /// <summary>
        /// All five fields are non-nullable; none can represent a missing value.
        /// </summary>
        private int _wpma_id;
        private int _wochenplan_id;
        private DateTime _wochenplan_datum;
        private int _proj_id;
        private int _per_id;
        public int wpma_id { get { return this._wpma_id; } set { this._wpma_id = value; this.OnPropertyChanged("wpma_id"); } }
        public int wochenplan_id { get { return this._wochenplan_id; } set { this._wochenplan_id = value; this.OnPropertyChanged("wochenplan_id"); } }
        public DateTime wochenplan_datum { get { return this._wochenplan_datum; } set { this._wochenplan_datum = value; this.OnPropertyChanged("wochenplan_datum"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        /// <summary>
        /// Store then notify under "per_id".
        /// </summary>
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Same shape again with tempma_id, keyed by wptempma_id, e.g. v_wptempma(902).
    /// </summary>
    [EntitySetAttribute("v_wptempma")]
    [DataServiceKeyAttribute("wptempma_id")]
    public class v_wptempma : INotifyPropertyChanged
    {
        /// <summary>
        /// All value fields are non-nullable and read 0 or DateTime.MinValue until set.
        /// </summary>
        private int _wptempma_id;
        private int _wochenplan_id;
        private DateTime _wochenplan_datum;
        private int _proj_id;
        private int _tempma_id;
        public int wptempma_id { get { return this._wptempma_id; } set { this._wptempma_id = value; this.OnPropertyChanged("wptempma_id"); } }
        public int wochenplan_id { get { return this._wochenplan_id; } set { this._wochenplan_id = value; this.OnPropertyChanged("wochenplan_id"); } }
        public DateTime wochenplan_datum { get { return this._wochenplan_datum; } set { this._wochenplan_datum = value; this.OnPropertyChanged("wochenplan_datum"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        /// <summary>
        /// Stores then notifies under "tempma_id".
        /// </summary>
        public int tempma_id { get { return this._tempma_id; } set { this._tempma_id = value; this.OnPropertyChanged("tempma_id"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The key is date alone, a non-nullable DateTime, while per_id sits beside it; identity uses
    /// the full DateTime, so two rows with the same date for different per_id values resolve to one
    /// entity.
    /// </summary>
    [EntitySetAttribute("v_zeitdiff")]
    [DataServiceKeyAttribute("date")]
    public class v_zeitdiff : INotifyPropertyChanged
    {
        /// <summary>
        /// _date reads DateTime.MinValue on a new instance.
        /// </summary>
        private DateTime _date;
        private string _adr_nachname;
        private string _adr_vorname;
        private int _per_id;
        private Nullable<int> _per_nr;
        /// <summary>
        /// _anzahl is a plain double and _arbeitszeit a Nullable&lt;double&gt;; lifted subtraction
        /// arbeitszeit 8.5 minus anzahl 8 gives 0.5, and null when arbeitszeit is empty.
        /// </summary>
        private double _anzahl;
        private Nullable<double> _arbeitszeit;
        public DateTime date { get { return this._date; } set { this._date = value; this.OnPropertyChanged("date"); } }
        public string adr_nachname { get { return this._adr_nachname; } set { this._adr_nachname = value; this.OnPropertyChanged("adr_nachname"); } }
        public string adr_vorname { get { return this._adr_vorname; } set { this._adr_vorname = value; this.OnPropertyChanged("adr_vorname"); } }
        public int per_id { get { return this._per_id; } set { this._per_id = value; this.OnPropertyChanged("per_id"); } }
        public Nullable<int> per_nr { get { return this._per_nr; } set { this._per_nr = value; this.OnPropertyChanged("per_nr"); } }
        public double anzahl { get { return this._anzahl; } set { this._anzahl = value; this.OnPropertyChanged("anzahl"); } }
        /// <summary>
        /// Assigning null raises the event like any other value.
        /// </summary>
        public Nullable<double> arbeitszeit { get { return this._arbeitszeit; } set { this._arbeitszeit = value; this.OnPropertyChanged("arbeitszeit"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by zolldeklaration_id and projstrukt_id, e.g.
    /// v_zolldeklaration(zolldeklaration_id=3,projstrukt_id=60).
    /// </summary>
    [EntitySetAttribute("v_zolldeklaration")]
    [DataServiceKeyAttribute("zolldeklaration_id", "projstrukt_id")]
    public class v_zolldeklaration : INotifyPropertyChanged
    {
        private int _zolldeklaration_id;
        private string _zolldeklaration_typ;
        private Nullable<DateTime> _zolldeklaration_importtime;
        private Nullable<int> _zolldeklaration_korrekturcode;
        /// <summary>
        /// The four zolldeklaration_* amounts are Nullable&lt;decimal&gt;, exact base-10 values,
        /// where 0.1 plus 0.2 is exactly 0.3.
        /// </summary>
        private Nullable<decimal> _zolldeklaration_zollabgaben;
        private Nullable<decimal> _zolldeklaration_mwstabgaben;
        private Nullable<decimal> _zolldeklaration_zusatzabgaben;
        /// <summary>
        /// _zolldeklaration_gebühren uses a non-ASCII identifier; its notification literal and any
        /// binding path must spell the "ü" exactly.
        /// </summary>
        private Nullable<decimal> _zolldeklaration_gebühren;
        /// <summary>
        /// _zoll, _mwst, _abg and _geb are Nullable&lt;double&gt;, a different type from the
        /// decimal fields above; C# has no implicit conversion between decimal and double, so
        /// mixing them needs an explicit cast, and a double can lose digits a decimal keeps.
        /// </summary>
        private Nullable<double> _zoll;
        private Nullable<double> _mwst;
        private Nullable<double> _abg;
        private Nullable<double> _geb;
        /// <summary>
        /// _proj_id and _projstrukt_id are the non-nullable ints; the address fields below are
        /// strings and _adr_id and _adr_nr Nullable&lt;int&gt;.
        /// </summary>
        private int _proj_id;
        private string _proj_nr;
        private string _proj_name;
        private int _projstrukt_id;
        private string _projstrukt_name;
        private Nullable<int> _adr_id;
        private Nullable<int> _adr_nr;
        private string _adr_firma;
        private string _adr_nachname;
        private string _adr_strasse;
        private string _adr_plz;
        private string _adr_wohnort;
        /// <summary>
        /// _dok_rechnungsDatum, _dok_zahlungsDatum and _proj_fristrg are independent Nullables;
        /// adding the frist as days to the rechnungsDatum needs both to have values.
        /// </summary>
        private Nullable<DateTime> _dok_rechnungsDatum;
        private Nullable<DateTime> _dok_zahlungsDatum;
        private Nullable<int> _proj_fristrg;
        private string _status;
        /// <summary>
        /// _total is a Nullable&lt;double&gt; kept as delivered; nothing here sums the amount
        /// fields into it.
        /// </summary>
        private Nullable<double> _total;
        private string _tp_status_sys;
        private string _waerung;
        /// <summary>
        /// Same store-then-notify setter as every property of this class.
        /// </summary>
        public int zolldeklaration_id { get { return this._zolldeklaration_id; } set { this._zolldeklaration_id = value; this.OnPropertyChanged("zolldeklaration_id"); } }
        public string zolldeklaration_typ { get { return this._zolldeklaration_typ; } set { this._zolldeklaration_typ = value; this.OnPropertyChanged("zolldeklaration_typ"); } }
        public Nullable<DateTime> zolldeklaration_importtime { get { return this._zolldeklaration_importtime; } set { this._zolldeklaration_importtime = value; this.OnPropertyChanged("zolldeklaration_importtime"); } }
        public Nullable<int> zolldeklaration_korrekturcode { get { return this._zolldeklaration_korrekturcode; } set { this._zolldeklaration_korrekturcode = value; this.OnPropertyChanged("zolldeklaration_korrekturcode"); } }
        /// <summary>
        /// Assigning null clears the amount and notifies.
        /// </summary>
        public Nullable<decimal> zolldeklaration_zollabgaben { get { return this._zolldeklaration_zollabgaben; } set { this._zolldeklaration_zollabgaben = value; this.OnPropertyChanged("zolldeklaration_zollabgaben"); } }
        public Nullable<decimal> zolldeklaration_mwstabgaben { get { return this._zolldeklaration_mwstabgaben; } set { this._zolldeklaration_mwstabgaben = value; this.OnPropertyChanged("zolldeklaration_mwstabgaben"); } }
        public Nullable<decimal> zolldeklaration_zusatzabgaben { get { return this._zolldeklaration_zusatzabgaben; } set { this._zolldeklaration_zusatzabgaben = value; this.OnPropertyChanged("zolldeklaration_zusatzabgaben"); } }
        public Nullable<decimal> zolldeklaration_gebühren { get { return this._zolldeklaration_gebühren; } set { this._zolldeklaration_gebühren = value; this.OnPropertyChanged("zolldeklaration_gebühren"); } }
        public Nullable<double> zoll { get { return this._zoll; } set { this._zoll = value; this.OnPropertyChanged("zoll"); } }
        public Nullable<double> mwst { get { return this._mwst; } set { this._mwst = value; this.OnPropertyChanged("mwst"); } }
        public Nullable<double> abg { get { return this._abg; } set { this._abg = value; this.OnPropertyChanged("abg"); } }
        public Nullable<double> geb { get { return this._geb; } set { this._geb = value; this.OnPropertyChanged("geb"); } }
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public Nullable<int> adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public Nullable<int> adr_nr { get { return this._adr_nr; } set { this._adr_nr = value; this.OnPropertyChanged("adr_nr"); } }
        public string adr_firma { get { return this._adr_firma; } set { this._adr_firma = value; this.OnPropertyChanged("adr_firma"); } }
        public string adr_nachname { get { return this._adr_nachname; } set { this._adr_nachname = value; this.OnPropertyChanged("adr_nachname"); } }
        public string adr_strasse { get { return this._adr_strasse; } set { this._adr_strasse = value; this.OnPropertyChanged("adr_strasse"); } }
        public string adr_plz { get { return this._adr_plz; } set { this._adr_plz = value; this.OnPropertyChanged("adr_plz"); } }
        public string adr_wohnort { get { return this._adr_wohnort; } set { this._adr_wohnort = value; this.OnPropertyChanged("adr_wohnort"); } }
        public Nullable<DateTime> dok_rechnungsDatum { get { return this._dok_rechnungsDatum; } set { this._dok_rechnungsDatum = value; this.OnPropertyChanged("dok_rechnungsDatum"); } }
        public Nullable<DateTime> dok_zahlungsDatum { get { return this._dok_zahlungsDatum; } set { this._dok_zahlungsDatum = value; this.OnPropertyChanged("dok_zahlungsDatum"); } }
        public Nullable<int> proj_fristrg { get { return this._proj_fristrg; } set { this._proj_fristrg = value; this.OnPropertyChanged("proj_fristrg"); } }
        public string status { get { return this._status; } set { this._status = value; this.OnPropertyChanged("status"); } }
        public Nullable<double> total { get { return this._total; } set { this._total = value; this.OnPropertyChanged("total"); } }
        public string tp_status_sys { get { return this._tp_status_sys; } set { this._tp_status_sys = value; this.OnPropertyChanged("tp_status_sys"); } }
        public string waerung { get { return this._waerung; } set { this._waerung = value; this.OnPropertyChanged("waerung"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by projstrukt_id alone, e.g. v_zolldeklarationFreiAlle(60); it carries the project,
    /// address, date and status columns of v_zolldeklaration without the declaration fields.
    /// </summary>
    [EntitySetAttribute("v_zolldeklarationFreiAlle")]
    [DataServiceKeyAttribute("projstrukt_id")]
    public class v_zolldeklarationFreiAlle : INotifyPropertyChanged
    {
        /// <summary>
        /// _proj_id and _projstrukt_id are plain ints; every other value field is Nullable.
        /// </summary>
        private int _proj_id;
        private string _proj_nr;
        private string _proj_name;
        private int _projstrukt_id;
        private string _projstrukt_name;
        private Nullable<int> _adr_id;
        private Nullable<int> _adr_nr;
        private string _adr_firma;
        private string _adr_nachname;
        private string _adr_strasse;
        private string _adr_plz;
        private string _adr_wohnort;
        private Nullable<DateTime> _dok_rechnungsDatum;
        private Nullable<DateTime> _dok_zahlungsDatum;
        private Nullable<int> _proj_fristrg;
        private string _status;
        /// <summary>
        /// _total is a Nullable&lt;double&gt;, so totals across rows carry binary rounding and skip
        /// empty values when summed with LINQ.
        /// </summary>
        private Nullable<double> _total;
        private string _tp_status_sys;
        private string _waerung;
        /// <summary>
        /// Store then notify, as throughout.
        /// </summary>
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public int projstrukt_id { get { return this._projstrukt_id; } set { this._projstrukt_id = value; this.OnPropertyChanged("projstrukt_id"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public Nullable<int> adr_id { get { return this._adr_id; } set { this._adr_id = value; this.OnPropertyChanged("adr_id"); } }
        public Nullable<int> adr_nr { get { return this._adr_nr; } set { this._adr_nr = value; this.OnPropertyChanged("adr_nr"); } }
        public string adr_firma { get { return this._adr_firma; } set { this._adr_firma = value; this.OnPropertyChanged("adr_firma"); } }
        public string adr_nachname { get { return this._adr_nachname; } set { this._adr_nachname = value; this.OnPropertyChanged("adr_nachname"); } }
        public string adr_strasse { get { return this._adr_strasse; } set { this._adr_strasse = value; this.OnPropertyChanged("adr_strasse"); } }
        public string adr_plz { get { return this._adr_plz; } set { this._adr_plz = value; this.OnPropertyChanged("adr_plz"); } }
        public string adr_wohnort { get { return this._adr_wohnort; } set { this._adr_wohnort = value; this.OnPropertyChanged("adr_wohnort"); } }
        public Nullable<DateTime> dok_rechnungsDatum { get { return this._dok_rechnungsDatum; } set { this._dok_rechnungsDatum = value; this.OnPropertyChanged("dok_rechnungsDatum"); } }
        public Nullable<DateTime> dok_zahlungsDatum { get { return this._dok_zahlungsDatum; } set { this._dok_zahlungsDatum = value; this.OnPropertyChanged("dok_zahlungsDatum"); } }
        public Nullable<int> proj_fristrg { get { return this._proj_fristrg; } set { this._proj_fristrg = value; this.OnPropertyChanged("proj_fristrg"); } }
        public string status { get { return this._status; } set { this._status = value; this.OnPropertyChanged("status"); } }
        public Nullable<double> total { get { return this._total; } set { this._total = value; this.OnPropertyChanged("total"); } }
        public string tp_status_sys { get { return this._tp_status_sys; } set { this._tp_status_sys = value; this.OnPropertyChanged("tp_status_sys"); } }
        public string waerung { get { return this._waerung; } set { this._waerung = value; this.OnPropertyChanged("waerung"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same notification routine.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Keyed by zolldeklaration_id alone, e.g. v_zolldeklarationZuweisung(3), while
    /// v_zolldeklaration pairs that id with projstrukt_id.
    /// </summary>
    [EntitySetAttribute("v_zolldeklarationZuweisung")]
    [DataServiceKeyAttribute("zolldeklaration_id")]
    public class v_zolldeklarationZuweisung : INotifyPropertyChanged
    {
        private int _zolldeklaration_id;
        private string _zolldeklaration_posName;
        /// <summary>
        /// _zolldeklaration_kontozollEin and _zolldeklaration_kontomwstEin are
        /// Nullable&lt;bool&gt;; use == true or GetValueOrDefault() in conditions, which treat
        /// empty as false.
        /// </summary>
        private Nullable<bool> _zolldeklaration_kontozollEin;
        private Nullable<bool> _zolldeklaration_kontomwstEin;
        /// <summary>
        /// Here _zoll, _mwst, _abg and _geb are Nullable&lt;decimal&gt;, while the same names in
        /// v_zolldeklaration are Nullable&lt;double&gt;; moving values between the two classes
        /// needs an explicit cast.
        /// </summary>
        private Nullable<decimal> _zoll;
        private Nullable<decimal> _mwst;
        private Nullable<decimal> _abg;
        private Nullable<decimal> _geb;
        /// <summary>
        /// _proj_nr and _projstrukt_name are stored strings with no link to the key.
        /// </summary>
        private string _proj_nr;
        private string _projstrukt_name;
        public int zolldeklaration_id { get { return this._zolldeklaration_id; } set { this._zolldeklaration_id = value; this.OnPropertyChanged("zolldeklaration_id"); } }
        public string zolldeklaration_posName { get { return this._zolldeklaration_posName; } set { this._zolldeklaration_posName = value; this.OnPropertyChanged("zolldeklaration_posName"); } }
        public Nullable<bool> zolldeklaration_kontozollEin { get { return this._zolldeklaration_kontozollEin; } set { this._zolldeklaration_kontozollEin = value; this.OnPropertyChanged("zolldeklaration_kontozollEin"); } }
        public Nullable<bool> zolldeklaration_kontomwstEin { get { return this._zolldeklaration_kontomwstEin; } set { this._zolldeklaration_kontomwstEin = value; this.OnPropertyChanged("zolldeklaration_kontomwstEin"); } }
        /// <summary>
        /// Stores the decimal as given, with no rounding, then notifies under "zoll".
        /// </summary>
        public Nullable<decimal> zoll { get { return this._zoll; } set { this._zoll = value; this.OnPropertyChanged("zoll"); } }
        public Nullable<decimal> mwst { get { return this._mwst; } set { this._mwst = value; this.OnPropertyChanged("mwst"); } }
        public Nullable<decimal> abg { get { return this._abg; } set { this._abg = value; this.OnPropertyChanged("abg"); } }
        public Nullable<decimal> geb { get { return this._geb; } set { this._geb = value; this.OnPropertyChanged("geb"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string projstrukt_name { get { return this._projstrukt_name; } set { this._projstrukt_name = value; this.OnPropertyChanged("projstrukt_name"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }
}
