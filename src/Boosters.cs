/*
 * Booster is a base class whose IsActive flag is set by Use and cleared by Stop, with empty
 * virtual hooks for subclasses. BoostersManager keeps counts of shields, transformers and dragons
 * that mirror Soomla store virtual items. LoadFromPrefs reads the balances and raises all three
 * change callbacks. The Add and Remove methods adjust the local counts and raise the matching
 * callback, and SavePrefs writes the counts back. LoadFromPrefs must run before SavePrefs, because
 * it is what sets the item references.
 */
using UnityEngine;
using Soomla.Store;
using InAppStore = Soomla.Store.InAppStore;

public class Booster : MonoBehaviour 
{
    protected bool isActive;
    public virtual bool IsActive
    {
        get
        {
            return isActive;
        }
    }

    protected virtual void OnTriggerEnter(Collider col)
    {

    }

    protected virtual void Start()
    {

    }

    public virtual void Use()
    {
        isActive = true;
    }

    public virtual void Stop()
    {
        isActive = false;
    }

    
}

public class BoostersManager
{
    /// <summary>
    /// The callbacks carry no value; listeners read the new count from the matching property.
    /// </summary>
    public delegate void OnBoostersAmountChange();

    int shieldsAmount;
    int transformersAmount;
    int dragonsAmount;

    public int ShieldAmount
    {
        get { return shieldsAmount; }
    }

    public int TransformersAmount
    {
        get { return transformersAmount; }
    }

    public int DragonsAmount
    {
        get { return dragonsAmount; }
    }

    public OnBoostersAmountChange onShieldsAmountChange;
    public OnBoostersAmountChange onTransformersAmountChange;
    public OnBoostersAmountChange onDragonsAmountChange;

    public void LoadFromPrefs()
    {
        // These item references are kept for SavePrefs.
        shields = InAppStore.StoreAssets.SHIELD;
        shieldsAmount = shields.GetBalance();
        dragons = InAppStore.StoreAssets.DRAGON;
        dragonsAmount = dragons.GetBalance();
        transformers = InAppStore.StoreAssets.TRANSFORMER;
        transformersAmount = transformers.GetBalance();

        if (onShieldsAmountChange != null)
        {
            onShieldsAmountChange();
        }
        if (onTransformersAmountChange != null)
        {
            onTransformersAmountChange();
        }
        if (onDragonsAmountChange != null)
        {
            onDragonsAmountChange();
        }
    }

    public void SavePrefs()
    {
        // ResetBalance sets each store balance to the local count, so changes from Add and Remove
        // reach the store only here.
        shields.ResetBalance(shieldsAmount);
        dragons.ResetBalance(dragonsAmount);
        transformers.ResetBalance(transformersAmount);
    }

    public void AddShield(int amount = 1)
    {
        shieldsAmount += amount;
        if (onShieldsAmountChange != null)
        {
            onShieldsAmountChange();
        }
    }

    public void AddTransformer(int amount = 1)
    {
        transformersAmount += amount;
        if (onTransformersAmountChange != null)
        {
            onTransformersAmountChange();
        }
    }

    public void AddDragon(int amount = 1)
    {
        dragonsAmount += amount;
        if (onDragonsAmountChange != null)
        {
            onDragonsAmountChange();
        }
    }

    public void RemoveShield(int amount = 1)
    {
        // The count is not clamped, so removing 2 from 1 leaves -1.
        shieldsAmount -= amount;
        if (onShieldsAmountChange != null)
        {
            onShieldsAmountChange();
        }
    }

    public void RemoveTransformer(int amount = 1)
    {
        transformersAmount -= amount;
        if (onTransformersAmountChange != null)
        {
            onTransformersAmountChange();
        }
    }

    public void RemoveDragon(int amount = 1)
    {
        dragonsAmount -= amount;
        if (onDragonsAmountChange != null)
        {
            onDragonsAmountChange();
        }
    }

    Soomla.Store.VirtualItem shields;
    Soomla.Store.VirtualItem transformers;
    Soomla.Store.VirtualItem dragons;

    string shieldsPrefName = "VIRTUAL_SHIELD";
    string dragonsPrefsName = "VIRTUAL_DRAGON";
    string transformersPrefsName = "VIRTUAL_TRANSFORMER" ;
}
