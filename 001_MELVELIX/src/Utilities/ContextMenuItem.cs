using System.Windows.Media;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// One entry of a context menu. The menu item's Header carries the entry, so the click
    /// handler gets Action, Id and Data back from it; SubItems form the submenu.
    /// </summary>
    public class ContextMenuItem
    {
        public ContextMenuItem()
        {
            SubItems = new ObservableCollectionExt<ContextMenuItem>();
        }

        public string Text { get; set; }
        public string IconPath { get; set; }
        public Constants.ContextMenuActions Action { get; set; }
        public int? Id { get; set; }
        public object Data { get; set; }
        public ContextMenuItem Parent { get; set; }
        public ObservableCollectionExt<ContextMenuItem> SubItems { get; set; }

        /// <summary>
        /// Entries are enabled unless a caller switches them off.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        public Brush TextColor { get; set; }

        /// <summary>
        /// Section entries carry the section's number and sort order for the new section.
        /// </summary>
        public string Pos { get; set; }
        public int Sort { get; set; }

        /// <summary>
        /// A menu without an item template shows this text as the header.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
