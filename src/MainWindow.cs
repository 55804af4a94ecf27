using System.Windows;

namespace GarleTra
{
  public partial class MainWindow : Window
  {
    private MainPage mainPage;

    /// <summary>
    /// The main page is made here and not in a field initializer: by now this window is
    /// Application.Current.MainWindow, which ScannerSave's constructor asks for.
    /// </summary>
    public MainWindow()
    {
      this.InitializeComponent();
      mainPage = new MainPage();
      Content = mainPage;
    }

    public MainPage MainPage
    {
      get { return mainPage; }
    }
  }
}
