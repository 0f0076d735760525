/*
 * Backs the account screen: it exposes the signed-in user, runs logout and account deletion, and
 * sends the user back to login. Services are resolved from the container on each property access
 * rather than held in fields. Setting CurrentAuthModel also raises a change for AuthorizedUser,
 * which reads through the model. Logout and the post-deletion screen both end in
 * NavigateToLogInVM, which signs out, hides the deletion banner and queues the switch to a new
 * LogInViewModel.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Classes;
using CyraVex.Models;
using CyraVex.Models.Enums;
using CyraVex.Models.V2;
using CyraVex.Services;
using CyraVex.Services.Local;

namespace CyraVex.ViewModel
{
    internal class AccountViewModel : BaseViewModel, IUpdatedUser
    {
        private GlobalService _globalService => DependencyService.Container.Resolve<GlobalService>();
        private RegistryService registryService => DependencyService.Container.Resolve<RegistryService>();
        private UserApiProvider userApiProvider => DependencyService.Container.Resolve<UserApiProvider>();

        private UserModel _authorizedUser;
        public UserModel AuthorizedUser => CurrentAuthModel?.userModel;

        private AuthModel _currentAuthModel;
        public AuthModel CurrentAuthModel
        {
            get => _currentAuthModel;
            set
            {
                // A change for AuthorizedUser is raised only when the auth model actually changes.
                // The getter reads userModel from the new model, so the backing field only drives
                // the notification, and a null model yields a null user.
                if (SetField(ref _currentAuthModel, value))
                {
                    SetField(ref _authorizedUser, _currentAuthModel?.userModel, "AuthorizedUser");
                }
            }
        }

        private Visibility? _deleteAccountSuccessViewVisibility;
        public Visibility? DeleteAccountSuccessViewVisibility
        {
            get => _deleteAccountSuccessViewVisibility;
            set => SetField(ref _deleteAccountSuccessViewVisibility, value);
        }

        private SubscriptionTypesEnum _subscriptionTypes;
        public SubscriptionTypesEnum SubscriptionTypes
        {
            get => _subscriptionTypes;
            set => SetField(ref _subscriptionTypes, value);
        }

        public AccountViewModel()
        {
            MessageBoxVisibility = Visibility.Hidden;
            DeleteAccountSuccessViewVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Registers this instance with the global updater before fetching the user. The base
        /// appearing logic runs only after the fetch completes.
        /// </summary>
        public override async void OnAppearing()
        {
            _globalService.InitializeUpdater(this);
            await userApiProvider.GetUserAsync();
            base.OnAppearing();
        }

        public override void OnDisAppearing()
        {
            base.OnDisAppearing();
        }

        private AsyncRelayCommand _logoutCommand;
        public AsyncRelayCommand LogoutCommand => _logoutCommand ?? (_logoutCommand = new AsyncRelayCommand(OnLogoutAsync));
        private async Task OnLogoutAsync(object obj)
        {
            // Signs out, then blanks the stored refresh token under Software\CyraVex so the
            // registry no longer holds one. It then navigates to login, which signs out once more.
            _globalService.Logout();
            registryService.SetValue(@"Software\CyraVex", "RefreshToken", string.Empty);
            await NavigateToLogInVM();
        }

        private AsyncRelayCommand _deleteAccountCommand;
        public AsyncRelayCommand DeleteAccountCommand => _deleteAccountCommand ?? (_deleteAccountCommand = new AsyncRelayCommand(OnDeleteAccount));
        private async Task OnDeleteAccount(object obj)
        {
            var result = await userApiProvider.DeleteAccountAsync();
            // Deletion counts as done only when both the call and the payload's success flag
            // succeed. The success view then stays up until NavigateToLogInVM hides it.
            if (result.Success && result.Data.success)
            {
                DeleteAccountSuccessViewVisibility = Visibility.Visible;
            }
            else
            {
                ShowMyCustomMessage($"{result.ErrorCode}, {result.ErrorMessage}");
            }
        }

        private AsyncRelayCommand _navigateToLoginVM;
        public AsyncRelayCommand NavigateToLoginVM => _navigateToLoginVM ?? (_navigateToLoginVM = new AsyncRelayCommand(NavigateToLogInVM));
        private async Task NavigateToLogInVM()
        {
            _globalService.Logout();
            if (DeleteAccountSuccessViewVisibility == Visibility.Visible)
            {
                DeleteAccountSuccessViewVisibility = Visibility.Hidden;
            }
            // Navigation is queued on the UI dispatcher at Background priority and awaited, so it
            // runs after any higher-priority UI work already pending.
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                NavigationStack.NavigateToViewModel(new LogInViewModel()));
        }
    }
}
