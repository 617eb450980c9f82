using System;
using UnityEngine;

/// <summary>
/// Asks the store whether the full game is bought. Paid: true, and the caller goes on by itself.
/// Otherwise it offers the purchase and returns false; onUnlocked runs if the purchase succeeds,
/// onCancel if it does not.
/// </summary>
public class MgrUnlock : MonoBehaviour
{
    public bool CheckUnlock(Action onUnlocked, Action onCancel = null)
    {
        if (Store.Billing.IsPaid)
            return true;
        Store.Billing.Purchase(bought =>
        {
            Action next = bought ? onUnlocked : onCancel;
            if (next != null)
                next();
        });
        return false;
    }
}
