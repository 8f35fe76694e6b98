/*
 * Stores a focus target and a list of text boxes, both set beforehand through the two setters.
 * Focus focuses the target, and Commit pushes each text box's text into its bound source.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using MELVELIX.ViewModel;

namespace MELVELIX.View
{
    public class TextboxFunctions : IViewFunctions
    {
        private Control _controlFocus;
        private List<Control> _controls;

        public void SetFocusableControl(Control control)
        {
            _controlFocus = control;
        }

        public void SetComitControls(List<Control> controls)
        {
            _controls = controls;
        }

        public override void Focus()
        {
            if (_controlFocus != null) _controlFocus.Focus();
        }

        public override void Commit()
        {
            foreach (TextBox textBox in _controls)
            {
                // UpdateSource writes the current text now, for example when the binding would
                // otherwise wait until focus is lost.
                var binding = textBox.GetBindingExpression(TextBox.TextProperty);
                if (binding != null)
                {
                    binding.UpdateSource();
                }
            }
        }
    }
}
