using System.Windows.Controls;
using CyraVex.Interfaces;
using CyraVex.View;
using CyraVex.ViewModel;

namespace CyraVex.Services;

/// <summary>
/// Shows each view model's page in the window's Frame, keeping the pages shown so far for
/// NavigateBack. The page left gets OnDisAppearing, the page shown OnAppearing.
/// </summary>
public class NavigationService : IUINavigationService
{
    /// <summary>
    /// A generic view model is keyed by its definition, so EnterCodeViewModel of any T has one page.
    /// </summary>
    private static readonly Dictionary<Type, Func<Page>> Pages = new()
    {
        [typeof(OnboadrdingViewModel)] = () => new OnboardingView(),
        [typeof(LogInViewModel)] = () => new LogInView(),
        [typeof(CreateAccountViewModel)] = () => new CreateAccountView(),
        [typeof(ForgotPasswordViewModel)] = () => new ForgotPasswordView(),
        [typeof(EnterCodeViewModel<>)] = () => new EnterCodeView(),
        [typeof(UpdatePassViewModel<>)] = () => new UpdatePassView(),
        [typeof(AppleAuthViewModel)] = () => new AppleAuthView(),
        [typeof(InviteViewModel)] = () => new InviteView(),
        [typeof(MainViewModelv2)] = () => new MainView(),
        [typeof(AccountViewModel)] = () => new AccountView(),
        [typeof(SettingViewModel)] = () => new SettingView(),
        [typeof(PrivacyPolicyViewModel)] = () => new PrivacyPolicyView(),
        [typeof(DisableDeviceViewModel)] = () => new DisableDeviceView(),
    };

    private readonly Frame _frame;
    private readonly Stack<Page> _history = new();
    private Page? _current;

    public NavigationService(Frame frame)
    {
        _frame = frame;
        // Going back is this service's job, so the Frame keeps no journal of its own.
        _frame.Navigated += (_, _) => _frame.RemoveBackEntry();
    }

    public void NavigateToViewModel<T>(T viewModel)
    {
        var type = viewModel!.GetType();
        var page = Pages[type.IsGenericType ? type.GetGenericTypeDefinition() : type]();
        page.DataContext = viewModel;
        _history.Push(page);
        Show(page);
    }

    public void NavigateBack()
    {
        if (_history.Count > 1)
        {
            _history.Pop();
            Show(_history.Peek());
        }
    }

    private void Show(Page page)
    {
        (_current?.DataContext as BaseViewModel)?.OnDisAppearing();
        _current = page;
        _frame.Content = page;
        (page.DataContext as BaseViewModel)?.OnAppearing();
    }
}
