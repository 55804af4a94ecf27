/*
 * Creates the ScannerSave page and registers that page's SlaveCallbackA as the UDP status handler,
 * binding the port on the first registration. It shows or hides the error label, and on a scanner
 * button click it resets and displays that page.
 */
using System.Windows;
using System.Windows.Controls;
using Sakura;

namespace GarleTra
{
  public partial class MainPage : UserControl
  {
    private ScannerSave scannerSave;

    public MainPage()
    {
      this.InitializeComponent();
      scannerSave = new ScannerSave();
      scannerSave.SetParentInstance(this);
      Operation.SetUDPSlaveCallback(scannerSave.SlaveCallbackA);
    }

    public void SetHasErrors(bool hasErrors)
    {
      ErrorLabel.Visibility = hasErrors ? Visibility.Visible : Visibility.Hidden;
    }

    private void ScannerButton_Click(object sender, RoutedEventArgs e)
    {
      scannerSave.ResetScanPage();
      Switcher.Switch(scannerSave);
    }
  }
}
