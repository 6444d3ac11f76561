using UnityEngine;

/// <summary>
/// Changes the player's currency, which is kept in the save data, and saves each change.
/// </summary>
public class CurrencyManager : Singleton<CurrencyManager>
{
    public Currency currency
    {
        get { return SaveManager.instance.saveData.currency; }
    }

    public void AddCurrency(Currency amount)
    {
        SaveManager.instance.saveData.currency = currency + amount;
        SaveManager.instance.Save();
    }

    public void SubtractCurrency(Currency amount)
    {
        SaveManager.instance.saveData.currency = currency - amount;
        SaveManager.instance.Save();
    }
}
