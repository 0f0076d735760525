using System.Windows;
using System.Windows.Controls;

namespace CyraVex.View
{
    /// <summary>
    /// Logica di interazione per DisableDeviceView.xaml
    /// </summary>
    public partial class DisableDeviceView : Page
    {
        public DisableDeviceView()
        {
            // After this call listViewDevice exists; fill it only after InitializeComponent
            // returns.
            InitializeComponent();
        }
    }
}
