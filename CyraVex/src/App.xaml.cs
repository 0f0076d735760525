/*
 * Runs the start in a fixed order: services, then the window and navigation, then the device
 * fingerprint, then the session restore. Navigation can only be registered once the window's Frame
 * exists. The fingerprint is fetched before any session call, so the header handler can attach it.
 */
using System.Windows;
using CyraVex.API;
using CyraVex.API.Interfaces;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Interfaces;
using CyraVex.Services;
using CyraVex.Services.Local;
using CyraVex.ViewModel;

namespace CyraVex;

/// <summary>
/// The start: registers the services against the API (CYRAVEX_API_URL, else ApiConstants.BaseUri),
/// shows the window and restores the last session.
/// </summary>
public partial class App : Application
{
    protected override async void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        var container = DependencyService.Container;
        DependencyService.RegisterServices(Environment.GetEnvironmentVariable("CYRAVEX_API_URL") ?? ApiConstants.BaseUri);

        var window = new MainWindow();
        container.RegisterInstance<IUINavigationService>(new NavigationService(window.MainFrame));
        window.Show();

        // A failed fingerprint fetch is only logged, and requests then go out without the
        // fingerprint header.
        try
        {
            var fingerprint = await container.Resolve<RefreshAuthorizationApiProvider>().GetFingerprintAsync();
            container.Resolve<GlobalService>().FingerPrint = fingerprint.fingerprint;
        }
        catch (Exception ex)
        {
            container.Resolve<ILogger>().Log(LogLevel.ERROR, "Message: " + ex.Message + "; StackTrace: " + ex.StackTrace);
        }

        await RestoreSessionAsync();
    }

    /// <summary>
    /// The refresh token kept in the registry signs in again; without one, or when the server
    /// refuses it, the onboarding screen opens.
    /// </summary>
    private static async Task RestoreSessionAsync()
    {
        var container = DependencyService.Container;
        var navigation = container.Resolve<IUINavigationService>();
        var refreshToken = container.Resolve<RegistryService>().GetValue(@"Software\CyraVex", "RefreshToken");
        if (!string.IsNullOrEmpty(refreshToken))
        {
            // The registry's refresh token is put into the token store before RefreshTokenAsync
            // runs.
            await container.Resolve<ITokenStore>().SaveRefreshTokenAsync(refreshToken);
            if (!string.IsNullOrEmpty(await container.Resolve<ITokenProvider>().RefreshTokenAsync()))
            {
                // The user fetch's result is not checked: the main screen opens as soon as the
                // refresh has given a token.
                await container.Resolve<UserApiProvider>().GetUserAsync();
                navigation.NavigateToViewModel(new MainViewModelv2());
                return;
            }
        }
        navigation.NavigateToViewModel(new OnboadrdingViewModel());
    }

    /// <summary>
    /// Hides the message box of the view model that is the clicked element's DataContext; any other
    /// DataContext is ignored.
    /// </summary>
    private void HideMessage_Click(object sender, RoutedEventArgs e)
    {
        if (((FrameworkElement)sender).DataContext is BaseViewModel viewModel)
        {
            viewModel.MessageBoxVisibility = Visibility.Collapsed;
        }
    }
}
