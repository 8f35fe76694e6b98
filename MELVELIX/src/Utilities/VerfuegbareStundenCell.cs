/*
 * A planning cell whose text is the available hours of its row, computed on every read as target
 * hours minus actual hours minus planned hours from three sibling cells. Reading it also refreshes
 * the number style of the row's "verfügbare Stunden" cell through the PlanningCache model.
 */
using System;

namespace MELVELIX.Utilities
{
    public class VerfuegbareStundenCell : PlanningCell
    {
        public VerfuegbareStundenCell(PlanningRow row, string content, bool readOnly = false) : base(row, content, readOnly)
        {
        }

        public override string Content
        {
            get
            {
                double sollVal = 0;
                // TryParse uses the current culture. If any input is not a number, the cell shows
                // "!!!" and the style refresh below is skipped.
                if (!double.TryParse(this.Row.Sollstunden.Content, out sollVal))
                    return "!!!";

                double istVal = 0;
                if (!double.TryParse(this.Row.Iststunden.Content, out istVal))
                    return "!!!";

                double planVal = 0;
                if (!double.TryParse(this.Row.GeplanteStunden.Content, out planVal))
                    return "!!!";

                // Example: 40 target, 12 actual and 8 planned gives 20; a negative result is shown
                // as is.
                double retVal = sollVal - istVal - planVal;

                PlanningCache cache = DispositionWindowManager.getCache(this.Row);
                
                cache.Model.RefreshNumberCellStyle(Row.Table.IndexOf(this.Row), "verfügbare Stunden", retVal, false);

                return retVal.ToString();
            }
            // Assignments are ignored, because the content is always derived.
            set { }
        }
    }
}
