using System;
using System.Windows;

namespace GarleTra
{
  /// <summary>
  /// Asks whether the scannerInfo.txt that is already there is overwritten.
  /// </summary>
  public partial class OverwriteFile : Window, IDisposable
  {
    public OverwriteFile()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// The window holds nothing to let go of.
    /// </summary>
    public void Dispose()
    {
    }

    private void YesButton_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }
  }
}
