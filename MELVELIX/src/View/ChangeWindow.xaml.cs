/*
 * A reusable single-line input dialog that can mask what is typed as asterisks while keeping the
 * real characters in a private field. Save, Cancel and, when AcceptReturn is set, the Return key
 * all record the outcome in Saved and then only hide the window. The caller can therefore read
 * Saved and Input after the window is hidden and can show it again.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MELVELIX.View
{
	public partial class ChangeWindow : Window
	{
		public ChangeWindow()
		{
			this.InitializeComponent();
			// The OR keeps the shared flag true once any window has seen designer mode.
			Utilities.Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this)|| Utilities.Utils.DesignMode;
			Saved = false;
			InputBox.Focus();
		}
		
		public bool Saved { get; set; }
		private string _password = "";

		public string Input
		{
			// In password mode the box holds only asterisks, so the real text comes from
			// _password.
			get { if (PasswordMode) return _password; else return InputBox.Text; }
			set { InputBox.Text = value; }
		}
		
		public bool AcceptReturn { get; set; }
		public bool PasswordMode { get; set; }
		
		public string Label
		{
			set { LabelBlock.Text = value; }
		}

		public string SaveButttonLabel
		{
			set { save.Content = value; }
		}
		
		public string CancelButttonLabel
		{
			set { cancel.Content = value; }
		}

		void SaveClick(object sender, RoutedEventArgs e)
		{
			Saved = true;
			Hide();
		}
		
		void CancelClick(object sender, RoutedEventArgs e)
		{
			Saved = false;
			Hide();
		}

		/// <summary>
		/// Each character typed at the end is moved into _password and replaced by '*'. For
		/// example, typing "a" gives _password "a" and the box "*". Typing "b" next makes the box
		/// "*b", so _password becomes "ab" and the box "**". Writing Text raises this handler
		/// again, but by then the last character is '*', so it falls through.
		/// </summary>
		void TextChanged(object sender, TextChangedEventArgs e)
		{
			if (PasswordMode)
			{
				if (InputBox.Text.Length == 0)
				{
					_password = "";
				}
				else if (InputBox.Text.Length > 0 && InputBox.Text[InputBox.Text.Length-1] != '*')
				{
					if (InputBox.Text.Length == 1)
					{
						_password = InputBox.Text;
						InputBox.Text = "*";
					}
					else
					{
						_password += InputBox.Text[InputBox.Text.Length-1];
						InputBox.Text = InputBox.Text.Substring(0, InputBox.Text.Length - 1) + "*"; ;
					}

					// Cursor am Ende positionieren. Dieser darf nicht verändert werden.
					InputBox.CaretIndex = InputBox.Text.Length;
				}
				else if (InputBox.Text.Length < _password.Length)
				{
					// Deleting characters shortens the box, and the hidden text is cut to the same
					// length.
					_password = _password.Substring(0, InputBox.Text.Length);
				}
			}
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			// Without AcceptReturn, Return does nothing here.
			if (e.Key == Key.Return && AcceptReturn)
			{
				Saved = true;
				Hide();
			}
		}
	}
}
