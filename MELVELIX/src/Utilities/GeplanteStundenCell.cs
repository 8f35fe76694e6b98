/*
 * Sum cell of a planning row: its content is computed from the row's day cells, and assignments to
 * it are discarded.
 */
using System;
using System.Linq;
using MELVELIX.BDEService;

namespace MELVELIX.Utilities
{
	public class GeplanteStundenCell : PlanningCell
	{
		public GeplanteStundenCell(PlanningRow row, String content, Boolean readOnly = false) : base(row, content, readOnly) 
		{
			
		}

		public override string Content
		{
			get
			{
				// Needs the row in the grid of an open disposition window, otherwise cache is null.
				PlanningCache cache = DispositionWindowManager.getCache(Row);

				// Each day's value is weighted by that date's entry in the cache's Sollzeiten, and
				// dates missing there count as 0. For example, 0.5 on a day with 8 gives 4, summed
				// over all days. Day content that does not parse as a double is skipped.
				double sum = 0;
				double dh = 0;
				foreach (PlanningCell planCell in Row.Tage)
				{
					double sollarbeitszeit = 0;
					if (cache.Sollzeiten.Keys.Contains((planCell as DateCell).Date))
					{
						sollarbeitszeit = cache.Sollzeiten[(planCell as DateCell).Date];
					}

					if (Double.TryParse(planCell.Content, out dh))
						sum += dh * sollarbeitszeit;
				}
				return sum.ToString();
			}
			set
			{
				
			}
		}
	}
}
