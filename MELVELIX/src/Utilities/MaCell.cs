/*
 * ProjectCell for a booking row that records the date, MitarbeiterType and id it refers to;
 * isPlanned starts as false.
 */
using System;
using MELVELIX.BDEService;

namespace MELVELIX.Utilities
{
	public class MaCell : ProjectCell
	{
		public MaCell(BookingRow row, DateTime date, MitarbeiterType maType, int maId) : base(row)
		{
			Date = date;
			this.maType = maType;
			this.maId = maId;
			isPlanned = false;
		}

		public DateTime Date { get; set; }
		public MitarbeiterType maType { get; set; }
		public int maId { get; set; }
		public Boolean isPlanned { get; set; }
	}
}
