/*
 * Public view model that adds no members or behavior to BaseViewModel.
 */
using CyraVex.Models.Wrappers;

namespace CyraVex.ViewModel
{
    public class DisableDeviceViewModel : BaseViewModel
    {
        public DisableDeviceViewModel()
        {

        }
    }
}
