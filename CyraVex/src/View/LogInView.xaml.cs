using System.Windows;
using System.Windows.Controls;

namespace CyraVex.View
{
    /// <summary>
    /// View <c>LogInView</c> is a UI page for signing in.
    /// </summary>
    public partial class LogInView : Page
    {
        /// <summary>
        /// Constructor method.
        /// </summary>
        public LogInView()
        {
            // Loads the XAML, so CloseBtn, MinimizeBtn and currentVersion exist only after this
            // call.
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot bind its password, so each change is handed to the view model.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModel.LogInViewModel)DataContext).Password = ((PasswordBox)sender).Password;
        }
    }
}
