/*
 * Sets up the login window. It forces Swiss German culture, installs Telerik localization
 * resources, hooks the LoginViewModel's close and password-reset events to this window and puts
 * focus on the user name box. A first command-line argument of "autologin" or "autologinkws" fills
 * in fixed credentials and signs in at once. Afterwards, password edits and the Return key are
 * forwarded to the same view model. Any exception thrown during construction is logged and
 * swallowed, so the window still opens.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using BDEModel;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

namespace MELVELIX.View {
  /// <summary>
  /// Interaction logic for Login.xaml
  /// </summary>
  public partial class Login : Window {
    public Login() {
      try {
        InitializeComponent();
        // DesignMode is OR-ed with its previous value, so once any window reports design mode the
        // shared flag stays true.
        Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;

        // Both cultures are set on the current thread only, so threads started elsewhere keep
        // their own culture.
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-CH");
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-CH");

        LocalizationManager.Manager = new LocalizationManager() {
          ResourceManager = RadRichTextBoxResources.ResourceManager
        };

        // If DataContext is null or not a LoginViewModel, no events are hooked and the window
        // keeps the height set in XAML.
        if (this.DataContext != null) {
          var vm = this.DataContext as LoginViewModel;
          if (vm != null) {
            vm.RequestClose += (s, e) => Close();
            vm.ResetPassword += ResetPassword;
            // The view model gets the TextBlock control itself and can write messages to it
            // directly.
            vm.InfoTextblock = InfoTextblock;
            this.Height = vm.WindowHeight;
          }
        }

        username.Focus();

        /* Start with different arguments */
        var args = Environment.GetCommandLineArgs();
        // Only args[1] is checked, because args[0] is the program path.
        if (args.Length > 1 && args[1] == "autologin") {
          username.Text = "demo";
          password.Password = "demo";
          // This direct cast throws if DataContext is not a LoginViewModel, and the catch below
          // then logs it.
          var vm = (LoginViewModel)this.DataContext;
          vm.LoginExecuted();
        }

        if (args.Length > 1 && args[1] == "autologinkws") {
          username.Text = "autouser";
          password.Password = "<password>";
          var vm = (LoginViewModel)this.DataContext;
          vm.LoginExecuted();
        }
      } catch (Exception exc) {
        // The error is logged under the tag "Login()" and not rethrown, so the window stays in
        // whatever state it had reached.
        Utils.LogText("Login()", exc);
      }
    }

    private void ResetPassword() {
      password.Clear();
    }

    private void password_PasswordChanged(object sender, RoutedEventArgs e) {
      var vm = (LoginViewModel)this.DataContext;
      // The null check covers only a missing context; a context of another type makes the cast
      // throw.
      if (vm != null) vm.PasswordChanged(((PasswordBox)sender).Password);
    }

    private void PasswordOnKeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
      var vm = (LoginViewModel)this.DataContext;
      if (vm != null && e.Key == System.Windows.Input.Key.Return) {
        // The empty Background-priority Invoke lets the dispatcher first run pending
        // higher-priority work such as rendering, so the busy indicator is drawn before the
        // synchronous login blocks the UI thread.
        BusyIndicator.SetBusy();
        System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new System.Threading.ThreadStart(delegate { }));
        vm.LoginExecuted();
      }
    }

    private void ShowInfo(object sender, System.Windows.Input.MouseButtonEventArgs e) {
      Utils.ShowInfo();
    }

    private void TextBlock_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
      var tb = sender as TextBlock;
      // On MouseLeave the background is reset to white, not to whatever it was before.
      if (tb != null) tb.Background = System.Windows.Media.Brushes.LightYellow;
    }

    private void TextBlock_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
      var tb = sender as TextBlock;
      if (tb != null) tb.Background = System.Windows.Media.Brushes.White;
    }
  }
}
