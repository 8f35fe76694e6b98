/*
 * Small window that shows, in the Decrypt text box, the result of Crypto.Verschlüsseln applied to
 * the password typed into the Password box.
 */
using System.ComponentModel;
using System.Windows;
using MELVELIX.Utilities;

namespace MELVELIX.View
{
    public partial class CryptPasswordWindow
    {
        public CryptPasswordWindow()
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }

        private void DecryptClicked(object sender, RoutedEventArgs e)
        {
            Decrypt.Text = Crypto.Verschlüsseln(Password.Password);
        }
    }
}
