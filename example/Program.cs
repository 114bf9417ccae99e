// The start: plays Unity's part for the game's scripts. It builds the scenes' objects as Unity would
// load them, runs frames, delivers the taps and keys typed on standard input and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs Start and prints the first screen, then reads standard input one line at a time and prints
/// a fresh screen after each line, so the output holds one screen per input line plus the opening
/// one.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        Console.Write(Show());
        string line;
        // ReadLine gives null only at the end of input, which ends the run; a blank line is not
        // null, so it reaches Command, which reports it as unknown and still runs a quarter
        // second.
        while (null != (line = Console.ReadLine()))
        {
            Command(line);
            Console.Write(Show());
        }
    }

    /// <summary>
    /// A 960 x 640 screen, the scene table, and the main menu loaded and run for a frame.
    /// </summary>
    public static void Start()
    {
        Screen.width = 960;
        Screen.height = 640;
        Host.Reset();
        // Scene 0 is the main menu and scene 1 the loading screen; scenes 2 to 5 all share
        // BuildLevel, which matches the m_sceneIndex values 2 to 5 that BuildMainMenu gives its
        // four levels.
        Host.s_sceneBuilders[0] = BuildMainMenu;
        Host.s_sceneBuilders[1] = BuildLoadingScreen;
        for (int index = 2; index <= 5; index++)
            Host.s_sceneBuilders[index] = BuildLevel;
        // Run(0) still steps one frame, because Run's loop tests the time only after its first
        // step.
        Application.LoadLevel(0);
        Run(0);
    }

    /// <summary>
    /// One line of input, "tap NAME", "key escape" or "wait SECONDS", then its frames: a quarter of a
    /// second's worth, or the time waited.
    /// </summary>
    public static void Command(string line)
    {
        // Splitting into at most two pieces keeps an argument with spaces whole, and the Trim that
        // follows removes extra spaces, so "tap  Play" still taps "Play".
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        // 0.25 is the length of a tap or key command; only a "wait" line reaches TryParse, which
        // overwrites it, so "wait 2" runs two seconds of frames.
        float seconds = 0.25f;
        if ("tap" == words[0])
            Tap(argument);
        else if ("key" == words[0] && "escape" == argument)
            Host.PressKey(KeyCode.Escape);
        else if ("wait" != words[0] || !float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            // Any other first word, a key other than escape, and a wait without a readable number
            // all land here.
            Console.WriteLine("Unknown command: " + line);
            // A failed TryParse has already set seconds to 0, so the default is put back and an
            // unknown line still runs a quarter second.
            seconds = 0.25f;
        }
        Run(seconds);
    }

    /// <summary>
    /// At least one frame.
    /// </summary>
    private static void Run(float seconds)
    {
        // The end time is fixed before stepping, and the loop ends once Time.time reaches it, so
        // each Host.Step must move Time.time on for a positive wait to finish; a zero or negative
        // wait gives exactly one frame.
        float end = Time.time + seconds;
        do
            Host.Step();
        while (Time.time < end);
    }

    /// <summary>
    /// Taps the active object of that name: its button or list item, else it is sent OnMouseDown, as
    /// a tap on a tower.
    /// </summary>
    private static void Tap(string name)
    {
        GameObject target = GameObject.Find(name);
        // A missing name prints a message but does not stop Command, which still runs its frames
        // afterwards.
        if (null == target)
            Console.WriteLine("Nothing active is named " + name);
        else if (null != target.GetComponent<UIButton>())
            target.GetComponent<UIButton>().Tap();
        else
            target.SendMessage("OnMouseDown");
    }

    /// <summary>
    /// Every active label's text, and every active button in brackets, marked when greyed out or
    /// disabled.
    /// </summary>
    public static string Show()
    {
        // The "----" line opens each screen so that successive prints can be told apart.
        StringBuilder screen = new StringBuilder("----\n");
        // Objects are listed in the order Host.s_objects holds them.
        foreach (GameObject shown in Host.s_objects)
        {
            UIButton button = shown.GetComponent<UIButton>();
            SpriteText label = shown.GetComponent<SpriteText>();
            // An object without a SpriteText counts as having empty text.
            string text = null == label ? string.Empty : label.Text;
            // Inactive objects are skipped, and so are objects that are neither buttons nor
            // showing text; a button whose text Button cleared, such as the menu's Play, still
            // prints as "[Play]".
            if (!shown.active || (null == button && string.Empty == text))
                continue;
            screen.Append(null == button ? shown.name : "[" + shown.name + "]");
            if (string.Empty != text)
                screen.Append(": " + text);
            // The test uses Color.Equals, so only a colour exactly equal to HUD.s_disabledColor
            // marks the line, whether it is on the label or on the button.
            if ((null != label && label.color.Equals(HUD.s_disabledColor)) || (null != button && button.color.Equals(HUD.s_disabledColor)))
                screen.Append(" (greyed)");
            // Greyed and disabled are tested separately, so one line can carry both marks.
            if (null != button && !button.controlIsEnabled)
                screen.Append(" (disabled)");
            screen.Append('\n');
        }
        return screen.ToString();
    }

    /// <summary>
    /// Builds scene 0: a title menu with Play and Store, then the level list, the difficulty
    /// overlay and the store, each hidden after its children are attached, so the title menu is the
    /// only part shown at first.
    /// </summary>
    private static void BuildMainMenu()
    {
        MakeCamera("MainCamera", true);
        MainMenu menu = Make<MainMenu>("MainMenu", null);
        menu.m_titleMenu = Make("TitleMenu", null);
        // "DisplayLevelsMenu" and "DisplayStore" are MainMenu methods, so both become wired
        // buttons with empty text.
        Button("Play", menu.m_titleMenu, "DisplayLevelsMenu", menu);
        Button("Store", menu.m_titleMenu, "DisplayStore", menu);

        UIScrollList list = Make<UIScrollList>("LevelList", null);
        LevelList levels = list.gameObject.AddComponent<LevelList>();
        menu.m_levelsMenu = list.gameObject;
        levels.m_mainMenu = menu;
        // The list reports a picked item to the LevelList through the method named on the next
        // line.
        list.scriptWithMethodToInvoke = levels;
        list.methodToInvoke = "LevelSelected";
        string[] names = { "Crossroads", "Highlands", "Riverbend", "Wasteland" };
        levels.m_levels = new Level[names.Length];
        for (int index = 0; index < names.Length; index++)
        {
            // Each scene index is the list position plus 2: Crossroads 2, Highlands 3, Riverbend
            // 4, Wasteland 5, which are the scenes Start maps to BuildLevel.
            levels.m_levels[index] = new Level { m_name = names[index], m_sceneIndex = index + 2 };
            // The items are children of the list, so hiding the list at the end hides them too.
            list.AddItem(Make<UIListItem>(names[index], list.gameObject));
        }
        // With null text the label starts empty and stays off the screen until its text is set.
        levels.m_levelNameLabel = Label("LevelName", list.gameObject, null);
        // If LevelList has no public method by the given name, the arrow is not wired and shows
        // that name as its text instead.
        levels.m_mapBackwardArrow = Button("MapBackward", list.gameObject, "MapBackward", levels);
        levels.m_mapForwardArrow = Button("MapForward", list.gameObject, "MapForward", levels);
        // This comes after the label and arrows exist, so they start hidden along with the list.
        list.gameObject.SetActiveRecursively(false);

        DifficultySelectOverlay overlay = Make<DifficultySelectOverlay>("DifficultySelect", null);
        overlay.m_mainMenu = menu;
        overlay.m_levelList = levels;
        menu.m_difficultySelectOverlay = overlay;
        foreach (string difficulty in new[] { "Normal", "Hard", "Extreme" })
            Button(difficulty, overlay.gameObject, difficulty + "Button", overlay);
        overlay.gameObject.SetActiveRecursively(false);

        // The same shop object serves both the menu and the TechShopManager, whose Start hands
        // itself to the shop through OnInitialize.
        menu.m_techShopGUI = BuildStore(menu);
        Make<TechShopManager>("TechShopManager", null).m_techShopGUI = menu.m_techShopGUI;
        Make<MainMenuBackgroundAudio>("MainMenuBackgroundAudio", null);
        // AudioManager's Awake keeps its object across level loads, and the tag lets the object be
        // looked up by tag.
        Make<AudioManager>("AudioManager", null).tag = "AudioManager";
    }

    /// <summary>
    /// The tech store, hidden; the in-app shop's parts stand under its overlay.
    /// </summary>
    private static RealShopGUI BuildStore(MainMenu menu)
    {
        RealShopGUI shop = Make<RealShopGUI>("TechShop", null);
        shop.m_mainMenu = menu;
        // The overlay is made before MakeParts so that its field is already set and MakeParts
        // skips it, and so that parentOf has a place to put the Iap parts.
        shop.m_iapOverlay = Make("IapOverlay", shop.gameObject);
        // A part whose name starts with "Iap" goes under the overlay and every other part goes
        // under the shop. A value that names a shop method, such as "BackToMainMenu", makes a
        // wired button; a value that names none, such as "Tech Store", becomes the part's text; a
        // field not listed gets an empty one.
        MakeParts(shop, name => name.StartsWith("Iap") ? shop.m_iapOverlay : shop.gameObject, new Dictionary<string, string> {
            { "StoreLabel", "Tech Store" }, { "BackButton", "BackToMainMenu" }, { "TowerBackButton", "TowerBackwardButton" },
            { "TowerForwardButton", "TowerForwardButton" }, { "UpgradeButton", "UpgradeButton" },
            { "GetMorePointsButton", "DisplayIAPShop" }, { "IapLoadingButton", "Loading..." }, { "IapLabel", "Get More Points" },
            { "IapRestoreTransactionsButton", "IAPRestoreButton" }, { "IapBackButton", "BackToTechShop" },
            { "IapGetFreePointsButton", "GetFreePointsButton" }, { "IapSocialButton", "Free Points" },
            { "IapFacebookButton", "FacebookBonusButton" }, { "IapFacebookLabel", "Like us for 1000 points" },
            { "IapTwitterButton", "TwitterBonusButton" }, { "IapTwitterLabel", "Tweet for 1000 points" },
            { "IapSocialCloseButton", "CloseSocialBonus" },
        }, shop);
        // Parts that the scripts show together with another.
        shop.m_upgradeButtonLabel.transform.parent = shop.m_upgradeButton.transform;
        // These fields are filled by MakeParts, so the moves must come after it; once a part is
        // moved, showing or hiding its new parent recursively carries it along.
        shop.m_techDescriptionText.transform.parent = shop.m_techDescriptionBackground.transform;
        shop.m_techUpgradeCost.transform.parent = shop.m_techDescriptionBackground.transform;
        shop.m_iapRestoreTransactionsButton.transform.parent = shop.m_iapBackButton.transform;
        shop.m_iapFacebookLabel.transform.parent = shop.m_iapFacebookButton.transform;
        shop.m_iapTwitterLabel.transform.parent = shop.m_iapTwitterButton.transform;

        // Nine models are made, one per tower name, each under m_towerPreviewHolder so they show
        // and hide with it.
        string[] towers = { "Comm", "Disruption", "Flame", "Gun", "Holding", "Mortar", "Reaping", "Rocket", "Skywatch" };
        shop.m_towerPreviews = new TowerPreview[towers.Length];
        for (int index = 0; index < towers.Length; index++)
            shop.m_towerPreviews[index] = new TowerPreview { m_geometry = Make(towers[index] + "Model", shop.m_towerPreviewHolder), m_name = towers[index] };
        // The six names must stay in OtherStoreItemId order, because the item's index is cast to
        // that enum for both its id and its icon's name.
        string[] items = { "Minor Life Boost", "Major Life Boost", "Time Freeze", "Energy Ball", "Mini Freeze", "Resource Bonus" };
        shop.m_otherStoreItems = new OtherStoreItemPreview[items.Length];
        // The icon name is the enum value's text plus "Icon": the member name when the index has a
        // member, the bare number otherwise.
        for (int index = 0; index < items.Length; index++)
            shop.m_otherStoreItems[index] = new OtherStoreItemPreview { m_icon = Make((OtherStoreItemId)index + "Icon", shop.m_towerPreviewHolder), m_name = items[index], m_id = (OtherStoreItemId)index };

        // TechShopGUI declares SelectRankOne to SelectRankThree, so each rank's slots become a
        // wired button with no text.
        string[] rankMethods = { "SelectRankOne", "SelectRankTwo", "SelectRankThree" };
        shop.m_towerRanks = new TechShopTowerRank[3];
        shop.m_towerRankConnectors = new GameObject[3];
        for (int tier = 0; tier < 3; tier++)
        {
            // For tier 0, Rank1 holds Rank1Slots, Rank1Label ("Rank 1") and Rank1Bar1 to Rank1Bar3
            // showing "|"; Rank1Connector ("^") sits under the shop rather than under the rank, so
            // it can be shown or hidden on its own.
            string rank = "Rank" + (tier + 1);
            shop.m_towerRanks[tier] = Make<TechShopTowerRank>(rank, shop.gameObject);
            shop.m_towerRanks[tier].m_slots = Button(rank + "Slots", shop.m_towerRanks[tier].gameObject, rankMethods[tier], shop).gameObject;
            shop.m_towerRanks[tier].m_label = Label(rank + "Label", shop.m_towerRanks[tier].gameObject, "Rank " + (tier + 1)).gameObject;
            shop.m_towerRanks[tier].m_bars = new GameObject[3];
            for (int bar = 0; bar < 3; bar++)
                shop.m_towerRanks[tier].m_bars[bar] = Label(rank + "Bar" + (bar + 1), shop.m_towerRanks[tier].gameObject, "|").gameObject;
            shop.m_towerRankConnectors[tier] = Label(rank + "Connector", shop.gameObject, "^").gameObject;
        }
        // Hides the whole store, including the overlay, previews and ranks, until the shop GUI
        // shows it.
        shop.gameObject.SetActiveRecursively(false);
        return shop;
    }

    /// <summary>
    /// Builds scene 1: two orthographic cameras, a tip label limited to a width of 600, the
    /// "Loading..." text and a Play button that starts inactive.
    /// </summary>
    private static void BuildLoadingScreen()
    {
        LoadingScreen loading = Make<LoadingScreen>("LoadingScreen", null);
        loading.m_mainCamera = MakeCamera("MainCamera", true);
        loading.m_uiCamera = MakeCamera("UICamera", true);
        loading.m_tipText = Label("Tip", loading.gameObject, null);
        loading.m_tipText.maxWidth = 600;
        loading.m_loadingText = Label("LoadingText", loading.gameObject, "Loading...");
        // The button is wired only if LoadingScreen has a public PlayButton method; otherwise it
        // shows "PlayButton" as its text.
        loading.m_playButton = Button("Play", loading.gameObject, "PlayButton", loading);
        // Only this object is switched off, not recursively; the label is on the same object, so
        // the button and its text go off together.
        loading.m_playButton.gameObject.active = false;
    }

    /// <summary>
    /// Every level: 300 resources, the HUD hidden until GameControl.Init, and two towers.
    /// </summary>
    private static void BuildLevel()
    {
        // The main camera uses perspective; only the UI camera is orthographic.
        MakeCamera("MainCamera", false);
        MakeCamera("UICamera", true);
        GameControl control = Make<GameControl>("GameControl", null);
        control.m_availableResources = 300;
        GameControlProxy proxy = Make<GameControlProxy>("GameControlProxy", null);
        proxy.tag = "GameControlProxy";
        proxy.m_gameControl = control;

        // The HUD is itself a label reading "HUD", so it appears on the screen whenever it is
        // active.
        HUD hud = Label("HUD", null, "HUD").gameObject.AddComponent<HUD>();
        hud.m_gameControlCom = control;
        control.m_hud = hud;
        // With a null value ScriptWith finds nothing, so the button is wired by hand below, once
        // its BackgroundButton exists.
        UIButton backgroundUIButton = Button("Background", hud.gameObject, null);
        BackgroundButton background = backgroundUIButton.gameObject.AddComponent<BackgroundButton>();
        background.m_hud = hud;
        backgroundUIButton.scriptWithMethodToInvoke = background;
        backgroundUIButton.methodToInvoke = "ClearMenus";
        TowerSelectedDialog dialog = Make<TowerSelectedDialog>("TowerSelectedDialog", hud.gameObject);
        hud.m_towerSelectedDialog = dialog;
        dialog.m_hud = hud;
        dialog.m_backgroundButton = background;
        dialog.m_backgroundUIButton = backgroundUIButton;
        // Every part goes under the dialog. The dialog is searched before the HUD, so a method
        // both have is called on the dialog; "TowerUpgradeButton", which the HUD has, wires both
        // upgrade parts to the HUD unless the dialog has that method too.
        MakeParts(dialog, name => dialog.gameObject, new Dictionary<string, string> {
            { "UpgradeButton", "TowerUpgradeButton" }, { "UpgradeLabelHolder", "TowerUpgradeButton" }, { "SellButton", "SellButton" },
            { "SellLabelHolder", "SellButton" }, { "RangeIndicatorButton", "RangeIndicatorButtonHeld" },
        }, dialog, hud);
        // Hides the HUD together with its background and dialog. GameControl.Init later turns on
        // only the HUD object itself, so the background stays hidden until HUD.SelectTower
        // switches it on.
        hud.gameObject.SetActiveRecursively(false);

        // The towers are made at the root, outside the HUD, so they stay on the screen while the
        // HUD is hidden; the three numbers are each tower's level costs.
        MakeTower("Gun", new[] { 100, 100, 200 }, hud);
        MakeTower("Flame", new[] { 200, 320, 400 }, hud);
    }

    private static void MakeTower(string name, int[] levelCosts, HUD hud)
    {
        // A tower is a label showing its name, with a Tower added and no button, so Tap reaches it
        // through OnMouseDown.
        Tower tower = Label(name + "Tower", null, name).gameObject.AddComponent<Tower>();
        tower.m_towerName = name;
        tower.m_levelCosts = levelCosts;
        tower.m_hud = hud;
        tower.m_rangeIndicator = Label(name + "Range", tower.gameObject, "range").gameObject;
        // The range label starts off; the HUD's range callbacks switch it on and off recursively.
        tower.m_rangeIndicator.active = false;
    }

    /// <summary>
    /// Tagging each camera with its own name lets "MainCamera" and "UICamera" be found by tag; 320
    /// is half of the 640-pixel screen height.
    /// </summary>
    private static Camera MakeCamera(string name, bool orthographic)
    {
        Camera camera = Make<Camera>(name, null);
        camera.tag = name;
        camera.orthographic = orthographic;
        camera.orthographicSize = 320;
        return camera;
    }

    private static GameObject Make(string name, GameObject parent)
    {
        GameObject made = new GameObject(name);
        // A null parent leaves the object at the root, because parent?.transform then gives null.
        made.transform.parent = parent?.transform;
        return made;
    }

    /// <summary>
    /// The new() constraint means only component types with a public parameterless constructor can
    /// be made here.
    /// </summary>
    private static T Make<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    private static SpriteText Label(string name, GameObject parent, string text)
    {
        SpriteText label = Make<SpriteText>(name, parent);
        // Null text becomes empty, so that Show's comparisons with string.Empty hold.
        label.Text = text ?? string.Empty;
        label.gameObject.AddComponent<EZScreenPlacement>();
        return label;
    }

    /// <summary>
    /// A button that calls the method named by the value on the first script that has it; a value
    /// that names no method is the button's text.
    /// </summary>
    private static UIButton Button(string name, GameObject parent, string value, params MonoBehaviour[] scripts)
    {
        // The button shares the label's object, so its text is the value unless a method is found.
        SpriteText label = Label(name, parent, value);
        UIButton button = label.gameObject.AddComponent<UIButton>();
        button.spriteText = label;
        // For example, Button("Play", title, "DisplayLevelsMenu", menu): MainMenu has that method,
        // so the button calls it and its text is cleared. With the value "Loading...", no script
        // matches and the button just shows "Loading...".
        button.scriptWithMethodToInvoke = ScriptWith(value, scripts);
        if (null != button.scriptWithMethodToInvoke)
        {
            button.methodToInvoke = value;
            label.Text = string.Empty;
        }
        return button;
    }

    private static MonoBehaviour ScriptWith(string method, MonoBehaviour[] scripts)
    {
        // Type.GetMethod finds only public methods, inherited ones included, and throws
        // AmbiguousMatchException when the name is overloaded; a null method name or an empty
        // script list gives null.
        return Array.Find(scripts, script => null != method && null != script.GetType().GetMethod(method));
    }

    /// <summary>
    /// Gives each unset label, button and object field of the owner an object named after the field:
    /// a button when the value given for that name is a method of one of the scripts, else a label
    /// showing the value. An IAPButton is a button with a name and a cost label.
    /// </summary>
    private static void MakeParts(MonoBehaviour owner, Func<string, GameObject> parentOf, Dictionary<string, string> given, params MonoBehaviour[] scripts)
    {
        // Only public instance fields are visited, inherited ones included, in the order
        // reflection returns them.
        foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // The first two characters are dropped and the third is capitalized: "m_upgradeButton"
            // gives "UpgradeButton" and "m_iapOverlay" gives "IapOverlay". A field name shorter
            // than three characters would throw.
            string name = char.ToUpper(field.Name[2]) + field.Name.Substring(3);
            string value;
            // A name missing from the dictionary leaves value null, which gives an empty label or
            // an unwired button.
            given.TryGetValue(name, out value);
            Component part;
            // Fields set earlier, such as m_iapOverlay or m_mainMenu, are kept; value-type fields
            // are never null, so they are skipped here as well.
            if (null != field.GetValue(owner))
                continue;
            else if (typeof(IAPButton) == field.FieldType)
            {
                // Dropping "Iap" and adding "IAP" turns a field named m_iap5000PointsButton into
                // the method name "IAP5000PointsButton"; the name and cost labels are children of
                // the button with empty text.
                IAPButton product = Button(name, parentOf(name), "IAP" + name.Substring(3), scripts).gameObject.AddComponent<IAPButton>();
                product.m_nameLabel = Label(name + "Name", product.gameObject, null);
                product.m_costLabel = Label(name + "Cost", product.gameObject, null);
                part = product;
            }
            else if (typeof(UIButton) == field.FieldType || (typeof(GameObject) == field.FieldType && null != ScriptWith(value, scripts)))
                part = Button(name, parentOf(name), value, scripts);
            else if (typeof(SpriteText) == field.FieldType || typeof(GameObject) == field.FieldType)
                part = Label(name, parentOf(name), value);
            else
                continue;
            // GameObject fields receive the object; all other fields receive the component itself.
            field.SetValue(owner, typeof(GameObject) == field.FieldType ? part.gameObject : (object)part);
        }
    }
}
