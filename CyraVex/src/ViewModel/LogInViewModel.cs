/*
 * Backs the sign-in screen: it holds the entered email and password, sends them to the
 * authorization provider and navigates according to the reply. When a successful reply asks for
 * two-factor authentication, a code-entry view opens and receives the same login data; otherwise
 * the reply is stored in the global service as the current auth model and the main view opens.
 * Failures show a message, and failed calls are also sent to App Center Analytics as events. The
 * other commands only queue navigation to account creation, password recovery or Apple sign-in on
 * the UI dispatcher, and every command is created on first read and cached in its field.
 */
using System;
using CyraVex.Classes;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Models.Enums;
using CyraVex.Models.V2;
using CyraVex.Services;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.AppCenter.Analytics;
using CyraVex.Services.Local;

namespace CyraVex.ViewModel;

public class LogInViewModel : BaseViewModel
{
    #region private props
    private string _userName;
    private string _password;
    #endregion

    public LogInViewModel()
    {
        MessageBoxVisibility = Visibility.Collapsed;
    }

    #region public props

    public string UserName
    {
        get => _userName;
        set => SetField(ref _userName, value);
    }

    public string Password
    {
        get => _password;
        set => SetField(ref _password, value);
    }

    #endregion

    #region methods
    /// <summary>
    /// Both fields are checked before any request is made; if either is empty, no call is sent and
    /// a localized message names what is missing. IsBusy is set for the whole method, including the
    /// network call.
    /// </summary>
    private async Task OnLoginAsync()
    {
        IsBusy = true;
        if (!string.IsNullOrEmpty(_userName) && !string.IsNullOrEmpty(_password))
        {
            // The UserName property supplies the email field of the request.
            LoginModel data = new LoginModel
            {
                email = _userName,
                password = _password
            };

            var result = await _authorizationApiProvider.Authorize(data);

            if (result.Success && result.Data.success)
            {
                if(result.Data.twoFactorAuth)
                {
                    // The same LoginModel instance and CodeState.Login go to the code-entry view
                    // model, and no auth model is stored at this step.
                    NavigationStack.NavigateToViewModel<EnterCodeViewModel<LoginModel>>(new EnterCodeViewModel<LoginModel>(data, CodeState.Login));
                }
                else
                {
                    // Stored in the shared GlobalService before MainViewModelv2 is created.
                    _globalService.CurrentAuthModel = result.Data;
                    NavigationStack.NavigateToViewModel(new MainViewModelv2());
                }
                
            }
            else if (!result.Success)
            {
                // The call failed: the provider's error code and message are shown, and the same
                // text is recorded as an analytics event under the method's name.
                ShowMyCustomMessage($"{result.ErrorCode} : {result.ErrorMessage}");
                Analytics
                    .TrackEvent("OnLoginAsync", new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "OnLoginAsync", $"{result.ErrorCode} : {result.ErrorMessage}"}
                    });
            }
            else
            {
                // Reached when the call succeeded but the reply's success flag is false; a
                // localized resource string is shown instead of server text.
                ShowMyCustomMessage((string)CurrentLanguageResource["checkInputData"]);
            }
        }
        else if (string.IsNullOrEmpty(_userName) && string.IsNullOrEmpty(_password))
        {
            // The both-empty case is tested before the single-field cases, so only one message
            // appears: e.g. both blank gives "EmailAndPassAreEmpty", and a blank password alone
            // gives "PassIsEmpty".
            ShowMyCustomMessage((string)CurrentLanguageResource["EmailAndPassAreEmpty"]);
        }
        else if (string.IsNullOrEmpty(_userName))
        {
            ShowMyCustomMessage((string)CurrentLanguageResource["EmailIsEmpty"]);
        }
        else if (string.IsNullOrEmpty(_password))
        {
            ShowMyCustomMessage((string)CurrentLanguageResource["PassIsEmpty"]);
        }

        IsBusy = false;
    }

    /// <summary>
    /// Navigation is posted to the dispatcher at background priority instead of running inline.
    /// </summary>
    private async void OnToCreateAccountView(object obj)
    {
        await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
        {
            NavigationStack.NavigateToViewModel(new CreateAccountViewModel());
        });
    }
    private async void OnForgotPasswordView(object obj)
    {
        await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
        {
            NavigationStack.NavigateToViewModel(new ForgotPasswordViewModel());
        });
    }
    /// <summary>
    /// Social auth and Apple auth both open AppleAuthViewModel.
    /// </summary>
    private async void OnToSocialAuthView(object obj)
    {
        await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
        {
            NavigationStack.NavigateToViewModel(new AppleAuthViewModel());
        });
    }

    private async void OnToAppleAuthView(object obj)
    {
        await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
        {
            NavigationStack.NavigateToViewModel(new AppleAuthViewModel());
        });
    }

    /// <summary>
    /// Both services are resolved from the container on every access, not cached.
    /// </summary>
    private AuthorizationApiProvider _authorizationApiProvider => DependencyService.Container.Resolve<AuthorizationApiProvider>();
    private GlobalService _globalService => DependencyService.Container.Resolve<GlobalService>();
    #endregion

    #region commands

    private RelayCommand? _toCreateAccountViewCommand;
    public RelayCommand ToCreateAccountViewCommand
    {
        get
        {
            // Created on first read and reused after that.
            return _toCreateAccountViewCommand ?? (_toCreateAccountViewCommand = new RelayCommand(OnToCreateAccountView));
        }
    }

    private RelayCommand? _toForgotPasswordViewCommand;

    public RelayCommand ToForgotPasswordViewCommand
    {
        get
        {
            return _toForgotPasswordViewCommand ?? (_toForgotPasswordViewCommand = new RelayCommand(OnForgotPasswordView));
        }
    }

    private AsyncRelayCommand? _loginCommand;

    public AsyncRelayCommand LoginCommand
    {
        get
        {
            // AsyncRelayCommand wraps the Task-returning OnLoginAsync, unlike the RelayCommand
            // handlers above.
            return _loginCommand ?? (_loginCommand = new AsyncRelayCommand(OnLoginAsync));
        }
    }

    private RelayCommand? _socialAuthCommand;

    public RelayCommand SocialAuthCommand
    {
        get
        {
            return _socialAuthCommand ?? (_socialAuthCommand = new RelayCommand(OnToSocialAuthView));
        }
    }

    private RelayCommand? _appleAuthCommand;
    public RelayCommand AppleAuthCommand
    {
        get
        {
            return _appleAuthCommand ?? (_appleAuthCommand = new RelayCommand(OnToAppleAuthView));
        }
    }
    #endregion
}
