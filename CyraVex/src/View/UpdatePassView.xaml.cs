using System.Windows;
using System.Windows.Controls;
using CyraVex.Models.V2;
using CyraVex.ViewModel;

namespace CyraVex.View;

public partial class UpdatePassView : Page
{
    public UpdatePassView() => InitializeComponent();

    /// <summary>
    /// A PasswordBox cannot bind its password, so each change is handed to the view model.
    /// </summary>
    private void NewPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        ((UpdatePassViewModel<RecoveryPassRequestModel>)DataContext).NewPassword = ((PasswordBox)sender).Password;
    }

    private void ConfirmPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        ((UpdatePassViewModel<RecoveryPassRequestModel>)DataContext).ConfirmPassword = ((PasswordBox)sender).Password;
    }
}
