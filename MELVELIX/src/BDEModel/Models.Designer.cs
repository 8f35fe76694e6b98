namespace BDEModel
{
    using System;
    using System.Data.Services.Common;
    using System.Data.Services.Client;
    
    
    /// <summary>
    /// Es gibt keine Dokumentation für dieses Element.
    /// </summary>
    [EntitySetAttribute("v_std")]
    [DataServiceKeyAttribute(new string[] {
            "std_absenzfreigabe",
            "std_anz",
            "std_datum",
            "std_freigabe",
            "std_id",
            "std_kmgeschaeft",
            "std_kmprivat",
            "std_mittagessen",
            "std_rejected"})]
    public partial class v_std : System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Create a new v_std object.
        /// </summary>
        /// <param name="std_id">Initial value of the std_id property.</param>
        /// <param name="std_datum">Initial value of the std_datum property.</param>
        /// <param name="std_anz">Initial value of the std_anz property.</param>
        /// <param name="std_mittagessen">Initial value of the std_mittagessen property.</param>
        /// <param name="std_kmprivat">Initial value of the std_kmprivat property.</param>
        /// <param name="std_kmgeschaeft">Initial value of the std_kmgeschaeft property.</param>
        /// <param name="std_absenzfreigabe">Initial value of the std_absenzfreigabe property.</param>
        /// <param name="std_freigabe">Initial value of the std_freigabe property.</param>
        /// <param name="std_rejected">Initial value of the std_rejected property.</param>
        public static v_std Createv_std(int std_id, System.DateTime std_datum, double std_anz, bool std_mittagessen, int std_kmprivat, int std_kmgeschaeft, byte std_absenzfreigabe, bool std_freigabe, bool std_rejected)
        {
            v_std v_std = new v_std();
            v_std.std_id = std_id;
            v_std.std_datum = std_datum;
            v_std.std_anz = std_anz;
            v_std.std_mittagessen = std_mittagessen;
            v_std.std_kmprivat = std_kmprivat;
            v_std.std_kmgeschaeft = std_kmgeschaeft;
            v_std.std_absenzfreigabe = std_absenzfreigabe;
            v_std.std_freigabe = std_freigabe;
            v_std.std_rejected = std_rejected;
            return v_std;
        }
        #region Primitive-Eigenschaften
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> proj_id
        {
            get
            {
                return this._proj_id;
            }
            set
            {
                this.Onproj_idChanging(value);
                this._proj_id = value;
                this.Onproj_idChanged();
                this.OnPropertyChanged("proj_id");
            }
        }
        private System.Nullable<int> _proj_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string proj_guiname
        {
            get
            {
                return this._proj_guiname;
            }
            set
            {
                this.OnProj_guinameChanging(value);
                this._proj_guiname = value;
                this.OnProj_guinameChanged();
                this.OnPropertyChanged("proj_guiname");
            }
        }
        private string _proj_guiname;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int std_id
        {
            get
            {
                return this._std_id;
            }
            set
            {
                this.Onstd_idChanging(value);
                this._std_id = value;
                this.Onstd_idChanged();
                this.OnPropertyChanged("std_id");
            }
        }
        private int _std_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.DateTime std_datum
        {
            get
            {
                return this._std_datum;
            }
            set
            {
                this.Onstd_datumChanging(value);
                this._std_datum = value;
                this.Onstd_datumChanged();
                this.OnPropertyChanged("std_datum");
            }
        }
        private System.DateTime _std_datum;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> per_id
        {
            get
            {
                return this._per_id;
            }
            set
            {
                this.Onper_idChanging(value);
                this._per_id = value;
                this.Onper_idChanged();
                this.OnPropertyChanged("per_id");
            }
        }
        private System.Nullable<int> _per_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public double std_anz
        {
            get
            {
                return this._std_anz;
            }
            set
            {
                this.Onstd_anzChanging(value);
                this._std_anz = value;
                this.Onstd_anzChanged();
                this.OnPropertyChanged("std_anz");
            }
        }
        private double _std_anz;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string std_bemerkungen
        {
            get
            {
                return this._std_bemerkungen;
            }
            set
            {
                this.Onstd_bemerkungenChanging(value);
                this._std_bemerkungen = value;
                this.Onstd_bemerkungenChanged();
                this.OnPropertyChanged("std_bemerkungen");
            }
        }
        private string _std_bemerkungen;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public bool std_mittagessen
        {
            get
            {
                return this._std_mittagessen;
            }
            set
            {
                this.Onstd_mittagessenChanging(value);
                this._std_mittagessen = value;
                this.Onstd_mittagessenChanged();
                this.OnPropertyChanged("std_mittagessen");
            }
        }
        private bool _std_mittagessen;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int std_kmprivat
        {
            get
            {
                return this._std_kmprivat;
            }
            set
            {
                this.Onstd_kmprivatChanging(value);
                this._std_kmprivat = value;
                this.Onstd_kmprivatChanged();
                this.OnPropertyChanged("std_kmprivat");
            }
        }
        private int _std_kmprivat;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int std_kmgeschaeft
        {
            get
            {
                return this._std_kmgeschaeft;
            }
            set
            {
                this.Onstd_kmgeschaeftChanging(value);
                this._std_kmgeschaeft = value;
                this.Onstd_kmgeschaeftChanged();
                this.OnPropertyChanged("std_kmgeschaeft");
            }
        }
        private int _std_kmgeschaeft;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public byte std_absenzfreigabe
        {
            get
            {
                return this._std_absenzfreigabe;
            }
            set
            {
                this.Onstd_absenzfreigabeChanging(value);
                this._std_absenzfreigabe = value;
                this.Onstd_absenzfreigabeChanged();
                this.OnPropertyChanged("std_absenzfreigabe");
            }
        }
        private byte _std_absenzfreigabe;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> projstrukt_id
        {
            get
            {
                return this._projstrukt_id;
            }
            set
            {
                this.Onprojstrukt_idChanging(value);
                this._projstrukt_id = value;
                this.Onprojstrukt_idChanged();
                this.OnPropertyChanged("projstrukt_id");
            }
        }
        private System.Nullable<int> _projstrukt_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string projstrukt_name
        {
            get
            {
                return this._projstrukt_name;
            }
            set
            {
                this.Onprojstrukt_nameChanging(value);
                this._projstrukt_name = value;
                this.Onprojstrukt_nameChanged();
                this.OnPropertyChanged("projstrukt_name");
            }
        }
        private string _projstrukt_name;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string per_guiname
        {
            get
            {
                return this._per_guiname;
            }
            set
            {
                this.Onper_guinameChanging(value);
                this._per_guiname = value;
                this.Onper_guinameChanged();
                this.OnPropertyChanged("per_guiname");
            }
        }
        private string _per_guiname;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string abschnitt_name
        {
            get
            {
                return this._abschnitt_name;
            }
            set
            {
                this.Onabschnitt_nameChanging(value);
                this._abschnitt_name = value;
                this.Onabschnitt_nameChanged();
                this.OnPropertyChanged("abschnitt_name");
            }
        }
        private string _abschnitt_name;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string arbeitsart_name
        {
            get
            {
                return this._arbeitsart_name;
            }
            set
            {
                this.Onarbeitsart_nameChanging(value);
                this._arbeitsart_name = value;
                this.Onarbeitsart_nameChanged();
                this.OnPropertyChanged("arbeitsart_name");
            }
        }
        private string _arbeitsart_name;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> art_id_arbeitsart
        {
            get
            {
                return this._art_id_arbeitsart;
            }
            set
            {
                this.Onart_id_arbeitsartChanging(value);
                this._art_id_arbeitsart = value;
                this.Onart_id_arbeitsartChanged();
                this.OnPropertyChanged("art_id_arbeitsart");
            }
        }
        private System.Nullable<int> _art_id_arbeitsart;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> art_id_projabschnitt
        {
            get
            {
                return this._art_id_projabschnitt;
            }
            set
            {
                this.Onart_id_projabschnittChanging(value);
                this._art_id_projabschnitt = value;
                this.Onart_id_projabschnittChanged();
                this.OnPropertyChanged("art_id_projabschnitt");
            }
        }
        private System.Nullable<int> _art_id_projabschnitt;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> per_nr
        {
            get
            {
                return this._per_nr;
            }
            set
            {
                this.Onper_nrChanging(value);
                this._per_nr = value;
                this.Onper_nrChanged();
                this.OnPropertyChanged("per_nr");
            }
        }
        private System.Nullable<int> _per_nr;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string adr_name
        {
            get
            {
                return this._adr_name;
            }
            set
            {
                this.Onadr_nameChanging(value);
                this._adr_name = value;
                this.Onadr_nameChanged();
                this.OnPropertyChanged("adr_name");
            }
        }
        private string _adr_name;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public bool std_freigabe
        {
            get
            {
                return this._std_freigabe;
            }
            set
            {
                this.Onstd_freigabeChanging(value);
                this._std_freigabe = value;
                this.Onstd_freigabeChanged();
                this.OnPropertyChanged("std_freigabe");
            }
        }
        private bool _std_freigabe;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string txt_produktiv_sys
        {
            get
            {
                return this._txt_produktiv_sys;
            }
            set
            {
                this.Ontxt_produktiv_sysChanging(value);
                this._txt_produktiv_sys = value;
                this.Ontxt_produktiv_sysChanged();
                this.OnPropertyChanged("txt_produktiv_sys");
            }
        }
        private string _txt_produktiv_sys;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string txt_abschnitt_sys
        {
            get
            {
                return this._txt_abschnitt_sys;
            }
            set
            {
                this.Ontxt_abschnitt_sysChanging(value);
                this._txt_abschnitt_sys = value;
                this.Ontxt_abschnitt_sysChanged();
                this.OnPropertyChanged("txt_abschnitt_sys");
            }
        }
        private string _txt_abschnitt_sys;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<bool> art_kommentarErzwingen
        {
            get
            {
                return this._art_kommentarErzwingen;
            }
            set
            {
                this.Onart_kommentarErzwingenChanging(value);
                this._art_kommentarErzwingen = value;
                this.Onart_kommentarErzwingenChanged();
                this.OnPropertyChanged("art_kommentarErzwingen");
            }
        }
        private System.Nullable<bool> _art_kommentarErzwingen;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<double> stdpt_calcstd
        {
            get
            {
                return this._stdpt_calcstd;
            }
            set
            {
                this.Onstdpt_calcstdChanging(value);
                this._stdpt_calcstd = value;
                this.Onstdpt_calcstdChanged();
                this.OnPropertyChanged("stdpt_calcstd");
            }
        }
        private System.Nullable<double> _stdpt_calcstd;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<double> stdpt_sollstd
        {
            get
            {
                return this._stdpt_sollstd;
            }
            set
            {
                this.Onstdpt_sollstdChanging(value);
                this._stdpt_sollstd = value;
                this.Onstdpt_sollstdChanged();
                this.OnPropertyChanged("stdpt_sollstd");
            }
        }
        private System.Nullable<double> _stdpt_sollstd;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string txt_arbeitsart_sys
        {
            get
            {
                return this._txt_arbeitsart_sys;
            }
            set
            {
                this.Ontxt_arbeitsart_sysChanging(value);
                this._txt_arbeitsart_sys = value;
                this.Ontxt_arbeitsart_sysChanged();
                this.OnPropertyChanged("txt_arbeitsart_sys");
            }
        }
        private string _txt_arbeitsart_sys;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<double> Stundenlohn
        {
            get
            {
                return this._Stundenlohn;
            }
            set
            {
                this.OnStundenlohnChanging(value);
                this._Stundenlohn = value;
                this.OnStundenlohnChanged();
                this.OnPropertyChanged("Stundenlohn");
            }
        }
        private System.Nullable<double> _Stundenlohn;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public bool std_rejected
        {
            get
            {
                return this._std_rejected;
            }
            set
            {
                this.Onstd_rejectedChanging(value);
                this._std_rejected = value;
                this.Onstd_rejectedChanged();
                this.OnPropertyChanged("std_rejected");
            }
        }
        private bool _std_rejected;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string projartikel_name
        {
            get
            {
                return this._projartikel_name;
            }
            set
            {
                this.Onprojartikel_nameChanging(value);
                this._projartikel_name = value;
                this.Onprojartikel_nameChanged();
                this.OnPropertyChanged("projartikel_name");
            }
        }
        private string _projartikel_name;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> projartikel_id_regie
        {
            get
            {
                return this._projartikel_id_regie;
            }
            set
            {
                this.Onprojartikel_id_regieChanging(value);
                this._projartikel_id_regie = value;
                this.Onprojartikel_id_regieChanged();
                this.OnPropertyChanged("projartikel_id_regie");
            }
        }
        private System.Nullable<int> _projartikel_id_regie;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<bool> art_regie
        {
            get
            {
                return this._art_regie;
            }
            set
            {
                this.Onart_regieChanging(value);
                this._art_regie = value;
                this.Onart_regieChanged();
                this.OnPropertyChanged("art_regie");
            }
        }
        private System.Nullable<bool> _art_regie;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> txt_projstatus_id
        {
            get
            {
                return this._txt_projstatus_id;
            }
            set
            {
                this.Ontxt_projstatus_idChanging(value);
                this._txt_projstatus_id = value;
                this.Ontxt_projstatus_idChanged();
                this.OnPropertyChanged("txt_projstatus_id");
            }
        }
        private System.Nullable<int> _txt_projstatus_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> mittagessenInt
        {
            get
            {
                return this._mittagessenInt;
            }
            set
            {
                this.OnmittagessenIntChanging(value);
                this._mittagessenInt = value;
                this.OnmittagessenIntChanged();
                this.OnPropertyChanged("mittagessenInt");
            }
        }
        private System.Nullable<int> _mittagessenInt;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> mobilie_id
        {
            get
            {
                return this._mobilie_id;
            }
            set
            {
                this.Onmobilie_idChanging(value);
                this._mobilie_id = value;
                this.Onmobilie_idChanged();
                this.OnPropertyChanged("mobilie_id");
            }
        }
        private System.Nullable<int> _mobilie_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> art_id_mobilie
        {
            get
            {
                return this._art_id_mobilie;
            }
            set
            {
                this.Onart_id_mobilieChanging(value);
                this._art_id_mobilie = value;
                this.Onart_id_mobilieChanged();
                this.OnPropertyChanged("art_id_mobilie");
            }
        }
        private System.Nullable<int> _art_id_mobilie;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string mobilie_name
        {
            get
            {
                return this._mobilie_name;
            }
            set
            {
                this.Onmobilie_nameChanging(value);
                this._mobilie_name = value;
                this.Onmobilie_nameChanged();
                this.OnPropertyChanged("mobilie_name");
            }
        }
        private string _mobilie_name;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> jahr
        {
            get
            {
                return this._jahr;
            }
            set
            {
                this.OnjahrChanging(value);
                this._jahr = value;
                this.OnjahrChanged();
                this.OnPropertyChanged("jahr");
            }
        }
        private System.Nullable<int> _jahr;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> monat
        {
            get
            {
                return this._monat;
            }
            set
            {
                this.OnmonatChanging(value);
                this._monat = value;
                this.OnmonatChanged();
                this.OnPropertyChanged("monat");
            }
        }
        private System.Nullable<int> _monat;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> projstrukt_status
        {
            get
            {
                return this._projstrukt_status;
            }
            set
            {
                this.Onprojstrukt_statusChanging(value);
                this._projstrukt_status = value;
                this.Onprojstrukt_statusChanged();
                this.OnPropertyChanged("projstrukt_status");
            }
        }
        private System.Nullable<int> _projstrukt_status;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<int> tempma_id
        {
            get
            {
                return this._tempma_id;
            }
            set
            {
                this.Ontempma_idChanging(value);
                this._tempma_id = value;
                this.Ontempma_idChanged();
                this.OnPropertyChanged("tempma_id");
            }
        }
        private System.Nullable<int> _tempma_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string tempma_vollname
        {
            get
            {
                return this._tempma_vollname;
            }
            set
            {
                this.Ontempma_vollnameChanging(value);
                this._tempma_vollname = value;
                this.Ontempma_vollnameChanged();
                this.OnPropertyChanged("tempma_vollname");
            }
        }
        private string _tempma_vollname;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<System.TimeSpan> std_von
        {
            get
            {
                return this._std_von;
            }
            set
            {
                this.Onstd_vonChanging(value);
                this._std_von = value;
                this.Onstd_vonChanged();
                this.OnPropertyChanged("std_von");
            }
        }
        private System.Nullable<System.TimeSpan> _std_von;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<System.TimeSpan> std_bis
        {
            get
            {
                return this._std_bis;
            }
            set
            {
                this.Onstd_bisChanging(value);
                this._std_bis = value;
                this.Onstd_bisChanged();
                this.OnPropertyChanged("std_bis");
            }
        }
        private System.Nullable<System.TimeSpan> _std_bis;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.Nullable<System.TimeSpan> std_pause
        {
            get
            {
                return this._std_pause;
            }
            set
            {
                this.Onstd_pauseChanging(value);
                this._std_pause = value;
                this.Onstd_pauseChanged();
                this.OnPropertyChanged("std_pause");
            }
        }
        private System.Nullable<System.TimeSpan> _std_pause;
        #endregion
        
        #region Benutzerdefinierte Eigenschaften
        #endregion
        
        #region Änderungssatzung für Eigenschaften
        
        partial void Onproj_idChanging(System.Nullable<int> value);
        partial void Onproj_idChanged();
        
        partial void OnProj_guinameChanging(string value);
        partial void OnProj_guinameChanged();
        
        partial void Onstd_idChanging(int value);
        partial void Onstd_idChanged();
        
        partial void Onstd_datumChanging(System.DateTime value);
        partial void Onstd_datumChanged();
        
        partial void Onper_idChanging(System.Nullable<int> value);
        partial void Onper_idChanged();
        
        partial void Onstd_anzChanging(double value);
        partial void Onstd_anzChanged();
        
        partial void Onstd_bemerkungenChanging(string value);
        partial void Onstd_bemerkungenChanged();
        
        partial void Onstd_mittagessenChanging(bool value);
        partial void Onstd_mittagessenChanged();
        
        partial void Onstd_kmprivatChanging(int value);
        partial void Onstd_kmprivatChanged();
        
        partial void Onstd_kmgeschaeftChanging(int value);
        partial void Onstd_kmgeschaeftChanged();
        
        partial void Onstd_absenzfreigabeChanging(byte value);
        partial void Onstd_absenzfreigabeChanged();
        
        partial void Onprojstrukt_idChanging(System.Nullable<int> value);
        partial void Onprojstrukt_idChanged();
        
        partial void Onprojstrukt_nameChanging(string value);
        partial void Onprojstrukt_nameChanged();
        
        partial void Onper_guinameChanging(string value);
        partial void Onper_guinameChanged();
        
        partial void Onabschnitt_nameChanging(string value);
        partial void Onabschnitt_nameChanged();
        
        partial void Onarbeitsart_nameChanging(string value);
        partial void Onarbeitsart_nameChanged();
        
        partial void Onart_id_arbeitsartChanging(System.Nullable<int> value);
        partial void Onart_id_arbeitsartChanged();
        
        partial void Onart_id_projabschnittChanging(System.Nullable<int> value);
        partial void Onart_id_projabschnittChanged();
        
        partial void Onper_nrChanging(System.Nullable<int> value);
        partial void Onper_nrChanged();
        
        partial void Onadr_nameChanging(string value);
        partial void Onadr_nameChanged();
        
        partial void Onstd_freigabeChanging(bool value);
        partial void Onstd_freigabeChanged();
        
        partial void Ontxt_produktiv_sysChanging(string value);
        partial void Ontxt_produktiv_sysChanged();
        
        partial void Ontxt_abschnitt_sysChanging(string value);
        partial void Ontxt_abschnitt_sysChanged();
        
        partial void Onart_kommentarErzwingenChanging(System.Nullable<bool> value);
        partial void Onart_kommentarErzwingenChanged();
        
        partial void Onstdpt_calcstdChanging(System.Nullable<double> value);
        partial void Onstdpt_calcstdChanged();
        
        partial void Onstdpt_sollstdChanging(System.Nullable<double> value);
        partial void Onstdpt_sollstdChanged();
        
        partial void Ontxt_arbeitsart_sysChanging(string value);
        partial void Ontxt_arbeitsart_sysChanged();

        partial void OnStundenlohnChanging(System.Nullable<double> value);
        partial void OnStundenlohnChanged();
        
        partial void Onstd_rejectedChanging(bool value);
        partial void Onstd_rejectedChanged();
        
        partial void Onprojartikel_nameChanging(string value);
        partial void Onprojartikel_nameChanged();
        
        partial void Onprojartikel_id_regieChanging(System.Nullable<int> value);
        partial void Onprojartikel_id_regieChanged();
        
        partial void Onart_regieChanging(System.Nullable<bool> value);
        partial void Onart_regieChanged();
        
        partial void Ontxt_projstatus_idChanging(System.Nullable<int> value);
        partial void Ontxt_projstatus_idChanged();
        
        partial void OnmittagessenIntChanging(System.Nullable<int> value);
        partial void OnmittagessenIntChanged();
        
        partial void Onmobilie_idChanging(System.Nullable<int> value);
        partial void Onmobilie_idChanged();
        
        partial void Onart_id_mobilieChanging(System.Nullable<int> value);
        partial void Onart_id_mobilieChanged();
        
        partial void Onmobilie_nameChanging(string value);
        partial void Onmobilie_nameChanged();
        
        partial void OnjahrChanging(System.Nullable<int> value);
        partial void OnjahrChanged();
        
        partial void OnmonatChanging(System.Nullable<int> value);
        partial void OnmonatChanged();
        
        partial void Onprojstrukt_statusChanging(System.Nullable<int> value);
        partial void Onprojstrukt_statusChanged();
        
        partial void Ontempma_idChanging(System.Nullable<int> value);
        partial void Ontempma_idChanged();
        
        partial void Ontempma_vollnameChanging(string value);
        partial void Ontempma_vollnameChanged();
        
        partial void Onstd_vonChanging(System.Nullable<System.TimeSpan> value);
        partial void Onstd_vonChanged();
        
        partial void Onstd_bisChanging(System.Nullable<System.TimeSpan> value);
        partial void Onstd_bisChanged();
        
        partial void Onstd_pauseChanging(System.Nullable<System.TimeSpan> value);
        partial void Onstd_pauseChanged();
        #endregion
        
		#region INotifyPropertyChanged-Mitglieder
		
        /// <summary>
        /// Tritt auf, wenn eine Eigenschaft für das Objekt geändert wird.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Benachrichtigt Anwendungen darüber, dass ein Wert einer Eigenschaft geändert wurde.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
    /// <summary>
    /// Es gibt keine Dokumentation für dieses Element.
    /// </summary>
    [EntitySetAttribute("tempma")]
    [DataServiceKeyAttribute("tempma_id")]
    public partial class tempma : System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Create a new tempma object.
        /// </summary>
        /// <param name="tempma_id">Initial value of the tempma_id property.</param>
        /// <param name="per_id">Initial value of the per_id property.</param>
        /// <param name="tempma_vorname">Initial value of the tempma_vorname property.</param>
        /// <param name="tempma_name">Initial value of the tempma_name property.</param>
        /// <param name="tempma_aktiv">Initial value of the tempma_aktiv property.</param>
        public static tempma Createtempma(int tempma_id, int per_id, string tempma_vorname, string tempma_name, bool tempma_aktiv)
        {
            tempma tempma = new tempma();
            tempma.tempma_id = tempma_id;
            tempma.per_id = per_id;
            tempma.tempma_vorname = tempma_vorname;
            tempma.tempma_name = tempma_name;
            tempma.tempma_aktiv = tempma_aktiv;
            return tempma;
        }
        #region Primitive-Eigenschaften
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int tempma_id
        {
            get
            {
                return this._tempma_id;
            }
            set
            {
                this.Ontempma_idChanging(value);
                this._tempma_id = value;
                this.Ontempma_idChanged();
                this.OnPropertyChanged("tempma_id");
            }
        }
        private int _tempma_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int per_id
        {
            get
            {
                return this._per_id;
            }
            set
            {
                this.Onper_idChanging(value);
                this._per_id = value;
                this.Onper_idChanged();
                this.OnPropertyChanged("per_id");
            }
        }
        private int _per_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string tempma_vorname
        {
            get
            {
                return this._tempma_vorname;
            }
            set
            {
                this.Ontempma_vornameChanging(value);
                this._tempma_vorname = value;
                this.Ontempma_vornameChanged();
                this.OnPropertyChanged("tempma_vorname");
            }
        }
        private string _tempma_vorname;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string tempma_name
        {
            get
            {
                return this._tempma_name;
            }
            set
            {
                this.Ontempma_nameChanging(value);
                this._tempma_name = value;
                this.Ontempma_nameChanged();
                this.OnPropertyChanged("tempma_name");
            }
        }
        private string _tempma_name;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public string tempma_mobile
        {
            get
            {
                return this._tempma_mobile;
            }
            set
            {
                this.Ontempma_mobileChanging(value);
                this._tempma_mobile = value;
                this.Ontempma_mobileChanged();
                this.OnPropertyChanged("tempma_mobile");
            }
        }
        private string _tempma_mobile;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public bool tempma_aktiv
        {
            get
            {
                return this._tempma_aktiv;
            }
            set
            {
                this.Ontempma_aktivChanging(value);
                this._tempma_aktiv = value;
                this.Ontempma_aktivChanged();
                this.OnPropertyChanged("tempma_aktiv");
            }
        }
        private bool _tempma_aktiv;
        #endregion
        
        #region Benutzerdefinierte Eigenschaften
        #endregion
        
        #region Änderungssatzung für Eigenschaften
        
        partial void Ontempma_idChanging(int value);
        partial void Ontempma_idChanged();
        
        partial void Onper_idChanging(int value);
        partial void Onper_idChanged();
        
        partial void Ontempma_vornameChanging(string value);
        partial void Ontempma_vornameChanged();
        
        partial void Ontempma_nameChanging(string value);
        partial void Ontempma_nameChanged();
        
        partial void Ontempma_mobileChanging(string value);
        partial void Ontempma_mobileChanged();
        
        partial void Ontempma_aktivChanging(bool value);
        partial void Ontempma_aktivChanged();
        #endregion
        
		#region INotifyPropertyChanged-Mitglieder
		
        /// <summary>
        /// Tritt auf, wenn eine Eigenschaft für das Objekt geändert wird.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Benachrichtigt Anwendungen darüber, dass ein Wert einer Eigenschaft geändert wurde.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
    /// <summary>
    /// Es gibt keine Dokumentation für dieses Element.
    /// </summary>
    [EntitySetAttribute("wochenplan")]
    [DataServiceKeyAttribute("wochenplan_id")]
    public partial class wochenplan : System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Create a new wochenplan object.
        /// </summary>
        /// <param name="wochenplan_id">Initial value of the wochenplan_id property.</param>
        /// <param name="wochenplan_datum">Initial value of the wochenplan_datum property.</param>
        /// <param name="proj_id">Initial value of the proj_id property.</param>
        public static wochenplan Createwochenplan(int wochenplan_id, System.DateTime wochenplan_datum, int proj_id)
        {
            wochenplan wochenplan = new wochenplan();
            wochenplan.wochenplan_id = wochenplan_id;
            wochenplan.wochenplan_datum = wochenplan_datum;
            wochenplan.proj_id = proj_id;
            return wochenplan;
        }
        #region Primitive-Eigenschaften
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int wochenplan_id
        {
            get
            {
                return this._wochenplan_id;
            }
            set
            {
                this.Onwochenplan_idChanging(value);
                this._wochenplan_id = value;
                this.Onwochenplan_idChanged();
                this.OnPropertyChanged("wochenplan_id");
            }
        }
        private int _wochenplan_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public System.DateTime wochenplan_datum
        {
            get
            {
                return this._wochenplan_datum;
            }
            set
            {
                this.Onwochenplan_datumChanging(value);
                this._wochenplan_datum = value;
                this.Onwochenplan_datumChanged();
                this.OnPropertyChanged("wochenplan_datum");
            }
        }
        private System.DateTime _wochenplan_datum;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int proj_id
        {
            get
            {
                return this._proj_id;
            }
            set
            {
                this.Onproj_idChanging(value);
                this._proj_id = value;
                this.Onproj_idChanged();
                this.OnPropertyChanged("proj_id");
            }
        }
        private int _proj_id;
        #endregion
        
        #region Benutzerdefinierte Eigenschaften
        #endregion
        
        #region Änderungssatzung für Eigenschaften
        
        partial void Onwochenplan_idChanging(int value);
        partial void Onwochenplan_idChanged();
        
        partial void Onwochenplan_datumChanging(System.DateTime value);
        partial void Onwochenplan_datumChanged();
        
        partial void Onproj_idChanging(int value);
        partial void Onproj_idChanged();
        #endregion
        
		#region INotifyPropertyChanged-Mitglieder
		
        /// <summary>
        /// Tritt auf, wenn eine Eigenschaft für das Objekt geändert wird.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Benachrichtigt Anwendungen darüber, dass ein Wert einer Eigenschaft geändert wurde.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
    /// <summary>
    /// Es gibt keine Dokumentation für dieses Element.
    /// </summary>
    [EntitySetAttribute("wpfz")]
    [DataServiceKeyAttribute("wpfz_id")]
    public partial class wpfz : System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Create a new wpfz object.
        /// </summary>
        /// <param name="wpfz_id">Initial value of the wpfz_id property.</param>
        /// <param name="wochenplan_id">Initial value of the wochenplan_id property.</param>
        /// <param name="fahrzeug_id">Initial value of the fahrzeug_id property.</param>
        public static wpfz Createwpfz(int wpfz_id, int wochenplan_id, int fahrzeug_id)
        {
            wpfz wpfz = new wpfz();
            wpfz.wpfz_id = wpfz_id;
            wpfz.wochenplan_id = wochenplan_id;
            wpfz.fahrzeug_id = fahrzeug_id;
            return wpfz;
        }
        #region Primitive-Eigenschaften
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int wpfz_id
        {
            get
            {
                return this._wpfz_id;
            }
            set
            {
                this.Onwpfz_idChanging(value);
                this._wpfz_id = value;
                this.Onwpfz_idChanged();
                this.OnPropertyChanged("wpfz_id");
            }
        }
        private int _wpfz_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int wochenplan_id
        {
            get
            {
                return this._wochenplan_id;
            }
            set
            {
                this.Onwochenplan_idChanging(value);
                this._wochenplan_id = value;
                this.Onwochenplan_idChanged();
                this.OnPropertyChanged("wochenplan_id");
            }
        }
        private int _wochenplan_id;
        
        /// <summary>
        /// Es gibt keine Dokumentation für dieses Element.
        /// </summary>
        public int fahrzeug_id
        {
            get
            {
                return this._fahrzeug_id;
            }
            set
            {
                this.Onfahrzeug_idChanging(value);
                this._fahrzeug_id = value;
                this.Onfahrzeug_idChanged();
                this.OnPropertyChanged("fahrzeug_id");
            }
        }
        private int _fahrzeug_id;
        #endregion
        
        #region Benutzerdefinierte Eigenschaften
        #endregion
        
        #region Änderungssatzung für Eigenschaften
        
        partial void Onwpfz_idChanging(int value);
        partial void Onwpfz_idChanged();
        
        partial void Onwochenplan_idChanging(int value);
        partial void Onwochenplan_idChanged();
        
        partial void Onfahrzeug_idChanging(int value);
        partial void Onfahrzeug_idChanged();
        #endregion
        
		#region INotifyPropertyChanged-Mitglieder
		
        /// <summary>
        /// Tritt auf, wenn eine Eigenschaft für das Objekt geändert wird.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Benachrichtigt Anwendungen darüber, dass ein Wert einer Eigenschaft geändert wurde.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
		#endregion
	}
}
