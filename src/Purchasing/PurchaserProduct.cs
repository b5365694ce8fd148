using System;

namespace Quarelio.Unity.Purchasing
{
    /// <summary>
    /// A product the app sells, listed per distributor in AppSetting.
    /// </summary>
    [Serializable]
    public class PurchaserProduct
    {
    }
}
