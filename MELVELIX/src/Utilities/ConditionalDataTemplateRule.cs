using System.Windows;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// A template chosen by OfferteDetailTemplateSelector when an item's value equals Value.
    /// </summary>
    public class ConditionalDataTemplateRule
    {
        public object Value { get; set; }
        public DataTemplate DataTemplate { get; set; }
    }
}
