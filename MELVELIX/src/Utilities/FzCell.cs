/*
 * Booking-grid cell derived from ProjectCell that adds the date and fzId it stands for.
 */
using System;
using MELVELIX.BDEService;

namespace MELVELIX.Utilities
{
	public class FzCell : ProjectCell
	{
		public FzCell(BookingRow row, DateTime date, int fzId) : base(row)
		{
			Date = date;
			this.fzId = fzId;
		}

		public DateTime Date { get; set; }
		public int fzId { get; set; }
	}
}
