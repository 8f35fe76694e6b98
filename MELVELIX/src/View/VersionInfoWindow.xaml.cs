/*
 * Builds the version info window from its XAML and updates the shared design-mode flag, which
 * stays true once any window has set it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MELVELIX.Utilities;

namespace MELVELIX.View {
  /// <summary>
  /// Interaction logic for VersionInfoWindow.xaml
  /// </summary>
  public partial class VersionInfoWindow : Window {
    public VersionInfoWindow() {
      InitializeComponent();
      Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
    }
  }
}
