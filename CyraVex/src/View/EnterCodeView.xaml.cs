using System.Windows;
using System.Windows.Controls;

namespace CyraVex.View
{
    /// <summary>
    /// Logica di interazione per EnterCodeView.xaml
    /// </summary>
    public partial class EnterCodeView : Page
    {
        public EnterCodeView()
        {
            // Builds the page from its XAML; must run before touching any element.
            InitializeComponent();
        }
    }
}
