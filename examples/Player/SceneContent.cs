using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NorleRia;
using NorleRia.Boutique;
using NorleRia.Boutique.Hints;
using NorleRia.Dressup;
using NorleRia.Dressup.Body;
using TelraTia.LandanoAnimations;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene files and prefabs are not written: a loaded view scene is given what it holds in the
/// game, a GameObject named after the scene with the view class of that name, whose serialized
/// references are new child objects (filled the same way, a few levels deep; a list of parts holds
/// three), and the layout its scene file sets (the boutique's camera, context, states, client
/// anchors and hints). The prefabs the code loads are built the same way. Layout only: no game
/// rule is played here.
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
            Build(go, type, 0);
            if (type == typeof(BoutiqueView))
            {
                LayOutBoutique(go);
            }
            else if (type == typeof(ClientSocialPostView))
            {
                LayOutClientSocialPost(go);
            }
            else if (type == typeof(SocialFeedView))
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
    /// Puts the character prefab where the character pool loads it from; returns the inactive
    /// holder of the prefabs.
    /// </summary>
    public static Transform AddCharacterPrefab()
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Resources.Add("Prefabs/CharacterPrefab", BuildCharacter(prefabs.transform).gameObject);
        return prefabs.transform;
    }

    /// <summary>
    /// A character as its prefab holds it: clothing anchors for tops and bottoms, two hair
    /// styles, eyes with two pupils, two shadows, skin and hair colour parts, the dress underwear
    /// and the animator of its sprites.
    /// </summary>
    public static CharacterPartCache BuildCharacter(Transform parent)
    {
        var root = new GameObject("Character");
        root.transform.SetParent(parent, false);
        var cache = root.AddComponent<CharacterPartCache>();
        var clothing = new ClothingTypeDataDictionary();
        foreach (var anchor in new[] { ("TOP", 2), ("BOTTOM", 1) })
        {
            var type = new sClothingTypeData();
            type.Initialize();
            type.Anchors.Add(new sClothingAnchorData { m_Part = anchor.Item2, m_GreyscaleSprite = Part<AlriLix>(root, anchor.Item1 + "_G"), m_NonGreyscaleSprite = Part<AlriLix>(root, anchor.Item1) });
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
        SetField(animator, "m_Root", animator.gameObject);
        cache.Initialize(clothing, features, colours, underwear, Part<Transform>(root, "Resize_child"), root.GetComponentsInChildren<Transform>(), animator);
        SetField(root.AddComponent<Character>(), "m_PartCache", cache);
        root.AddComponent<CharacterAnimationComponent>();
        return cache;
    }

    /// <summary>
    /// The boutique's scene: its camera, and beside the view its context with the states, three
    /// client anchors and the tutorial's anchor, and a hint on each side of the screen.
    /// </summary>
    private static void LayOutBoutique(GameObject view)
    {
        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        SceneManager.MoveGameObjectToScene(cameraObject, view.scene);
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 500f;
        cameraObject.transform.position = new Vector3(0f, 0f, -1000f);

        var contextObject = new GameObject("BoutiqueContext");
        contextObject.transform.SetParent(view.transform, false);
        contextObject.SetActive(false);
        var states = new (string, Type, string)[]
        {
            (eBoutiqueStateId.START_STATE, typeof(BoutiqueStartState), eBoutiqueStateId.NEW_CLIENT_STATE),
            (eBoutiqueStateId.NEW_CLIENT_STATE, typeof(BoutiqueNewClientState), eBoutiqueStateId.IDLE_STATE),
            (eBoutiqueStateId.IDLE_STATE, typeof(BoutiqueIdleState), null),
            (eBoutiqueStateId.PAYOFF_AD_REWARD_STATE, typeof(BoutiqueAdRewardState), eBoutiqueStateId.IDLE_STATE),
            (eBoutiqueStateId.PAYOFF_SOCIAL_POST_STATE, typeof(BoutiqueSocialPostState), eBoutiqueStateId.NEW_CLIENT_STATE),
        };
        foreach (var state in states)
        {
            var stateObject = new GameObject(state.Item1);
            stateObject.transform.SetParent(contextObject.transform, false);
            var boutiqueState = (BoutiqueState)Build(stateObject, state.Item2, 1);
            boutiqueState.m_BoutiqueStateId = state.Item1;
            boutiqueState.m_NextBoutiqueStateId = state.Item3;
        }
        var context = (BoutiqueContext)Build(contextObject, typeof(BoutiqueContext), 0);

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
    /// The feed: its scroll bars follow the builder's list (which ends at its last post), whose
    /// window is 10 wide with three containers of 4; the post template is a hidden post of that
    /// size; the entries wait in a hidden holder until a container shows them; the bars are
    /// measured when the feed opens.
    /// </summary>
    private static void LayOutSocialFeed(GameObject view)
    {
        var builder = GetField<NorleRia.SocialFeed.SocialFeedBuilder>(view.GetComponent<SocialFeedView>(), "m_FeedBuilder");
        var list = GetField<ScrollItemController>(builder, "m_ScrollItemController");
        list.BeginClippingPoint.position = new Vector3(-5f, 0f, 0f);
        list.EndClippingPoint.position = new Vector3(5f, 0f, 0f);
        SetField(list, "m_IsLoopable", false);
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
        var child = new GameObject(name);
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
            if (type == typeof(NorleRia.Utilities.BoundedText))
            {
                child.AddComponent<TextMesh>();
            }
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

    private static T Part<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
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
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
