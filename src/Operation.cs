/*
 * Static helpers that find the main window, give the Documents folder that scannerInfo.txt is
 * placed in, and show an error on the main page.
 */
using System;
using System.Windows;
using GarleTra;

namespace Sakura
{
  public static partial class Operation
  {
    public static MainWindow GetMainWindowInstance()
    {
      return Application.Current.MainWindow as MainWindow;
    }

    public static string GetScanDirectory()
    {
      return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }

    /// <summary>
    /// Shows "Error 0xNN: errorText" on the main page.
    /// </summary>
    public static void SetError(int errorCode, string errorText)
    {
      MainPage mainPage = GetMainWindowInstance().MainPage;
      // X2 writes the code as at least two upper-case hex digits: 10 gives Error 0x0A and 300
      // gives Error 0x12C.
      mainPage.ErrorLabel.Text = "Error 0x" + errorCode.ToString("X2") + ": " + errorText;
      mainPage.SetHasErrors(true);
    }
  }
}
