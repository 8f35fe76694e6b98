/*
 * A StyleSelector for Telerik calendar buttons. Saturday and Sunday day buttons, including
 * today's, get WeekendDaysStyle and are disabled so they cannot be picked. All other buttons, such
 * as weekdays or month and year buttons, get the base selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Calendar;

namespace MELVELIX.Utilities
{
    public class WeekendStyleSelector : StyleSelector
    {
        public Style WeekendDaysStyle
        {
            get;
            set;
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is CalendarButtonContent content
                && (content.ButtonType == CalendarButtonType.TodayDate || content.ButtonType == CalendarButtonType.Date)
                && (content.Date.DayOfWeek == DayOfWeek.Saturday || content.Date.DayOfWeek == DayOfWeek.Sunday))
            {
                // Changes the content object itself, not just its style, so the day stays
                // disabled.
                content.IsEnabled = false;
                return WeekendDaysStyle;
            }

            return base.SelectStyle(item, container);
        }
    }
}
