namespace CyraVex.ViewModel;

/// <summary>
/// The settings page, reached from the main page's sidebar; it offers BackCommand.
/// </summary>
public class SettingViewModel : BaseViewModel
{
}
