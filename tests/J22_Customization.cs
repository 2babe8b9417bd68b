/*
 * Builds a customization menu around a biker character with one hat socket and two hat prefabs. It
 * checks choosing a hat, saving and restoring that choice, cycling colours and parsing colour
 * strings. Scene registers scene 0 and sets the menu's characters, holder, button list and panel
 * by field. One frame later the menu has placed its player under the holder, which the Head and
 * Hat properties read. The panel's items holder is a non-public nested type, so both the holder
 * and its array are built through reflection.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class J22_Customization : GameTest
{
    const string SaveKey = "Biker_CustomizationSave";
    static readonly Color Red = new Color(1, 0, 0, 1), Blue = new Color(0, 0, 1, 1);
    CustomizationMenu menu;
    RectTransform content;
    Transform holder;
    PlayerCustomizationPanelUI panel;
    /// <summary>
    /// Both hats share this material, so a colour change can be checked on it directly and not only
    /// on the spawned hat.
    /// </summary>
    Material hatMaterial = new Material(Shader.Find("Standard"));

    GameObject Character()
    {
        var hats = new[] { Host.Prefab("Hat0", typeof(MeshRenderer)), Host.Prefab("Hat1", typeof(MeshRenderer)) };
        foreach (var hat in hats) hat.GetComponent<Renderer>().sharedMaterial = hatMaterial;
        var character = Host.Prefab("Biker", typeof(PlayerCustomization));
        var socket = new GameObject("Socket");
        socket.transform.SetParent(character.transform);
        // A single customizable slot, with its socket and its two possible objects set by field.
        var head = new CustomObject.CustomizebleObject();
        Host.SetField(head, "socket", socket.transform);
        Host.SetField(head, "possibleObjects", hats);
        var pc = character.GetComponent<PlayerCustomization>();
        Host.SetField(pc, "playerPrefSaveLoadName", "Biker");
        Host.SetField(pc, "customizableObjects", new[] { head });
        return character;
    }

    void Scene()
    {
        Host.RegisterScene(0, "J22_Level0", null);
        Host.Build(() =>
        {
            menu = new GameObject("Menu").AddComponent<CustomizationMenu>();
            holder = new GameObject("Holder").transform;
            content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
            panel = new GameObject("Panel").AddComponent<PlayerCustomizationPanelUI>();
            var holderType = typeof(PlayerCustomizationPanelUI).GetNestedType("ItemsHolder", BindingFlags.NonPublic);
            // The true argument lets Activator use a non-public constructor.
            var items = System.Activator.CreateInstance(holderType, true);
            Host.SetField(items, "buttons", new[] { Button("Hat0Button"), Button("Hat1Button") });
            // The field's element type is the nested type, so a plain object array would not match
            // it; Array.CreateInstance builds an array of the right type.
            var list = System.Array.CreateInstance(holderType, 1);
            list.SetValue(items, 0);
            Host.SetField(panel, "itemsHolders", list);
            var picker = new GameObject("Picker").AddComponent<ColorPickerWindow>();
            Button("ColorButton").transform.SetParent(picker.transform);
            Host.SetField(picker, "colorsPresets", new[] { Red, Blue });
            Host.SetField(picker, "onChangeColor", new UnityEvent());
            Host.SetField(panel, "colorWindows", new[] { picker });
            Host.SetField(menu, "characters", new[] { Character(), Host.Prefab("Bear") });
            Host.SetField(menu, "playerHolder", holder);
            Host.SetField(menu, "charactersContent", content);
            Host.SetField(menu, "ui_CharacterButtons", new[] { Host.Prefab("B0", typeof(RectTransform)), Host.Prefab("B1", typeof(RectTransform)) });
            Host.SetField(menu, "playerCustomizationPanel", panel);
        });
        Host.Step();
    }

    static Button Button(string name) { return new GameObject(name, typeof(Image)).AddComponent<Button>(); }

    /// <summary>
    /// Reads the first customizable slot of the player the menu instantiated as the holder's first
    /// child.
    /// </summary>
    CustomObject.CustomizebleObject Head { get { return holder.GetChild(0).GetComponent<PlayerCustomization>().CustomizableObjects[0]; } }
    GameObject Hat { get { return Host.GetField<GameObject>(Head, "currentObject"); } }

    [Fact]
    public void MenuShowsThePlayerWhoseHatIsChosenAndSavedAndColoursCycle()
    {
        Scene();
        // Two character buttons give a content height of 600 and put the second button at -300,
        // which fits 300 units per button.
        Assert.Equal(600f, content.sizeDelta.y);
        Assert.Equal(-300f, content.GetChild(1).localPosition.y);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("Hat0(Clone)", Hat.name);

        Host.Click("Hat1Button");
        Assert.Equal("Hat1(Clone)", Hat.name);
        // Picking the second hat is expected to save the string 0,1 under the biker's key.
        Assert.Equal("0,1", PlayerPrefs.GetString(SaveKey));

        // The presets are Red then Blue, so the first click moves to Blue and the second wraps
        // back to Red, also recolouring the button's image.
        Host.Click("ColorButton");
        Assert.Equal(Blue, Hat.GetComponent<Renderer>().sharedMaterial.color);
        Host.Click("ColorButton");
        Assert.Equal(Red, hatMaterial.color);
        Assert.Equal(Red, GameObject.Find("ColorButton").GetComponent<Image>().color);

        Host.TapKey(KeyCode.M);
        // Unity's overloaded == reports a destroyed object as null, which is how the menu's
        // removal after M is checked.
        Assert.True(menu == null);
    }

    [Theory]
    [InlineData("0,1", 1)]
    [InlineData("junk", 0)]
    [InlineData("0,9", 1)]
    public void TheSavedChoiceIsRestoredReadingJunkAsZeroAndClampingTheItem(string saved, int expected)
    {
        PlayerPrefs.SetString(SaveKey, saved);
        Scene();
        Assert.Equal(expected, Head.CurrentObjectId);
    }

    [Theory]
    [InlineData("1,0,1,0", 1f, 0f, 1f, 0f)]
    [InlineData("0,0,1", 1f, 1f, 1f, 1f)]
    [InlineData("x,0,0,1", 0f, 0f, 0f, 1f)]
    public void ParseColorReadsFourPartsAndFallsBackOnBadStrings(string s, float r, float g, float b, float a)
    {
        Assert.Equal(new Color(r, g, b, a), Extension.ParseColor(s));
    }
}
