/*
 * Builds each scene's object tree in code with the Build helpers, setting the game scripts' fields
 * and button events the way their scene files would hold them. Register ties scene names to
 * builder methods in build order, and Start resets the engine, registers the scenes and loads
 * index 0, the title. Only Title calls Persistent, which makes the app data, sound, ad and billing
 * managers. Harvest, Map, Others, List and Archive each call Menu first, so each of them holds the
 * money, footer and fever parts. Reader groups one story panel's parts, which Fill passes by field
 * name to StoryController, OtherStoryController and ArchiveStoryController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Util.Sounds;
using static Build;

/// <summary> The six scenes in build order, built as their scene files would hold them. </summary>
public static class Scenes
{
    /// <summary>
    /// The registration order follows the build order (title 0, harvest 1, map 2, others 3, List 4,
    /// archive 5). Menu's footer buttons pass 1 to 5 in that same order.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("title", Title);
        Engine.RegisterScene("harvest", Harvest);
        Engine.RegisterScene("map", Map);
        Engine.RegisterScene("others", Others);
        Engine.RegisterScene("List", List);
        Engine.RegisterScene("archive", Archive);
    }

    /// <summary> Resets the engine, registers the scenes and loads `title`. </summary>
    public static void Start()
    {
        // Register has to come after Reset and before LoadSceneNow(0), so that index 0 is
        // registered by the time it is loaded.
        Engine.Reset();
        Register();
        Engine.LoadSceneNow(0);
    }

    /// <summary>
    /// Private fields, such as the product's AndroidId and productType, are filled through Set by
    /// name, so those strings must match the field names in the classes. The store gets a single
    /// non-consumable product, unlock_all.
    /// </summary>
    private static void Persistent()
    {
        Add<AppData>(Obj("AppData"));

        GameObject sound = Obj("SoundManager");
        Add<AudioSource>(sound);
        Add<SoundManager>(sound);

        AdGenerationBannerManager ads = Add<AdGenerationBannerManager>(Obj("AdManager"));
        ads.TopBanner = new ADGBannerProperties();
        ads.BottomBanner = new ADGBannerProperties();
        // One rectangle banner of type RECT and one interstitial entry are configured. The top and
        // bottom banner properties keep their defaults.
        ads.RectangleBanner = new List<ADGRectangleProperties> { new ADGRectangleProperties { AndroidAdType = AdGenerationBannerManager.AdRectangleType.RECT } };
        ads.InterstitialBanner = new List<ADGISProperties> { new ADGISProperties() };

        Add<AdfurikunManager>(Obj("Adfurikun"));

        UnityIAPManager iap = Add<UnityIAPManager>(Obj("IAP"));
        var unlockAll = new PurchaseProduct();
        Set(unlockAll, "AndroidId", "unlock_all");
        Set(unlockAll, "productType", ProductType.NonConsumable);
        iap.PurchaseProductArray = new[] { unlockAll };
    }

    /// <summary> A story reader's parts: texts, faces, page buttons. </summary>
    private class Reader
    {
        public GameObject Panel;
        public Text Name, Story, Page;
        public Image Left, Right, Center;
        public Button Next, Back;
        public GameObject Last;

        /// <summary>
        /// The panel starts inactive, BACK starts non-interactable and LAST starts hidden. LAST's
        /// child label must keep the name LastText, because StoryPanel finds it by that name. The
        /// prefix keeps button names apart when a scene holds two readers, as Map does with ED_.
        /// </summary>
        public Reader(string name, GameObject parent, string prefix, string last)
        {
            Panel = Obj(name, parent, false);
            Center = Picture("EventImage", Panel, false);
            Left = Picture("LeftFace", Panel, false);
            Right = Picture("RightFace", Panel, false);
            Name = Label("EventName", Panel);
            Story = Label("StoryText", Panel);
            Page = Label("Page", Panel);
            Next = Press(prefix + "NEXT", Panel);
            Back = Press(prefix + "BACK", Panel);
            Back.interactable = false;
            Last = Press(prefix + "LAST", Panel).gameObject;
            Label("LastText", Last, last);
            Last.SetActive(false);
        }

        /// <summary> Hands the parts to a story controller and wires its page buttons. </summary>
        public void Fill(Component story, string centre = "CenterImage")
        {
            // Each string names a field of the story controller and must match it. The centre
            // image field is CenterImage by default and EventImage for OtherStoryController. LAST
            // is not wired here, so each caller attaches its own handler.
            Set(story, "storyText", Story);
            Set(story, "pageText", Page);
            Set(story, "LastButton", Last);
            Set(story, "backButton", Back);
            Set(story, "LeftFace", Left);
            Set(story, "RightFace", Right);
            Set(story, centre, Center);
            Set(story, "EventName", Name);
            OnEvent(Next.onClick, story, "OnClick");
            OnEvent(Back.onClick, story, "BackOnClick");
        }
    }

    /// <summary>
    /// Fill supplies the shared parts, and then the LAST label, number, panel, title script and
    /// fade image are set, with LAST wired to LastOnClick. Title passes 0 with its TitleStart;
    /// Map's ending passes 54 and no TitleStart.
    /// </summary>
    private static OtherStoryController StoryPanel(Reader reader, int number, TitleStart title, Image fade)
    {
        OtherStoryController story = Add<OtherStoryController>(reader.Panel);
        reader.Fill(story, "EventImage");
        story.LastButtonText = reader.Last.transform.Find("LastText").GetComponent<Text>();
        story.Number = number;
        story.story = reader.Panel;
        story.title = title;
        story.fade = fade;
        OnEvent(reader.Last.GetComponent<Button>().onClick, story, "LastOnClick");
        return story;
    }

    public static void Title()
    {
        Persistent();

        GameObject root = Obj("Title");
        TitleStart title = Add<TitleStart>(root);
        Label("TitleText", root, "ヤボウズ");
        Text tap = Label("TapText", root, "tap");
        Add<CanvasRenderer>(tap.gameObject);
        // The tap label blinks through Flashing, which is given the label object by field name and
        // an interval of 0.5.
        Flashing flashing = Add<Flashing>(tap.gameObject);
        Set(flashing, "textObject", tap.gameObject);
        flashing.interval = 0.5f;

        // Each Press takes a name and a parent, then target-and-method pairs to call on click,
        // with a number after a method as its argument. START calls Tutorial and then ButtonClick;
        // TERMS, LAW and PRIVACY pass 0, 1 and 2 to OnClickURL.
        Press("START", root, title, "Tutorial", title, "ButtonClick");
        Press("TERMS", root, title, "OnClickURL", 0, title, "ButtonClick");
        Press("LAW", root, title, "OnClickURL", 1, title, "ButtonClick");
        Press("PRIVACY", root, title, "OnClickURL", 2, title, "ButtonClick");

        // One inactive Cover object serves as both tutorialBackGround and Cover below.
        GameObject cover = Picture("Cover", root).gameObject;
        cover.SetActive(false);
        Image fade = Picture("Fade", root);

        var opening = new Reader("Opening", root, "", "");
        StoryPanel(opening, 0, title, fade);

        title.tutorialBackGround = cover;
        title.Cover = cover;
        title.image = opening.Panel;
        title.tap = tap.gameObject;
        title.fade = fade;
    }

    /// <summary> The menu every scene but `title` holds; a second one destroys itself. </summary>
    private static void Menu()
    {
        GameObject root = Obj("Menu");
        MenuController menu = Add<MenuController>(root);

        GameObject money = Obj("Money", root);
        menu.MoneyController = Add<MoneyController>(money);
        menu.MoneyController.countText = Label("SP", money);

        string[] footer = { "HARVEST", "MAP", "OTHERS", "LIST", "ARCHIVE" };
        GameObject buttons = Obj("Footer", root);
        // Each footer index i passes i + 1, so HARVEST gives 1 and ARCHIVE gives 5.
        for (int i = 0; i < footer.Length; i++)
            Press(footer[i], buttons, menu, "MapOnClick", i + 1, menu, "ButtonClick");

        GameObject fever = Obj("Fever", root);
        Timer timer = Add<Timer>(fever);
        menu.timer = timer;
        timer.timertext = Label("FeverTime", fever);
        // FEVER calls the timer's ShowMovie and starts non-interactable, and its Fever2 popup
        // starts inactive.
        timer.feverbutton = Press("FEVER", fever, timer, "ShowMovie", menu, "ButtonClick");
        timer.feverbutton.interactable = false;
        GameObject popup = Obj("Fever2", fever, false);
        Label("FeverMessage", popup, "フィーバータイム！");
        TransitionClose close = Add<TransitionClose>(popup);
        close.myself = popup;
        // FEVER_OK calls OnCloseMovie first and then closes the popup, which is also put into the
        // timer's Fever2 field by name.
        Press("FEVER_OK", popup, timer, "OnCloseMovie", close, "OnClick");
        Set(timer, "Fever2", popup);

        menu.fade = Picture("MenuFade", root, false);
    }

    public static void Harvest()
    {
        Menu();

        GameObject root = Obj("Harvest");
        AppearScript appear = Add<AppearScript>(root);
        Set(appear, "ShouldDontDestroy", false);
        appear.appearNextTime = 15f;

        GameObject items = Obj("Items", root);
        Set(appear, "itemparent", items);
        var spots = new PopTouch[20];
        // The twenty spawn spots form a 5-by-4 grid with x = 75 + 150 × column and y = 300 + 200 ×
        // row. Spot 7 sits at (375, 500) and spot 19 at (675, 900).
        for (int i = 0; i < spots.Length; i++)
            spots[i] = new PopTouch { PopPos = new Vector3(75 + 150 * (i % 5), 300 + 200 * (i / 5), 0), index = i };
        Set(appear, "popArray", spots);

        Transform spTarget = Obj("SPTarget", root).transform;
        spTarget.position = new Vector3(375, 1250, 0);

        // The three item templates sit under an inactive object and are kept in appear.prefab.
        // Each gets ItemNumber 1 to 3, and each Touch points at SPTarget (375, 1250).
        GameObject templates = Obj("Templates", root, false);
        appear.prefab = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject item = Obj("Item" + (i + 1), templates);
            Add<Image>(item).sprite = null;
            Touch touch = Add<Touch>(item);
            touch.ItemNumber = i + 1;
            touch.app = appear;
            touch.target = item;
            touch.item = spTarget;
            appear.prefab[i] = item;
        }

        ItemLevel level = Add<ItemLevel>(root);
        level.app = appear;
        appear.LevelText = new Text[3];
        level.BackGround = new GameObject[3];
        level.LevelText = new Text[3];
        level.AfterLevelText = new Text[3];
        level.Cost = new Text[3];
        // The buttons and methods use n from 1 to 3, while the arrays are filled at i from 0 to 2.
        // Each level dialog starts inactive and has its own LEVELUP and CLOSE buttons, both
        // followed by appear's ButtonClick.
        for (int i = 0; i < 3; i++)
        {
            int n = i + 1;
            Press("ITEM" + n, root, level, "OnClickItem", n, appear, "ButtonClick");
            appear.LevelText[i] = Label("Level" + n, root);

            GameObject dialog = Obj("LevelDialog" + n, root, false);
            level.BackGround[i] = dialog;
            level.LevelText[i] = Label("NowLevel", dialog);
            level.AfterLevelText[i] = Label("NextLevel", dialog);
            level.Cost[i] = Label("Cost", dialog);
            TransitionClose close = Add<TransitionClose>(dialog);
            close.myself = dialog;
            Press("LEVELUP" + n, dialog, level, "LevelUP", n, appear, "ButtonClick");
            Press("CLOSE" + n, dialog, close, "OnClick", appear, "ButtonClick");
        }
        level.error = Popup("LevelError", root, "SPが足りません", "ERROR_OK");
        level.MaxError = Popup("MaxError", root, "レベルは最大です", "MAX_OK");

        FeverTimer fever = Add<FeverTimer>(Obj("FeverTimer", root));
        fever.appear = appear;
        fever.timerText = Label("FeverText", fever.gameObject);
    }

    /// <summary> An inactive popup with a message and a button that closes it. </summary>
    private static GameObject Popup(string name, GameObject parent, string message, string button)
    {
        GameObject popup = Obj(name, parent, false);
        Label("Message", popup, message);
        TransitionClose close = Add<TransitionClose>(popup);
        close.myself = popup;
        // The close button calls only TransitionClose, with no ButtonClick after it.
        Press(button, popup, close, "OnClick");
        return popup;
    }

    public static void Map()
    {
        Menu();

        GameObject root = Obj("Map");
        AreaInfo area = Add<AreaInfo>(root);
        StageChange stages = Add<StageChange>(root);
        ToggleGroup group = Add<ToggleGroup>(root);
        area.fade = Picture("Fade", root, false);

        stages.stage = new RectTransform[4];
        var parents = new Transform[4];
        var next = new GameObject[3];
        var back = new GameObject[3];
        var stageButtons = new List<Button>();
        // NEXT buttons sit on stages 1 to 3 and call MoveStage(i + 1). BACK buttons sit on stages
        // 2 to 4, call BackStage(i) and are stored at i - 1: Stage2 gets NEXT2 → MoveStage(2) and
        // BACK2 → BackStage(1) in back[0]. All of them start hidden, and stages.Button lists them
        // as NEXT1, NEXT2, BACK2, NEXT3, BACK3, BACK4.
        for (int i = 0; i < 4; i++)
        {
            GameObject stage = Obj("Stage" + (i + 1), root);
            stages.stage[i] = (RectTransform)stage.transform;
            parents[i] = Obj("Countries" + (i + 1), stage).transform;
            if (i < 3)
            {
                Button button = Press("NEXT" + (i + 1), stage, stages, "MoveStage", i + 1, area, "ButtonClick");
                next[i] = button.gameObject;
                stageButtons.Add(button);
                next[i].SetActive(false);
            }
            if (i > 0)
            {
                Button button = Press("BACK" + (i + 1), stage, stages, "BackStage", i, area, "ButtonClick");
                back[i - 1] = button.gameObject;
                stageButtons.Add(button);
                back[i - 1].SetActive(false);
            }
        }
        stages.Button = stageButtons.ToArray();
        Set(area, "CountryParent", parents);

        GameObject lands = Obj("Lands", root);
        Set(area, "LandSpaceParent", Obj("LandNames", lands).transform);
        Set(area, "LandCountSpaceParent", Obj("LandCounts", lands).transform);

        GameObject info = Obj("Info", root);
        Text areaName = Label("AreaName", info);
        Text price = Label("Price", info);
        Button suppress = Press("SUPPRESS", info);
        suppress.interactable = false;

        GameObject suppressionObject = Obj("Suppression", root);
        Suppression suppression = Add<Suppression>(suppressionObject);
        suppression.areaInfo = area;
        suppression.error = Popup("Error", root, "SPが足りません", "ERROR_OK");

        GameObject confirm = Obj("Confirm", root, false);
        Label("Message", confirm, "制圧しますか？");
        TransitionClose closeConfirm = Add<TransitionClose>(confirm);
        closeConfirm.myself = confirm;
        Press("YES", confirm, suppression, "OnClick", closeConfirm, "OnClick", area, "ButtonClick");
        Press("NO", confirm, closeConfirm, "OnClick", area, "ButtonClick");
        // SUPPRESS starts non-interactable, and its click opens Confirm through TransitionOpen.
        // YES then calls Suppression.OnClick, closes Confirm and calls ButtonClick, while NO only
        // closes Confirm and calls ButtonClick.
        TransitionOpen open = Add<TransitionOpen>(suppress.gameObject);
        open.YESButton = suppression;
        open.target = confirm;
        OnEvent(suppress.onClick, open, "OnClick", area, "ButtonClick");

        // The tutorial starts inactive at zero scale, and TUTORIAL_OK calls the area's OKOnClick.
        GameObject tutorial = Obj("Tutorial", root, false);
        tutorial.transform.localScale = Vector3.zero;
        Label("Message", tutorial, "エリアを選んで制圧しよう！");
        Press("TUTORIAL_OK", tutorial, area, "OKOnClick", area, "ButtonClick");
        area.tutorial = tutorial;

        // The ending reader takes the ED_ prefix so its buttons differ from the Story reader's
        // NEXT, BACK and LAST in the same scene. It gets no TitleStart and shares the area's fade
        // image.
        var ending = new Reader("Ending", root, "ED_", "");
        StoryPanel(ending, 54, null, area.fade);

        // The area story reader feeds a StoryController that also holds the suppression script,
        // the ending panel and the fade. Suppression in turn gets this panel as TextBackGround.
        var reader = new Reader("Story", root, "", "閉じる");
        StoryController story = Add<StoryController>(reader.Panel);
        reader.Fill(story);
        story.suppression = suppression;
        story.ED = ending.Panel;
        story.fade = area.fade;
        OnEvent(reader.Last.GetComponent<Button>().onClick, story, "LastOnClick");
        // StoryPopUp starts inactive at zero scale, and POPUP_OK calls only DeleteOnClick.
        GameObject popup = Obj("StoryPopUp", reader.Panel, false);
        popup.transform.localScale = Vector3.zero;
        Label("Message", popup, "エリアを制圧した！");
        Picture("Rectangle", popup);
        Press("POPUP_OK", popup, story, "DeleteOnClick");
        story.PopUp = popup;
        suppression.TextBackGround = reader.Panel;

        // The Country template is a toggle in the map's ToggleGroup, and its value changes go to
        // Choice.IsCheck. Choice shares the SUPPRESS button, the price and area labels, the NEXT
        // and BACK arrays and two colours. AreaInfo keeps this template and the two label
        // templates as its prefabs.
        GameObject templates = Obj("Templates", root, false);
        GameObject country = Obj("Country", templates);
        Image image = Add<Image>(country);
        Toggle toggle = Add<Toggle>(country);
        toggle.image = image;
        toggle.group = group;
        Choice choice = Add<Choice>(country);
        OnEvent(toggle.onValueChanged, choice, "IsCheck");
        choice.flagImage = Picture("Flag", country, false);
        choice.button = suppress;
        choice.Tgl = group;
        choice.sup = suppression;
        choice.priceText = price;
        choice.AreaText = areaName;
        choice.NextButton = next;
        choice.BackButton = back;
        choice.areaInfo = area;
        Set(choice, "color", new Color(1f, 0.9f, 0.2f));
        Set(choice, "color2", Color.white);
        Set(area, "CountryPrefab", country);
        Set(area, "LandSpaceTextPrefab", Label("LandName", templates).gameObject);
        Set(area, "LandSpaceCountTextPrefab", Label("LandCount", templates).gameObject);
    }

    public static void Others()
    {
        Menu();

        GameObject root = Obj("Others");
        OtherButtons buttons = Add<OtherButtons>(root);
        // BGM calls SETransition and owns the BGMLabel text. URL0 to URL3 pass 0 to 3 to OpenURL.
        Button bgm = Press("BGM", root, buttons, "SETransition", buttons, "ButtonClick");
        buttons.SEText = Label("BGMLabel", bgm.gameObject);
        Press("DELETE", root, buttons, "OnClick", buttons, "ButtonClick");
        Press("TITLE", root, buttons, "TitleOnClick", buttons, "ButtonClick");
        for (int i = 0; i < 4; i++)
            Press("URL" + i, root, buttons, "OpenURL", i, buttons, "ButtonClick");
        // UNLOCK_ALL calls ChargeButton, and the ChargeBack and Bought pictures start inactive.
        buttons.button = Press("UNLOCK_ALL", root, buttons, "ChargeButton", buttons, "ButtonClick");
        buttons.ChargeBack = Picture("ChargeBack", root).gameObject;
        buttons.ChargeBack.SetActive(false);
        buttons.image = Picture("Bought", root).gameObject;
        buttons.image.SetActive(false);

        // Each debug button calls one DebugMoney method and then OtherButtons' ButtonClick.
        GameObject debug = Obj("Debug", root);
        DebugMoney money = Add<DebugMoney>(debug);
        Press("DEBUG_SP", debug, money, "Onclick", buttons, "ButtonClick");
        Press("DEBUG_FREE", debug, money, "SupOnclick", buttons, "ButtonClick");
        Press("DEBUG_FEVER", debug, money, "Fever", buttons, "ButtonClick");
        Press("DEBUG_LV99", debug, money, "aaa", buttons, "ButtonClick");
    }

    public static void List()
    {
        Menu();

        GameObject root = Obj("List");
        ScrollList list = Add<ScrollList>(root);
        list.ScrollTarget = Obj("Content", root).transform;

        // The Entry template sits under an inactive object. Only its Name and Comment labels are
        // set on ListArchiveController; the faceBack and face pictures are not.
        GameObject templates = Obj("Templates", root, false);
        GameObject entry = Obj("Entry", templates);
        ListArchiveController controller = Add<ListArchiveController>(entry);
        Picture("faceBack", entry);
        Picture("face", entry);
        controller.Name = Label("Name", entry);
        controller.Comment = Label("Comment", entry);
        list.Listprefab = entry;
    }

    public static void Archive()
    {
        Menu();

        GameObject root = Obj("Archive");
        ScrollArchive archive = Add<ScrollArchive>(root);
        archive.ScrollTarget = Obj("Content", root).transform;

        GameObject templates = Obj("Templates", root, false);
        // The Entry template's click calls the archive's ButtonClick, and its Label child becomes
        // ArchiveText.
        Button entry = Press("Entry", templates, archive, "ButtonClick");
        ListArchiveController controller = Add<ListArchiveController>(entry.gameObject);
        controller.ArchiveText = Label("Label", entry.gameObject);
        archive.Archiveprefab = entry.gameObject;

        var reader = new Reader("ArchiveStory", root, "", "やめる");
        ArchiveStoryController story = Add<ArchiveStoryController>(reader.Panel);
        reader.Fill(story);
        TransitionClose close = Add<TransitionClose>(reader.Panel);
        close.myself = reader.Panel;
        // LAST calls DeleteOnClick, then closes the panel through TransitionClose, then calls the
        // archive's ButtonClick, in that order.
        OnEvent(reader.Last.GetComponent<Button>().onClick, story, "DeleteOnClick", close, "OnClick", archive, "ButtonClick");
        archive.Story = reader.Panel;
        archive.archiveStoryController = story;
    }
}
