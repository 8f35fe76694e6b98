using System;
using System.Windows;
using System.Windows.Threading;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// The message boxes of the program: information, warning, error, yes/no question and text
    /// input. The cursor is reset first, so a box never shows under a wait cursor.
    /// </summary>
    public static class BDEMessage
    {
        public static void ShowInfo(string text)
        {
            Show(text, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// A note that does not wait for the user and closes itself after the given seconds.
        /// </summary>
        public static void ShowInfo(string text, int seconds, string caption)
        {
            BusyIndicator.SetBusy(false);
            var window = new View.InformationWindow { Title = caption, InfoMsg = text, Topmost = true, ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(seconds) };
            timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
            window.Closed += (s, e) => timer.Stop();
            window.Show();
            timer.Start();
        }

        public static void ShowWarning(string text)
        {
            Show(text, "Warnung", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowError(string text)
        {
            Show(text, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows the text with the reason from the exception and writes both to the log.
        /// </summary>
        public static void ShowError(string text, Exception ex)
        {
            Utils.LogText(text, ex);
            var reason = ex?.InnerException?.Message ?? ex?.Message;
            ShowError(string.IsNullOrEmpty(reason) ? text : text + Environment.NewLine + Environment.NewLine + reason);
        }

        /// <summary>
        /// Yes/No question; true only for "Ja".
        /// </summary>
        public static bool ShowQuestion(string text)
        {
            return Show(text, "Frage", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        public static bool ShowInput(string caption, string prompt, ref string value)
        {
            return ShowInput(caption, prompt, "OK", "Abbrechen", ref value);
        }

        /// <summary>
        /// Asks for one line of text, starting with value. Only the OK button writes the entry
        /// back to value and returns true.
        /// </summary>
        public static bool ShowInput(string caption, string prompt, string okText, string cancelText, ref string value)
        {
            BusyIndicator.SetBusy(false);
            var window = new View.ChangeWindow { Title = caption, Label = prompt, SaveButttonLabel = okText, CancelButttonLabel = cancelText, Input = value ?? "", AcceptReturn = true };
            window.ShowDialog();
            var saved = window.Saved;
            if (saved) value = window.Input;
            window.Close();
            return saved;
        }

        private static MessageBoxResult Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            BusyIndicator.SetBusy(false);
            return MessageBox.Show(text, caption, buttons, image);
        }
    }
}
