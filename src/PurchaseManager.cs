/*
 * These purchase entry points only log a warning and grant nothing. ShouldShowRestore always
 * returns false, so callers checking it never offer a restore.
 */
using UnityEngine;

/// <summary>
/// This class contains methods that get called when buying an item.
/// </summary>
public class PurchaseManager : Singleton<PurchaseManager>
{
    #region Functions
    public void Purchase100Coins(string storeLocation)
    {
        Debug.LogWarning("IAP has been disabled for now.");
    }

    public void PurchaseItem(string productId, string storeLocation)
    {
        Debug.LogWarning("IAP has been disabled for now.");
    }

    public void RestorePurchases()
    {
        Debug.LogWarning("IAP has been disabled for now.");
    }

    public bool ShouldShowRestore()
    {

        return false;
    }
    #endregion
}
