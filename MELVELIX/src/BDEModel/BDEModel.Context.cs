namespace BDEModel
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Data.Services.Common;

    [EntitySet("v_stuecklisteEinteilung")]
    [DataServiceKey("art_id_projabschnitt", "projstrukt_id", "proj_id", "stuecklisteEinteilung_id", "stuecklisteEinteilung_value", "stuecklistehead_id")]
    public class v_stuecklisteEinteilung : INotifyPropertyChanged
    {
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _proj_id;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _projstrukt_id;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _stuecklistehead_id;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _stuecklisteEinteilung_id;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _art_id_projabschnitt;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private double _stuecklisteEinteilung_value;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private string _stuecklistehead_name;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<System.DateTime> _stuecklistehead_datum;

        // Constructor
        public v_stuecklisteEinteilung()
        {
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public static v_stuecklisteEinteilung Createv_stuecklisteEinteilung(int proj_id, int projstrukt_id, int stuecklistehead_id, int stuecklisteEinteilung_id, int art_id_projabschnitt, double stuecklisteEinteilung_value)
        {
            v_stuecklisteEinteilung entity = new v_stuecklisteEinteilung();
            entity.proj_id = proj_id;
            entity.projstrukt_id = projstrukt_id;
            entity.stuecklistehead_id = stuecklistehead_id;
            entity.stuecklisteEinteilung_id = stuecklisteEinteilung_id;
            entity.art_id_projabschnitt = art_id_projabschnitt;
            entity.stuecklisteEinteilung_value = stuecklisteEinteilung_value;
            return entity;
        }

        // Properties
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int proj_id
        {
            get
            {
                return _proj_id;
            }
            set
            {
                _proj_id = value;
                OnPropertyChanged("proj_id");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int projstrukt_id
        {
            get
            {
                return _projstrukt_id;
            }
            set
            {
                _projstrukt_id = value;
                OnPropertyChanged("projstrukt_id");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int stuecklistehead_id
        {
            get
            {
                return _stuecklistehead_id;
            }
            set
            {
                _stuecklistehead_id = value;
                OnPropertyChanged("stuecklistehead_id");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int stuecklisteEinteilung_id
        {
            get
            {
                return _stuecklisteEinteilung_id;
            }
            set
            {
                _stuecklisteEinteilung_id = value;
                OnPropertyChanged("stuecklisteEinteilung_id");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int art_id_projabschnitt
        {
            get
            {
                return _art_id_projabschnitt;
            }
            set
            {
                _art_id_projabschnitt = value;
                OnPropertyChanged("art_id_projabschnitt");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public double stuecklisteEinteilung_value
        {
            get
            {
                return _stuecklisteEinteilung_value;
            }
            set
            {
                _stuecklisteEinteilung_value = value;
                OnPropertyChanged("stuecklisteEinteilung_value");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public string stuecklistehead_name
        {
            get
            {
                return _stuecklistehead_name;
            }
            set
            {
                _stuecklistehead_name = value;
                OnPropertyChanged("stuecklistehead_name");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<System.DateTime> stuecklistehead_datum
        {
            get
            {
                return _stuecklistehead_datum;
            }
            set
            {
                _stuecklistehead_datum = value;
                OnPropertyChanged("stuecklistehead_datum");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
