using System.Windows;

namespace MELVELIX {
  /// <summary>
  /// The program's start: StartupUri opens the Login window, which opens the MainWindow after a
  /// successful login.
  /// </summary>
  public partial class App : Application {
  }
}
