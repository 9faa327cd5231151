/*
 * Purchasable product kinds: consumable, non-consumable and subscription, numbered from zero.
 */
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable, 
		NonConsumable, 
		Subscription
	}
}
