/*
 * Completes one of several code-confirmation flows, chosen by the CodeState given at construction.
 * The caller's model object is kept and the entered code is written into it. Mail confirms
 * registration and then signs in with the stored email and password. RecoveryMail confirms the
 * code and hands the same model to the password update screen. Login confirms a pending sign-in.
 * Successful sign-ins store the auth model in the global service before the main view is queued.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Classes;
using CyraVex.Models.Enums;
using CyraVex.Models.V2;
using CyraVex.Services;
using CyraVex.Services.Local;

namespace CyraVex.ViewModel
{
    /// <summary>
    /// Confirms an emailed code; T must match the CodeState: RegisterModel for Mail,
    /// RecoveryPassRequestModel for RecoveryMail, LoginModel for Login.
    /// </summary>
    public class EnterCodeViewModel<T> : BaseViewModel
    {
        private AuthorizationApiProvider _authorizationApiProvider => DependencyService.Container.Resolve<AuthorizationApiProvider>();
        private GlobalService _globalService => DependencyService.Container.Resolve<GlobalService>();
        private string _confirmCode;
        public string ConfirmCode
        {
            get => _confirmCode;
            set => SetField(ref _confirmCode, value);
        }

        private readonly CodeState _codeState;
        private T _model;
        /// <summary>
        /// Defaults to Activation, which the confirm command treats as a no-op, so callers pass the
        /// state for their flow.
        /// </summary>
        public EnterCodeViewModel(T model, CodeState codeState = CodeState.Activation)
        {
            _model = model;
            _codeState = codeState;
            MessageBoxVisibility = Visibility.Hidden;
        }

        private AsyncRelayCommand _confirmCodeCommand;
        public AsyncRelayCommand ConfirmCodeCommand => _confirmCodeCommand ?? (_confirmCodeCommand = new AsyncRelayCommand(OnConfirmCodeAsync));
        private async Task OnConfirmCodeAsync()
        {
            IsBusy = true;
            // An empty or null code skips every flow without a message; only IsBusy is toggled.
            if (!string.IsNullOrEmpty(_confirmCode))
            {
                switch (_codeState)
                {
                    case CodeState.Activation:
                        break;

                    case CodeState.Mail:
                        // For any other T the as cast yields null, and the assignment below
                        // throws.
                        RegisterModel registerModel = _model as RegisterModel;
                        registerModel.code = ConfirmCode;

                        var confirmResult = await _authorizationApiProvider.ConfirmSignUpAsync(registerModel);
                        // Both the request and the payload flag must report success before the
                        // automatic sign-in.
                        if (confirmResult.Success && confirmResult.Data.success)
                        {
                            LoginModel model = new LoginModel()
                            {
                                email = registerModel.email,
                                password = registerModel.password
                            };

                            // Signs in straight away with the credentials kept from sign-up, so no
                            // separate login step follows registration.
                            var authorizeResult = await _authorizationApiProvider.Authorize(model);
                            if (authorizeResult.Success && authorizeResult.Data.success)
                            {
                                _globalService.CurrentAuthModel = authorizeResult.Data;

                                await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                                    NavigationStack.NavigateToViewModel(new MainViewModelv2()));

                            }
                            else if (!authorizeResult.Success)
                            {
                                // A transport failure shows the provider's code and message. A
                                // payload that is rejected falls through to the localized
                                // checkInputData text instead.
                                ShowMyCustomMessage($"{authorizeResult.ErrorCode} : {authorizeResult.ErrorMessage}");
                            }
                            else
                            {
                                ShowMyCustomMessage((string)CurrentLanguageResource["checkInputData"]);
                            }
                        }
                        else
                        {
                            ShowMyCustomMessage($"{confirmResult.ErrorCode} - {confirmResult.ErrorMessage}");
                        }
                        break;

                    case CodeState.RecoveryMail:
                        RecoveryPassRequestModel sendModel = _model as RecoveryPassRequestModel;
                        sendModel.code = ConfirmCode;

                        var result = await _authorizationApiProvider.RecoveryPassMailConfirmAsync(sendModel);
                        if (result.Success && result.Data.success)
                        {
                            // sendModel now carries both the email and the confirmed code into the
                            // password update screen.
                            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                                NavigationStack.NavigateToViewModel(new UpdatePassViewModel<RecoveryPassRequestModel>(sendModel)));
                        }
                        else
                        {
                            ShowMyCustomMessage($"{result.ErrorCode}, {result.ErrorMessage}");
                        }

                        break;

                    case CodeState.Login:
                        LoginModel loginModel = _model as LoginModel;
                        loginModel.code = ConfirmCode;

                        // Sends the login model with its code added. On success the global auth
                        // model is replaced, just as on the Mail path.
                        var loginResult = await _authorizationApiProvider.ConfirmAuthorize(loginModel);
                        if (loginResult.Success && loginResult.Data.success)
                        {
                            _globalService.CurrentAuthModel = loginResult.Data;
                            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                                NavigationStack.NavigateToViewModel(new MainViewModelv2()));
                        }
                        else
                        {
                            ShowMyCustomMessage($"{loginResult.ErrorCode} : {loginResult.ErrorMessage}");
                        }
                        break;

                    default:
                        break;
                }
            }
            IsBusy = false;
        }
    }
}
