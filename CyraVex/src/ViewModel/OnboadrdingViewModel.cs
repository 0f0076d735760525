using CyraVex.Classes;

namespace CyraVex.ViewModel;

/// <summary>
/// The first-start carousel; its last slide leads to sign-in.
/// </summary>
public class OnboadrdingViewModel : BaseViewModel
{
    private RelayCommand? _toLogInViewCommand;
    public RelayCommand ToLogInViewCommand => _toLogInViewCommand
        ?? (_toLogInViewCommand = new RelayCommand(_ => NavigationStack.NavigateToViewModel(new LogInViewModel())));
}
