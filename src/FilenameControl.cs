using System;
using System.IO;
using System.Windows;
using Sakura;

namespace GarleTra
{
  /// <summary>
  /// Shows the file that Save writes and asks for OK before it is written.
  /// </summary>
  public partial class FilenameControl : Window, IDisposable
  {
    private ScannerSave parentInstance;

    public FilenameControl()
    {
      this.InitializeComponent();
      PathText.Text = Path.Combine(Operation.GetScanDirectory(), "scannerInfo.txt");
    }

    public void SetParentInstance(ScannerSave parent)
    {
      parentInstance = parent;
      Owner = Window.GetWindow(parent);
    }

    public void Dispose()
    {
      parentInstance = null;
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }
  }
}
