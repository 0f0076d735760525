using System.Windows;
using System.Windows.Controls.Primitives;

namespace CyraVex;

/// <summary>
/// The one window; its Frame shows the pages. The CloseBtn and MinimizeBtn that the pages name
/// close and minimise it.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(PageButton_Click));
    }

    private void PageButton_Click(object sender, RoutedEventArgs e)
    {
        switch ((e.OriginalSource as FrameworkElement)?.Name)
        {
            case "CloseBtn":
                Close();
                break;
            case "MinimizeBtn":
                WindowState = WindowState.Minimized;
                break;
        }
    }
}
