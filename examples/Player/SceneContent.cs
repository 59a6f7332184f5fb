using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NorleRia;
using NorleRia.Boutique;
using NorleRia.Boutique.Hints;
using NorleRia.Boutique.Payoff;
using NorleRia.Boutique.UpgradeSystem;
using NorleRia.Dressup;
using NorleRia.Dressup.Body;
using NorleRia.Dressup.Clothing;
using NorleRia.Inventory;
using Newtonsoft.Json.Linq;
using NorleRia.Dressup.Clothing.ClothingCreator;
using TelraTia.LandanoAnimations;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene files and prefabs are not written: a loaded view scene is given what it holds in the
/// game, a GameObject named after the scene with the view class of that name, whose serialized
/// references are new child objects (filled the same way, a few levels deep; a list of parts holds
/// three), and the layout its scene file sets (the boutique's camera, context, states, client
/// anchors and hints; the clothing creator's view, steps and character). The prefabs the code
/// loads are built the same way. Layout only: no game rule is played here.
/// </summary>
public static class SceneContent
{
    private const int LIST_LENGTH = 3;
    private const int MAX_DEPTH = 6;

    /// <summary>
    /// Puts the scene's view into an empty scene; when the game has no view class of the scene's
    /// name, the fallback type, or nothing when it is null.
    /// </summary>
    public static void PutViewInScene(Scene scene, Type fallbackType)
    {
        var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == scene.name && typeof(View).IsAssignableFrom(t)) ?? fallbackType;
        if (type != null && scene.GetRootGameObjects().Length == 0)
        {
            var go = new GameObject(scene.name);
            SceneManager.MoveGameObjectToScene(go, scene);
            if (type == typeof(DressUpView))
            {
                AddDressUpStates(go);
            }
            if (type == typeof(DressUpView) || type == typeof(SocialFeedView) || type == typeof(NorleRia.ClientPopup.ClientPopupView) || type == typeof(Landano.LegalRequirements.Popup.LegalView))
            {
                AddMainCamera(scene);
            }
            Build(go, type, 0);
            if (type == typeof(BoutiqueView))
            {
                LayOutBoutique(go);
            }
            if (type == typeof(NorleRia.DebugMenu.DebugMenuView))
            {
                LayOutDebugMenu(go);
            }
            if (type == typeof(DressUpView))
            {
                LayOutDressUp(go);
            }
            if (type == typeof(ClientSocialPostView))
            {
                LayOutClientSocialPost(go);
            }
            if (type == typeof(SocialFeedView))
            {
                LayOutSocialFeed(go);
            }
        }
    }

    /// <summary>
    /// Puts the engine prefabs the game loads where Resources finds them, under an inactive
    /// holder as assets are kept out of the scene: the benchmark runner and the character.
    /// </summary>
    public static void AddPrefabs()
    {
        AddLoadingScreen();
        var runner = new GameObject("BenchmarkRunner");
        runner.transform.SetParent(AddCharacterPrefab(), false);
        Resources.Add("Prefabs/Benchmark/BenchmarkRunner", runner.AddComponent<NorleRia.Benchmarking.BenchmarkRunner>());
    }

    /// <summary>
    /// Gives the flow manager of scene 0 its loading screen prefab, kept under an inactive holder.
    /// </summary>
    public static void AddLoadingScreen()
    {
        var prefabs = new GameObject("LoadingScreenPrefab");
        prefabs.SetActive(false);
        FlowManager.Instance.LoadingScreenPrefab = Part<LoadingScreen>(prefabs, "LoadingScreen");
    }

    /// <summary>
    /// Puts the character prefab and the sticker mask pool where the character pool loads them
    /// from, and the sprite of a piece's decorations where the character loads it; returns the
    /// inactive holder of the prefabs.
    /// </summary>
    public static Transform AddCharacterPrefab()
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Resources.Add("Prefabs/CharacterPrefab", BuildCharacter(prefabs.transform).gameObject);
        Resources.Add("Prefabs/Character/StickerMaskPool", Build(Part<Transform>(prefabs, "StickerMaskPool").gameObject, typeof(NorleRia.Dressup.Clothing.StickerMaskPool), 1).gameObject);
        Resources.Add("Prefabs/AssetLoader/SpritePrefab", Sprite(prefabs, "SpritePrefab").gameObject);
        return prefabs.transform;
    }

    /// <summary>
    /// A character as its prefab holds it: clothing anchors for tops, bottoms and hats, each on
    /// the skin part it covers, two hair styles, eyes with two pupils, two shadows, skin and hair
    /// colour parts, the dress underwear and the animator of its sprites with its clips (idle, a
    /// dress-up reaction per body part and mood, a payoff per mood, happy, neutral and funky photo
    /// poses).
    /// </summary>
    public static CharacterPartCache BuildCharacter(Transform parent)
    {
        var root = new GameObject("Character");
        root.transform.SetParent(parent, false);
        var cache = root.AddComponent<CharacterPartCache>();
        var clothing = new ClothingTypeDataDictionary();
        foreach (var anchor in new[] { ("TOP", 2), ("BOTTOM", 1), ("HAT", 1) })
        {
            var type = new sClothingTypeData();
            type.Initialize();
            var skin = Part<LandanoAnimationCurveSprite>(root, anchor.Item1 + "_S_child").gameObject;
            type.Anchors.Add(new sClothingAnchorData { m_Part = anchor.Item2, m_GreyscaleSprite = Part<AtlasSprite>(skin, anchor.Item1 + "_G"), m_NonGreyscaleSprite = Part<AtlasSprite>(skin, anchor.Item1) });
            clothing.Add(anchor.Item1, type);
        }
        var features = new BodyFeatureDataDictionary();
        foreach (var feature in new[] { ("HS", new[] { "V01", "V02" }), ("EY", new[] { "V01" }), ("PU", new[] { "V01", "V02" }), ("SHADOW", new[] { "V01", "V02" }) })
        {
            var type = new sTypeData();
            type.Initialize();
            foreach (string key in feature.Item2)
            {
                type.Variations.Add(key, Variation(root, feature.Item1 + key));
            }
            features.Add(feature.Item1, type);
        }
        var colours = new ColouredPartsDictionary();
        foreach (var part in new[] { CharacterUtilities.eColourRampPart.SKIN, CharacterUtilities.eColourRampPart.HAIR })
        {
            colours.Add(part, new sGreyscaleParts { GreyscalePieces = new List<LandanoAnimationCurveSprite> { Part<LandanoAnimationCurveSprite>(root, part.ToString()) } });
        }
        var underwear = new UnderwearDataDictionary { { "DRESS", Variation(root, "UD") } };
        var animator = Part<LandanoAnimator>(root, "Animator");
        var reactions = new[] { "Arms", "Body", "Bottom", "Head", "Necklace", "Purse" }.SelectMany(x => new[] { "_Happy", "_Neutral", "_Unhappy" }.Select(r => "InGame_" + x + r));
        var poses = new[] { "Pose_01", "Pose_02", "Pose_03" }.SelectMany(x => new[] { x + "_Happy", x + "_Neutral" });
        animator.AllAnimations.AddRange(reactions.Concat(poses).Concat(new[] { "Idle_01", "Payoff_Neutral", "Payoff_Happy", "Payoff_VeryHappy", "Pose_Funky" }).Select(x => new AnimationClip { name = x, length = 1f }));
        SetField(animator, "m_Root", animator.gameObject);
        cache.Initialize(clothing, features, colours, underwear, Part<Transform>(root, "Resize_child"), root.GetComponentsInChildren<Transform>(), animator);
        SetField(root.AddComponent<Character>(), "m_PartCache", cache);
        root.AddComponent<CharacterAnimationComponent>();
        return cache;
    }

    /// <summary>
    /// The boutique's scene: its camera, the top bar (back, ads and gift buttons, fame and rank
    /// texts, fame bar) and the view's phone with its button, both kept over the scenes after it,
    /// the debug menu's button, and beside the view its context with the states, three client
    /// anchors and the tutorial's anchor, and a hint on each side of the screen.
    /// </summary>
    private static void LayOutBoutique(GameObject view)
    {
        var camera = AddMainCamera(view.scene);
        camera.orthographicSize = 500f;
        camera.transform.position = new Vector3(0f, 0f, -1000f);

        var topBar = new GameObject("TopBarManager");
        SceneManager.MoveGameObjectToScene(topBar, view.scene);
        topBar.SetActive(false);
        var topBarManager = topBar.AddComponent<TopBarManager>();
        foreach (string part in new[] { "m_BackButton", "m_AdsButton", "m_GiftButton", "m_FameText", "m_RankText", "m_FameBar" })
        {
            SetField(topBarManager, part, BuildPart(topBar, part, FindField(topBarManager, part).FieldType, 1));
        }
        topBar.SetActive(true);
        AddDebugMenuButton(view);
        var phone = GetField<GameObject>(view.GetComponent<BoutiqueView>(), "m_Cellphone");
        phone.transform.SetParent(null, false);
        Build(phone, typeof(CellphoneAnimator), 1);

        var contextObject = new GameObject("BoutiqueContext");
        contextObject.transform.SetParent(view.transform, false);
        contextObject.SetActive(false);
        var states = new (string, Type, string)[]
        {
            (eBoutiqueStateId.START_STATE, typeof(BoutiqueStartState), eBoutiqueStateId.NEW_CLIENT_STATE),
            (eBoutiqueStateId.NEW_CLIENT_STATE, typeof(BoutiqueNewClientState), eBoutiqueStateId.IDLE_STATE),
            (eBoutiqueStateId.IDLE_STATE, typeof(BoutiqueIdleState), null),
            (eBoutiqueStateId.PAYOFF_AD_REWARD_STATE, typeof(BoutiqueAdRewardState), eBoutiqueStateId.IDLE_STATE),
            (eBoutiqueStateId.PAYOFF_SOCIAL_POST_STATE, typeof(BoutiqueSocialPostState), eBoutiqueStateId.PAYOFF_POPUP_STATE),
            (eBoutiqueStateId.PAYOFF_POPUP_STATE, typeof(BoutiquePayoffPopupState), eBoutiqueStateId.PAYOFF_REWARD_STATE),
            (eBoutiqueStateId.PAYOFF_REWARD_STATE, typeof(BoutiquePayoffRewardState), eBoutiqueStateId.PAYOFF_POPUP_STATE),
            (eBoutiqueStateId.PAYOFF_REMAINING_FAME_STATE, typeof(BoutiqueRemainingFameState), eBoutiqueStateId.NEW_CLIENT_STATE),
        };
        foreach (var state in states)
        {
            var stateObject = new GameObject(state.Item1);
            stateObject.transform.SetParent(contextObject.transform, false);
            var boutiqueState = (BoutiqueState)Build(stateObject, state.Item2, 1);
            boutiqueState.m_BoutiqueStateId = state.Item1;
            boutiqueState.m_NextBoutiqueStateId = state.Item3;
        }
        LayOutPayoff(view, contextObject.GetComponentInChildren<BoutiquePayoffPopupState>(true), typeof(BaseBoutiquePayoffContext));
        LayOutPayoff(view, contextObject.GetComponentInChildren<BoutiqueAdRewardState>(true), typeof(BoutiqueAdRewardPayoffContext));
        var context = (BoutiqueContext)Build(contextObject, typeof(BoutiqueContext), 0);
        LayOutUpgrades(context);

        var clients = context.ClientController;
        var anchors = GetField<List<ClientAnchor>>(clients, "m_ClientAnchors");
        for (int i = 0; i < anchors.Count; i++)
        {
            anchors[i].name = "ClientAnchor" + (i + 1);
            anchors[i].transform.localPosition = new Vector3(-900f + 600f * i, 0f, 0f);
            SetField(anchors[i], "m_Side", i < anchors.Count / 2 ? ClientAnchor.eSide.LEFT : ClientAnchor.eSide.RIGHT);
        }
        GetField<ClientAnchor>(clients, "m_FtuxClientAnchor").name = "FtuxClientAnchor";

        SetField(context.Hints, "m_CameraController", context.CameraController);
        var hints = GetField<List<OffscreenHint>>(context.Hints, "m_Hints");
        for (int i = 0; i < hints.Count; i++)
        {
            SetField(hints[i], "m_Sign", i == 0 ? -1 : 1);
        }
    }

    /// <summary>
    /// The main camera that a scene shown in full holds (the legal view, the boutique,
    /// the client popup, the dress-up, the feed and the clothing creator; not a popup's scene).
    /// </summary>
    public static Camera AddMainCamera(Scene scene)
    {
        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        SceneManager.MoveGameObjectToScene(cameraObject, scene);
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        return camera;
    }

    /// <summary>
    /// The dress-up's states, put where its view's context is built: the payoff state with its
    /// photo camera.
    /// </summary>
    private static void AddDressUpStates(GameObject view)
    {
        var contextObject = new GameObject("m_Context");
        contextObject.transform.SetParent(view.transform, false);
        var stateObject = new GameObject(eDressupStateId.PAYOFF_STATE);
        stateObject.transform.SetParent(contextObject.transform, false);
        Build(stateObject, typeof(PayoffState), 1);
    }

    /// <summary>
    /// The rest of the dress-up's scene: a category button's anchor per category, the category
    /// panel, the inventory's list of shelves empty, the view's first scroller under the
    /// inventory's shelf builder, the button that ends the dress-up (NEXT) and the debug menu's
    /// button.
    /// </summary>
    private static void LayOutDressUp(GameObject view)
    {
        var dressUp = view.GetComponent<DressUpView>();
        var context = GetField<DressupContext>(dressUp, "m_Context");
        var selector = GetField<CategorySelector>(context, "m_CategorySelector");
        selector.gameObject.AddComponent<UIPanel>();
        var anchors = GetField<List<Transform>>(selector, "m_ButtonAnchors");
        while (anchors.Count < eClothingCategory.ALL.Count)
        {
            anchors.Add(Part<Transform>(selector.gameObject, "m_ButtonAnchors" + anchors.Count));
        }
        var builder = GetField<InventoryShelfBuilder>(context, "m_InventoryBuilder");
        var shelves = GetField<InventoryItemManager>(builder, "m_ItemManager").m_ScrollData.ComponentList;
        shelves.ForEach(x => UnityEngine.Object.DestroyImmediate(x.gameObject));
        shelves.Clear();
        GetField<List<InventoryScrollItemController>>(dressUp, "m_InventoryScrollers")[0].transform.SetParent(builder.transform, false);
        Part<ActionUIButton>(view, "NextButton").m_ActionKey = "NEXT";
        AddDebugMenuButton(view);
    }

    /// <summary>
    /// The debug menu's button in a view: a button whose onClick calls GoToDebugMenu.
    /// </summary>
    private static void AddDebugMenuButton(GameObject view)
    {
        var debugMenuButton = Part<NorleRia.DebugMenu.DebugMenuButton>(view, "DebugMenuButton");
        AddButtons(debugMenuButton.gameObject, debugMenuButton.GoToDebugMenu);
    }

    /// <summary>
    /// The gift payoff beside the boutique's context, whose states it would take otherwise: its
    /// context with the gift and the popup, and its states in the order they run, each gift state
    /// with one keyframe of each of its animations, its timelines holding their last frame. The
    /// boutique state given (the payoff popup, the ad reward) runs it.
    /// </summary>
    private static void LayOutPayoff(GameObject view, BoutiqueState popupState, Type contextType)
    {
        var contextObject = new GameObject(contextType.Name);
        contextObject.transform.SetParent(view.transform, false);
        contextObject.SetActive(false);
        var ids = new string[] { eBoutiquePayoffStateId.START_STATE, eBoutiquePayoffStateId.GIFT_IN_STATE, eBoutiquePayoffStateId.GIFT_TAP_STATE, eBoutiquePayoffStateId.GIFT_BURST_STATE, eBoutiquePayoffStateId.SCROLL_AND_SCALE_STATE, eBoutiquePayoffStateId.POPUP_STATE, eBoutiquePayoffStateId.END_STATE };
        var types = new[] { typeof(StartState), typeof(GiftInState), typeof(GiftTapState), typeof(GiftBurstState), typeof(ScrollAndScaleState), typeof(PopupState), typeof(EndState) };
        for (int i = 0; i < ids.Length; i++)
        {
            var stateObject = new GameObject(ids[i]);
            stateObject.transform.SetParent(contextObject.transform, false);
            var state = (BoutiquePayoffState)Build(stateObject, types[i], 1);
            state.m_BoutiquePayoffStateId = ids[i];
            state.m_NextBoutiquePayoffStateId = i + 1 < ids.Length ? ids[i + 1] : null;
            foreach (var field in state is GiftState ? typeof(GiftState).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) : new FieldInfo[0])
            {
                var helper = field.FieldType.BaseType.GetGenericArguments()[0];
                var values = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(helper));
                values.Add(Activator.CreateInstance(helper));
                helper.GetField("Time").SetValue(values[0], 0.3f);
                var container = Activator.CreateInstance(field.FieldType);
                SetField(container, "StartValues", Activator.CreateInstance(helper));
                SetField(container, "Values", values);
                SetField(container, "EndValues", Activator.CreateInstance(helper));
                field.SetValue(state, container);
            }
        }
        foreach (var director in contextObject.GetComponentsInChildren<UnityEngine.Playables.PlayableDirector>(true))
        {
            director.extrapolationMode = UnityEngine.Playables.DirectorWrapMode.Hold;
        }
        UnityEngine.Object.Destroy(GetField<BaseBoutiquePayoffContext>(popupState, "m_PayoffContext").gameObject);
        SetField(popupState, "m_PayoffContext", Build(contextObject, contextType, 1));
    }

    /// <summary>
    /// The boutique's upgrades as its data file lists them, side by side: a purchaseable one shows
    /// its locked box or what it unlocks, a mannequin is a character, and the prefabs of the
    /// clothes on display are built where their upgrade loads them.
    /// </summary>
    private static void LayOutUpgrades(BoutiqueContext context)
    {
        var controller = GetField<UpgradeController>(context, "m_UpgradeController");
        var upgrades = ClearUpgrades(GetField<List<BaseUpgrade>>(controller, "m_Upgrades"));
        var prefabs = new GameObject("BoutiqueUpgradePrefabs");
        prefabs.SetActive(false);
        foreach (string path in new[] { "Clothes", "ClothesUpgraded" })
        {
            var prefab = new GameObject(path);
            prefab.transform.SetParent(prefabs.transform, false);
            Part<AtlasSprite>(prefab, "Sprite").MeshRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
            Resources.Add("Prefabs/BoutiqueUpgrades/" + path, prefab);
        }
        foreach (var item in JArray.Parse(Resources.Load<TextAsset>("Boutique/Upgrades").text))
        {
            var go = new GameObject((string)item["type"]);
            go.transform.SetParent(controller.transform, false);
            go.transform.localPosition = new Vector3(-600f + 400f * upgrades.Count, 0f, 0f);
            var upgrade = (BaseUpgrade)Build(go, typeof(BaseUpgrade).Assembly.GetType("NorleRia.Boutique.UpgradeSystem." + item["type"]), 1);
            JsonUtility.FromJsonOverwrite(item["fields"].ToString(), upgrade);
            ClearUpgrades(GetField<List<BaseUpgrade>>(upgrade, "m_LinkedRewards"));
            foreach (var sprite in go.GetComponentsInChildren<AtlasSprite>(true))
            {
                sprite.MeshRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
            }
            if (upgrade is PurchaseableUpgrade)
            {
                SetField(GetField<object>(upgrade, "m_BaseInfo"), "m_Root", new GameObject("Locked"));
                SetField(GetField<object>(upgrade, "m_UpgradedInfo"), "m_Root", new GameObject("Unlocked"));
            }
            if (upgrade is MannequinUpgrade)
            {
                var holder = new GameObject("Mannequin");
                holder.SetActive(false);
                holder.transform.SetParent(go.transform, false);
                var mannequin = BuildCharacter(holder.transform);
                mannequin.GetComponentInChildren<LandanoAnimator>(true).AllAnimations.Add(new AnimationClip { name = "Mannequin_01", length = 1f });
                SetField(upgrade, "m_Mannequin", mannequin.GetComponent<Character>());
                holder.SetActive(true);
            }
            upgrades.Add(upgrade);
        }
    }

    private static List<BaseUpgrade> ClearUpgrades(List<BaseUpgrade> upgrades)
    {
        upgrades.ForEach(x => UnityEngine.Object.Destroy(x.gameObject));
        upgrades.Clear();
        return upgrades;
    }

    /// <summary>
    /// The clothing creator's scene: its camera, the view with its context, the four steps and the
    /// character that shows the item and takes its stickers.
    /// </summary>
    public static ClothingCreatorContext LayOutClothingCreator(Scene scene)
    {
        AddMainCamera(scene);

        var root = new GameObject("ClothingCreator");
        SceneManager.MoveGameObjectToScene(root, scene);
        root.SetActive(false);
        var character = BuildCharacter(root.transform);
        var view = new GameObject("ClothingCreatorView");
        view.transform.SetParent(root.transform, false);
        var context = GetField<ClothingCreatorContext>(Build(view, typeof(ClothingCreatorView), 0), "m_ClothingCreatorContext");
        var states = new (string, Type)[]
        {
            (eClothingCreatorStateId.NAMING_STATE, typeof(ClothingCreatorNamingState)),
            (eClothingCreatorStateId.PART_SELECTION_STATE, typeof(ClothingCreatorPartSelectionState)),
            (eClothingCreatorStateId.FABRIC_SELECTION_STATE, typeof(ClothingCreatorFabricSelectionState)),
            (eClothingCreatorStateId.STICKER_SELECTION_STATE, typeof(ClothingCreatorStickerSelectionState)),
        };
        foreach (var state in states)
        {
            var stateObject = new GameObject(state.Item1);
            stateObject.transform.SetParent(context.transform, false);
            ((ClothingCreatorState)Build(stateObject, state.Item2, 2)).m_ClothingCreatorStateId = state.Item1;
        }
        SetField(context, "m_Character", character);
        var stickerManager = context.GetComponentInChildren<ClothingStickerManager>(true);
        SetField(stickerManager, "m_Character", character);
        // The sticker prefab: its touch controller, its sprite and its collider, off until placed.
        var stickerPrefabs = new GameObject("StickerPrefab");
        stickerPrefabs.SetActive(false);
        var sticker = Part<StickerTransformableController>(stickerPrefabs, "Sticker").gameObject;
        Sprite(sticker, "Sprite");
        sticker.AddComponent<BoxCollider2D>().enabled = false;
        UnityEngine.Object.Destroy(GetField<GameObject>(stickerManager, "m_StickerPrefab"));
        SetField(stickerManager, "m_StickerPrefab", sticker);
        root.SetActive(true);
        return context;
    }

    /// <summary>
    /// The debug menu's sub-menus (clients, dress-up, fame and inventory) and the buttons of the
    /// menu's handlers.
    /// </summary>
    private static void LayOutDebugMenu(GameObject view)
    {
        var menu = view.GetComponent<NorleRia.DebugMenu.DebugMenuView>();
        var subMenus = GetField<List<NorleRia.DebugMenu.DebugSubMenu>>(menu, "m_SubMenus");
        subMenus.ForEach(x => UnityEngine.Object.DestroyImmediate(x.gameObject));
        subMenus.Clear();
        foreach (var type in new[] { typeof(NorleRia.DebugMenu.ClientMenu), typeof(NorleRia.DebugMenu.DressUpMenu), typeof(NorleRia.DebugMenu.FameMenu), typeof(NorleRia.DebugMenu.InventoryMenu) })
        {
            subMenus.Add((NorleRia.DebugMenu.DebugSubMenu)BuildPart(view, type.Name, type, 0));
        }

        // Each handler's button, as the scene wires its onClick.
        AddButtons(view, menu.Exit, menu.OnStoreButtonFired, menu.OnFTUXButtonFired, menu.ResetGame, menu.GoBack);
        foreach (var client in GetField<List<NorleRia.DebugMenu.ClientDebug>>(subMenus[0], "m_ClientDebugs"))
        {
            GetField<UnityEngine.UI.Button>(client, "m_CompleteButton").onClick.AddListener(client.CompleteClient);
        }
        var dressUp = (NorleRia.DebugMenu.DressUpMenu)subMenus[1];
        GetField<UnityEngine.UI.Button>(dressUp, "m_CompleteNextButton").onClick.AddListener(dressUp.CompleteNextRequirement);
        GetField<UnityEngine.UI.Button>(dressUp, "m_ToggleClothingNames").onClick.AddListener(dressUp.ToggleClothingNames);
        AddButtons(dressUp.gameObject, dressUp.ToggleUnlockClothing);
        var fame = (NorleRia.DebugMenu.FameMenu)subMenus[2];
        AddButtons(fame.gameObject, fame.SetFame, fame.AddFame, fame.RemoveFame, fame.SetLevel, fame.AddLevel, fame.RemoveLevel);
        var inventory = (NorleRia.DebugMenu.InventoryMenu)subMenus[3];
        GetField<UnityEngine.UI.Button>(inventory, "m_ToggleClothingNames").onClick.AddListener(inventory.ToggleClothingNames);
    }

    /// <summary>
    /// A button for each handler, named after it, its onClick calling it.
    /// </summary>
    private static void AddButtons(GameObject parent, params UnityEngine.Events.UnityAction[] handlers)
    {
        foreach (var handler in handlers)
        {
            Part<UnityEngine.UI.Button>(parent, handler.Method.Name).onClick.AddListener(handler);
        }
    }

    /// <summary>
    /// The client's post: beside the post's panel, the fame payoff's context with its states in
    /// their order (the number's bounce ends its state through its callback step), the standard
    /// layout (not the wide one), back buttons that return to the boutique, the touch blocker, and
    /// the download's flash whose end signals the camera roll.
    /// </summary>
    private static void LayOutClientSocialPost(GameObject view)
    {
        var postView = view.GetComponent<ClientSocialPostView>();
        UnityEngine.Object.Destroy(GetField<NorleRia.FamePayoff.FamePayoffContext>(postView, "m_FamePayoffContext").gameObject);
        var contextObject = new GameObject("FamePayoffContext");
        contextObject.transform.SetParent(view.transform, false);
        contextObject.SetActive(false);
        var states = new (string, Type)[]
        {
            (NorleRia.FamePayoff.eFamePayoffStateId.IDLE_STATE, typeof(NorleRia.FamePayoff.IdleState)),
            (NorleRia.FamePayoff.eFamePayoffStateId.PAYOFF_START_PARTICLE, typeof(NorleRia.FamePayoff.PayoffParticleState)),
            (NorleRia.FamePayoff.eFamePayoffStateId.PAYOFF_NUMBER_SCREENSHOT, typeof(NorleRia.FamePayoff.PayoffNumberScreenShotState)),
            (NorleRia.FamePayoff.eFamePayoffStateId.PAYOFF_TYPE_TEXT, typeof(NorleRia.FamePayoff.TypeTextState)),
            (NorleRia.FamePayoff.eFamePayoffStateId.PAYOFF_HASHTAG, typeof(NorleRia.FamePayoff.PayoffHashtagState)),
            (NorleRia.FamePayoff.eFamePayoffStateId.PAYOFF_FAME_PARTICLE, typeof(NorleRia.FamePayoff.PayoffPlayFameBarParticlesState)),
            (NorleRia.FamePayoff.eFamePayoffStateId.PAYOFF_FTUX_STATE, typeof(NorleRia.FamePayoff.PayoffFTUXState)),
        };
        foreach (var state in states)
        {
            var stateObject = new GameObject(state.Item1);
            stateObject.transform.SetParent(contextObject.transform, false);
            var payoffState = (NorleRia.FamePayoff.FamePayoffState)Build(stateObject, state.Item2, 1);
            payoffState.m_FamePayoffStateId = state.Item1;
            if (payoffState is NorleRia.FamePayoff.PayoffNumberScreenShotState)
            {
                GetField<CallBackComponent>(payoffState, "m_StateCompleteComponent").transform.SetParent(GetField<NorleRia.Dressup.Progression.VFX.VFXController>(payoffState, "m_ScreenshotBounceVFX").transform, false);
            }
        }
        var context = (NorleRia.FamePayoff.FamePayoffContext)Build(contextObject, typeof(NorleRia.FamePayoff.FamePayoffContext), 0);
        SetField(context, "m_StartState", (string)NorleRia.FamePayoff.eFamePayoffStateId.IDLE_STATE);
        GetField<GameObject>(context, "m_WidePanel").SetActive(false);
        SetField(postView, "m_FamePayoffContext", context);

        foreach (var postData in new[] { "m_PostData", "m_PostDataWide" })
        {
            foreach (var button in GetField<List<ActionUIButton>>(GetField<SetPostData>(postView, postData), "m_BackButtons"))
            {
                button.m_ActionKey = "GO_TO_BOUTIQUE";
            }
        }
        Part<TouchBlocker>(view, "TouchBlocker");
        var cameraRoll = GetField<SaveToCameraRoll>(postView, "m_CameraRoll");
        GetField<UnityEngine.Playables.PlayableDirector>(cameraRoll, "m_FlashVFX").stopped += director => cameraRoll.OnDownloadAnimationComplete();
    }

    /// <summary>
    /// The feed: its scroll bars follow the builder's list, whose window is 10 wide with three
    /// containers of 4; the post template is a hidden post of that size; the entries wait in a
    /// hidden holder until a container shows them; the bars are measured when the feed opens. Each
    /// bar's track runs under the window, from its left anchor and min bound to its right anchor
    /// and max bound, seen by its orthographic camera; its resizer sizes the bar over that track.
    /// </summary>
    private static void LayOutSocialFeed(GameObject view)
    {
        var builder = GetField<NorleRia.SocialFeed.SocialFeedBuilder>(view.GetComponent<SocialFeedView>(), "m_FeedBuilder");
        var list = GetField<ScrollItemController>(builder, "m_ScrollItemController");
        list.BeginClippingPoint.position = new Vector3(-5f, 0f, 0f);
        list.EndClippingPoint.position = new Vector3(5f, 0f, 0f);
        foreach (var container in list.ItemContainers)
        {
            container.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
        }
        var template = GetField<NorleRia.SocialFeed.SocialPost>(builder, "m_PostTemplate").gameObject;
        template.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
        template.SetActive(false);
        GetField<ScrollData>(builder, "m_ScrollData").gameObject.SetActive(false);
        foreach (var bar in GetField<List<SocialFeedScrollBar>>(view.GetComponent<SocialFeedView>(), "m_Scrollbar"))
        {
            SetField(bar, "m_ScrollItemController", list);
            SetField(GetField<ScrollTouchController>(bar, "m_ScrollTouchController"), "m_ScrollItemController", list);
            SetField(bar, "m_RefreshAtStart", false);
            var camera = GetField<Camera>(bar, "m_Camera");
            camera.orthographic = true;
            camera.orthographicSize = 10f;
            camera.transform.position = new Vector3(0f, 0f, -10f);
            foreach (var end in new[] { ("m_MinBound", "m_LeftBarAnchor", -5f), ("m_MaxBound", "m_RightBarAnchor", 5f) })
            {
                GetField<Transform>(bar, end.Item1).position = new Vector3(end.Item3, -3f, 0f);
                GetField<Transform>(bar, end.Item2).position = new Vector3(end.Item3, -3f, 0f);
            }
            SetField(GetField<SliderResize>(bar, "m_SliderResize"), "m_Bar", GetField<Transform>(bar, "m_Bar"));
            SetField(GetField<SliderResize>(bar, "m_SliderResize"), "m_TrackLength", 10f);
        }
    }

    private static Component Build(GameObject go, Type type, int depth)
    {
        go.SetActive(false);
        var component = go.AddComponent(type);
        for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                bool isSerialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                if (depth >= MAX_DEPTH || !isSerialized)
                {
                    continue;
                }
                var value = field.GetValue(component);
                bool isPartList = typeof(IList).IsAssignableFrom(field.FieldType) && field.FieldType.IsGenericType && IsPart(field.FieldType.GetGenericArguments()[0]);
                if (value == null && isPartList)
                {
                    value = Activator.CreateInstance(field.FieldType);
                    field.SetValue(component, value);
                }
                if (value == null && field.FieldType == typeof(AudioClip))
                {
                    field.SetValue(component, new AudioClip { name = field.Name });
                }
                else if (value == null && IsPart(field.FieldType))
                {
                    field.SetValue(component, BuildPart(go, field.Name, field.FieldType, depth));
                }
                else if (isPartList && ((IList)value).Count == 0)
                {
                    for (int i = 0; i < LIST_LENGTH; i++)
                    {
                        ((IList)value).Add(BuildPart(go, field.Name + i, field.FieldType.GetGenericArguments()[0], depth));
                    }
                }
            }
        }
        go.SetActive(true);
        return component;
    }

    private static bool IsPart(Type type)
    {
        return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
    }

    /// <summary>
    /// A new child object holding a part of that type; a renderer has its material and mesh.
    /// </summary>
    private static object BuildPart(GameObject parent, string name, Type type, int depth)
    {
        var child = parent.transform.Find(name)?.gameObject ?? new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        if (type == typeof(GameObject))
        {
            return child;
        }
        if (type == typeof(Transform))
        {
            return child.transform;
        }
        if (typeof(MonoBehaviour).IsAssignableFrom(type))
        {
            return Build(child, type, depth + 1);
        }
        var part = child.AddComponent(type == typeof(Renderer) ? typeof(MeshRenderer) : type);
        if (part is MeshRenderer)
        {
            ((Renderer)part).sharedMaterial = new Material(Shader.Find("Standard"));
            child.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        }
        return part;
    }

    /// <summary>
    /// A new child object holding a component of that type.
    /// </summary>
    public static T Part<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A sprite as a prefab holds it, with the mesh whose vertex colours a sticker mask writes.
    /// </summary>
    private static AtlasSprite Sprite(GameObject parent, string name)
    {
        var sprite = Part<AtlasSprite>(parent, name);
        sprite.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        return sprite;
    }

    private static sVariationData Variation(GameObject root, string name)
    {
        var variation = new sVariationData();
        variation.Initialize();
        variation.VariationPieces.Add(Part<LandanoAnimationCurveSprite>(root, name));
        return variation;
    }

    private static T GetField<T>(object target, string name)
    {
        return (T)FindField(target, name).GetValue(target);
    }

    private static void SetField(object target, string name, object value)
    {
        FindField(target, name).SetValue(target, value);
    }

    /// <summary>
    /// The field of that name on the target's type or one of its bases.
    /// </summary>
    private static FieldInfo FindField(object target, string name)
    {
        for (var type = target.GetType(); ; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
            {
                return field;
            }
        }
    }
}
