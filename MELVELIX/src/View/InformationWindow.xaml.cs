/*
 * Window that shows a message; callers set InfoMsg, which writes straight into the text block and
 * cannot be read back.
 */
using System.ComponentModel;
using MELVELIX.Utilities;

namespace MELVELIX.View
{
    public partial class InformationWindow
    {
        public InformationWindow()
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }

        public string InfoMsg { set => InfoTextBlock.Text = value; }
    }
}
