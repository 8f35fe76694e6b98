using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data.Services.Common;

namespace BDEModel
{
	[DataServiceKey(new string[]
	{
		"Datum",
		"standort_id"
	})]
	[EntitySet("v_verfuegbareMitarbeiter")]
	public class v_verfuegbareMitarbeiter : INotifyPropertyChanged
	{
		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private DateTime _Datum;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _Anzahl;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int _standort_id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public static v_verfuegbareMitarbeiter Createv_verfuegbareMitarbeiter(DateTime datum, int standort_id)
		{
			return new v_verfuegbareMitarbeiter
			{
				Datum = datum,
				standort_id = standort_id
			};
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public DateTime Datum
		{
			get
			{
				return _Datum;
			}
			set
			{
				_Datum = value;
				OnPropertyChanged("Datum");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? Anzahl
		{
			get
			{
				return _Anzahl;
			}
			set
			{
				_Anzahl = value;
				OnPropertyChanged("Anzahl");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int standort_id
		{
			get
			{
				return _standort_id;
			}
			set
			{
				_standort_id = value;
				OnPropertyChanged("standort_id");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public event PropertyChangedEventHandler PropertyChanged;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		protected virtual void OnPropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}
	}
}
