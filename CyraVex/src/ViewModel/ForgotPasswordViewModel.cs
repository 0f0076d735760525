/*
 * Runs the first step of password recovery. OnMailRequestAsync checks the address format, asks the
 * server to mail a recovery code, and on success records the address and shows the
 * sent-confirmation panel. The second command then opens EnterCodeViewModel in RecoveryMail mode
 * and hides that panel. _requestedEmail links the two steps, so UserEmail and the confirmed
 * address can differ.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Classes;
using CyraVex.Models.Enums;
using CyraVex.Models.V2;
using CyraVex.Services;

namespace CyraVex.ViewModel
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        private AuthorizationApiProvider _authorizationApiProvider => DependencyService.Container.Resolve<AuthorizationApiProvider>();

        private const string _validationEmailPattern = @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$";
        private readonly Regex _emailRegex = new Regex(_validationEmailPattern);

        private string _userEmail;
        /// <summary>
        /// The address the recovery code was mailed to.
        /// </summary>
        private string _requestedEmail;
        public string UserEmail
        {
            get => _userEmail;
            set => SetField(ref _userEmail, value);
        }

        private Visibility? _sendRecoveryEmailVisibility;
        public Visibility? SendRecoveryEmailVisibility
        {
            get => _sendRecoveryEmailVisibility;
            set => SetField(ref _sendRecoveryEmailVisibility, value);
        }

        public ForgotPasswordViewModel()
        {
            // Both panels start hidden; the confirmation panel appears only after a successful
            // request.
            SendRecoveryEmailVisibility = Visibility.Hidden;
            MessageBoxVisibility = Visibility.Hidden;
        }

        private AsyncRelayCommand _sendRecoveryEmailCommand;
        public AsyncRelayCommand SendRecoveryEmailCommand => _sendRecoveryEmailCommand
            ?? (_sendRecoveryEmailCommand = new AsyncRelayCommand(OnMailRequestAsync));

        private RelayCommand _navigateToEnterCodeViewCommand;
        public RelayCommand NavigateToEnterCodeViewCommand => _navigateToEnterCodeViewCommand
            ?? (_navigateToEnterCodeViewCommand = new RelayCommand(OnSendRecoveryEmailView));

        private async Task OnMailRequestAsync()
        {
            IsBusy = true;
            // The null-or-empty check comes first because Regex.IsMatch throws on a null input.
            if (!string.IsNullOrEmpty(_userEmail) && _emailRegex.IsMatch(_userEmail))
            {
                RecoveryPassRequestModel model = new RecoveryPassRequestModel()
                {
                    email = _userEmail
                };

                var result = await _authorizationApiProvider.RecoveryPassMailRequestAsync(model);
                if (result.Success && result.Data.success)
                {
                    // Recorded only after the server accepts the request, so a failed attempt
                    // leaves the earlier address in place.
                    _requestedEmail = model.email;
                    SendRecoveryEmailVisibility = Visibility.Visible;
                }
                else
                {
                    ShowMyCustomMessage($"{result.ErrorCode} {result.ErrorMessage}");
                }
            }
            else
            {
                ShowMyCustomMessage((string)CurrentLanguageResource["checkInputData"]);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Builds a fresh model with the address the code was mailed to, whatever the field holds
        /// now.
        /// </summary>
        private async void OnSendRecoveryEmailView(object obj)
        {
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
            {
                NavigationStack.NavigateToViewModel(new EnterCodeViewModel<RecoveryPassRequestModel>(new RecoveryPassRequestModel()
                {
                    email = _requestedEmail
                }, CodeState.RecoveryMail));
            });
            // Runs after the navigation delegate has completed, since the dispatcher operation is
            // awaited.
            SendRecoveryEmailVisibility = Visibility.Hidden;
        }
    }
}
