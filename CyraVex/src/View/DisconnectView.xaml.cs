/*
 * User control that removes itself from view when its button click handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyraVex.View
{
    /// <summary>
    /// Interaction logic for DisconnectView.xaml
    /// </summary>
    public partial class DisconnectView : UserControl
    {
        public DisconnectView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Collapsed, unlike Hidden, also gives up the control's layout space, so the
            // surrounding layout fills the gap.
            Visibility = Visibility.Collapsed;
        }
    }
}
