/*
 * The two subscription tiers an account can have: free or premium.
 */
namespace CyraVex.Models.Enums;

public enum SubscriptionTypesEnum
{
    Free,
    Premium
}
