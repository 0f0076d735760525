/*
 * User control that removes itself from view when its button click handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyraVex.View
{
    /// <summary>
    /// Interaction logic for LimitReachedView.xaml
    /// </summary>
    public partial class LimitReachedView : UserControl
    {
        public LimitReachedView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting Visibility on this control hides it together with its children, and
            // Collapsed lets the parent layout reclaim its space.
            Visibility = Visibility.Collapsed;
        }
    }
}
