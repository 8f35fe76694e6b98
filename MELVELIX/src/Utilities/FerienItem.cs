/*
 * Calendar task for absence entries built from v_std_alle rows. It stores the row's approval
 * status as a byte and shows it as a background brush. setStatus writes a new status to every std
 * row collected through addStd and saves once. The constructors that take a v_std_alle do not add
 * that row to the collected list.
 */
using System;
using System.Linq;
using System.Windows.Media;
using BDEModel;
using MELVELIX.Service;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.Utilities
{
	internal class FerienItem : RecurrenceTask
	{
		/// <summary>
		/// Raw value of freigabeStatus; 0 means no approval is needed.
		/// </summary>
		private byte _freigabeStatus = 0;

		private bool _temporaer = false;

		private string _art = "";

		public enum freigabeStatus : byte
		{
			keine_Freigabe_erforderlich = 0,
			Freigabe_erteilt = 1,
			Freigabe_noch_nicht_erteilt = 2,
			Freigabe_verweigert = 3
		};

		private System.Collections.Generic.List<v_std_alle> _std = new System.Collections.Generic.List<v_std_alle>();

		public FerienItem()
		{
		}

		/// <summary>
		/// Covers the whole day of std_datum and takes its status from std_absenzfreigabe.
		/// </summary>
		public FerienItem(v_std_alle terminDaten)
		{
			Title = terminDaten.per_guiname;
			_freigabeStatus = terminDaten.std_absenzfreigabe;
			Start = terminDaten.std_datum.getStartOfDay();
			End = terminDaten.std_datum.getEndOfDay();
		}

		public FerienItem(DateTime start, DateTime end, string title)
			: base(start, end, title)
		{
		}

		public FerienItem(v_std_alle terminDaten, string art)
			: this(terminDaten)
		{
			Art = art;
		}

		public Brush Background
		{
			get
			{
				// Colours by status: 0 gray, 1 green, 2 blue, 3 red; any other byte also falls
				// back to gray.
				switch (_freigabeStatus)
				{
					case 0:
						return BrushesExt.SolidGray;
					case 1:
						return BrushesExt.SolidGreen;
					case 2:
						return BrushesExt.SolidBlue;
					case 3:
						return BrushesExt.SolidRed;
					default:
						return BrushesExt.SolidGray;
				}
			}
		}

		public string Art
		{
			get
			{
				return _art;
			}
			set
			{
				_art = value;
			}
		}

		public freigabeStatus FreigabeStatus
		{
			get
			{
				return (freigabeStatus)_freigabeStatus;
			}
			set
			{
				_freigabeStatus = (byte)value;
			}
		}

		public bool Temporaer
		{
			get
			{
				return _temporaer;
			}
			set
			{
				_temporaer = value;
			}
		}

		public void addStd(v_std_alle std)
		{
			_std.Add(std);
		}

		/// <summary>
		/// Notifies a change of Background so the colour updates, then writes the status byte to
		/// the matching std row of every collected entry and saves all of them in one call.
		/// </summary>
		public void setStatus(freigabeStatus status)
		{
			FreigabeStatus = status;
            OnPropertyChanged(() => Background);

			foreach (var std in _std)
			{
				var row = DBService.BDE.std.Where(s => s.std_id == std.std_id).FirstOrDefault();
				row.std_absenzfreigabe = (byte)status;
                DBService.BDE.UpdateObject(row);
			}

			DBService.BDE.SaveChanges();
		}

		/// <summary>
		/// True if any collected row has std_freigabe set; with no rows added it is false.
		/// </summary>
		public bool hatFreigegebeneStunden()
		{
			return _std.Any(s => s.std_freigabe == true);
		}
	}
}
