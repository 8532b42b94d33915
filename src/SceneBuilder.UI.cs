/*
 * Builds the canvas with three screens under it: stage, ad and main menu. Each object is made by a
 * slash path with the components it needs. A few fields are wired as the objects are made: the
 * shop tabs and their icons, the buy button's sprites and some fixed labels. UI reuses any
 * existing parent of the same name and creates missing ones, so calls such as the mode buttons
 * share one btnContent branch. Area deactivates each stage area as soon as it is made, and later
 * children are added inside it.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// The UI canvas (inactive root) with StageUI, AdUI and MainMenuUI and every child the code finds.
    /// The stage areas start hidden: StageInit shows the mode area, so its OnShow sets up the guide.
    /// </summary>
    static GameObject BuildCanvas()
    {
        // Short local names for the component types passed to UI and MakeUI below.
        Type text = typeof(TextMeshProUGUI), image = typeof(Image), button = typeof(Button), animator = typeof(Animator);
        GameObject canvas = MakeUI("Canvas", null, typeof(Canvas));
        Transform stage = MakeUI("StageUI", canvas.transform, typeof(StageUI)).transform;

        Transform score = Area(stage, "Score");
        UI(score, "ScoreText", text);

        Transform exp = Area(stage, "EXP");
        // Intermediate objects such as FloatingEXPTextContent are created on first use; only the
        // last segment gets the listed component.
        UI(exp, "FloatingEXPTextContent/FloatingEXPText", text);
        UI(exp, "StackContent/StackText", text);
        UI(exp, "LevelUPText", text).GetComponent<TextMeshProUGUI>().text = "Level Up!";

        Transform progress = Area(stage, "Progress");
        Slider slider = UI(progress, "progress/progressSlider", typeof(Slider)).GetComponent<Slider>();
        // Handle is made under the slider and set as its handleRect; progressText is then placed
        // under that same Handle, found by name.
        slider.handleRect = UI(slider.transform, "Handle", image).transform as RectTransform;
        UI(slider.transform, "Handle/progressText", text);
        UI(progress, "WaveTitle", text);
        UI(progress, "StageClearText", text);
        UI(progress, "StageTitle", text);

        Transform clip = Area(stage, "Clip");
        UI(clip, "ClipContent/clip", image);
        UI(clip, "ClipText", text);
        UI(clip, "shenglue", image);

        // The shop is the sixth child, where OnGuideUpgradeOver puts it back.
        Transform mode = Area(stage, "Mode");
        // The first iteration creates btnContent; the later ones find it, so all three buttons
        // become siblings, each with its own text child.
        foreach (string btn in new[] { "storyBtn", "survivalBtn", "continueBtn" })
        {
            UI(mode, "btnContent/" + btn, image, button);
            UI(mode, "btnContent/" + btn + "/text", text);
        }
        // Story always starts from the first stage, so its label is fixed in the scene.
        mode.Find("btnContent/storyBtn/text").GetComponent<TextMeshProUGUI>().text = "New Journey";
        UI(mode, "btnContent/mallBtn", image, button);
        UI(mode, "btnWeapon", image, button);
        UI(mode, "highest/score", text);
        UI(mode, "money/text", text);
        UI(mode, "weaponGesture", image);
        Transform shop = UI(mode, "shopBG", image).transform;
        // The three tabs share one ToggleGroup, and only tabDamage starts on.
        ToggleGroup tabGroup = UI(shop, "content", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        foreach (string tab in new[] { "tabDamage", "tabClipsize", "tabShield" })
        {
            Toggle toggle = UI(tabGroup.transform, tab, image, typeof(Toggle)).GetComponent<Toggle>();
            toggle.isOn = tab == "tabDamage";
            toggle.group = tabGroup;
            // Each icon's SpriteChanger watches its own toggle and holds the On and Off art; the
            // image starts on the Off sprite, even for the tab that starts on.
            SpriteChanger icon = UI(toggle.transform, "icon", image, typeof(SpriteChanger)).GetComponent<SpriteChanger>();
            icon.Target = toggle;
            icon.SelectSprite = Art(tab + "On");
            icon.DeselectSprite = Art(tab + "Off");
            icon.GetComponent<Image>().sprite = icon.DeselectSprite;
        }
        UI(shop, "desc/content/name", text);
        UI(shop, "desc/content/level", text);
        UI(shop, "desc/desc", text);
        UI(shop, "desc/buy", image, button, animator);
        UI(shop, "desc/buy/moneyText", text, typeof(ContentSizeFitter));
        // Guide masks and transition overlays are made and then deactivated, so they stay hidden
        // until the code switches them on.
        UI(shop, "desc/guide3mask", image).SetActive(false);
        CatHand hand = UI(mode, "zhuazi", image, typeof(CatHand)).GetComponent<CatHand>();
        hand.HandWavePrefabName = "HandWave";
        // waveContent is an empty child under the cat hand, assigned as HandWaveContent.
        hand.HandWaveContent = UI(hand.transform, "waveContent").transform;
        UI(mode, "guide1mask", image).SetActive(false);
        UI(mode, "guide2mask", image).SetActive(false);
        UI(mode, "guide2mask/content", image, button);
        UI(mode, "zhuanchang", image, animator).SetActive(false);
        UI(mode, "zhuanchangMask", image, animator).SetActive(false);

        Transform clear = Area(stage, "Clear");
        // StageClearArea finds these two but never writes them (the summary shows only money): kept hidden.
        UI(clear, "bg/score", text).SetActive(false);
        UI(clear, "bg/highestScore", text).SetActive(false);
        // The money text carries a ContentSizeFitter, like the shop's price text.
        UI(clear, "bg/money", text, typeof(ContentSizeFitter));
        UI(clear, "bg/titleImage", image);
        UI(clear, "bg/coinSparkle", typeof(ParticleSystem));
        UI(clear, "bg/btnBonus", image, button, animator);
        UI(clear, "bg/btnBonus/times3", image);
        UI(clear, "bg/btnBonus/times2", image);
        // OK and back share one btnContent parent, and each gets an icon child.
        foreach (string btn in new[] { "btnOK", "btnBack" })
        {
            UI(clear, "btnContent/" + btn, image, button);
            UI(clear, "btnContent/" + btn + "/icon", image);
        }

        Transform guide = Area(stage, "Guide");
        UI(guide, "guide1", image);

        Transform weapon = Area(stage, "Weapon");
        // Under the weapon area, the frame background and both guides start inactive; the icon,
        // arrows and buttons stay active inside the hidden area.
        UI(weapon, "kuangBG", image).SetActive(false);
        UI(weapon, "icon", image);
        UI(weapon, "shootMask", image, button);
        UI(weapon, "leftArrow", image, button);
        UI(weapon, "rightArrow", image, button);
        UI(weapon, "btnClose", image, button);
        UI(weapon, "money/text", text);
        UI(weapon, "guide1", image).SetActive(false);
        UI(weapon, "guide2", image).SetActive(false);
        // guide1descpos is made with no extra components.
        UI(weapon, "guide1descpos");
        UI(weapon, "descBG/desc", text);
        ButonSpriteChanger buy = UI(weapon, "descBG/btnBuy", image, button, typeof(ButonSpriteChanger)).GetComponent<ButonSpriteChanger>();
        buy.ButtonSprite = new List<ButtonSpritePair>();
        // One sprite pair per button state key, with art named btn_ plus the key; for example,
        // equip maps to btn_equip.
        foreach (string key in new[] { "buy", "equip", "equipped", "nomoney" })
        {
            buy.ButtonSprite.Add(new ButtonSpritePair { Key = key, Value = Art("btn_" + key) });
        }
        UI(buy.transform, "moneyText", text);
        // The equip and equipped captions are fixed here; the code sets only the moneyText.
        UI(buy.transform, "useText", text).GetComponent<TextMeshProUGUI>().text = "Equip";
        UI(buy.transform, "selectedText", text).GetComponent<TextMeshProUGUI>().text = "Equipped";

        // AdUI and MainMenuUI are siblings of StageUI under the canvas, so they are not hidden
        // with the stage areas.
        Transform ad = MakeUI("AdUI", canvas.transform, typeof(AdUI)).transform;
        UI(ad, "sureBtn", image, button);
        UI(ad, "noBtn", image, button);
        UI(ad, "countdown", text);

        Transform menu = MakeUI("MainMenuUI", canvas.transform, typeof(MainMenuUI)).transform;
        UI(menu, "rotator/mainPanel/btnContent/continueBtn", image, button);
        UI(menu, "rotator/mainPanel/btnContent/continueBtn/text", text);
        UI(menu, "rotator/mainPanel/btnContent/newGameBtn", image, button);
        // All five mode buttons share one btnContent under modePanel; of these, only endlessBtn
        // gets a text child.
        foreach (string btn in new[] { "easyBtn", "normalBtn", "insaneBtn", "endlessBtn", "backBtn" })
        {
            UI(menu, "rotator/modePanel/btnContent/" + btn, image, button);
        }
        UI(menu, "rotator/modePanel/btnContent/endlessBtn/text", text);

        // Spawned by the cat hand's animation event, and the sparkle on a bought upgrade or weapon.
        Prefab("HandWave", typeof(RectTransform), image, typeof(HandWave));
        Effect("Upgrade");
        return canvas;
    }

    /// <summary>
    /// A stage area, hidden until the code shows it.
    /// </summary>
    static Transform Area(Transform stage, string name)
    {
        // The area is deactivated before anything is added, so nothing under it is active in the
        // hierarchy until the code shows it.
        GameObject area = MakeUI(name, stage);
        area.SetActive(false);
        return area.transform;
    }

    /// <summary>
    /// The UI object at path under root with the components, making the missing parents on the way.
    /// </summary>
    static GameObject UI(Transform root, string path, params Type[] components)
    {
        // Every segment but the last is found by name under the current parent, or created with no
        // components. For example, "desc/buy/moneyText" under shopBG finds desc and buy and then
        // makes moneyText.
        string[] names = path.Split('/');
        Transform parent = root;
        for (int i = 0; i < names.Length - 1; i++)
        {
            parent = parent.Find(names[i]) ?? MakeUI(names[i], parent).transform;
        }
        // The last segment is always made new, even if a child of that name exists; the GameObject
        // is returned so callers can read a component or deactivate it.
        return MakeUI(names[names.Length - 1], parent, components);
    }
}
