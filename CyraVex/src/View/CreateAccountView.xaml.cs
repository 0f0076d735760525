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

        /// <summary>
        /// A PasswordBox cannot bind its password, so each change is handed to the view model.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModel.CreateAccountViewModel)DataContext).Password = ((PasswordBox)sender).Password;
        }

        private void ConfirmPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModel.CreateAccountViewModel)DataContext).ConfirmPassword = ((PasswordBox)sender).Password;
        }
    }
}
