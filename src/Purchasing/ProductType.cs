/*
 * Purchase product kinds: consumable, non-consumable or subscription.
 */
namespace Quarelio.Unity.Purchasing {
	public enum ProductType : int {
		Consumable,
		NonConsumable,
		Subscription
	}
}
