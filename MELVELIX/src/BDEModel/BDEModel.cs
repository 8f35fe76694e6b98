#pragma warning disable 1591

namespace BDEModel
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Services.Common;
    using System.Data.Services.Client;
    using System.ComponentModel;
    
    [System.Data.Services.Common.EntitySetAttribute("projadr")]
    [System.Data.Services.Common.DataServiceKeyAttribute("projadr_id")]
    public class projadr : INotifyPropertyChanged
    {
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _projadr_id;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _proj_id;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _adr_id;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _kat_id;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _kat_id_intern;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _projadr_bemerkung;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _adr_id_ansprech;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _adrtyp_id;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private adrtyp _adrtyp;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private proj _proj;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private adr _adr;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private adr _adr1;
        
        #region Factory Method
        
        /// <summary>
        /// Create a new projadr object.
        /// </summary>
        /// <param name="projadr_id">Initial value of projadr_id.</param>
        /// <param name="proj_id">Initial value of proj_id.</param>
        /// <param name="kat_id">Initial value of kat_id.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static projadr Createprojadr(int projadr_id, int proj_id, int kat_id)
        {
            projadr projadr = new projadr();
            projadr.projadr_id = projadr_id;
            projadr.proj_id = proj_id;
            projadr.kat_id = kat_id;
            return projadr;
        }
        #endregion
        #region Primitive Properties
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int projadr_id
        {
            get
            {
                return this._projadr_id;
            }
            set
            {
                this._projadr_id = value;
                this.OnPropertyChanged("projadr_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int proj_id
        {
            get
            {
                return this._proj_id;
            }
            set
            {
                this._proj_id = value;
                this.OnPropertyChanged("proj_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> adr_id
        {
            get
            {
                return this._adr_id;
            }
            set
            {
                this._adr_id = value;
                this.OnPropertyChanged("adr_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int kat_id
        {
            get
            {
                return this._kat_id;
            }
            set
            {
                this._kat_id = value;
                this.OnPropertyChanged("kat_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> kat_id_intern
        {
            get
            {
                return this._kat_id_intern;
            }
            set
            {
                this._kat_id_intern = value;
                this.OnPropertyChanged("kat_id_intern");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string projadr_bemerkung
        {
            get
            {
                return this._projadr_bemerkung;
            }
            set
            {
                this._projadr_bemerkung = value;
                this.OnPropertyChanged("projadr_bemerkung");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> adr_id_ansprech
        {
            get
            {
                return this._adr_id_ansprech;
            }
            set
            {
                this._adr_id_ansprech = value;
                this.OnPropertyChanged("adr_id_ansprech");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> adrtyp_id
        {
            get
            {
                return this._adrtyp_id;
            }
            set
            {
                this._adrtyp_id = value;
                this.OnPropertyChanged("adrtyp_id");
            }
        }
        #endregion
        #region Navigation Properties
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public adrtyp adrtyp
        {
            get
            {
                return this._adrtyp;
            }
            set
            {
                this._adrtyp = value;
                this.OnPropertyChanged("adrtyp");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public proj proj
        {
            get
            {
                return this._proj;
            }
            set
            {
                this._proj = value;
                this.OnPropertyChanged("proj");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public adr adr
        {
            get
            {
                return this._adr;
            }
            set
            {
                this._adr = value;
                this.OnPropertyChanged("adr");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public adr adr1
        {
            get
            {
                return this._adr1;
            }
            set
            {
                this._adr1 = value;
                this.OnPropertyChanged("adr1");
            }
        }
        #endregion
        #region INotifyPropertyChanged Members
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

    }
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [System.Data.Services.Common.EntitySetAttribute("rabatt")]
    [System.Data.Services.Common.DataServiceKeyAttribute("rabatt_id")]
    public class rabatt : INotifyPropertyChanged
    {
        /// <summary>
        /// Create a new rabatt object.
        /// </summary>
        /// <param name="rabatt_id">Initial value of rabatt_id.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static rabatt Createrabatt(int rabatt_id)
        {
            rabatt rabatt = new rabatt();
            rabatt.rabatt_id = rabatt_id;
            return rabatt;
        }
        /// <summary>
        /// There are no comments for Property rabatt_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int rabatt_id
        {
            get
            {
                return this._rabatt_id;
            }
            set
            {
                this._rabatt_id = value;
                this.OnPropertyChanged("rabatt_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _rabatt_id;
        /// <summary>
        /// There are no comments for Property rabatt_name in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string rabatt_name
        {
            get
            {
                return this._rabatt_name;
            }
            set
            {
                this._rabatt_name = value;
                this.OnPropertyChanged("rabatt_name");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _rabatt_name;
        
        #region Navigation Properties
        /// <summary>
        /// There are no comments for Property rabattitem in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public DataServiceCollection<rabattitem> rabattitem
        {
            get
            {
                return this._rabattitem;
            }
            set
            {
                this._rabattitem = value;
                this.OnPropertyChanged("rabattitem");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private DataServiceCollection<rabattitem> _rabattitem = new DataServiceCollection<rabattitem>(((System.Collections.Generic.IEnumerable<rabattitem>)(null)), System.Data.Services.Client.TrackingMode.None);
        #endregion
        #region INotifyPropertyChanged Members
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

    }
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [System.Data.Services.Common.EntitySetAttribute("versand")]
    [System.Data.Services.Common.DataServiceKeyAttribute("versand_id")]
    public class versand : INotifyPropertyChanged
    {
        /// <summary>
        /// Create a new versand object.
        /// </summary>
        /// <param name="versand_id">Initial value of versand_id.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static versand Createversand(int versand_id)
        {
            versand versand = new versand();
            versand.versand_id = versand_id;
            return versand;
        }
        /// <summary>
        /// There are no comments for Property versand_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int versand_id
        {
            get
            {
                return this._versand_id;
            }
            set
            {
                this._versand_id = value;
                this.OnPropertyChanged("versand_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _versand_id;
        /// <summary>
        /// There are no comments for Property versand_name in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string versand_name
        {
            get
            {
                return this._versand_name;
            }
            set
            {
                this._versand_name = value;
                this.OnPropertyChanged("versand_name");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _versand_name;
        
        #region Navigation Properties
        /// <summary>
        /// There are no comments for Property versanditem in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public DataServiceCollection<versanditem> versanditem
        {
            get
            {
                return this._versanditem;
            }
            set
            {
                this._versanditem = value;
                this.OnPropertyChanged("versanditem");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private DataServiceCollection<versanditem> _versanditem = new System.Data.Services.Client.DataServiceCollection<versanditem>(((System.Collections.Generic.IEnumerable<versanditem>)(null)), System.Data.Services.Client.TrackingMode.None);
        #endregion
        #region INotifyPropertyChanged Members
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

    }
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [System.Data.Services.Common.EntitySetAttribute("rabattitem")]
    [System.Data.Services.Common.DataServiceKeyAttribute("rabattitem_id")]
    public class rabattitem : INotifyPropertyChanged
    {
        /// <summary>
        /// Create a new rabattitem object.
        /// </summary>
        /// <param name="rabattitem_id">Initial value of rabattitem_id.</param>
        /// <param name="rabatt_id">Initial value of rabatt_id.</param>
        /// <param name="rabattitem_von">Initial value of rabattitem_von.</param>
        /// <param name="rabattitem_prozent">Initial value of rabattitem_prozent.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static rabattitem Createrabattitem(int rabattitem_id, int rabatt_id, double rabattitem_von, double rabattitem_prozent)
        {
            rabattitem rabattitem = new rabattitem();
            rabattitem.rabattitem_id = rabattitem_id;
            rabattitem.rabatt_id = rabatt_id;
            rabattitem.rabattitem_von = rabattitem_von;
            rabattitem.rabattitem_prozent = rabattitem_prozent;
            return rabattitem;
        }
        /// <summary>
        /// There are no comments for Property rabattitem_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int rabattitem_id
        {
            get
            {
                return this._rabattitem_id;
            }
            set
            {
                this._rabattitem_id = value;
                this.OnPropertyChanged("rabattitem_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _rabattitem_id;
        /// <summary>
        /// There are no comments for Property rabatt_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int rabatt_id
        {
            get
            {
                return this._rabatt_id;
            }
            set
            {
                this._rabatt_id = value;
                this.OnPropertyChanged("rabatt_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _rabatt_id;
        /// <summary>
        /// There are no comments for Property rabattitem_von in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public double rabattitem_von
        {
            get
            {
                return this._rabattitem_von;
            }
            set
            {
                this._rabattitem_von = value;
                this.OnPropertyChanged("rabattitem_von");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private double _rabattitem_von;
        /// <summary>
        /// There are no comments for Property rabattitem_bis in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> rabattitem_bis
        {
            get
            {
                return this._rabattitem_bis;
            }
            set
            {
                this._rabattitem_bis = value;
                this.OnPropertyChanged("rabattitem_bis");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _rabattitem_bis;
        /// <summary>
        /// There are no comments for Property rabattitem_prozent in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public double rabattitem_prozent
        {
            get
            {
                return this._rabattitem_prozent;
            }
            set
            {
                this._rabattitem_prozent = value;
                this.OnPropertyChanged("rabattitem_prozent");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private double _rabattitem_prozent;
        
        #region Navigation Properties
        /// <summary>
        /// There are no comments for Property rabatt in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public rabatt rabatt
        {
            get
            {
                return this._rabatt;
            }
            set
            {
                this._rabatt = value;
                this.OnPropertyChanged("rabatt");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private rabatt _rabatt;
        #endregion
        #region INotifyPropertyChanged Members
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

    }
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [System.Data.Services.Common.EntitySetAttribute("versanditem")]
    [System.Data.Services.Common.DataServiceKeyAttribute("versanditem_id")]
    public class versanditem : INotifyPropertyChanged
    {
        /// <summary>
        /// Create a new versanditem object.
        /// </summary>
        /// <param name="versanditem_id">Initial value of versanditem_id.</param>
        /// <param name="versand_id">Initial value of versand_id.</param>
        /// <param name="versanditem_von">Initial value of versanditem_von.</param>
        /// <param name="versanditem_preis">Initial value of versanditem_preis.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static versanditem Createversanditem(int versanditem_id, int versand_id, double versanditem_von, double versanditem_preis)
        {
            versanditem versanditem = new versanditem();
            versanditem.versanditem_id = versanditem_id;
            versanditem.versand_id = versand_id;
            versanditem.versanditem_von = versanditem_von;
            versanditem.versanditem_preis = versanditem_preis;
            return versanditem;
        }
        /// <summary>
        /// There are no comments for Property versanditem_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int versanditem_id
        {
            get
            {
                return this._versanditem_id;
            }
            set
            {
                this._versanditem_id = value;
                this.OnPropertyChanged("versanditem_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _versanditem_id;
        /// <summary>
        /// There are no comments for Property versand_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int versand_id
        {
            get
            {
                return this._versand_id;
            }
            set
            {
                this._versand_id = value;
                this.OnPropertyChanged("versand_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _versand_id;
        /// <summary>
        /// There are no comments for Property versanditem_von in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public double versanditem_von
        {
            get
            {
                return this._versanditem_von;
            }
            set
            {
                this._versanditem_von = value;
                this.OnPropertyChanged("versanditem_von");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private double _versanditem_von;
        /// <summary>
        /// There are no comments for Property versanditem_bis in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> versanditem_bis
        {
            get
            {
                return this._versanditem_bis;
            }
            set
            {
                this._versanditem_bis = value;
                this.OnPropertyChanged("versanditem_bis");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _versanditem_bis;
        /// <summary>
        /// There are no comments for Property versanditem_preis in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public double versanditem_preis
        {
            get
            {
                return this._versanditem_preis;
            }
            set
            {
                this._versanditem_preis = value;
                this.OnPropertyChanged("versanditem_preis");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private double _versanditem_preis;
        
        #region Navigation Properties
        /// <summary>
        /// There are no comments for Property versand in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public versand versand
        {
            get
            {
                return this._versand;
            }
            set
            {
                this._versand = value;
                this.OnPropertyChanged("versand");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private versand _versand;
        #endregion
        #region INotifyPropertyChanged Members
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

    }
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [System.Data.Services.Common.EntitySetAttribute("buchfile")]
    [System.Data.Services.Common.DataServiceKeyAttribute("buchfile_id")]
    public class buchfile : INotifyPropertyChanged
    {
        /// <summary>
        /// Create a new buchfile object.
        /// </summary>
        /// <param name="buchfile_id">Initial value of buchfile_id.</param>
        /// <param name="buchfile_template">Initial value of buchfile_template.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static buchfile Createbuchfile(int buchfile_id, bool buchfile_template)
        {
            buchfile buchfile = new buchfile();
            buchfile.buchfile_id = buchfile_id;
            buchfile.buchfile_template = buchfile_template;
            return buchfile;
        }
        /// <summary>
        /// There are no comments for Property buchfile_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int buchfile_id
        {
            get
            {
                return this._buchfile_id;
            }
            set
            {
                this._buchfile_id = value;
                this.OnPropertyChanged("buchfile_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _buchfile_id;
        /// <summary>
        /// There are no comments for Property buchfile_name in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string buchfile_name
        {
            get
            {
                return this._buchfile_name;
            }
            set
            {
                this._buchfile_name = value;
                this.OnPropertyChanged("buchfile_name");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _buchfile_name;
        /// <summary>
        /// There are no comments for Property buchhaltung_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> buchhaltung_id
        {
            get
            {
                return this._buchhaltung_id;
            }
            set
            {
                this._buchhaltung_id = value;
                this.OnPropertyChanged("buchhaltung_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _buchhaltung_id;
        /// <summary>
        /// There are no comments for Property buchfile_template in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public bool buchfile_template
        {
            get
            {
                return this._buchfile_template;
            }
            set
            {
                this._buchfile_template = value;
                this.OnPropertyChanged("buchfile_template");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private bool _buchfile_template;
        
        #region Navigation Properties
        /// <summary>
        /// There are no comments for Property buchhaltung in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public buchhaltung buchhaltung
        {
            get
            {
                return this._buchhaltung;
            }
            set
            {
                this._buchhaltung = value;
                this.OnPropertyChanged("buchhaltung");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private buchhaltung _buchhaltung;
        /// <summary>
        /// There are no comments for Property buchvalue in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public DataServiceCollection<buchvalue> buchvalue
        {
            get
            {
                return this._buchvalue;
            }
            set
            {
                this._buchvalue = value;
                this.OnPropertyChanged("buchvalue");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private DataServiceCollection<buchvalue> _buchvalue = new DataServiceCollection<buchvalue>(((System.Collections.Generic.IEnumerable<buchvalue>)(null)), System.Data.Services.Client.TrackingMode.None);
        #endregion
        #region INotifyPropertyChanged Members
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

    }
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [System.Data.Services.Common.EntitySetAttribute("buchhaltung")]
    [System.Data.Services.Common.DataServiceKeyAttribute("buchhaltung_id")]
    public class buchhaltung : INotifyPropertyChanged
    {
        /// <summary>
        /// Create a new buchhaltung object.
        /// </summary>
        /// <param name="buchhaltung_id">Initial value of buchhaltung_id.</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static buchhaltung Createbuchhaltung(int buchhaltung_id)
        {
            buchhaltung buchhaltung = new buchhaltung();
            buchhaltung.buchhaltung_id = buchhaltung_id;
            return buchhaltung;
        }
        /// <summary>
        /// There are no comments for Property buchhaltung_id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int buchhaltung_id
        {
            get
            {
                return this._buchhaltung_id;
            }
            set
            {
                this._buchhaltung_id = value;
                this.OnPropertyChanged("buchhaltung_id");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _buchhaltung_id;
        /// <summary>
        /// There are no comments for Property buchhaltung_name in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string buchhaltung_name
        {
            get
            {
                return this._buchhaltung_name;
            }
            set
            {
                this._buchhaltung_name = value;
                this.OnPropertyChanged("buchhaltung_name");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _buchhaltung_name;
        
        #region Navigation Properties
        /// <summary>
        /// There are no comments for Property buchfile in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public DataServiceCollection<buchfile> buchfile
        {
            get
            {
                return this._buchfile;
            }
            set
            {
                this._buchfile = value;
                this.OnPropertyChanged("buchfile");
            }
        }
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private DataServiceCollection<buchfile> _buchfile = new DataServiceCollection<buchfile>(((System.Collections.Generic.IEnumerable<buchfile>)(null)), System.Data.Services.Client.TrackingMode.None);
        #endregion
        #region INotifyPropertyChanged Members
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(String property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

    }
}
#pragma warning restore 1591
