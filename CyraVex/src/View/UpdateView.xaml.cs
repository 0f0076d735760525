using System.Windows.Controls;

namespace CyraVex.View
{
    /// <summary>
    /// Interaction logic for UpdateView.xaml
    /// </summary>
    public partial class UpdateView : UserControl
    {
        public UpdateView()
        {
            // Loads the XAML markup; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
