/*
 * View model for one day cell of a LehrlingRow. It holds the date with the time part cut off and
 * an absence flag.
 */
using System;
using MELVELIX.ViewModel;

namespace MELVELIX.Utilities
{
	public class LehrlingDateCell : BaseViewModel
	{
		private LehrlingRow _row;
		private DateTime _date;
		private Boolean _abwesend;

		public LehrlingDateCell(LehrlingRow row, DateTime date)
		{
			_row = row;
			_date = date.Date;
			_abwesend = false;
		}

		public DateTime Tag
		{
			get { return _date; }
			set { _date = value; }
		}

		public Boolean Abwesend
		{
			get
			{
				return _abwesend;
			}
			// Also notifies Content, which depends on this flag: a single space when absent, empty
			// otherwise.
			set
			{
				_abwesend = value;
				OnPropertyChanged(() => Abwesend);
				OnPropertyChanged(() => Content);
			}
		}

		public string Content
		{
			get
			{
				if (Abwesend)
				{
					return " ";
				}
				else
				{
					return "";
				}
			}
		}

	}
}
