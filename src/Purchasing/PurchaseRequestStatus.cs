/*
 * Purchase and restore outcomes; the zero default is Not_Yet_Initialize.
 */
namespace Quarelio.Unity.Purchasing {
	public enum PurchaseRequestStatus : int {
		Not_Yet_Initialize,
		Initialize_Fail,
		Initialize_Success,
		Product_Not_Available,
		Purchase_Fail,
		Purchasing,
		Restore_Purchases_Success,
		Restore_Purchases_Fail,
		Purchase_Success,
	}
}
