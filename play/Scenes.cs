// The host's part of Unity: the scenes the scripts load or start in, built with what their scene
// files would hold, the prefabs the scripts load, and blank placeholder art and sounds under the
// names the scripts load them by.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CinemaDirector;
using EnergyBarToolkit;
using SWS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Folder prefix for the player and editor-character prefabs registered with Resources; for
    /// example, the player is registered as "Wolf/Player".
    /// </summary>
    public const string Skin = "Wolf";
    /// <summary>
    /// Eight battle enemy names. The first four also become the networked normal enemies and the
    /// EnemyGenerator's prefabs, and battle waves index this list modulo 8.
    /// </summary>
    static readonly string[] battleEnemies = { "Ant", "Scorpion", "Bee", "Butterfly", "Spider", "Phrynus", "Flying Monster", "Wasp" };

    /// <summary>
    /// Objects made since the last reset. Make appends to it and every scene or prefab builder
    /// starts a new list, so each Wire call sees only the objects of its own build.
    /// </summary>
    static List<GameObject> built = new List<GameObject>();
    /// <summary>
    /// Keyed by enemy name and by "Giant" plus a boss type name. RegisterAssets fills it and the
    /// scene builders read it, so RegisterAssets must run first.
    /// </summary>
    static readonly Dictionary<string, Enemy> enemyPrefabs = new Dictionary<string, Enemy>();
    /// <summary>
    /// Created in RegisterAssets and reused as the graphic for map items, surprise map placers and
    /// the wise object.
    /// </summary>
    static GameObject mapIcon;
    /// <summary>
    /// These prefab references are set once in RegisterAssets and handed to controllers when
    /// GamePlayScene is built.
    /// </summary>
    static SurpriseObject surprisePrefab;
    static Nymph nymphPrefab;
    static TutorialView tutorialPrefab;
    static ChatMessageRow chatRowPrefab;
    static bl_IconItem mapButtonPrefab;
    static BattleButton battleButtonPrefab;

    public static void Register()
    {
        // Assets come first, because the scene builders read the prefabs and the enemy dictionary
        // that this call fills.
        RegisterAssets();
        // Each scene name is paired with its builder. These are the names loaded elsewhere, for
        // example "Splash" by Program and "GamePlayScene" when the director cutscene finishes.
        Engine.RegisterScene("Splash", BuildSplash);
        Engine.RegisterScene("GamePlayScene", BuildGamePlay);
        Engine.RegisterScene("CutScene", BuildCutScene);
        Engine.RegisterScene("DirectorCutScene", BuildDirectorCutScene);
    }

    #region Building helpers

    /// <summary>An object under parent with the given components; its scripts wake when the scene is done.</summary>
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays false keeps the new object's local transform as it is under the
        // parent.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        foreach (Type type in components)
            go.AddComponent(type);
        // Every object is recorded, including prefab children, so the Wire pass of the current
        // build can search it.
        built.Add(go);
        return go;
    }

    static GameObject UI(string name, GameObject parent, params Type[] components)
    {
        // Every UI object gets a RectTransform ahead of its other components.
        return Make(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
    }

    static GameObject Label(string name, GameObject parent, string text = "")
    {
        GameObject go = UI(name, parent, typeof(Text));
        go.GetComponent<Text>().text = text;
        return go;
    }

    static GameObject Press(string name, GameObject parent, params Action[] onClick)
    {
        GameObject go = UI(name, parent, typeof(Image), typeof(Button));
        // Each action gets its own listener, added in the given order, so a button given several
        // actions runs them in sequence; for example, the editor's done button hides the editor,
        // calls DonePressed, then calls HideEditScreen.
        foreach (Action action in onClick)
            go.GetComponent<Button>().onClick.AddListener(() => action());
        return go;
    }

    /// <summary>A button held down: its pointer-down and pointer-up triggers, as the scene's EventTrigger holds them.</summary>
    static GameObject Hold(string name, GameObject parent, Action down, Action up)
    {
        // Built through Press with no click actions, so a plain click on it does nothing; only the
        // pointer triggers below act.
        GameObject go = Press(name, parent);
        EventTrigger.Entry press = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        press.callback.AddListener(e => down());
        EventTrigger.Entry release = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
        release.callback.AddListener(e => up());
        // Both entries go into one EventTrigger; Host.Raise then picks entries by their eventID.
        go.AddComponent<EventTrigger>().triggers.AddRange(new[] { press, release });
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        // Deactivates the object and returns it, so the call can wrap a Make, UI, Label or Press
        // call inline.
        go.SetActive(false);
        return go;
    }

    static GameObject At(GameObject go, float x, float z)
    {
        // Sets the world position on the ground plane at y 0, taking x and z as world coordinates.
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    /// <summary>The object's icon on the maps.</summary>
    static void MapItem(GameObject go, string icon)
    {
        bl_MiniMapItem item = go.AddComponent<bl_MiniMapItem>();
        item.GraphicPrefab = mapIcon;
        // The icon is a blank Sprite that carries only the given name.
        item.Icon = new Sprite { name = icon };
    }

    static T Box<T>(GameObject go, Vector3 size, bool isTrigger) where T : Collider
    {
        T c = go.AddComponent<T>();
        c.isTrigger = isTrigger;
        // The size applies only to box colliders; any other collider type keeps its default shape
        // but still gets isTrigger.
        if (c is BoxCollider)
            (c as BoxCollider).size = size;
        return c;
    }

    /// <summary>Starts a prefab: an asset, whose scripts wake only in its copies.</summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        // Starts a new built list holding only the prefab root, so a later Wire in that prefab
        // builder wires the prefab's own objects and none of the scene's.
        built = new List<GameObject>();
        GameObject go = Engine.CreatePrefab(name, components);
        built.Add(go);
        return go;
    }

    static void Asset(string path, Object asset)
    {
        // The asset is named after the last path segment; for example,
        // "SkinTextures/SkinTexture_3" gives "SkinTexture_3", while the full path stays the lookup
        // key.
        asset.name = path.Substring(path.LastIndexOf('/') + 1);
        Resources.Register(path, asset);
    }

    /// <summary>
    /// Gives each unset field of the scripts in scope what the scene file would: the object named
    /// like the field, in the script's own hierarchy first, then anywhere in scope; else the only
    /// one of its type in scope; a clip or picture still missing becomes a blank one named like
    /// the field. An array gets the objects named like it, else those of its own hierarchy, else,
    /// for the game's scripts, all of them in scope; as in Unity, arrays, strings and serializable
    /// classes are never left null.
    /// </summary>
    static void Wire(List<GameObject> scope)
    {
        foreach (GameObject go in scope)
        {
            // Only scripts from the game's own assembly are wired; library and Unity components
            // keep what the builder gave them.
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>().Where(s => s.GetType().Assembly == typeof(GameController).Assembly))
            {
                // Walks from the script's class up through its base classes and stops at either
                // MonoBehaviour base, so inherited fields are wired too; DeclaredOnly makes each
                // level list only its own fields.
                for (Type t = script.GetType(); t != typeof(MonoBehaviour) && t != typeof(Photon.MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(script);
                        // A field qualifies when it is public or marked SerializeField and holds
                        // null, an empty array, or a Unity object that compares equal to null.
                        // Fields the builder already set are left alone.
                        if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && (value == null || value is Array && ((Array)value).Length == 0 || value is Object && (Object)value == null))
                        {
                            object found = Find(f, script, scope);
                            // A null result leaves the field as it was.
                            if (found != null)
                                f.SetValue(script, found);
                        }
                    }
                }
            }
        }
    }

    static object Find(FieldInfo f, Component script, List<GameObject> scope)
    {
        // The script's own hierarchy: objects in scope below the script's object, not counting
        // that object itself.
        List<GameObject> own = scope.Where(g => g != script.gameObject && IsUnder(g.transform, script.transform)).ToList();
        Type type = f.FieldType;
        if (type.IsArray)
        {
            Type element = type.GetElementType();
            List<Object> items = new List<Object>();
            // Only arrays of components other than Transform are searched. Any other array, such
            // as GameObject[] or Transform[], comes back empty but of its own type.
            if (typeof(Component).IsAssignableFrom(element) && !typeof(Transform).IsAssignableFrom(element))
            {
                // There are three tiers: objects named exactly like the field, then the script's
                // descendants, then, only for element types from the game's assembly, every object
                // in scope. For example, an Enemy[] field with no object of its name and no Enemy
                // below the script gets every Enemy in scope.
                items = Of(scope.Where(g => g.name == f.Name).ToList(), element);
                items = items.Count > 0 ? items : Of(own, element);
                items = items.Count > 0 || element.Assembly != typeof(GameController).Assembly ? items : Of(scope, element);
            }
            // The array is created with the exact element type, so SetValue and the later field
            // assignment accept it.
            Array array = Array.CreateInstance(element, items.Count);
            for (int i = 0; i < items.Count; i++)
                array.SetValue(items[i], i);
            return array;
        }
        if (type == typeof(string))
            return string.Empty;
        if (!typeof(Object).IsAssignableFrom(type))
            return type.IsClass && type.Assembly == typeof(GameController).Assembly && type.GetCustomAttribute<SerializableAttribute>() != null ? Activator.CreateInstance(type) : null;
        // A name match in the script's own hierarchy beats the same name elsewhere. For example,
        // each popup's messageLabel field takes its own child label, even though other popups in
        // the scene have one.
        Object named = Of(own.Where(g => g.name == f.Name).ToList(), type).FirstOrDefault() ?? Of(scope.Where(g => g.name == f.Name).ToList(), type).FirstOrDefault();
        if (named != null)
            return named;
        // The type fallback applies only when exactly one object in scope has that type. Two or
        // more leave the field to the placeholders below or to null.
        List<Object> ofType = Of(scope, type);
        if (ofType.Count == 1)
            return ofType[0];
        // Clips, sprites and textures still unmatched become blank placeholders named after the
        // field; a sprite also gets a 4 by 4 texture.
        if (type == typeof(AudioClip))
            return new AudioClip { name = f.Name };
        if (type == typeof(Sprite))
            return new Sprite { name = f.Name, texture = new Texture2D(4, 4) };
        if (type == typeof(Texture) || type == typeof(Texture2D))
            return new Texture2D(4, 4) { name = f.Name };
        return null;
    }

    static List<Object> Of(List<GameObject> objects, Type type)
    {
        // GameObject and Transform map straight from the objects. Other component types keep only
        // the objects that have one, taking GetComponent's first match, and any non-component type
        // gives an empty list.
        if (type == typeof(GameObject))
            return objects.Cast<Object>().ToList();
        if (type == typeof(Transform))
            return objects.Select(g => (Object)g.transform).ToList();
        return typeof(Component).IsAssignableFrom(type) ? objects.Select(g => (Object)g.GetComponent(type)).Where(c => c != null).ToList() : new List<Object>();
    }

    static bool IsUnder(Transform t, Transform root)
    {
        // The walk includes t itself, so IsUnder(x, x) is true; Find leaves out the script's own
        // object separately.
        for (; t != null; t = t.parent)
        {
            if (t == root)
                return true;
        }
        return false;
    }

    #endregion

    #region Prefabs and placeholder assets

    static void RegisterAssets()
    {
        // Skin textures, skin buttons, tattoo textures and tattoo buttons, numbered 0 to 5, are
        // registered as blank placeholders under the paths they are loaded by.
        for (int i = 0; i < 6; i++)
        {
            Asset("SkinTextures/SkinTexture_" + i, new Texture2D(4, 4));
            Asset("SkinTextureButtons/SkinTextureButton_" + i, new Sprite());
            Asset("TatooTextures/Tatoo_" + i, new Texture2D(4, 4));
            Asset("TatooTextureButtons/TatooButton_" + i, new Sprite());
        }
        // Three call sounds, numbered 0 to 2.
        for (int i = 0; i < 3; i++)
            Asset("Sounds/Call/Player-Call-Sound_" + i, new AudioClip());
        Asset("Sounds/Battle-Arena-Music1", new AudioClip());

        // mapIcon is created before the surprise prefab, whose map placer references it.
        mapIcon = Prefab("MapIcon", typeof(RectTransform), typeof(Image));
        Resources.Register(Skin + "/Player", PlayerPrefab());
        Resources.Register(Skin + "/EditorCharacter", EditorCharacterPrefab());
        // Each battle enemy gets a plain prefab for the dictionary, with health 50 and reward 200.
        // Only the first four also get a networked copy, registered as NormalEnemies/Enemy_1 to
        // Enemy_4.
        for (int i = 0; i < battleEnemies.Length; i++)
        {
            enemyPrefabs[battleEnemies[i]] = EnemyPrefab(battleEnemies[i], Constants.EnemyType.kEnemyNormal, 0, 50, false);
            if (i < 4)
                Resources.Register("NormalEnemies/Enemy_" + (i + 1), EnemyPrefab(battleEnemies[i], Constants.EnemyType.kEnemyNormal, 0, 50, true).gameObject);
        }
        for (int i = 0; i < 3; i++)
        {
            // Boss types 0 to 2 are cast to EnemyBossType, and the key is "Giant" plus the type's
            // name; the same key is looked up when surprises and scenes are built.
            string name = "Giant" + (Constants.EnemyBossType)i;
            // Giants have health 300, so EnemyPrefab gives them a reward of 1200. Each also gets a
            // networked copy at GiantBosses/Giant_1 to Giant_3.
            enemyPrefabs[name] = EnemyPrefab(name, Constants.EnemyType.kEnemySuperBoss, i, 300, false);
            Resources.Register("GiantBosses/Giant_" + (i + 1), EnemyPrefab(name, Constants.EnemyType.kEnemySuperBoss, i, 300, true).gameObject);
        }
        surprisePrefab = SurprisePrefab();
        nymphPrefab = NymphPrefab();
        tutorialPrefab = TutorialViewPrefab();
        chatRowPrefab = ChatRowPrefab();
        mapButtonPrefab = MapButtonPrefab();
        battleButtonPrefab = BattleButtonPrefab();
    }

    /// <summary>The skin's player: the network parts stay, offline play strips them.</summary>
    static GameObject PlayerPrefab()
    {
        // Prefab resets built, so the Wire at the end sees only the player, its model, its bodies,
        // its family members and its health bar.
        GameObject player = Prefab("Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(KTPlayer), typeof(PhotonView), typeof(NetworkCharacter), typeof(NetworkHealth));
        player.tag = "Player";
        // Raises the capsule's center one unit above the object's origin.
        player.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        Make("Model", player, typeof(Animator));
        Body(player);
        for (int i = 0; i < 3; i++)
        {
            // The three family members are placed at x 3, 6 and 9 and z -2, with parentIndex 1 to
            // 3, and each is appended to the player's familyMembers list.
            Parent member = At(Make("FamilyMember_" + (i + 1), player, typeof(Parent)), 3 * (i + 1), -2).GetComponent<Parent>();
            member.parentIndex = i + 1;
            member.model = Make("model", member.gameObject, typeof(Animator));
            member.myRenderer = new Renderer[] { Body(member.gameObject) };
            player.GetComponent<KTPlayer>().familyMembers.Add(member);
        }
        // The health bar is assigned directly. Wire runs afterwards and fills only the fields
        // still unset, so this assignment is kept.
        player.GetComponent<NetworkHealth>().energyBar = Make("HealthBar", player, typeof(EnergyBar), typeof(FilledRendererUGUI)).GetComponent<EnergyBar>();
        Wire(built);
        return player;
    }

    /// <summary>A model's body: a skin material and a tattoo material.</summary>
    static SkinnedMeshRenderer Body(GameObject model)
    {
        SkinnedMeshRenderer body = Make("Body", model, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        // Two materials in a fixed order, skin then tattoo. Their shaders are null, and the name
        // is the only thing set on each.
        body.sharedMaterials = new[] { new Material((Shader)null) { name = "Skin" }, new Material((Shader)null) { name = "Tatoo" } };
        return body;
    }

    static GameObject EditorCharacterPrefab()
    {
        GameObject model = Prefab("EditorCharacter", typeof(Animator), typeof(ChildRenderersSelection));
        // childRenderers is given its single body directly, since this prefab builder does not
        // call Wire.
        model.GetComponent<ChildRenderersSelection>().childRenderers = new[] { Body(model) };
        return model;
    }

    /// <summary>Makes the object an enemy of that kind, with its collider, eating place and animator.</summary>
    static Enemy Fighter(GameObject go, Constants.EnemyType type, int boss, int health, int reward)
    {
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.enemyType = type;
        enemy.bossType = (Constants.EnemyBossType)boss;
        enemy.health = health;
        enemy.rewardValue = reward;
        // A 2 by 2 by 2 solid box with its center at y 1, so it spans from the object's origin up
        // to 2 units above it.
        Box<BoxCollider>(go, new Vector3(2, 2, 2), false).center = new Vector3(0, 1, 0);
        go.AddComponent<EnemyEatTransform>();
        go.AddComponent<Animator>();
        return enemy;
    }

    static Enemy EnemyPrefab(string name, Constants.EnemyType type, int boss, int health, bool networked)
    {
        GameObject go = Prefab(name);
        // The reward is four times the health: 50 gives 200 and 300 gives 1200.
        Enemy enemy = Fighter(go, type, boss, health, health * 4);
        // Only networked copies get a PhotonView and a NetworkEnemy; the dictionary's plain
        // prefabs have neither.
        if (networked)
        {
            go.AddComponent<PhotonView>();
            go.AddComponent<NetworkEnemy>();
        }
        return enemy;
    }

    static Nymph NymphPrefab()
    {
        GameObject go = Prefab("Nymph", typeof(Nymph), typeof(SphereCollider));
        go.GetComponent<SphereCollider>().isTrigger = true;
        return go.GetComponent<Nymph>();
    }

    /// <summary>Makes the object a surprise: a trigger box with its map icon placer.</summary>
    static SurpriseObject Surprise(GameObject go)
    {
        SurpriseObject surprise = go.AddComponent<SurpriseObject>();
        // A unit-sized trigger box; its map placer shares the mapIcon graphic.
        Box<BoxCollider>(go, Vector3.one, true);
        go.AddComponent<MiniMapItemPlacer>().miniMapGraphicPrefab = mapIcon;
        return surprise;
    }

    static SurpriseObject SurprisePrefab()
    {
        SurpriseObject surprise = Surprise(Prefab("SurpriseObject"));
        Wire(built);
        return surprise;
    }

    static TutorialView TutorialViewPrefab()
    {
        GameObject go = Prefab("TutorialView", typeof(RectTransform), typeof(TutorialView));
        // The child names give Wire objects to match by name, for the view's text and button
        // fields.
        Label("tutorialText", go);
        GameObject button = Press("OkayButton", go);
        Label("buttonText", button);
        Wire(built);
        return go.GetComponent<TutorialView>();
    }

    static ChatMessageRow ChatRowPrefab()
    {
        GameObject go = Prefab("ChatMessageRow", typeof(RectTransform), typeof(ChatMessageRow), typeof(LayoutElement));
        Label("mainText", go);
        Wire(built);
        return go.GetComponent<ChatMessageRow>();
    }

    static bl_IconItem MapButtonPrefab()
    {
        GameObject go = Prefab("MapButton", typeof(RectTransform), typeof(Image), typeof(bl_IconItem));
        // InfoText is assigned directly, since this prefab builder does not call Wire.
        go.GetComponent<bl_IconItem>().InfoText = Label("InfoText", go).GetComponent<Text>();
        return go.GetComponent<bl_IconItem>();
    }

    static BattleButton BattleButtonPrefab()
    {
        GameObject go = Prefab("BattleButton", typeof(RectTransform), typeof(Image), typeof(BattleButton));
        Label("levelText", go);
        // Three star groups numbered 1 to 3, each an empty-star image and a hidden filled-star
        // image.
        go.GetComponent<BattleButton>().stars = Enumerable.Range(1, 3).Select(i => new StarGroup
        {
            emptyStar = UI("Star" + i, go, typeof(Image)).GetComponent<Image>(),
            filledStar = Hidden(UI("FilledStar" + i, go, typeof(Image))).GetComponent<Image>()
        }).ToArray();
        Wire(built);
        return go.GetComponent<BattleButton>();
    }

    #endregion

    #region Scenes

    static void BuildSplash()
    {
        // The splash scene is only two objects, and no Wire pass runs for it.
        built = new List<GameObject>();
        Make("Splash", null, typeof(Splash));
        Make("FBTracker", null, typeof(FBTracker));
    }

    static void BuildGamePlay()
    {
        // A new built list for this scene, so the Wire at the end covers this scene's objects and
        // none of the prefabs registered earlier.
        built = new List<GameObject>();

        GameController controller = Make("GameController", null, typeof(GameController)).GetComponent<GameController>();
        Make("SoundManager", null, typeof(SoundManager));
        BuildCameraAndLights();
        BuildWorld();
        GameObject canvas = UI("Canvas", null);
        GameObject defaultUI = UI("defaultUI", canvas);
        Make("UI", defaultUI, typeof(UIController), typeof(UIHandler));
        GameObject gameUI = BuildGameUI(defaultUI, controller);
        GameObject menuUI = BuildMenu(defaultUI);
        // The game-over panel starts hidden. Its buttons call GameOverUI methods, and the restart
        // button passes "restart".
        GameObject gameOverUI = Hidden(UI("gameOverUI", defaultUI, typeof(GameOverUI)));
        GameOverUI gameOver = gameOverUI.GetComponent<GameOverUI>();
        Press("restartButton", gameOverUI, () => gameOver.OnRestartPressed("restart"));
        Press("moreGamesButton", gameOverUI, gameOver.OnShowMoreGamesPressed);
        Press("exitButton", gameOverUI, gameOver.OnExitPressed);
        Press("removeAdsButton", gameOverUI, gameOver.OnRemoveAdsPressed);
        // The reset-bosses button starts hidden, and its listener passes the button object itself
        // to the handler.
        GameObject resetBosses = Hidden(Press("resetBossesButton", gameOverUI));
        resetBosses.GetComponent<Button>().onClick.AddListener(() => gameOver.OnResetBossesPressed(resetBosses));
        GameObject editor = BuildCharacterEditor(canvas, controller);
        BuildPopup("popup", canvas, typeof(Popup));
        // The editor button goes on the main menu page, found by name. A click runs ShowEditScreen
        // and then opens the editor, in that order.
        Press("editorButton", menuUI.transform.Find("mainPageUI").gameObject, () => controller.ShowEditScreen(), () => editor.GetComponent<CharacterEditor>().OpenMe());
        GameObject miniMap = Hidden(UI("miniMap", canvas, typeof(bl_MiniMap)));
        UI("inGameMiniMapCanvasObj", canvas);
        // The joystick is anchored at (150,150); Host's drag command measures its pointer from
        // this position.
        UI("joystick", canvas, typeof(UIJoystick)).GetComponent<RectTransform>().anchoredPosition = new Vector2(150, 150);
        UI("arrow", canvas, typeof(BackAndForth)).GetComponent<BackAndForth>().pointB = new Vector3(0, 40, 0);
        Hidden(UI("fadeInfadeOut", canvas, typeof(Image), typeof(FadeInFadeOut)));
        GameObject matchPopup = Hidden(UI("matchMakerPopup", canvas, typeof(MatchMakerPopup)));
        Label("statusText", matchPopup);
        Hidden(Label("timerText", matchPopup));
        Hidden(Press("refreshButton", matchPopup, matchPopup.GetComponent<MatchMakerPopup>().OnRefreshPressed));
        Press("closeButton", matchPopup, matchPopup.GetComponent<MatchMakerPopup>().OnClosePressed);

        TutorialController tutorials = Make("TutorialController", null, typeof(TutorialController)).GetComponent<TutorialController>();
        // The tutorial keys match the names of the TutorialCheck objects built in this scene:
        // CallTutorial, CraftTutorial, BattlesTutorial and MapTutorial.
        tutorials.tutorialData = new[]
        {
            new TutorialData { key = "CraftTutorial", value = "Spend your points on magic spells." },
            new TutorialData { key = "BattlesTutorial", value = "Win a level with more than one star to open the next." },
            new TutorialData { key = "MapTutorial", value = "The map shows where everything is." },
            new TutorialData { key = "CallTutorial", value = "Call your family when enemies come." }
        };
        tutorials.tutorialViewPrefab = tutorialPrefab;
        tutorials.mainCanvasTransform = canvas.transform;
        Make("AmbushController", null, typeof(AmbushController));
        Make("FamilyController", null, typeof(FamilyController));
        Make("EffectsHandler", null, typeof(EffectsHandler));

        controller.menuUITransform = menuUI.transform;
        controller.miniMapUITransform = miniMap.transform;
        controller.gameUITransform = gameUI.transform;
        controller.gameOverUITransform = gameOverUI.transform;
        // The buttons are found by their child names under the game-over panel and cast to
        // RectTransform, which UI gave them.
        controller.restartButtonRectTransform = gameOverUI.transform.Find("restartButton") as RectTransform;
        controller.moreGamesButtonRectTransform = gameOverUI.transform.Find("moreGamesButton") as RectTransform;
        controller.removeAdsButtonRectTransform = gameOverUI.transform.Find("removeAdsButton") as RectTransform;
        controller.resetBossesRectTransform = resetBosses.transform as RectTransform;
        // The full map is looked up by path: the menu, then page_map, then fullMiniMap.
        controller.fullMiniMap = menuUI.transform.Find("page_map").Find("fullMiniMap").gameObject;
        // Runs last over every object of the scene and fills only the fields still unset after the
        // direct assignments above.
        Wire(built);
    }

    static void BuildCameraAndLights()
    {
        GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(KTCamera), typeof(splineMove), typeof(CameraLookAt));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 20, -12);
        camera.GetComponent<Camera>().orthographicSize = 30;
        // CameraLookAt starts disabled; the other camera scripts stay enabled.
        camera.GetComponent<CameraLookAt>().enabled = false;
        GameObject path = Make("cameraPath", null, typeof(PathManager));
        path.GetComponent<PathManager>().waypoints = new[] { At(Make("CameraPoint_1", path), 10, -10).transform, At(Make("CameraPoint_2", path), -10, -10).transform };
        camera.GetComponent<splineMove>().pathContainer = path.GetComponent<PathManager>();
        // The cutscene camera exists but starts disabled.
        Make("cutSceneCamera", null, typeof(Camera)).GetComponent<Camera>().enabled = false;
        Make("shadowsLight", null, typeof(Light));
        Make("playerExtraLight", null, typeof(Light), typeof(SmoothFollow));
    }

    /// <summary>The offline world: ground, spawn points, enemies, food, water, mushrooms, tasks and the rest.</summary>
    static void BuildWorld()
    {
        GameObject terrain = Make("Terrain", null);
        terrain.tag = "Terrain";
        // A 1000 by 2 by 1000 box with its center at y -1, so its top face lies at y 0, the height
        // At places objects on.
        Box<BoxCollider>(terrain, new Vector3(1000, 2, 1000), false).center = new Vector3(0, -1, 0);
        GameObject spawns = Make("spawnPoints", null);
        // Six player spawn points along x from -25 to 25 in steps of 10, at z -20.
        for (int i = 0; i < 6; i++)
            At(Make("SpawnPoint_" + (i + 1), spawns, typeof(PlayerSpawnPoint)), 10 * i - 25, -20);

        EnemyGenerator generator = Make("EnemyGenerator", null, typeof(EnemyGenerator)).GetComponent<EnemyGenerator>();
        // The generator uses the first four battle enemies' plain prefabs.
        generator.enemyPrefabs = battleEnemies.Take(4).Select(n => enemyPrefabs[n]).ToArray();
        generator.spawnPoints = new[] { At(Make("EnemySpawn_1", generator.gameObject), 0, 35).transform, At(Make("EnemySpawn_2", generator.gameObject), 120, 90).transform,
            At(Make("EnemySpawn_3", generator.gameObject), -120, 90).transform, At(Make("EnemySpawn_4", generator.gameObject), 90, -120).transform };
        generator.maxEnemies = 4;

        GameObject surprises = Make("SurpriseObjectController", null, typeof(SurpriseObjectController));
        // Eleven hidden surprises along x from -50 to 100 in steps of 15, at z 60, each with a
        // particle system.
        for (int i = 0; i < 11; i++)
        {
            Surprise(Hidden(At(Make("Surprise_" + (i + 1), surprises, typeof(ParticleSystem)), 15 * i - 50, 60)));
        }
        SurpriseObjectController surpriseController = surprises.GetComponent<SurpriseObjectController>();
        surpriseController.surpriseObjPrefab = surprisePrefab;
        // One SurpriseData per SurpriseItemType value, each with the three giant prefabs, the
        // nymph prefab and a val of 2000.
        surpriseController.surprisesData = Enum.GetValues(typeof(SurpriseItemType)).Cast<SurpriseItemType>().Select(type => new SurpriseData(type)
        {
            enemies = Enumerable.Range(0, 3).Select(i => enemyPrefabs["Giant" + (Constants.EnemyBossType)i]).ToArray(),
            nymph = nymphPrefab,
            val = 2000
        }).ToArray();

        BattlesController battles = Make("BattlesController", null, typeof(BattlesController)).GetComponent<BattlesController>();
        // Twelve wave groups, for levels L from 1 to 12. Each level has 1 + (L-1)/4 waves by
        // integer division: one for levels 1 to 4, two for 5 to 8, three for 9 to 12.
        battles.waveGroups = Enumerable.Range(1, 12).Select(level => new WaveGroup
        {
            waves = Enumerable.Range(0, 1 + (level - 1) / 4).Select(w => new WaveData
            {
                enemyDatas = new[] { level - 1, level + w }.Select(i => new EnemyData { prefab = enemyPrefabs[battleEnemies[i % 8]], maxCount = 1 + (level - 1) / 4 }).ToArray()
            }).ToArray()
        }).ToArray();

        GameObject matchMaker = Make("PhotonMatchMaker", null, typeof(PhotonMatchMaker), typeof(NetworkEnemyGenerator), typeof(NetworkFoodConfigurer));
        Label("logText", matchMaker);
        NetworkEnemyGenerator networkGenerator = matchMaker.GetComponent<NetworkEnemyGenerator>();
        networkGenerator.maxNormalEnemies = 4;
        // Three giant spawn points at x -100, 0 and 100, at z 150.
        networkGenerator.giantSpawnPoints = Enumerable.Range(0, 3).Select(i => At(Make("GiantSpawn_" + (i + 1), matchMaker), 100 * i - 100, 150).transform).ToArray();
        // An empty array still counts as unset for Wire, which refills a Transform array with
        // another empty one.
        networkGenerator.giantSpawnNearerPoints = new Transform[0];

        GameObject food = Make("foodItemsParent", null);
        for (int i = 0; i < 2; i++)
        {
            // Two pieces of meat at x -20, z 10 and 20, each with a trigger box and a red map
            // icon.
            GameObject meat = At(Make("Meat_" + (i + 1), food, typeof(Food), typeof(Rigidbody), typeof(PhotonView)), -20, 10 + 10 * i);
            Box<BoxCollider>(meat, Vector3.one, true);
            MapItem(meat, "map_red");
        }
        Box<BoxCollider>(At(Make("Water", null, typeof(Water)), 30, 0), new Vector3(10, 1, 10), true);

        // Mushrooms and giant bosses are built under parents that start hidden.
        GameObject magicItems = Hidden(Make("magicItemsParent", null));
        for (int i = 0; i < 3; i++)
        {
            GameObject mushroom = At(Make("Mushroom_" + (i + 1), magicItems, typeof(Mushroom), typeof(SphereCollider)), -30, -5 - 10 * i);
            mushroom.GetComponent<SphereCollider>().isTrigger = true;
            MapItem(mushroom, "map_mushroom");
        }
        GameObject giants = Hidden(Make("giantBossesParent", null));
        for (int i = 0; i < 3; i++)
        {
            foreach (Constants.EnemyType kind in new[] { Constants.EnemyType.kEnemyBoss, Constants.EnemyType.kEnemyClan })
            {
                // Each name joins the boss type's name with "Boss" or "Clan". Bosses stand at z
                // 200 and clans at z -200, at x -150, 0 and 150 by type.
                GameObject boss = At(Make((Constants.EnemyBossType)i + (kind == Constants.EnemyType.kEnemyBoss ? "Boss" : "Clan"), giants), 150 * i - 150, kind == Constants.EnemyType.kEnemyBoss ? 200 : -200);
                // Here the reward is given directly as 2000, not derived from the health of 200.
                Fighter(boss, kind, i, 200, 2000);
            }
        }

        BuildTask("Task_1", 1, -1, 1, 0, 50);
        BuildTask("MiniTask_1", 2, 1, 2, 20, 50);
        BuildTask("MiniTask_2", 2, 2, 2, 40, 50);
        for (int i = 0; i < 2; i++)
        {
            // Two parents at x 10 and 20, z -10, each with a trigger sphere and parentIndex 1 or
            // 2.
            GameObject parent = At(Make("Parent_" + (i + 1), null, typeof(Parent), typeof(SphereCollider)), 10 + 10 * i, -10);
            parent.GetComponent<SphereCollider>().isTrigger = true;
            parent.GetComponent<Parent>().parentIndex = i + 1;
            Make("model", parent, typeof(Animator));
            parent.GetComponent<Parent>().myRenderer = new Renderer[] { Make("Body", parent, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>() };
        }
        GameObject wizard = At(Make("Wizard", null, typeof(Wizard), typeof(ParticleSystem)), 40, 5);
        Box<BoxCollider>(wizard, new Vector3(2, 2, 2), false);
        Make("WizardModel", wizard, typeof(MeshRenderer), typeof(Animator));
        WiseObject wise = At(Make("WiseObject", null, typeof(WiseObject)), -40, 5).GetComponent<WiseObject>();
        Box<BoxCollider>(wise.gameObject, new Vector3(2, 2, 2), true);
        wise.messages = new[] { "Water keeps you going.", "Eat what you defeat.", "Your family answers your call." };
        wise.graphicPrefab = mapIcon;
        GameObject trunk = At(Make("Trunk", null, typeof(Trunk), typeof(Rigidbody), typeof(AudioSource), typeof(MeshRenderer)), 0, -30);
        Box<BoxCollider>(trunk, new Vector3(4, 1, 1), false);
        trunk.GetComponent<AudioSource>().clip = new AudioClip { name = "TrunkHit" };
        GameObject rock = At(Make("Rock", null, typeof(WakeOnTouch), typeof(Rigidbody)), 5, -30);
        Box<BoxCollider>(rock, Vector3.one, false);
        // The rock wakes on touch without activating its children and resets its placement.
        rock.GetComponent<WakeOnTouch>().activateChildren = false;
        rock.GetComponent<WakeOnTouch>().resetPlacement = true;
        GameObject treasure = At(Make("Treasure", null, typeof(ShowItems)), -10, -30);
        Hidden(Make("Gem_1", treasure));
        Hidden(Make("Gem_2", treasure));

        GameObject flyover = Make("Flyover", null, typeof(CameraInputDemo), typeof(splineMove), typeof(PathManager));
        flyover.GetComponent<PathManager>().waypoints = new[] { At(Make("FlyoverPoint", flyover), 0, 100).transform };
        flyover.GetComponent<splineMove>().pathContainer = flyover.GetComponent<PathManager>();
        GameObject blast = At(Make("BlastTrigger", null, typeof(SWS.EventCollisionTrigger)), 60, -60);
        Box<BoxCollider>(blast, new Vector3(2, 2, 2), true);
        blast.GetComponent<SWS.EventCollisionTrigger>().myEvent = new UnityEngine.Events.UnityEvent();
        // The blast trigger's event calls ApplyForce with 50 on the same trigger.
        blast.GetComponent<SWS.EventCollisionTrigger>().myEvent.AddListener(() => blast.GetComponent<SWS.EventCollisionTrigger>().ApplyForce(50));
        GameObject walker = At(Make("Walker", null, typeof(navMove), typeof(UnityEngine.AI.NavMeshAgent), typeof(Rigidbody)), 62, -60);
        Box<BoxCollider>(walker, Vector3.one, true);
    }

    static void BuildTask(string name, int taskNumber, int miniTaskNumber, int maxMiniTasks, float x, float z)
    {
        GameObject go = At(Make(name, null, typeof(Task)), x, z);
        Box<BoxCollider>(go, new Vector3(2, 2, 2), true);
        Make("particleEffect", go, typeof(ParticleSystem));
        Task task = go.GetComponent<Task>();
        task.taskNumber = taskNumber;
        task.miniTaskNumber = miniTaskNumber;
        task.maxMiniTasks = maxMiniTasks;
        // A miniTaskNumber of -1 picks the den text; any other value picks the cubs text.
        task.taskText = miniTaskNumber == -1 ? "You found the old den!" : "You found all the lost cubs!";
        task.hideGameObjectOnCompletion = true;
        MapItem(go, "book");
    }

    static GameObject BuildGameUI(GameObject parent, GameController controller)
    {
        // The HUD starts hidden, while the messages panel goes under the parent rather than the
        // HUD.
        GameObject gameUI = Hidden(UI("gameUI", parent, typeof(GameUI)));
        GameUI hud = gameUI.GetComponent<GameUI>();
        GameObject messages = UI("messagesPanel", parent, typeof(UIMessagesPanel));
        foreach (string text in new[] { "messageText", "helpText", "instructionsText", "adText" })
            Label(text, messages);
        // These object names match the GameUI fields that Wire fills by name and that Host's
        // screen command prints.
        foreach (string slider in new[] { "healthSlider", "thirstSlider", "hungerSlider" })
            UI(slider, gameUI, typeof(UIProgressBar), typeof(KTSlider));
        foreach (string bar in new[] { "eatProgressBar", "staminaSlider" })
            UI(bar, gameUI, typeof(UIProgressBar));
        GameObject level = UI("levelProgressSlider", gameUI, typeof(LevelUpProgressBar));
        Label("levelNumberText", level);
        Label("percantageText", level);
        foreach (string text in new[] { "scoreText", "levelTexts", "currencyText", "leaderboardText", "pointsCollectedUI" })
            Label(text, gameUI);
        Hidden(Label("timeText", gameUI));
        Press("invincibilityButton", gameUI, hud.OnInvincibilityPressed);
        Press("iceBallButton", gameUI, hud.OnIceBallPressed);
        Press("fireballButton", gameUI, hud.OnFireballPressed);
        Press("lighteningButton", gameUI, hud.OnLighteningPressed);
        Press("healthButton", gameUI, hud.OnHealthPressed);
        Press("poisonButton", gameUI, hud.OnPoisonPressed);
        Press("plasmaButton", gameUI, hud.OnPlasmaPressed);
        Press("superButton", gameUI, hud.OnSuperPressed);
        // The drink, eat and run buttons are the ones Host's hold command presses and releases
        // through their triggers.
        Hold("drinkButton", gameUI, hud.OnDrinkButtonPressed, hud.OnDrinkButtonReleased);
        Hold("eatButton", gameUI, hud.OnEatPressed, hud.OnEatReleased);
        Hold("runButton", gameUI, hud.OnDoubleRunPressed, hud.OnDoubleRunReleased);
        Press("meResetBossesButton", gameUI);
        Press("pickUpButton", gameUI, hud.OnPickUpPressed);
        Press("dropButton", gameUI, hud.OnDropDownPressed);
        Press("questsButton", gameUI);
        Press("callButton", gameUI, hud.OnCallPressed);
        Press("gameQuitButton", gameUI, () => hud.gameQuitPopup.ShowPopup());
        Press("chatButton", gameUI, hud.OnChatPressed);
        Press("attackButton", gameUI, hud.OnAttackPressed);
        Press("jumpButton", gameUI, hud.OnJumpPressed);
        Press("menuButton", gameUI, hud.OnMenuPressed);
        Press("mapButton", gameUI, controller.MapPressed);
        // The call tutorial sits under the call button and pauses the game.
        UI("CallTutorial", gameUI.transform.Find("callButton").gameObject, typeof(TutorialCheck)).GetComponent<TutorialCheck>().shouldPauseGame = true;
        // The pick-up and drop buttons are hidden after creation, found by their names.
        Hidden(gameUI.transform.Find("pickUpButton").gameObject);
        Hidden(gameUI.transform.Find("dropButton").gameObject);
        GameObject chat = Hidden(UI("chatPanel", gameUI, typeof(ChatUIPanel)));
        ChatUIPanel chatPanel = chat.GetComponent<ChatUIPanel>();
        chatPanel.rowPrefab = chatRowPrefab;
        Press("sendButton", chat, chatPanel.SendButtonPressed);
        InputField input = UI("inputField", chat, typeof(InputField)).GetComponent<InputField>();
        // Host's type command sets the text and then invokes onEndEdit, so both of these listeners
        // are reached.
        input.onValueChanged.AddListener(chatPanel.OnInputFieldValueChanged);
        input.onEndEdit.AddListener(chatPanel.OnInputFieldEditingEnd);
        GameObject counter = UI("counterParentObj", chat);
        Label("counterText", counter);
        UI("contentRect", UI("chatScroll", chat));
        BuildPopup("twoButtonPopup", gameUI, typeof(TwoButtonPopup));
        GameQuit quit = UI("gameQuitPopup", gameUI, typeof(GameQuit)).GetComponent<GameQuit>();
        GameObject exit = Hidden(UI("exitPopup", quit.gameObject));
        Press("yesButton", exit, quit.YesPressed);
        Press("noButton", exit, quit.NoPressed);
        return gameUI;
    }

    static GameObject BuildPopup(string name, GameObject parent, Type type)
    {
        GameObject popup = Hidden(UI(name, parent, type));
        // shown is whatever Popup component the given type added, and the buttons below bind to
        // its methods.
        Popup shown = popup.GetComponent<Popup>();
        Label("messageLabel", popup);
        // A two-button popup gets yes and no buttons; any other type gets one OK button named
        // "button".
        if (type == typeof(TwoButtonPopup))
        {
            Press("yesButton", popup, shown.YesButtonClicked);
            Press("noButton", popup, shown.NoButtonClicked);
        }
        else
            Press("button", popup, shown.OkButtonClicked);
        return popup;
    }

    static GameObject BuildMenu(GameObject parent)
    {
        GameObject menu = UI("menuUI", parent, typeof(MenuUI));
        string[] pageNames = { "mainPageUI", "craftItemsUI", "getPointsUI", "battleItems", "page_map", "scores", "settings", "moreGames" };
        GameObject bar = UI("bottomToggleGroup", menu, typeof(ToggleGroup), typeof(BottomToggleGroup));
        GameObject[] pages = new GameObject[pageNames.Length];
        for (int i = 0; i < pageNames.Length; i++)
        {
            // Index 4 is named mapToggle and index 7 moreGamesToggle; the rest are the page name
            // plus "Toggle", for example settingsToggle, which is looked up further down.
            Toggle toggle = UI(i == 4 ? "mapToggle" : i == 7 ? "moreGamesToggle" : pageNames[i] + "Toggle", bar, typeof(Toggle)).GetComponent<Toggle>();
            toggle.group = bar.GetComponent<ToggleGroup>();
            // Only the first page's toggle starts on.
            toggle.isOn = i == 0;
            pages[i] = UI(pageNames[i], menu);
        }
        bar.GetComponent<BottomToggleGroup>().pages = pages;

        MenuUI menuUI = menu.GetComponent<MenuUI>();
        pages[0].AddComponent<MainPageUI>();
        Press("playOfflineButton", pages[0], menuUI.PlayOfflineGame);
        Press("playOnlineButton", pages[0], menuUI.PlayOnlineGame);
        Hidden(Press("resumeButton", pages[0], menuUI.OnResumePressed));
        GameObject ranking = Press("rankingButton", pages[0], () => pages[5].GetComponent<ScoringController>().OnRankingPressed());
        ranking.AddComponent<RankingButton>();
        Label("mainText", ranking, "Ranking");

        pages[1].AddComponent<CraftItemsUI>();
        Label("totalAdventurePointsText", pages[1]);
        UI("CraftTutorial", pages[1], typeof(TutorialCheck));
        // Indexed by MagicType's integer value; it holds eight entries.
        int[] unlockLevels = { 1, 1, 2, 3, 1, 4, 5, 6 };
        foreach (MagicType magicType in Enum.GetValues(typeof(MagicType)))
        {
            GameObject spell = Press("Magic_" + magicType, pages[1]);
            MagicSpellButton button = spell.AddComponent<MagicSpellButton>();
            spell.GetComponent<Button>().onClick.AddListener(button.OnPurchasePressed);
            button.magicType = magicType;
            button.unlockLevel = unlockLevels[(int)magicType];
            // The price is 1000 plus 500 per index, so the magic type at index 3 costs 2500.
            button.purchasePrice = 1000 + 500 * (int)magicType;
            button.purchaseCount = 2;
            Label("priceText", spell);
            Label("countText", UI("countParent", spell));
            Label("unlockLevelText", UI("lockParent", spell));
        }

        GetPointsUI points = pages[2].AddComponent<GetPointsUI>();
        foreach (string text in new[] { "adventurePointsText", "freeVideoBonusPointsText", "inAppButton1Text", "inAppButton2Text", "inAppButton3Text" })
            Label(text, pages[2]);
        string[] packs = { "pack1Button", "pack2Button", "pack3Button", "valuePackButton" };
        Action[] purchases = { points.OnPurchaseInApp1, points.OnPurchaseInApp2, points.OnPurchaseInApp3, points.OnPurchaseInAppSpecial };
        // Each pack button pairs with the purchase at the same index and gets an InAppButton and a
        // priceText label.
        for (int i = 0; i < packs.Length; i++)
            Label("priceText", Press(packs[i], pages[2], purchases[i]).AddComponent<InAppButton>().gameObject);
        Press("freeVideoButton", pages[2], points.OnShowRewardedVideoPressed);

        pages[3].AddComponent<BattleItems>().battleButtonPrefab = battleButtonPrefab;
        UI("buttonsParentTransform", pages[3]);
        UI("BattlesTutorial", pages[3], typeof(TutorialCheck));

        GameObject fullMap = UI("fullMiniMap", pages[4], typeof(FullScreenMap));
        fullMap.GetComponent<FullScreenMap>().buttonItemPrefab = mapButtonPrefab;
        UI("iconsParent", fullMap);
        UI("playerIconRect", fullMap, typeof(Image));
        GameObject mapCamera = Make("fullScreenMapCamera", fullMap, typeof(Camera));
        mapCamera.transform.position = new Vector3(0, 300, 0);
        mapCamera.GetComponent<Camera>().orthographicSize = 300;
        UI("MapTutorial", pages[4], typeof(TutorialCheck));
        bar.GetComponent<BottomToggleGroup>().miniFullMap = fullMap;

        pages[5].AddComponent<ScoringController>();
        foreach (string text in new[] { "lastScoreText", "bestScoreText", "totalVictoriesText" })
            Label(text, pages[5]);
        Label("newScoreText", pages[5], "NEW").AddComponent<ScaleInOut>();

        QualityButton quality = pages[6].AddComponent<QualityButton>();
        // Turning the settings toggle on calls SetQualityLevel; turning it off does nothing.
        bar.transform.Find("settingsToggle").GetComponent<Toggle>().onValueChanged.AddListener(isOn => { if (isOn) quality.SetQualityLevel(); });
        GameObject qualities = UI("qualities", pages[6], typeof(ToggleGroup));
        Action[] pressed = { quality.LowPressed, quality.MediumPressed, quality.HighPressed };
        string[] qualityNames = { "lowToggle", "mediumToggle", "highToggle" };
        for (int i = 0; i < qualityNames.Length; i++)
        {
            Toggle toggle = UI(qualityNames[i], qualities, typeof(Toggle)).GetComponent<Toggle>();
            toggle.group = qualities.GetComponent<ToggleGroup>();
            // The action is copied into a loop-local, so each listener keeps its own action
            // instead of capturing the shared loop index.
            Action press = pressed[i];
            toggle.onValueChanged.AddListener(isOn => { if (isOn) press(); });
        }

        Label("moreGamesText", pages[7], "More games are coming.");
        // Pages 1 to 7 are deactivated only after they are filled, leaving only the main page
        // active.
        foreach (GameObject page in pages.Skip(1))
            page.SetActive(false);
        BuildPopup("twoButtonPopup", menu, typeof(TwoButtonPopup));
        return menu;
    }

    static GameObject BuildCharacterEditor(GameObject parent, GameController controller)
    {
        GameObject editorObject = Hidden(UI("characterEditor", parent, typeof(CharacterEditor)));
        CharacterEditor editor = editorObject.GetComponent<CharacterEditor>();
        GameObject characters = UI("characterToggleGroup", editorObject, typeof(ToggleGroup));
        List<Toggle> characterToggles = new[] { "main", "mate", "family", "family_2", "offspring" }.Select(n => UI(n, characters, typeof(Toggle)).GetComponent<Toggle>()).ToList();
        editor.mainCharacterToggle = characterToggles[0];
        editor.mainCharacterFamilyToggles = characterToggles.Skip(1).ToArray();
        GameObject types = UI("typeToggleGroup", editorObject, typeof(ToggleGroup));
        List<Toggle> typeToggles = new[] { "TextureToggle", "TatooToggle", "CallToggle" }.Select(n => UI(n, types, typeof(Toggle)).GetComponent<Toggle>()).ToList();
        // The initial toggles are switched on before any group or listener is attached, so setting
        // them fires no editor handler.
        characterToggles[0].isOn = true;
        typeToggles[0].isOn = true;
        foreach (Toggle toggle in characterToggles)
        {
            toggle.group = characters.GetComponent<ToggleGroup>();
            toggle.onValueChanged.AddListener(isOn => { if (isOn) editor.OnCharacterTogglePressed(); });
        }
        foreach (Toggle toggle in typeToggles)
        {
            toggle.group = types.GetComponent<ToggleGroup>();
            toggle.onValueChanged.AddListener(isOn => { if (isOn) editor.OnTypeTogglePressed(); });
        }
        GameObject options = UI("optionsGroup", editorObject, typeof(ToggleGroup));
        // Six option toggles share one group, each with an icon and a lock mark.
        for (int i = 0; i < 6; i++)
        {
            GameObject option = UI("Option_" + i, options, typeof(KTToggle));
            option.GetComponent<Toggle>().group = options.GetComponent<ToggleGroup>();
            UI("icon", option, typeof(Image));
            UI("lockMark", option);
        }
        editor.callButtonSprites = Enumerable.Range(0, 3).Select(i => new Sprite { name = "CallButton_" + i }).ToArray();
        editor.babyItems = new GameObject[0];
        Label("priceText", Press("purchaseButton", editorObject, editor.PurchaseButtonPressed));
        Label("currencyText", editorObject);
        // The done button hides the editor, calls DonePressed, then calls HideEditScreen; the
        // close button does the same without DonePressed.
        Press("doneButton", editorObject, () => editorObject.SetActive(false), editor.DonePressed, () => controller.HideEditScreen());
        Press("closeButton", editorObject, () => editorObject.SetActive(false), () => controller.HideEditScreen());
        UI("characterAnimatorParentTransform", editorObject);
        Make("characterLight", editorObject, typeof(Light));
        // The controller gets its editor directly, ahead of the scene's Wire pass.
        controller.characterEditor = editor;
        return editorObject;
    }

    /// <summary>A cutscene: story 1 has two characters, three captions and a middle caption.</summary>
    static void BuildCutScene()
    {
        built = new List<GameObject>();
        CutSceneController cutScene = Make("CutSceneController", null, typeof(CutSceneController), typeof(AudioSource)).GetComponent<CutSceneController>();
        GameObject canvas = UI("Canvas", null);
        Hidden(UI("fadeUI", canvas, typeof(Image), typeof(FadeInFadeOut)));
        Label("messageText", canvas);
        Label("messageMiddleText", canvas);
        UI("badgeImage", canvas, typeof(Image)).GetComponent<Image>().sprite = new Sprite { texture = new Texture2D(512, 512) };
        BuildPopup("popup", canvas, typeof(TwoButtonPopup));
        // Both characters start hidden; only the second gets the take-away scene type and the
        // fairy-advice animation.
        CutSceneCharacter[] characters = Enumerable.Range(1, 2).Select(i => Hidden(Make("Character_" + i, null, typeof(CutSceneCharacter), typeof(Animator))).GetComponent<CutSceneCharacter>()).ToArray();
        characters[0].walkTime = 1;
        characters[1].sceneType = CutSceneType.kTakeAway;
        characters[1].animType = AnimType.kFairyAdvice;
        cutScene.characterGroups = new[]
        {
            new CutSceneCharacterGroup
            {
                // Story 1 is the number Host's load command passes for a cutscene.
                storyNumber = 1,
                characters = characters,
                messages = new[]
                {
                    new CutSceneMessage { message = "CharacterName wakes in the forest.", showDelay = 0.5f },
                    new CutSceneMessage { message = "The fairy speaks to CharacterName.", showDelay = 0.5f }
                },
                middleMessage = new CutSceneMessage { message = "Far away, CharacterName's family waits.", showDelay = 2f },
                middleMessageClip = new AudioClip { name = "MiddleClip" },
                soundClip = new AudioClip { name = "StoryClip" }
            }
        };
        Wire(built);
    }

    /// <summary>A director cutscene: story 1 runs three seconds and its timeline ends by loading the game scene.</summary>
    static void BuildDirectorCutScene()
    {
        built = new List<GameObject>();
        DirectorCutSceneController director = Make("DirectorCutSceneController", null, typeof(DirectorCutSceneController)).GetComponent<DirectorCutSceneController>();
        Cutscene cutscene = Make("Cutscene_1", null, typeof(Cutscene)).GetComponent<Cutscene>();
        cutscene.Duration = 3;
        // Finishing the timeline loads GamePlayScene; this builder runs no Wire pass.
        cutscene.CutsceneFinished += () => UnityEngine.SceneManagement.SceneManager.LoadScene("GamePlayScene");
        director.cutScenes = new[] { new CutSceneGroup { storyNumber = 1, cutScene = cutscene } };
    }

    #endregion
}
