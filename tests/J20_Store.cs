/*
 * Tests the coin store on a Soomla store initialised with StoreAssets and 300 coins. The
 * constructor builds a StoreController with a StoreControllerUI whose buy window and message
 * window start inactive. Item makes a StoreItem of a given subclass with a PlayerPrefs id, a name
 * and a cost. Tests buy through the window or directly. They check coin totals through GamePrefs,
 * asset balances, the OnOperationFailed event, the no-internet message and the cost text of
 * StoreItemUI.
 */
using Soomla.Store;
using Soomla.Store.InAppStore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J20_Store : GameTest
{
    StoreController store;
    StoreUIWIndow window;
    Text dialog, messageText;
    UIMessageWindow message;

    public J20_Store()
    {
        SoomlaStore.Initialize(new StoreAssets());
        StoreAssets.COINS_CURRENCY.Give(300);
        Host.Build(() =>
        {
            store = new GameObject("Store").AddComponent<StoreController>();
            var ui = store.gameObject.AddComponent<StoreControllerUI>();
            Host.SetField(ui, "itemWindow", window = new GameObject("BuyWindow").AddComponent<StoreUIWIndow>());
            Host.SetField(window, "windowDialogText", dialog = new GameObject("Dialog").AddComponent<Text>());
            Host.SetField(window, "itemPreview", new GameObject("Preview").AddComponent<Image>());
            Host.SetField(ui, "messageWindow", message = new GameObject("Message").AddComponent<UIMessageWindow>());
            Host.SetField(message, "message_text", messageText = new GameObject("MessageText").AddComponent<Text>());
            window.gameObject.SetActive(false);
            message.gameObject.SetActive(false);
        });
    }

    static T Item<T>(string id, string name, double cost) where T : StoreItem
    {
        var item = new GameObject(name).AddComponent<T>();
        Host.SetField(item, "playerPrefName", id);
        Host.SetField(item, "name", name);
        Host.SetField(item, "cost", cost);
        return item;
    }

    static int Coins { get { return GamePrefs.GetPlayerMoney(); } }

    [Fact]
    public void BuyingAShieldThroughTheBuyWindowPaysWithCoins()
    {
        // BuyThisItemWithinUI opens the window with its question; Buy then spends 100 of the 300
        // coins and adds one shield.
        Item<StoreItem>("VIRTUAL_SHIELD", "Shield", 100).BuyThisItemWithinUI();
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal("Buy Shield for 100?", dialog.text);
        window.Buy();
        // The prefs path is re-set and the store initialised again before the asserts, so the
        // values are checked after re-initialisation.
        Host.PlayerPrefsPath = Host.PlayerPrefsPath;
        SoomlaStore.Initialize(new StoreAssets());
        Assert.Equal(200, Coins);
        Assert.Equal(1, StoreAssets.SHIELD.GetBalance());
    }

    [Theory]
    [InlineData("VIRTUAL_TRANSFORMER")]
    [InlineData("NO_SUCH_ITEM")]
    public void AFailedPurchaseChangesNothingAndReleasesTheStore(string id)
    {
        int failed = 0;
        var old = StoreEvents.OnOperationFailed;
        // The handler is swapped only for this call and restored in finally. A 2000 cost is more
        // than the 300 coins, and the unknown id has no asset. Either way exactly one failure is
        // raised and nothing changes.
        StoreEvents.OnOperationFailed = () => failed++;
        try { store.TryBuyItem(Item<StoreItem>(id, id, 2000)); }
        finally { StoreEvents.OnOperationFailed = old; }
        Assert.Equal(1, failed);
        Assert.Equal(300, Coins);
        Assert.Equal(0, StoreAssets.TRANSFORMER.GetBalance());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AMarketPurchaseIsNeverPaidAndOfflineSaysNoInternet(bool online)
    {
        Host.InternetReachable = online;
        // The 0.99 pack is never paid in coins. Offline, the message window opens with NO INTERNET
        // CONNECTION; online, it stays closed.
        store.TryBuyItem(Item<StoreItem>("500 COINS", "500 coins", 0.99));
        Assert.Equal(300, Coins);
        Assert.Equal(!online, message.gameObject.activeSelf);
        if (!online) Assert.Equal("NO INTERNET CONNECTION", messageText.text);
    }

    [Fact]
    public void BuyThisItemBuysAtOnceButRealMoneyItemsNeverUseTheCoinStore()
    {
        // BuyThisItem buys straight away without the window. The StoreRealItem and
        // FewCoinsPackItem calls touch neither coins nor the window, so the totals show a single
        // purchase: 1 shield and 300 - 100 = 200 coins.
        Item<StoreItem>("VIRTUAL_SHIELD", "Shield", 100).BuyThisItem();
        var real = Item<StoreRealItem>("VIRTUAL_SHIELD", "Shield", 100);
        real.BuyThisItem();
        real.BuyThisItemWithinUI();
        Item<FewCoinsPackItem>("500 COINS", "Coins", 0.99).BuyThisItemWithinUI();
        Assert.Equal(1, StoreAssets.SHIELD.GetBalance());
        Assert.Equal(200, Coins);
        Assert.False(window.gameObject.activeSelf);
    }

    [Fact]
    public void PlayerMoneyNeverDropsBelowZeroAndEachChangeIsReported()
    {
        int changes = 0;
        store.onMoneyAmountChanged += () => changes++;
        // Giving 50 and then taking 80 clamps money to 0, not -30. Each call fires
        // onMoneyAmountChanged once, two in all.
        store.GivePlayerMoney(50);
        Assert.True(store.IsEnoughMoney(50));
        Assert.False(store.IsEnoughMoney(51));
        store.TakePlayerMoney(80);
        Assert.Equal(0, store.PlayerMoney);
        Assert.Equal(2, changes);
    }

    [Fact]
    public void StoreItemUIShowsTheNameAndThePrefixedCost()
    {
        var item = Item<StoreItem>("VIRTUAL_SHIELD", "Shield", 100);
        // The cost text is the prefix followed by the cost: "$" and 100 give "$100" after one
        // frame.
        Host.SetField(item, "cost_prefix", "$");
        Text name = null, cost = null;
        Host.Build(() =>
        {
            var ui = new GameObject("ItemUI").AddComponent<StoreItemUI>();
            Host.SetField(ui, "item", item);
            Host.SetField(ui, "itemNameText", name = new GameObject("N").AddComponent<Text>());
            Host.SetField(ui, "itemCostText", cost = new GameObject("C").AddComponent<Text>());
        });
        Host.Step();
        Assert.Equal("Shield", name.text);
        Assert.Equal("$100", cost.text);
    }
}
