using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data.Services.Common;

namespace BDEModel
{
	[DataServiceKey(new string[]
	{
		"id",
		"projartikel_arbeitsart",
		"projartikel_beschreibungIsVisible",
		"projartikel_id",
		"projartikel_isExpanded",
		"projartikel_itemtype",
		"projartikel_mainPos",
		"projstrukt_id",
		"proj_id",
		"txt_projstatus_id"
	})]
	[EntitySet("v_projartikel")]
	public class v_projartikel : INotifyPropertyChanged
	{
		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _projartikel_name;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_menge;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_ekp;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_gkz;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _einheit_name;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _projartikel_idto;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _projartikel_idfrom;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _projartikel_beschreibung;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _txt_einheit_id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _txt_art_id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _proartikel_selbstkosten;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _projartikel_pos;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_total;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _projartikel_order;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int _projartikel_mainPos;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int _projartikel_itemtype;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int _id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int _projartikel_id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int _projstrukt_id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private bool _projartikel_isExpanded;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private bool _projartikel_beschreibungIsVisible;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private bool _projartikel_arbeitsart;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _txt_sys;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private bool? _art_arbeitsart;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _art_id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _art_name;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _art_id_projabschnitt;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int _proj_id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_vist_std;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_vist_mat;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private bool? _art_kommentarErzwingen;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_marge;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_preis;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _projartikel_nummer;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_istmenge;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _txt_arbeitstyp_sys;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _projstrukt_idfrom;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int _txt_projstatus_id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _projartikel_ausmassFormel;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private double? _projartikel_ausmassValue;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private bool? _art_regie;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private bool? _projartikel_regie;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _projartikel_prireroType;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _projartikel_prireroPosName;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private int? _txt_arbeitsart_id;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		private string _arbeitsart;

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public static v_projartikel Createv_projartikel(int projartikel_mainPos, int projartikel_itemtype, int ID, int projartikel_id, int projstrukt_id, bool projartikel_isExpanded, bool projartikel_beschreibungIsVisible, bool projartikel_arbeitsart, int proj_id, int txt_projstatus_id)
		{
			return new v_projartikel
			{
				projartikel_mainPos = projartikel_mainPos,
				projartikel_itemtype = projartikel_itemtype,
				id = ID,
				projartikel_id = projartikel_id,
				projstrukt_id = projstrukt_id,
				projartikel_isExpanded = projartikel_isExpanded,
				projartikel_beschreibungIsVisible = projartikel_beschreibungIsVisible,
				projartikel_arbeitsart = projartikel_arbeitsart,
				proj_id = proj_id,
				txt_projstatus_id = txt_projstatus_id
			};
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string projartikel_name
		{
			get
			{
				return _projartikel_name;
			}
			set
			{
				_projartikel_name = value;
				OnPropertyChanged("projartikel_name");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? projartikel_menge
		{
			get
			{
				return _projartikel_menge;
			}
			set
			{
				_projartikel_menge = value;
				OnPropertyChanged("projartikel_menge");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? projartikel_ekp
		{
			get
			{
				return _projartikel_ekp;
			}
			set
			{
				_projartikel_ekp = value;
				OnPropertyChanged("projartikel_ekp");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? projartikel_gkz
		{
			get
			{
				return _projartikel_gkz;
			}
			set
			{
				_projartikel_gkz = value;
				OnPropertyChanged("projartikel_gkz");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string einheit_name
		{
			get
			{
				return _einheit_name;
			}
			set
			{
				_einheit_name = value;
				OnPropertyChanged("einheit_name");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? projartikel_idto
		{
			get
			{
				return _projartikel_idto;
			}
			set
			{
				_projartikel_idto = value;
				OnPropertyChanged("projartikel_idto");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? projartikel_idfrom
		{
			get
			{
				return _projartikel_idfrom;
			}
			set
			{
				_projartikel_idfrom = value;
				OnPropertyChanged("projartikel_idfrom");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string projartikel_beschreibung
		{
			get
			{
				return _projartikel_beschreibung;
			}
			set
			{
				_projartikel_beschreibung = value;
				OnPropertyChanged("projartikel_beschreibung");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? txt_einheit_id
		{
			get
			{
				return _txt_einheit_id;
			}
			set
			{
				_txt_einheit_id = value;
				OnPropertyChanged("txt_einheit_id");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? txt_art_id
		{
			get
			{
				return _txt_art_id;
			}
			set
			{
				_txt_art_id = value;
				OnPropertyChanged("txt_art_id");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? proartikel_selbstkosten
		{
			get
			{
				return _proartikel_selbstkosten;
			}
			set
			{
				_proartikel_selbstkosten = value;
				OnPropertyChanged("proartikel_selbstkosten");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string projartikel_pos
		{
			get
			{
				return _projartikel_pos;
			}
			set
			{
				_projartikel_pos = value;
				OnPropertyChanged("projartikel_pos");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? projartikel_total
		{
			get
			{
				return _projartikel_total;
			}
			set
			{
				_projartikel_total = value;
				OnPropertyChanged("projartikel_total");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? projartikel_order
		{
			get
			{
				return _projartikel_order;
			}
			set
			{
				_projartikel_order = value;
				OnPropertyChanged("projartikel_order");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int projartikel_mainPos
		{
			get
			{
				return _projartikel_mainPos;
			}
			set
			{
				_projartikel_mainPos = value;
				OnPropertyChanged("projartikel_mainPos");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int projartikel_itemtype
		{
			get
			{
				return _projartikel_itemtype;
			}
			set
			{
				_projartikel_itemtype = value;
				OnPropertyChanged("projartikel_itemtype");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
				OnPropertyChanged("id");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int projartikel_id
		{
			get
			{
				return _projartikel_id;
			}
			set
			{
				_projartikel_id = value;
				OnPropertyChanged("projartikel_id");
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
		public bool projartikel_isExpanded
		{
			get
			{
				return _projartikel_isExpanded;
			}
			set
			{
				_projartikel_isExpanded = value;
				OnPropertyChanged("projartikel_isExpanded");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public bool projartikel_beschreibungIsVisible
		{
			get
			{
				return _projartikel_beschreibungIsVisible;
			}
			set
			{
				_projartikel_beschreibungIsVisible = value;
				OnPropertyChanged("projartikel_beschreibungIsVisible");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public bool projartikel_arbeitsart
		{
			get
			{
				return _projartikel_arbeitsart;
			}
			set
			{
				_projartikel_arbeitsart = value;
				OnPropertyChanged("projartikel_arbeitsart");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string txt_sys
		{
			get
			{
				return _txt_sys;
			}
			set
			{
				_txt_sys = value;
				OnPropertyChanged("txt_sys");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public bool? art_arbeitsart
		{
			get
			{
				return _art_arbeitsart;
			}
			set
			{
				_art_arbeitsart = value;
				OnPropertyChanged("art_arbeitsart");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? art_id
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
		public string art_name
		{
			get
			{
				return _art_name;
			}
			set
			{
				_art_name = value;
				OnPropertyChanged("art_name");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? art_id_projabschnitt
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
		public double? projartikel_vist_std
		{
			get
			{
				return _projartikel_vist_std;
			}
			set
			{
				_projartikel_vist_std = value;
				OnPropertyChanged("projartikel_vist_std");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? projartikel_vist_mat
		{
			get
			{
				return _projartikel_vist_mat;
			}
			set
			{
				_projartikel_vist_mat = value;
				OnPropertyChanged("projartikel_vist_mat");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public bool? art_kommentarErzwingen
		{
			get
			{
				return _art_kommentarErzwingen;
			}
			set
			{
				_art_kommentarErzwingen = value;
				OnPropertyChanged("art_kommentarErzwingen");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? projartikel_marge
		{
			get
			{
				return _projartikel_marge;
			}
			set
			{
				_projartikel_marge = value;
				OnPropertyChanged("projartikel_marge");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? projartikel_preis
		{
			get
			{
				return _projartikel_preis;
			}
			set
			{
				_projartikel_preis = value;
				OnPropertyChanged("projartikel_preis");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string projartikel_nummer
		{
			get
			{
				return _projartikel_nummer;
			}
			set
			{
				_projartikel_nummer = value;
				OnPropertyChanged("projartikel_nummer");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? projartikel_istmenge
		{
			get
			{
				return _projartikel_istmenge;
			}
			set
			{
				_projartikel_istmenge = value;
				OnPropertyChanged("projartikel_istmenge");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string txt_arbeitstyp_sys
		{
			get
			{
				return _txt_arbeitstyp_sys;
			}
			set
			{
				_txt_arbeitstyp_sys = value;
				OnPropertyChanged("txt_arbeitstyp_sys");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? projstrukt_idfrom
		{
			get
			{
				return _projstrukt_idfrom;
			}
			set
			{
				_projstrukt_idfrom = value;
				OnPropertyChanged("projstrukt_idfrom");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int txt_projstatus_id
		{
			get
			{
				return _txt_projstatus_id;
			}
			set
			{
				_txt_projstatus_id = value;
				OnPropertyChanged("txt_projstatus_id");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string projartikel_ausmassFormel
		{
			get
			{
				return _projartikel_ausmassFormel;
			}
			set
			{
				_projartikel_ausmassFormel = value;
				OnPropertyChanged("projartikel_ausmassFormel");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public double? projartikel_ausmassValue
		{
			get
			{
				return _projartikel_ausmassValue;
			}
			set
			{
				_projartikel_ausmassValue = value;
				OnPropertyChanged("projartikel_ausmassValue");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public bool? art_regie
		{
			get
			{
				return _art_regie;
			}
			set
			{
				_art_regie = value;
				OnPropertyChanged("art_regie");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public bool? projartikel_regie
		{
			get
			{
				return _projartikel_regie;
			}
			set
			{
				_projartikel_regie = value;
				OnPropertyChanged("projartikel_regie");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? projartikel_prireroType
		{
			get
			{
				return _projartikel_prireroType;
			}
			set
			{
				_projartikel_prireroType = value;
				OnPropertyChanged("projartikel_prireroType");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string projartikel_prireroPosName
		{
			get
			{
				return _projartikel_prireroPosName;
			}
			set
			{
				_projartikel_prireroPosName = value;
				OnPropertyChanged("projartikel_prireroPosName");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public int? txt_arbeitsart_id
		{
			get
			{
				return _txt_arbeitsart_id;
			}
			set
			{
				_txt_arbeitsart_id = value;
				OnPropertyChanged("txt_arbeitsart_id");
			}
		}

		[GeneratedCode("System.Data.Services.Design", "1.0.0")]
		public string arbeitsart
		{
			get
			{
				return _arbeitsart;
			}
			set
			{
				_arbeitsart = value;
				OnPropertyChanged("arbeitsart");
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
