using System.Windows;
using System.Windows.Controls;

namespace CyraVex.View
{
    /// <summary>
    /// Logica di interazione per CreateAccountView.xaml
    /// </summary>
    public partial class CreateAccountView : Page
    {
        public CreateAccountView()
        {
            // InitializeComponent loads the XAML; named elements stay null until it has run.
            InitializeComponent();
        }
    }
}
