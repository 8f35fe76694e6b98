using System.ComponentModel;
using System.Windows.Media;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// One entry of a context menu. The menu item's Header carries the entry, so the click
    /// handler gets Action, Id and Data back from it; SubItems form the submenu. A renamed or
    /// switched entry notifies the menu that shows it.
    /// </summary>
    public class ContextMenuItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ContextMenuItem()
        {
            SubItems = new ObservableCollectionExt<ContextMenuItem>();
        }

        string _text;
        public string Text { get { return _text; } set { _text = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text))); } }
        public string IconPath { get; set; }
        public Constants.ContextMenuActions Action { get; set; }
        public int? Id { get; set; }
        public object Data { get; set; }
        public ContextMenuItem Parent { get; set; }
        public ObservableCollectionExt<ContextMenuItem> SubItems { get; set; }

        /// <summary>
        /// Entries are enabled unless a caller switches them off.
        /// </summary>
        bool _isEnabled = true;
        public bool IsEnabled { get { return _isEnabled; } set { _isEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled))); } }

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
