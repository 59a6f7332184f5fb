// Does what the Unity engine does at the start of the game, on the Unity stand-in (stubs/):
// loads the first scene, calls the [RuntimeInitializeOnLoadMethod] methods, creates the game's
// initializer as scene 0 holds it, calls Initialize(), then runs frames until the flow's first
// view is up or a frame limit is reached, and quits. Exits 0 when the start succeeded.
// Scene files are not written: SceneContent gives each loaded view scene its view.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using NorleRia.Boutique;
using TelraTia.BelnoTra.Views.Dialogs;
using Landano.LegalRequirements.Popup;
using NorleRia.Benchmarking;
using NorleRia.Dressup;
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Tags;
using TelraTia.Initialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main returns 1 when the flow's first view is not up, or when the boutique does not reach its
/// idle state. Otherwise it returns 0.
/// </summary>
public static class Program
{
    /// <summary>
    /// This cap applies to each RunUntil wait separately. Main makes four such waits, so the total
    /// number of frames run can exceed it.
    /// </summary>
    private const int MAX_FRAMES = 300;

    public static int Main()
    {
        var game = typeof(GameInitializer).Assembly;
        // hadSave is read before Initialize runs. The existence check on the same path after
        // Initialize shows whether a save file was written meanwhile.
        string saveFile = Path.Combine(Application.persistentDataPath, SaveManager.FILE_NAME);
        bool hadSave = File.Exists(saveFile);
        Console.WriteLine("[Player] persistent data: " + Application.persistentDataPath + (hadSave ? " (save file found)" : " (no save file yet)"));

        // Scene 0 is loaded and one frame is run before the initialize-on-load methods are called.
        // The BeforeSceneLoad ones run ahead of the AfterSceneLoad ones.
        SceneManager.LoadScene(0);
        EngineLoop.Frame();
        EngineLoop.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.BeforeSceneLoad);
        EngineLoop.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.AfterSceneLoad);
        Console.WriteLine("[Player] scene 0 active: " + SceneManager.GetActiveScene().name);

        // The handler is attached only after scene 0 is loaded, so firstScene records the first
        // scene loaded after it, and the ?? operator keeps that first name. The null fallback
        // leaves a scene empty when no view class matches its name.
        string firstScene = null;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            firstScene = firstScene ?? scene.name;
            SceneContent.PutViewInScene(scene, null);
        };

        // The prefabs and the flow's loading screen are registered before the initializer is
        // loaded and run, so lookups made during Initialize can find them.
        SceneContent.AddPrefabs();
        // If this load yields null, the GetType() call on the next line throws.
        var initializer = Resources.Load<GameInitializer>("Initialization/GameInitializer");
        Console.WriteLine("[Player] initializer: " + initializer.GetType().Name);
        initializer.Initialize();
        Console.WriteLine("[Player] initialized: " + initializer.IsInitialized);
        Console.WriteLine("[Player] culture: " + System.Globalization.CultureInfo.CurrentCulture.Name);
        Console.WriteLine("[Player] save file: " + saveFile + (File.Exists(saveFile) ? " (signed)" : " (missing)") + ", first launch: " + SaveManager.Instance.IsFirstLaunch);
        Console.WriteLine("[Player] language: " + LocalizationManager.Instance.Language + ", CONFIRM_BUTTON_MSG = \"" + LocalizationManager.Instance.GetLocalizedString("CONFIRM_BUTTON_MSG") + "\"");

        var flow = FlowManager.Instance;
        Console.WriteLine("[Player] flow " + FlowManager.DEFAULT_FLOW_RESOURCE_PATH + ": " + FlowManager.Load(FlowManager.DEFAULT_FLOW_RESOURCE_PATH).views.Count + " views");
        // The first wait needs a current view and an idle flow. The second wait returns at once if
        // the flow is still idle, and otherwise covers a transition that has started since. frames
        // sums both waits.
        int frames = EngineLoop.RunUntil(() => flow.CurrentView != null && !flow.IsBusy, MAX_FRAMES);
        frames += EngineLoop.RunUntil(() => !flow.IsBusy, MAX_FRAMES);
        Console.WriteLine("[Player] frames run: " + frames);
        // firstScene stays null when no scene loaded after scene 0 within the frame limits.
        if (firstScene == null || flow.CurrentView == null)
        {
            Console.WriteLine("[Player] FAILED: the flow's first view is not up");
            return 1;
        }
        Console.WriteLine("[Player] first view up: " + firstScene + ", now showing " + flow.CurrentView.Key);

        // The run continues even if a BenchmarkRunner still exists after MAX_FRAMES frames.
        frames += EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<BenchmarkRunner>() == null, MAX_FRAMES);
        // Each category's id list starts with NONE and RANDOM; a category the catalogue lacks gives NONE only.
        int clothing = eClothingCategory.ALL.Sum(c => Math.Max(0, CatalogueManager.Instance.GetClothingIds(c).Length - 2));
        // Worked example for the clothing sum: ids NONE, RANDOM, a, b count 2. An id list of NONE
        // alone gives 1 - 2 = -1, which Math.Max clamps to 0.
        Console.WriteLine("[Player] catalogue: " + clothing + " clothing items, " + CatalogueManager.Instance.ColourTagData.Count + " colour ramps; tag table: " + TagManager.Tags[eTagCategory.HASHTAG].Count + " hashtags, " + TagManager.Tags[eTagCategory.SUBTYPE].Count + " subtypes");
        // Every Benchmark.eType value is listed with its quality, in enum order.
        Console.WriteLine("[Player] benchmark qualities: " + string.Join(", ", Enum.GetValues(typeof(Benchmark.eType)).Cast<Benchmark.eType>().Select(t => t + "=" + Benchmark.GetQuality(t))));

        var legal = LegalRequirementsInitializer.Configuration;
        // Both saved keys are read with an empty-string default, so nothing confirmed yet prints
        // as ''.
        Console.WriteLine("[Player] legal popup " + (flow.CurrentView is LegalPromptView ? "shown" : "not shown") +
            ": app version " + Application.version + ", message " + legal.MessageKey +
            "; last confirmed for version '" + SaveManager.Instance.Load("LastShownAppVersion", string.Empty) +
            "' and message '" + SaveManager.Instance.Load("LastShownConfigKey", string.Empty) + "'");

        // The confirm button is reached through DialogPromptView's non-public m_ConfirmButton
        // field. The cast throws if the value is not a UIButton.
        if (flow.CurrentView is LegalPromptView)
        {
            // The player accepts the legal prompt, as a first-time player does.
            ((UIButton)typeof(DialogPromptView).GetField("m_ConfirmButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(flow.CurrentView)).OnTouchUp();
            Console.WriteLine("[Player] legal prompt confirmed");
        }
        BoutiqueContext boutique = null;
        // The lambda reassigns boutique on every check, so after RunUntil it holds the last object
        // found. frames is reset here and counts only this wait.
        frames = EngineLoop.RunUntil(() => (boutique = UnityEngine.Object.FindObjectOfType<BoutiqueContext>()) != null && boutique.CurrentState != null && boutique.CurrentState.StateId == eBoutiqueStateId.IDLE_STATE, MAX_FRAMES);
        // The condition is tested again because RunUntil also returns when MAX_FRAMES is reached.
        if (boutique == null || boutique.CurrentState == null || boutique.CurrentState.StateId != eBoutiqueStateId.IDLE_STATE)
        {
            Console.WriteLine("[Player] FAILED: the boutique did not reach its idle state");
            return 1;
        }
        Console.WriteLine("[Player] boutique idle after " + frames + " frames, " + boutique.ClientController.ActiveAnchors.Count + " client(s):");
        foreach (var client in boutique.ClientController.ActiveAnchors)
        {
            var request = client.Request.RequestData;
            // Hashtags are turned into text through TagManager.GetHashtagText, and the requests
            // are joined with commas.
            Console.WriteLine("[Player]   " + client.name + ": " + request.Name + " (" + request.ClientId + "), hashtags " + string.Join(" ", request.Hashtags.Select(TagManager.GetHashtagText)) + ", wants " + string.Join(", ", request.Requests));
        }

        var amplitude = Amplitude.Instance;
        foreach (var sent in amplitude.Events)
        {
            // Each event is a key with an optional property collection. A null Value prints the
            // event with no braces.
            string properties = sent.Value == null ? "" : " {" + string.Join(", ", sent.Value.Select(p => p.Key + "=" + p.Value)) + "}";
            Console.WriteLine("[Player] telemetry event reached the Amplitude stand-in: " + sent.Key + properties);
        }
        // The user properties print in the order the collection enumerates them.
        Console.WriteLine("[Player] telemetry: Amplitude started with key " + amplitude.ApiKey + ", " + amplitude.Events.Count + " event(s) received, user properties {" + string.Join(", ", amplitude.UserProperties.Select(p => p.Key + "=" + p.Value)) + "}");

        Application.Quit();
        Console.WriteLine("[Player] start succeeded");
        return 0;
    }
}
