/*
 * Collects an email and a password entered twice, checks them locally, and starts registration. On
 * success the same RegisterModel is handed to EnterCodeViewModel in Mail mode, which later adds
 * the emailed code and reuses the email and password to sign in. Invalid input shows the localized
 * checkInputData text without calling the server. Two other commands queue navigation to the login
 * and identity-token screens.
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
    public class CreateAccountViewModel : BaseViewModel
    {
        private AuthorizationApiProvider _authorizationApiProvider => DependencyService.Container.Resolve<AuthorizationApiProvider>();
        private const string _validationEmailPattern = @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$";
        private readonly Regex _emailRegex = new Regex(_validationEmailPattern);

        private string _userName;
        public string UserName
        {
            get => _userName;
            set => SetField(ref _userName, value);
        }

        private string _password;
        public string Password
        {
            get => _password;
            set => SetField(ref _password, value);
        }

        private string _confirmPassword;
        public string ConfirmPassword
        {
            get => _confirmPassword;
            set => SetField(ref _confirmPassword, value);
        }

        public CreateAccountViewModel()
        {
            MessageBoxVisibility = Visibility.Hidden;
        }

        private RelayCommand _toLogInViewCommand;
        public RelayCommand ToLogInViewCommand => _toLogInViewCommand
            ?? (_toLogInViewCommand = new RelayCommand(OnToLogInView));

        private AsyncRelayCommand _signUpCommand;
        public AsyncRelayCommand SignUpCommand => _signUpCommand
            ?? (_signUpCommand = new AsyncRelayCommand(OnSignUpAsync));

        private RelayCommand _socialAuthCommand;
        public RelayCommand SocialAuthCommand => _socialAuthCommand
            ?? (_socialAuthCommand = new RelayCommand(OnToSocialAuthView));

        private async Task OnSignUpAsync()
        {
            // IsBusy brackets the whole command and is cleared on both the valid and invalid
            // branches.
            IsBusy = true;
            if (IsSignUpDataValid())
            {
                RegisterModel registerModel = new RegisterModel()
                {
                    email = _userName,
                    password = _password
                };

                var result = await _authorizationApiProvider.SignUpAsync(registerModel);
                if (result.Success && result.Data.success)
                {
                    // The model is passed by reference, so the code screen sets code on this same
                    // object and reads the email and password back from it.
                    NavigationStack.NavigateToViewModel(new EnterCodeViewModel<RegisterModel>(registerModel, CodeState.Mail));
                }
                else
                {
                    ShowMyCustomMessage($"{result.ErrorCode} - {result.ErrorMessage}");
                }
            }
            else
            {
                ShowMyCustomMessage((string)CurrentLanguageResource["checkInputData"]);
            }
            IsBusy = false;
        }

        private bool IsSignUpDataValid()
        {
            // The null and blank checks come first so the && short-circuit keeps Length from being
            // read on null. Passwords must match exactly (ordinal, case-sensitive) and be at least
            // 6 characters, so abc12 fails.
            return !string.IsNullOrWhiteSpace(_userName)
                && !string.IsNullOrWhiteSpace(_password)
                && !string.IsNullOrWhiteSpace(_confirmPassword)
                && _password.Length >= 6
                && string.Equals(_password, _confirmPassword)
                && _emailRegex.IsMatch(_userName);
        }

        private async void OnToLogInView(object obj)
        {
            // Awaiting the dispatcher operation returns once the navigation delegate has run at
            // Background priority.
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                NavigationStack.NavigateToViewModel(new LogInViewModel()));
        }

        private async void OnToSocialAuthView(object obj)
        {
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                NavigationStack.NavigateToViewModel(new AppleAuthViewModel()));
        }
    }
}
