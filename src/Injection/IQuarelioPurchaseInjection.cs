using Quarelio.Unity.Purchasing;

namespace Quarelio.Unity.Injection {
	/// <summary>
	/// Quarelio purchase injection.
	/// </summary>
	public interface IQuarelioPurchaseInjection<TProduct, TProductMeta> : Quarelio.Common.Injection.IInjection {

		/// <summary>
		/// On buy the product identifier.
		/// </summary>
		/// <param name="product">Product.</param>
		/// <param name="callback">Callback.</param>
		void BuyProductID (PurchaserProduct product, System.Action<PurchaseRequestStatus, TProduct, object> callback);

		/// <summary>
		/// The restore callback carries no extra object, unlike the BuyProductID callback.
		/// </summary>
		void RestorePurchases (System.Action<PurchaseRequestStatus, TProduct> callback);

		/// <summary>
		/// The object comes before the product here, but after it in the BuyProductID callback.
		/// </summary>
		System.Action<PurchaseRequestStatus, object, TProduct> OnPurchaseEvent { get; set; }

		TProduct TryGetProduct (PurchaserProduct product);
		TProductMeta GetMetaProduct (PurchaserProduct product);
	}	
}
