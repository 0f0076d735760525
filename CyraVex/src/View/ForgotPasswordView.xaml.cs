using System.Windows;
using System.Windows.Controls;

namespace CyraVex.View
{
    /// <summary>
    /// Logica di interazione per ForgotPasswordView.xaml
    /// </summary>
    public partial class ForgotPasswordView : Page
    {
        public ForgotPasswordView()
        {
            // Creates MailRequestGrid, MailConfirmGrid and UpdatePassGrid, which all share one
            // parent cell.
            InitializeComponent();
        }
    }
}
