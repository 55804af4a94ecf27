using System.Windows.Controls;
using Sakura;

namespace GarleTra
{
  public static class Switcher
  {
    /// <summary>
    /// Shows newPage as the whole content of the main window.
    /// </summary>
    public static void Switch(UserControl newPage)
    {
      Operation.GetMainWindowInstance().Content = newPage;
    }
  }
}
