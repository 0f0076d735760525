namespace CyraVex.Interfaces;

/// <summary>
/// Shows the page of a view model, with the view model as its DataContext.
/// </summary>
public interface IUINavigationService
{
    void NavigateToViewModel<T>(T viewModel);
    void NavigateBack();
}
