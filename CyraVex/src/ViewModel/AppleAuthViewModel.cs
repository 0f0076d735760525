/*
 * Signs in with an external identity token: the view fills IdToken, LogInCommand sends it through
 * the auth provider, and on success the returned auth model is stored globally before the main
 * view opens. Failures show the error code and message in the view's message box. A second command
 * returns to login.
 */
using System.Threading.Tasks;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Classes;
using CyraVex.Models.Models.V2;
using CyraVex.Services;
using CyraVex.Services.Local;

namespace CyraVex.ViewModel
{
    public class AppleAuthViewModel : BaseViewModel
    {
        private AuthorizationApiProvider _authorizationApiProvider => DependencyService.Container.Resolve<AuthorizationApiProvider>();
        private GlobalService _globalService => DependencyService.Container.Resolve<GlobalService>();

        private string _idToken;
        public string IdToken
        {
            get => _idToken;
            set => SetField(ref _idToken, value);
        }

        public AppleAuthViewModel()
        {
            MessageBoxVisibility = System.Windows.Visibility.Hidden;
        }

        private AsyncRelayCommand _logInCommand;
        public AsyncRelayCommand LogInCommand => _logInCommand
            ?? (_logInCommand = new AsyncRelayCommand(OnServiceLogIn));

        private async Task OnServiceLogIn()
        {
            // The request pairs the fixed service value 1 with the token as it stands when the
            // command runs. IdToken is not checked for null or empty here.
            ServiceAuthRequestModel model = new ServiceAuthRequestModel()
            {
                service = 1,
                token = IdToken
            };

            var result = await _authorizationApiProvider.ServiceAuthorizeAsync(model);
            if (result.Success && result.Data.success)
            {
                // The auth model is stored in the shared service before the main view model is
                // created.
                _globalService.CurrentAuthModel = result.Data;
                NavigationStack.NavigateToViewModel(new MainViewModelv2());
            }
            else
            {
                ShowMyCustomMessage($"{result.ErrorCode} : {result.ErrorMessage}");
            }
        }

        private AsyncRelayCommand _navigateToLoginVM;
        public AsyncRelayCommand NavigateToLoginVM => _navigateToLoginVM
            ?? (_navigateToLoginVM = new AsyncRelayCommand(OnToLogInVM));

        private async Task OnToLogInVM()
        {
            NavigationStack.NavigateToViewModel(new LogInViewModel());
        }
    }
}
