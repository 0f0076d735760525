/*
 * Declares a view model with no state or behavior beyond BaseViewModel's.
 */
using CyraVex.Models.Wrappers;

namespace CyraVex.ViewModel
{
    internal class BuySubscriptionViewModel : BaseViewModel
    {
        public BuySubscriptionViewModel()
        {

        }
    }
}
