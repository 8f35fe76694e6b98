/*
 * Row object holding an id, a name, the table it belongs to and its LehrlingDateCell day cells.
 */
namespace MELVELIX.Utilities
{
	public class LehrlingRow
	{
		private ObservableCollectionExt<LehrlingRow> _table;
		private int _id;
		private string _name;
		private ObservableCollectionExt<LehrlingDateCell> _tage;

		public LehrlingRow(ObservableCollectionExt<LehrlingRow> table, int id, string name)
		{
			_table = table;
			_id = id;
			_name = name;
		}

		public ObservableCollectionExt<LehrlingRow> Table
		{
			get { return _table; }
			// Table is fixed by the constructor, and assigning it is silently ignored.
			set { }
		}

		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public ObservableCollectionExt<LehrlingDateCell> Tage
		{
			get
			{
				// The day list is created on first read, so Tage returns a list unless null was
				// assigned to it.
				if (_tage == null)
					_tage = new ObservableCollectionExt<LehrlingDateCell>();
				return _tage;
			}
			set
			{
				_tage = value;
			}
		}
	}
}
