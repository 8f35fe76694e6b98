/*
 * Picks the data template for a project article list item by comparing its KomonentenSicht value
 * with the rules in Rules, in list order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MELVELIX.ViewModel;

namespace MELVELIX.Utilities
{
  public class OfferteDetailTemplateSelector : DataTemplateSelector
  {
    #region fields

    private List<ConditionalDataTemplateRule> _rules;
    private IValueConverter _conditionConverter;

    #endregion

    #region methods

    /// <summary>
    /// The first rule whose Value equals KomonentenSicht wins, and object.Equals lets two nulls
    /// match. With no match the base selector decides, and items of any other type get null.
    /// </summary>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (item is ProjektArtikelListItem vm)
      {
        foreach (var selector in Rules)
        {
          if (object.Equals(selector.Value, vm.KomonentenSicht))
          {
            return selector.DataTemplate;
          }
        }
        return base.SelectTemplate(item, container);
      }
      return null;
    }

    #endregion

    #region properites

    /// <summary>
    /// Created on first access so rules can be added to the list, for example from XAML, without
    /// assigning a list.
    /// </summary>
    public List<ConditionalDataTemplateRule> Rules
    {
      get
      {
        if (_rules == null)
        {
          _rules = new List<ConditionalDataTemplateRule>();
        }
        return _rules;
      }
    }

    public IValueConverter ConditionConverter
    {
      get { return _conditionConverter; }
      set { _conditionConverter = value; }
    }

    #endregion
  }
}
