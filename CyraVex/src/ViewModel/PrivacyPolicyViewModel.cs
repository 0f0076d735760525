namespace CyraVex.ViewModel;

/// <summary>
/// The privacy policy page, reached from the main page's sidebar; it offers BackCommand.
/// </summary>
public class PrivacyPolicyViewModel : BaseViewModel
{
}
