/*
 * Builds a two-character store scene and checks how buying and then selecting the biker decides
 * which character object is active, what the item's cost label reads and which pawn index is
 * saved. Each test must call Scene first. Scene wires the store controller, its two UI windows and
 * the biker item by setting their fields directly, then steps one frame so their start-up code
 * runs.
 */
using Soomla.Store;
using Soomla.Store.InAppStore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J21_Characters : GameTest
{
    GameObject first, biker;
    StoreUIWIndow buyWindow;
    SelectCharacterUIWindow selectWindow;
    CharacterItem item;
    Text cost;

    /// <summary>
    /// Creates a window of the given type with the text and preview fields it reads. The window
    /// starts inactive so a test can check that opening it activates it.
    /// </summary>
    static T Window<T>(string name) where T : StoreUIWIndow
    {
        var w = new GameObject(name).AddComponent<T>();
        Host.SetField(w, "windowDialogText", new GameObject(name + "Text").AddComponent<Text>());
        Host.SetField(w, "itemPreview", new GameObject(name + "Preview").AddComponent<Image>());
        w.gameObject.SetActive(false);
        return w;
    }

    void Scene()
    {
        SoomlaStore.Initialize(new StoreAssets());
        Host.Build(() =>
        {
            first = new GameObject("First");
            biker = new GameObject("Biker");
            first.SetActive(false);
            biker.SetActive(false);
            var store = new GameObject("Store").AddComponent<CharactersCustomizationController>();
            Host.SetField(store, "characters", new[] { first, biker });
            var ui = store.gameObject.AddComponent<CharactersCustomizationControllerUI>();
            Host.SetField(ui, "itemWindow", buyWindow = Window<StoreUIWIndow>("BuyWindow"));
            Host.SetField(ui, "selectionWindow", selectWindow = Window<SelectCharacterUIWindow>("SelectWindow"));

            item = new GameObject("BikerItem").AddComponent<CharacterItem>();
            Host.SetField(item, "playerPrefName", "CHARACTER_BIKER");
            Host.SetField(item, "name", "BIKER");
            Host.SetField(item, "characterGO", biker);
            // Index 1 points at the second entry of the characters array, so selecting this item
            // is expected to save 1 as the default pawn.
            Host.SetField(item, "characterLoadIndex", 1);
            var label = item.gameObject.AddComponent<StoreItemUI>();
            Host.SetField(label, "itemCostText", cost = new GameObject("Cost").AddComponent<Text>());
        });
        Host.Step();
    }

    [Fact]
    public void BuyingACharacterShowsItThenSelectingItMakesItTheDefaultPawn()
    {
        Scene();
        // With no saved default, the first character is the one shown after start-up.
        Assert.True(first.activeSelf);
        item.BuyOrSet();
        Assert.True(buyWindow.gameObject.activeSelf);
        buyWindow.Buy();
        Assert.Equal("bought", cost.text);
        Assert.True(biker.activeSelf);
        Assert.False(first.activeSelf);

        // Once the biker is owned, the same call opens the selection window instead of the buy
        // window.
        item.BuyOrSet();
        Assert.True(selectWindow.gameObject.activeSelf);
        selectWindow.Buy();
        Assert.Equal(1, PlayerPrefs.GetInt("DefaultPawnIndex"));
    }

    [Fact]
    public void TheSavedDefaultCharacterIsShownAtStartAndOwnedOnesSayBought()
    {
        PlayerPrefs.SetInt("DefaultPawnIndex", 1);
        // Saving index 1 and granting the biker before Scene lets start-up restore both the shown
        // character and the bought label.
        StoreAssets.BIKER.Give(1);
        Scene();
        Assert.True(biker.activeSelf);
        Assert.False(first.activeSelf);
        Assert.Equal("bought", cost.text);
    }

    [Fact]
    public void AnotherGoodsChangeDoesNotShowTheCharacter()
    {
        Scene();
        item.BuyOrSet();
        // A balance change on a different good must not count as buying the biker, even while the
        // buy window is open.
        StoreAssets.SHIELD.Give(1);
        Assert.False(biker.activeSelf);
        Assert.NotEqual("bought", cost.text);
    }
}
