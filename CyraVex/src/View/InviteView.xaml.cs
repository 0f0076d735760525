using System.Windows;
using System.Windows.Controls;

namespace CyraVex.View
{
    /// <summary>
    /// Logica di interazione per InviteView.xaml
    /// </summary>
    public partial class InviteView : Page
    {
        public InviteView()
        {
            // Until this runs, CloseBtn, MinimizeBtn, currentVersion and textBox are null
            // references.
            InitializeComponent();
        }
    }
}
