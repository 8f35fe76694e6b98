/*
 * A credentials dialog that is pre-filled with a user name. Focus goes to the password box when a
 * name is already given. Save hides the window only when both fields are non-empty; otherwise it
 * shows a hint and stays open. GetValues returns the current entries plus whether Save succeeded.
 */
using MELVELIX.Utilities;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MELVELIX.View
{
	public partial class InputSharepointWindow : Window
	{
		private bool _ok;
		public InputSharepointWindow(string name)
		{
			this.InitializeComponent();
			Utilities.Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this)|| Utilities.Utils.DesignMode;

			_ok = false;
			user.Text = name;
			if (string.IsNullOrEmpty(user.Text))
				user.Focus();
			else
				pwd.Focus();
		}

		public string Label
		{
			set { Text.Text = value; }
		}

		public bool GetValues(out string name, out string password)
		{
			name = user.Text;
			password = pwd.Password;
			// The result is false after Cancel or before any successful save.
			return _ok;
		}

		void CancelClick(object sender, RoutedEventArgs e)
		{
			_ok = false;
			Hide();
		}

		void SaveClick(object sender, RoutedEventArgs e)
		{
			if (! string.IsNullOrEmpty(user.Text) && !string.IsNullOrEmpty(pwd.Password))
			{
				_ok = true;
				Hide();
			}
			else
			{
				BDEMessage.ShowInfo("Bitte geben Sie den Benutzernamen und das Passwort ein.");
			}
		}

		private void pwd_KeyUp(object sender, KeyEventArgs e)
		{
			// Passing null is possible because SaveClick ignores its event arguments.
			if (e.Key == Key.Return)
				SaveClick(sender, null);
		}
	}
}
