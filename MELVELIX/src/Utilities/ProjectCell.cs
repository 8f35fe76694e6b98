/*
 * Holds text content tied to a BookingRow; the row is fixed at construction, while the content can
 * be replaced and, being virtual, overridden by subclasses.
 */
namespace MELVELIX.Utilities
{
    public class ProjectCell
    {
        private BookingRow row;
        private string content;

        public ProjectCell(BookingRow row, string content)
        {
            this.row = row;
            this.content = content;
        }

        /// <summary>
        /// Content stays null until it is set.
        /// </summary>
        public ProjectCell(BookingRow row)
        {
            this.row = row;
        }

        public BookingRow Row
        {
            get
            {
                return row;
            }
        }

        public virtual string Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }
    }
}
