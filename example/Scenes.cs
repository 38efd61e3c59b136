/*
 * Builds the menu and game scenes object by object and registers them with Engine under build
 * indexes 0 and 1. Register must run first: it names the layers the builders look up and creates
 * the DataBase, AccountBase and GameBase assets that Menu hands to Setting. Each builder creates
 * an EventSystem and a 720 by 1280 canvas, then fills a controller's serialized fields with the
 * objects it makes. Small helpers such as Obj, Img, Txt and Btn create one GameObject under a
 * parent, add one component and return it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The two scenes and their assets, built in code as the editor would have saved them: objects,
/// components, serialized fields, the buttons' onClick wiring. Sprites are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Created once in Register and shared by reference with the Setting object that Menu builds.
    /// </summary>
    public static DataBase db;
    public static AccountBase ab;
    public static GameBase gb;

    /// <summary>The build settings: 0 the menu, 1 the game; and the project's layers.</summary>
    public static void Register()
    {
        // These names let LayerMask.NameToLayer resolve the layers that Game and Fairy assign, so
        // they must be set before either scene is built.
        LayerMask.layerNames[8] = "collect";
        LayerMask.layerNames[9] = "enemy";
        LayerMask.layerNames[10] = "portal";

        db = ScriptableObject.CreateInstance<DataBase>();
        db.coinForAds = 50;
        // One entry for each of the three chooser cells, which carry nameObject "choose" and ids
        // 0, 1 and 2.
        db.lockList = new List<DataBase.ItemLock>
        {
            new DataBase.ItemLock("choose", 0, 0),
            new DataBase.ItemLock("choose", 1, -1),
            new DataBase.ItemLock("choose", 2, 100),
        };
        // Sprites gives this group star0 to star3; each chooser cell's stars image starts on
        // star0.
        db.sprList = new List<DataBase.SpriteGroup> { new DataBase.SpriteGroup { nameSpriteGroup = "star", sprites = Sprites("star", 4) } };
        db.levelList = new List<DataBase.LevelSet>();
        // One LevelSet per level, each with the same three times; the count matches the three
        // levels built in both scenes.
        for (int i = 0; i < 3; i++) db.levelList.Add(new DataBase.LevelSet { timeStar = new List<float> { 30, 45, 60 } });
        ab = ScriptableObject.CreateInstance<AccountBase>();
        // Indexes 0 and 4 must already exist in the new AccountBase, or this line throws.
        ab.accounts[0].value[4] = "https://example.com/privacy-policy";
        gb = ScriptableObject.CreateInstance<GameBase>();

        // The builders are passed as delegates and run only when Engine loads that index.
        Engine.AddScene(0, Menu);
        Engine.AddScene(1, Game);
    }

    static void Menu()
    {
        var setting = Obj("Setting", null).gameObject.AddComponent<Setting>();
        setting.ab = ab;
        setting.db = db;
        setting.gb = gb;
        EventSystem();

        var canvas = Canvas();
        // global:: is needed because inside this class the name Game refers to the Game builder
        // method.
        var game = Obj("Game", canvas).gameObject.AddComponent<global::Game>();
        game.mainCanvasRect = (RectTransform)canvas;

        // Start screen
        var start = Screen("start", canvas, true);
        // The panel starts 200 units down, in its hidden state.
        var startPanel = Animator("start", start, new Vector3(0, -200, 0));
        Btn("play", startPanel, 0, "");
        Btn("more", startPanel, 0, "");
        Btn("policy", startPanel, 0, "");
        Btn("setting", startPanel, 0, "-");
        // No sprite is given, so the image has none and look prints no sprite name for it.
        Img("cheatBtn", startPanel, null);
        var coins = Img("coins", startPanel, "coin").gameObject.AddComponent<Button>();
        // Unlike the other start buttons, coins is a plain Button wired straight to the
        // controller.
        coins.onClick.AddListener(game.btnShowAds);
        var title = Txt("title", startPanel, "Collect all the fairies");
        title.gameObject.AddComponent<LocalizeText>().text_ru = "Собери[enter]всех фей";

        // Level chooser: two pages, the third level on the second
        var choose = Screen("choose", canvas, false);
        var choosePanel = Animator("choose", choose, new Vector3(0, -200, 0));
        var strip = Obj("levels", choosePanel);
        game.mainLevelRect = (RectTransform)strip;
        game.levelList = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            // The x position puts cells on pages: levels 0 and 1 sit at -150 and 150, and level 2
            // sits at 720, one canvas width to the right.
            var cell = Obj("level" + i, strip, i < 2 ? -150 + 300 * i : 720, 0);
            Image(cell, "cell");
            // nameObject and id match this cell to its lockList entry and let the tap command
            // address it as "choose" with an id.
            var btn = cell.gameObject.AddComponent<VButtonLock>();
            btn.nameObject = "choose";
            btn.id = i;
            btn.soundNames.Add("");
            var number = Txt("number", cell, "");
            Img("stars", number.transform, "star0");
            btn.lockImage = Img("lock", cell, "lock");
            btn.coinObj = Obj("coin", cell).gameObject;
            btn.costText = Txt("cost", btn.coinObj.transform, "");
            // The list order is the level index.
            game.levelList.Add(cell);
        }
        // The page arrows get no listeners here.
        game.leftBtn = Img("page_left", choosePanel, "arrow").gameObject.AddComponent<Button>();
        game.rightBtn = Img("page_right", choosePanel, "arrow").gameObject.AddComponent<Button>();
        Btn("back_choose", choosePanel, 0, "back");

        // The third screen, for games where choosing does not load a scene
        var play = Screen("play_screen", canvas, false);
        Btn("back_play", play.transform, 0, "back");

        // The list order is start, choose, play; of these, only start is active at first.
        game.screenCanvasGroup = new List<CanvasGroup> { start, choose, play };
        game.particleObjStart = Obj("particle_start", canvas).gameObject;
        game.particleObjLevel = Obj("particle_level", canvas).gameObject;
        // Start particles begin active and level particles begin inactive.
        game.particleObjLevel.SetActive(false);

        // Hidden 1500 units down, well below the 1280-high canvas.
        var settingPanel = Animator("setting", canvas, new Vector3(0, -1500, 0));
        Txt("setting_title", settingPanel, "Settings");

        AdsPopup(canvas);
        Toast(canvas);
    }

    static void Game()
    {
        EventSystem();
        var canvas = Canvas();
        // GameMode shows levelList[gb.choose], so the list built below must keep level order.
        var mode = Obj("GameMode", canvas).gameObject.AddComponent<GameMode>();
        // GameMode.Update reads the pressed state of these two buttons to turn the level.
        mode.leftBtn = Btn("left", canvas, 0, "-");
        mode.rightBtn = Btn("right", canvas, 0, "-");

        var levels = Obj("levels", canvas);
        mode.levelList = new List<Level>();
        for (int i = 0; i < 3; i++)
        {
            var level = Obj("level" + i, levels).gameObject.AddComponent<Level>();
            // Two fairies per level, ids 0 and 1, at (-200, 100) and (200, 100); Level counts them
            // as the fairies still to collect.
            Fairy("fairy1", level.transform, 0, -200, 100);
            Fairy("fairy2", level.transform, 1, 200, 100);

            var enemy = Obj("enemy", level.transform, 200, 0).gameObject.AddComponent<EnemyObject>();
            enemy.gameObject.layer = LayerMask.NameToLayer("enemy");
            // The enemy collider is not a trigger, so touch reaches the hero as OnCollisionEnter2D
            // with an impulse.
            enemy.collider = enemy.gameObject.AddComponent<CircleCollider2D>();
            World(enemy, "enemy");

            var portal = Obj("portal", level.transform, 0, 250).gameObject.AddComponent<PortalObject>();
            portal.gameObject.layer = LayerMask.NameToLayer("portal");
            portal.collider = portal.gameObject.AddComponent<CircleCollider2D>();
            // The portal is a trigger, so touch reaches the hero as OnTriggerEnter2D.
            portal.collider.isTrigger = true;
            World(portal, "portal");
            for (int j = 0; j < 4; j++) portal.imagePortalList.Add(Img("ring" + j, portal.transform, "portal_ring"));
            for (int j = 0; j < 2; j++) portal.imagePortal2List.Add(Img("swirl" + j, portal.transform, "portal_swirl"));
            portal.portalSpriteList1 = Sprites("portal_a", 2);
            portal.portalSpriteList2 = Sprites("portal_b", 2);
            level.portal = portal;

            // The ground sits 300 units below the level centre on a solid capsule collider.
            var ground = Img("ground", level.transform, "ground");
            ground.transform.localPosition = new Vector3(0, -300, 0);
            ground.gameObject.AddComponent<CapsuleCollider2D>();
            mode.levelList.Add(level);
        }

        // The hero sits under heroPath, a sibling of levels, so turning the current level does not
        // turn the hero with it.
        var heroPath = Obj("heroPath", canvas);
        mode.heroPath = heroPath;
        var hero = Obj("hero", heroPath).gameObject.AddComponent<HeroObject>();
        hero.collider = hero.gameObject.AddComponent<CircleCollider2D>();
        hero.rigid = hero.gameObject.AddComponent<Rigidbody2D>();
        World(hero, "hero");
        // The spawn images come first and the body image last; World has already set hero.image.
        for (int i = 0; i < 2; i++) hero.startAnimationImageList.Add(Img("spawn" + i, hero.transform, "spawn" + i));
        hero.startAnimationImageList.Add(hero.image);
        // The eyes image starts on eyes0, the first sprite of its four-frame list.
        hero.eyesImage = Img("eyes", hero.image.transform, "eyes0");
        hero.eyesAnimationSpriteList = Sprites("eyes", 4);
        hero.particleObj = Obj("trail", hero.transform).gameObject;
        hero.enemyDistanceChangeFace = 150;
        // Built with no parent and handed to Engine.Asset, then kept as the death prefab.
        var death = Img("death", null, "death").gameObject;
        Engine.Asset(death);
        hero.deathPrefab = death;

        var pauseBtn = Img("pause", canvas, "pause").gameObject.AddComponent<Button>();
        var pause = PausePanel(canvas);
        // The pause button opens the panel with 0; GameMode opens it with 2 on a win.
        pauseBtn.onClick.AddListener(() => pause.PauseOn(0));
        mode.pause = pause;

        var tutorial = Obj("tutorial", canvas).gameObject.AddComponent<Tutorial>();
        tutorial.canvasGroup = tutorial.gameObject.AddComponent<CanvasGroup>();
        tutorial.timeTutorDestroy = 0.15f;
        var ring = Img("ring", tutorial.transform, "ring");
        Img("hand", ring.transform, "hand");
        tutorial.handRingList.Add(ring);

        AdsPopup(canvas);
        Toast(canvas);
    }

    static Pause PausePanel(Transform canvas)
    {
        var pause = Obj("pause_panel", canvas).gameObject.AddComponent<Pause>();
        // The panel starts inactive.
        pause.gameObject.SetActive(false);
        pause.backgroundImage = Img("shade", pause.transform, null);
        var pad = Obj("pad", pause.transform);
        pause.mainPadRect = (RectTransform)pad;
        pause.pauseText = Txt("title", pad, "");

        var next = Obj("next", pad);
        pause.nextBtn = next.gameObject.AddComponent<Button>();
        // The Button on next takes the Image of its next_image child, since next has none of its
        // own.
        pause.nextBtn.image = Img("next_image", next, "next");
        pause.lockNextImage = Img("lock_next", next, "lock");
        var close = Btn("close_pause", pad, 0, "");
        // close_pause carries both its VButton and a second, plain Button that Pause holds.
        pause.closeBtn = close.gameObject.AddComponent<Button>();
        Btn("menu", pad, 0, "");

        // The win, paused and lose groups each add one object and one fairy to their lists.
        var win = Obj("win", pad).gameObject;
        pause.winObjList.Add(win);
        pause.headImage = Img("head", Obj("body", win.transform), "head");
        pause.fairyWinList.Add(PanelFairy("fairy_win", win.transform));
        var paused = Obj("paused", pad).gameObject;
        pause.pauseObjList.Add(paused);
        pause.fairyPauseList.Add(PanelFairy("fairy_pause", paused.transform));
        var lose = Obj("lose", pad).gameObject;
        pause.loseObjList.Add(lose);
        pause.fairyLoseList.Add(PanelFairy("fairy_lose", lose.transform));
        return pause;
    }

    /// <summary>
    /// The cast relies on Obj producing RectTransforms, as the casts in World, PausePanel and Menu
    /// also do.
    /// </summary>
    static RectTransform PanelFairy(string name, Transform parent)
    {
        var fairy = Img(name, parent, "fairy");
        Img("wingR", fairy.transform, "wing");
        Img("wingL", fairy.transform, "wing");
        return (RectTransform)fairy.transform;
    }

    /// <summary>
    /// Each fairy is a trigger on the collect layer, with its head and wings parented under the
    /// body image that World creates.
    /// </summary>
    static void Fairy(string name, Transform level, int id, float x, float y)
    {
        var fairy = Obj(name, level, x, y).gameObject.AddComponent<CollectObject>();
        fairy.gameObject.layer = LayerMask.NameToLayer("collect");
        fairy.id = id;
        fairy.collider = fairy.gameObject.AddComponent<CapsuleCollider2D>();
        fairy.collider.isTrigger = true;
        World(fairy, "fairy");
        fairy.headImage = Img("head", fairy.image.transform, "fairy_head");
        fairy.wingLeftImage = Img("wingL", fairy.image.transform, "wing");
        fairy.wingRightImage = Img("wingR", fairy.image.transform, "wing");
        // The ink effect starts inactive.
        fairy.inkEffectObj = Img("ink", fairy.transform, "ink").gameObject;
        fairy.inkEffectObj.SetActive(false);
    }

    /// <summary>
    /// This must run before any code reads obj.image, as the hero, fairy and eyes parenting does.
    /// </summary>
    static void World(WorldObject obj, string sprite)
    {
        obj.mainRect = (RectTransform)obj.transform;
        obj.image = Img("body", obj.transform, sprite);
    }

    static void AdsPopup(Transform canvas)
    {
        // The popup starts inactive; its yes and no Buttons call the popup's own handlers.
        var popup = Obj("ads_popup", canvas).gameObject.AddComponent<VAdsPopup>();
        popup.gameObject.SetActive(false);
        popup.messageText = Txt("message", popup.transform, "");
        Img("yes", popup.transform, "yes").gameObject.AddComponent<Button>().onClick.AddListener(popup.btnYes);
        Img("no", popup.transform, "no").gameObject.AddComponent<Button>().onClick.AddListener(popup.btnNo);
    }

    static void Toast(Transform canvas)
    {
        var toast = Obj("toast", canvas).gameObject.AddComponent<VToast>();
        toast.canvasGroup = toast.gameObject.AddComponent<CanvasGroup>();
        toast.uiText = Txt("toast_text", toast.transform, "");
    }

    static void EventSystem()
    {
        // Each scene gets its own EventSystem object with a DragCorrector.
        var es = Obj("EventSystem", null).gameObject;
        es.AddComponent<EventSystem>();
        es.AddComponent<DragCorrector>();
    }

    static Transform Canvas()
    {
        // The canvas size of 720 by 1280 is the page width the level chooser offsets by.
        var canvas = Obj("Canvas", null);
        canvas.gameObject.AddComponent<Canvas>();
        ((RectTransform)canvas).sizeDelta = new Vector2(720, 1280);
        return canvas;
    }

    /// <summary>
    /// The screen's active flag is set here; callers keep only the CanvasGroup.
    /// </summary>
    static CanvasGroup Screen(string name, Transform canvas, bool active)
    {
        var screen = Obj(name, canvas).gameObject;
        screen.SetActive(active);
        return screen.AddComponent<CanvasGroup>();
    }

    /// <summary>A VStateAnimator with two states: hidden at offset, shown at the centre.</summary>
    static Transform Animator(string name, Component parent, Vector3 offset)
    {
        // Lookups by nameObj use the name without the _panel suffix; state 0 is hidden and state 1
        // is shown, and the panel is placed at the offset so that it starts in state 0.
        var panel = Obj(name + "_panel", parent.transform);
        var animator = panel.gameObject.AddComponent<VStateAnimator>();
        animator.nameObj = name;
        animator.stateList.Add(new VStateAnimator.State(offset, Vector3.zero, Vector3.one));
        animator.stateList.Add(new VStateAnimator.State(Vector3.zero, Vector3.zero, Vector3.one));
        panel.localPosition = offset;
        return panel;
    }

    /// <summary>
    /// The button's object, sprite and nameObject all share one name, and its sound list gets
    /// exactly one entry.
    /// </summary>
    static VButton Btn(string name, Transform parent, int id, string sound)
    {
        var image = Img(name, parent, name);
        var btn = image.gameObject.AddComponent<VButton>();
        btn.nameObject = name;
        btn.id = id;
        btn.soundNames.Add(sound);
        return btn;
    }

    static Transform Obj(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // SetParent with false keeps local values, so x and y are relative to the parent; a null
        // parent makes a scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go.transform;
    }

    /// <summary>
    /// A null sprite leaves the Image without one.
    /// </summary>
    static Image Image(Transform obj, string sprite)
    {
        var image = obj.gameObject.AddComponent<Image>();
        if (sprite != null) image.sprite = new Sprite { name = sprite };
        return image;
    }

    static Image Img(string name, Transform parent, string sprite) { return Image(Obj(name, parent), sprite); }

    static Text Txt(string name, Transform parent, string text)
    {
        var t = Obj(name, parent).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Names run from name0 up to name(count-1); for example, Sprites("eyes", 4) gives eyes0 to
    /// eyes3.
    /// </summary>
    static List<Sprite> Sprites(string name, int count)
    {
        var list = new List<Sprite>();
        for (int i = 0; i < count; i++) list.Add(new Sprite { name = name + i });
        return list;
    }
}
