namespace BDEModel
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Data.Services.Common;

    [EntitySet("stueckliste")]
    [DataServiceKey("stueckliste_id")]
    public class stueckliste : INotifyPropertyChanged
    {
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _stueckliste_id;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _art_id;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _stueckliste_anzahl;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _stueckliste_retouren;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private string _stueckliste_bemerkung;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _stuecklistehead_id;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _stueckliste_ekp;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<double> _stueckliste_gkz;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private string _stueckliste_stamm;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private stuecklistehead _stuecklistehead;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private art _art;

        // Constructor
        public stueckliste()
        {
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public static stueckliste Createstueckliste(int stueckliste_id)
        {
            stueckliste entity = new stueckliste();
            entity.stueckliste_id = stueckliste_id;
            return entity;
        }

        // Properties
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int stueckliste_id
        {
            get
            {
                return _stueckliste_id;
            }
            set
            {
                _stueckliste_id = value;
                OnPropertyChanged("stueckliste_id");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> art_id
        {
            get
            {
                return _art_id;
            }
            set
            {
                _art_id = value;
                OnPropertyChanged("art_id");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> stueckliste_anzahl
        {
            get
            {
                return _stueckliste_anzahl;
            }
            set
            {
                _stueckliste_anzahl = value;
                OnPropertyChanged("stueckliste_anzahl");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> stueckliste_retouren
        {
            get
            {
                return _stueckliste_retouren;
            }
            set
            {
                _stueckliste_retouren = value;
                OnPropertyChanged("stueckliste_retouren");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public string stueckliste_bemerkung
        {
            get
            {
                return _stueckliste_bemerkung;
            }
            set
            {
                _stueckliste_bemerkung = value;
                OnPropertyChanged("stueckliste_bemerkung");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> stuecklistehead_id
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
        public Nullable<double> stueckliste_ekp
        {
            get
            {
                return _stueckliste_ekp;
            }
            set
            {
                _stueckliste_ekp = value;
                OnPropertyChanged("stueckliste_ekp");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<double> stueckliste_gkz
        {
            get
            {
                return _stueckliste_gkz;
            }
            set
            {
                _stueckliste_gkz = value;
                OnPropertyChanged("stueckliste_gkz");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public string stueckliste_stamm
        {
            get
            {
                return _stueckliste_stamm;
            }
            set
            {
                _stueckliste_stamm = value;
                OnPropertyChanged("stueckliste_stamm");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public stuecklistehead stuecklistehead
        {
            get
            {
                return _stuecklistehead;
            }
            set
            {
                _stuecklistehead = value;
                OnPropertyChanged("stuecklistehead");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public art art
        {
            get
            {
                return _art;
            }
            set
            {
                _art = value;
                OnPropertyChanged("art");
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
