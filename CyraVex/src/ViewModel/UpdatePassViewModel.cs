/*
 * Finishes password recovery. The user types a new password twice, and UpdatePassCommand checks it
 * locally. It then writes the password onto the request model carried in from the earlier steps
 * and sends that model to the authorization provider. On success it stores the returned sign-in
 * and moves to the main page. Bad input or a refusal is shown as a message on the same page, and
 * IsBusy covers the whole run.
 */
using System.Threading.Tasks;
using System.Windows;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Classes;
using CyraVex.Models.V2;
using CyraVex.Services;

namespace CyraVex.ViewModel
{
    /// <summary>
    /// Last step of password recovery: sets the new password with the confirmed code and signs in.
    /// T is RecoveryPassRequestModel, carrying the email and code of the earlier steps.
    /// </summary>
    public class UpdatePassViewModel<T> : BaseViewModel
    {
        private AuthorizationApiProvider _authorizationApiProvider => DependencyService.Container.Resolve<AuthorizationApiProvider>();

        private readonly T _model;

        private string _newPassword;
        public string NewPassword
        {
            get => _newPassword;
            set => SetField(ref _newPassword, value);
        }

        private string _confirmPassword;
        public string ConfirmPassword
        {
            get => _confirmPassword;
            set => SetField(ref _confirmPassword, value);
        }

        public UpdatePassViewModel(T model)
        {
            _model = model;
            MessageBoxVisibility = Visibility.Hidden;
        }

        private AsyncRelayCommand _updatePassCommand;
        public AsyncRelayCommand UpdatePassCommand => _updatePassCommand
            ?? (_updatePassCommand = new AsyncRelayCommand(OnUpdatePassAsync));

        private async Task OnUpdatePassAsync()
        {
            IsBusy = true;
            // The sign-up rules: at least 6 characters, matching the confirmation exactly.
            if (!string.IsNullOrWhiteSpace(_newPassword)
                && _newPassword.Length >= 6
                && string.Equals(_newPassword, _confirmPassword))
            {
                // The same model instance from the earlier steps gets the password written onto
                // it, so the email, code and new password go out together. For example, "abc123"
                // with the confirmation "ABC123" never reaches this line, because string.Equals
                // compares case-sensitively.
                RecoveryPassRequestModel model = _model as RecoveryPassRequestModel;
                model.password = _newPassword;

                var result = await _authorizationApiProvider.RecoveryPassUpdatePassAsync(model);
                // Both the call wrapper and the server's own flag must report success.
                if (result.Success && result.Data.success)
                {
                    globalService.CurrentAuthModel = result.Data;
                    NavigationStack.NavigateToViewModel(new MainViewModelv2());
                }
                else
                {
                    // An ErrorCode of 400 with the ErrorMessage "Wrong code" shows "400 - Wrong
                    // code".
                    ShowMyCustomMessage($"{result.ErrorCode} - {result.ErrorMessage}");
                }
            }
            else
            {
                ShowMyCustomMessage((string)CurrentLanguageResource["checkInputData"]);
            }
            IsBusy = false;
        }
    }
}
