/*
 * Tests for the dress-up code. They cover the clothing catalogue, tag and hashtag lookups, putting
 * clothing on and taking it off a character's part cache, clothing that loads over several frames,
 * random character generation and the device benchmark. The second class drives the real flow:
 * OpenDressUp launches the boutique and moves into the dress-up screen, then ChooseCategory and
 * Tap press the shelf buttons as a player would, in that order. Every test starts from
 * Engine.Reset, so no singleton or save data carries over from another test. Tests that open the
 * flow also hook Scenes.PutViewInScene onto the static sceneLoaded event and must unhook it before
 * they end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Landano.Telemetry.Amplitude;
using NorleRia;
using NorleRia.Benchmarking;
using NorleRia.Boutique;
using NorleRia.Dressup;
using NorleRia.Dressup.Body;
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Progression;
using NorleRia.Dressup.Requests;
using NorleRia.Dressup.Tags;
using NorleRia.FameSystem;
using NorleRia.Inventory;
using TelraTia.LandanoAnimations;
using TelraTia.Telemetry.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class DressupTests
    {
        /// <summary>
        /// GetClothing returns a category's data objects in catalogue order, and an empty list for
        /// a category with no items. GetClothingIds puts the "NONE" and "RANDOM" choices ahead of
        /// the real IDs.
        /// </summary>
        [Fact]
        public void CatalogueListsClothingByCategoryAndFindsItemsById()
        {
            // Reset clears every Singleton<> instance and reloads the save data, so the catalogue
            // is built again from the test resources.
            Engine.Reset();
            var catalogue = CatalogueManager.Instance;
            Assert.Equal(new[] { "SHIRT_001", "SHIRT_002" }, catalogue.GetClothing(eClothingCategory.SHIRT).ConvertAll(x => x.ID));
            Assert.Empty(catalogue.GetClothing(eClothingCategory.BAG));
            Assert.Equal(new[] { "NONE", "RANDOM", "PANTS_001" }, catalogue.GetClothingIds(eClothingCategory.PANTS));
            // Assert.Same checks reference identity, so a category is a shared object and the
            // item's ClothingType is that same instance.
            Assert.Same(eClothingCategory.PANTS, catalogue.GetClothingData("PANTS_001").ClothingType);
            Assert.Equal("JEANS", catalogue.GetClothingData("PANTS_001").GetMainSubtype());
            // An unknown ID gives null rather than throwing.
            Assert.Null(catalogue.GetClothingData("NO_SUCH_ITEM"));
        }

        [Fact]
        public void TagManagerMapsSubtypesAndHashtags()
        {
            Engine.Reset();
            // The saved language's strings are loaded before any hashtag text is asked for.
            LocalizationManager.Instance.InitWithSavedLanguage();
            // The subtype "jeans" in lower case still maps to PANTS. An unrecognised subtype such
            // as "CAPE" gives the NONE category rather than null.
            Assert.Same(eClothingCategory.PANTS, TagManager.GetClothingCategory("jeans"));
            Assert.Same(eClothingCategory.NONE, TagManager.GetClothingCategory("CAPE"));
            Assert.Equal("#Cute", TagManager.GetHashtagText("CUTE"));
            Assert.Equal((Color)new Color32(0xE8, 0x5A, 0x9B, 255), TagManager.GetHashtagColor("CUTE"));
            // The colour lookup ignores case: "CUTE" and "Cute" give the same colour.
            Assert.Equal((Color)new Color32(0xE8, 0x5A, 0x9B, 255), TagManager.GetHashtagColor("Cute"));
            // For an unknown tag, the text falls back to a bare "#" and the colour to white.
            Assert.Equal("#", TagManager.GetHashtagText("UNKNOWN"));
            Assert.Equal(Color.white, TagManager.GetHashtagColor("UNKNOWN"));
        }

        [Fact]
        public void HashtagsSetBeforeTheirContainerFirstShowsAreShownWhenItDoes()
        {
            Engine.Reset();
            var root = new GameObject("Hashtags");
            // The root stays inactive while it is built, so the container is first shown only by
            // the SetActive(true) call below, after its hashtags are already set.
            root.SetActive(false);
            root.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            var icon = SceneContent.Part<SimpleHashtag>(root, "Icon");
            // The icon's text part is wired in through its private m_Text field, as a scene would
            // set it.
            Engine.SetField(icon, "m_Text", SceneContent.Part<LocalizedText>(icon.gameObject, "Text"));
            var container = root.AddComponent<HashtagContainer>();

            container.SetHashtags(new List<string> { "CUTE" });
            root.SetActive(true);
            // The icon is active only if the container applied the stored "CUTE" tag when its
            // object became active.
            Assert.True(icon.gameObject.activeSelf);
        }

        [Fact]
        public void InFrenchAVariantSpellingResolvesToItsHashtag()
        {
            Engine.Reset();
            // The French strings give HTAG_CUTE the text "JOLIE". The lookup below uses "JOLI", a
            // different spelling, which must still resolve to CUTE.
            Resources.Add("Localization/fr", new TextAsset("{\"HTAG_CUTE\": \"JOLIE\"}"));
            // InitWithSavedLanguage reads the language from this save key.
            SaveManager.Instance.Save("LocalizationManager.Language", "fr");
            // The tag table follows the language as its locale-changed handler does.
            var localeChanged = typeof(TagManager).GetMethod("OnLocaleChanged", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                LocalizationManager.Instance.InitWithSavedLanguage();
                // The tag table is rebuilt only after the French strings are loaded, so it sees
                // them.
                localeChanged.Invoke(null, null);
                string hashtag = "JOLI";
                // SetToOriginalHashtag rewrites the ref argument in place to the tag key and
                // returns true when it finds a match.
                Assert.True(TagManager.SetToOriginalHashtag(ref hashtag));
                Assert.Equal("CUTE", hashtag);
            }
            finally
            {
                // Every test reloads its save data from one data folder shared by the whole run.
                // The saved language would therefore outlive this test, so English is put back and
                // the tag table is rebuilt, even when an assertion fails.
                SaveManager.Instance.Save("LocalizationManager.Language", "en");
                LocalizationManager.Instance.InitWithSavedLanguage();
                localeChanged.Invoke(null, null);
            }
        }

        [Fact]
        public void PutOnClothingDressesTheCharacterAndRemovesPieces()
        {
            Engine.Reset();
            // GetCharacter hands out one character per anchor name: the second call returns the
            // same object.
            var character = CharacterManager.Instance.GetCharacter("CLIENT_A");
            Assert.Same(character, CharacterManager.Instance.GetCharacter("CLIENT_A"));
            var cache = character.PartCache;
            // The part cache belongs to a spawned instance, not to the prefab that Resources
            // holds.
            Assert.NotSame(Resources.Load<GameObject>("Prefabs/CharacterPrefab").GetComponent<CharacterPartCache>(), cache);
            var dressUp = CharacterDressUp.Instance;
            var shirt = CatalogueManager.Instance.GetClothingData("SHIRT_001");
            // A shirt and trousers from different categories are worn together.
            dressUp.PutOnClothing(cache, shirt);
            dressUp.PutOnClothing(cache, CatalogueManager.Instance.GetClothingData("PANTS_001"));

            Assert.Same(shirt, cache.CharacterClothing[eClothingCategory.SHIRT]);
            Assert.True(cache.CharacterClothing.ContainsKey(eClothingCategory.PANTS));
            // The shirt dresses the TOP anchor; this looks up that anchor's second part.
            var top = cache.GetClothingAnchorSprite(eClothingCategory.TOP, 2, true);
            Assert.Equal("TO_V01_P02_G", top.CurrentSprite);
            // The expected green channel is (3 + 0.5) / 63, about 0.0556, compared to four decimal
            // places.
            Assert.Equal((3 + 0.5f) / 63f, top.color.g, 4);
            Assert.Equal("BO_V01_P01_G", cache.GetClothingAnchorSprite(eClothingCategory.BOTTOM, 1, true).CurrentSprite);

            // Removing the shirt clears its anchor's atlas data and leaves the trousers on.
            dressUp.RemoveClothingPiece(cache, eClothingCategory.SHIRT);
            Assert.False(cache.CharacterClothing.ContainsKey(eClothingCategory.SHIRT));
            Assert.Null(top.AtlasData);
            Assert.True(cache.CharacterClothing.ContainsKey(eClothingCategory.PANTS));

            // The dress underwear piece is switched off by hand, so the check below shows that
            // RemoveAllClothing turns it back on.
            cache.UnderwearCache["DRESS"].VariationPieces[0].IsRendererEnabled = 0;
            dressUp.RemoveAllClothing(cache);
            Assert.Empty(cache.CharacterClothing);
            Assert.Equal(1f, cache.UnderwearCache["DRESS"].VariationPieces[0].IsRendererEnabled);
        }

        /// <summary>
        /// Two characters refreshed in the same frame each get their own callback, in the order the
        /// refreshes were asked for.
        /// </summary>
        [Fact]
        public void TwoCharactersRefreshedTogetherAreEachToldWhenTheirClothingIsSet()
        {
            Engine.Reset();
            var dressUp = CharacterDressUp.Instance;
            var first = SceneContent.BuildCharacter(null);
            var second = SceneContent.BuildCharacter(null);
            dressUp.PutOnClothing(first, CatalogueManager.Instance.GetClothingData("SHIRT_001"));
            dressUp.PutOnClothing(second, CatalogueManager.Instance.GetClothingData("HAT_001"));
            var set = new List<CharacterPartCache>();

            dressUp.RefreshCharacterClothing(first, true, () => set.Add(first));
            dressUp.RefreshCharacterClothing(second, true, () => set.Add(second));
            // Frames run until both callbacks have fired, with at most 10 frames.
            EngineLoop.RunUntil(() => set.Count == 2, 10);
            Assert.Equal(new[] { first, second }, set);
        }

        /// <summary>
        /// Both shirts share one callback. Waiting for the first call and then expecting exactly 1
        /// shows that only one load reports finishing. SHIRT_002, the later call, is the piece
        /// worn.
        /// </summary>
        [Fact]
        public void TwoPiecesOfACategoryLoadingTogetherBothFinishAndTheLaterIsWorn()
        {
            Engine.Reset();
            var cache = SceneContent.BuildCharacter(null);
            int loaded = 0;
            System.Action onLoaded = () => loaded++;

            CharacterDressUp.Instance.PutOnClothing(cache, CatalogueManager.Instance.GetClothingData("SHIRT_001"), true, onLoaded);
            CharacterDressUp.Instance.PutOnClothing(cache, CatalogueManager.Instance.GetClothingData("SHIRT_002"), true, onLoaded);
            EngineLoop.RunUntil(() => loaded > 0, 10);
            Assert.Equal(1, loaded);
            Assert.Equal("SHIRT_002", cache.CharacterClothing[eClothingCategory.SHIRT].ID);
        }

        [Fact]
        public void APieceAddedOverADressKeepsTheDressWorn()
        {
            Engine.Reset();
            var cache = SceneContent.BuildCharacter(null);
            // A bare ClothingData is enough to fill the DRESS slot. Adding a hat afterwards must
            // leave IsWearingDress true.
            cache.AddClothing(eClothingCategory.DRESS, new ClothingData());
            cache.AddClothing(eClothingCategory.HAT, CatalogueManager.Instance.GetClothingData("HAT_001"));
            Assert.True(cache.IsWearingDress);
        }

        [Fact]
        public void CleaningUpAfterACharacterReleasesItsClothingPastAnAnchorWithoutAGreyscaleSprite()
        {
            Engine.Reset();
            var cache = SceneContent.BuildCharacter(null);
            CharacterDressUp.Instance.PutOnClothing(cache, CatalogueManager.Instance.GetClothingData("HAT_001"));
            // The hat's atlas is captured while it is worn, so the reference-count table can be
            // checked for it after cleanup.
            var atlas = cache.GetClothingAnchorSprite(eClothingCategory.HAT, 1, true).AtlasData;
            // Test data: the hat's first anchor has no greyscale sprite.
            cache.ClothingCache["HAT"].Anchors.Insert(0, new sClothingAnchorData { m_Part = 2 });

            // As the character's destruction does, before its sprites are gone.
            cache.CleanUpClothingAssets();
            // The loader's private m_ReferenceCounts is keyed by loaded asset. The hat's atlas
            // must be gone from it, so cleanup carried on past the empty anchor.
            Assert.DoesNotContain(atlas, Engine.GetField<Dictionary<Object, int>>(AssetLoader.Instance, "m_ReferenceCounts").Keys);
        }

        [Fact]
        public void RandomizeCharacterTakesPartsAndColoursFromTheData()
        {
            Engine.Reset();
            var cache = SceneContent.BuildCharacter(null);
            // The hair pieces are collected by their "HS" name prefix before randomizing, so their
            // renderer state can be read afterwards.
            var hair = new List<LandanoAnimationCurveSprite>(cache.GetComponentsInChildren<LandanoAnimationCurveSprite>()).FindAll(x => x.name.StartsWith("HS"));
            CharacterGeneration.RandomizeCharacter(cache);

            var data = cache.CharacterData;
            Assert.Contains(data.BodyParts["HS"], new[] { "V01", "V02" });
            // Cutting the two-letter prefix off the one enabled piece's name must give the chosen
            // variant: the piece shown is the one the data names.
            Assert.Equal(data.BodyParts["HS"], hair.Find(x => x.IsRendererEnabled == 1).name.Substring(2));
            Assert.Single(hair, x => x.IsRendererEnabled == 1);
            Assert.Contains(data.BodyParts["PU"], new[] { "V01", "V02" });
            int skin = data.BodyColours[CharacterUtilities.eColourRampPart.SKIN];
            // InRange is inclusive, so the skin index is 2, 3 or 4.
            Assert.InRange(skin, 2, 4);
            // The hair colour must be one of the options offered for that skin index.
            Assert.Contains(data.BodyColours[CharacterUtilities.eColourRampPart.HAIR], CharacterGeneration.GetColourOptions(CharacterUtilities.eColourRampPart.HAIR, skin));
            // The first skin greyscale piece takes 1 minus the skin ramp's Y position as its green
            // channel.
            Assert.Equal(1f - CharacterUtilities.GetRampPosition_Y(CharacterUtilities.eColourRampPart.SKIN, skin), cache.ColouredPartsCache[CharacterUtilities.eColourRampPart.SKIN].GreyscalePieces[0].color.g, 4);
            Assert.InRange(data.BodyScale, 0.95f, 1.05f);
            // The body scale, within 0.95 to 1.05, is applied to the resizable part's x scale.
            Assert.Equal(data.BodyScale, cache.ResizablePart.localScale.x);
        }

        /// <summary>
        /// Benchmark keeps its results in private static fields that Engine.Reset does not touch,
        /// since Reset only clears Singleton&lt;&gt; instances. Clearing m_IsInitialized and
        /// m_Benchmarks makes the next RunBenchmarks measure again.
        /// </summary>
        private static void RestartBenchmark()
        {
            typeof(Benchmark).GetField("m_IsInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            ((Dictionary<Benchmark.eType, Benchmark.eQuality>)typeof(Benchmark).GetField("m_Benchmarks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        [Fact]
        public void BenchmarkGivesQualitiesFromThresholdsOrLowestWithoutRunner()
        {
            Engine.Reset();
            RestartBenchmark();
            bool done = false;
            // Without a runner resource, the callback runs at once, with no frames pumped, and
            // every type falls back to LOWEST.
            Benchmark.RunBenchmarks(() => done = true);
            Assert.True(done);
            Assert.All(new[] { Benchmark.eType.LOADING, Benchmark.eType.RENDERING, Benchmark.eType.RAM }, t => Assert.Equal(Benchmark.eQuality.LOWEST, Benchmark.GetQuality(t)));

            Engine.Reset();
            RestartBenchmark();
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            // The runner is registered as a resource at the prefab path, under an inactive parent.
            Resources.Add("Prefabs/Benchmark/BenchmarkRunner", SceneContent.Part<BenchmarkRunner>(prefabs, "BenchmarkRunner"));
            var configuration = Resources.Load<BenchmarkConfiguration>("ScriptableObjects/Benchmark/BenchmarkConfiguration");
            // LOADING has both thresholds at zero and is expected to be HIGHEST. RENDERING has
            // Highest at long.MaxValue and is expected to be MEDIUM. RAM has no entry and stays
            // LOWEST.
            JsonUtility.FromJsonOverwrite("{\"m_Thresholds\":[{\"Type\":\"LOADING\",\"Medium\":0,\"Highest\":0},{\"Type\":\"RENDERING\",\"Medium\":0,\"Highest\":9223372036854775807}]}", configuration);
            done = false;
            Benchmark.RunBenchmarks(() => done = true);
            EngineLoop.RunUntil(() => done, 100);
            Assert.True(done);
            Assert.Equal(Benchmark.eQuality.HIGHEST, Benchmark.GetQuality(Benchmark.eType.LOADING));
            Assert.Equal(Benchmark.eQuality.MEDIUM, Benchmark.GetQuality(Benchmark.eType.RENDERING));
            Assert.Equal(Benchmark.eQuality.LOWEST, Benchmark.GetQuality(Benchmark.eType.RAM));
            // The runner object no longer exists once the run has finished.
            Assert.Null(Object.FindObjectOfType<BenchmarkRunner>());
        }
    }

    /// <summary>
    /// The dress-up screen as the flow opens it from the boutique with a client's request.
    /// </summary>
    public class DressUpScreenTests
    {
        /// <summary>
        /// A first-time player's boutique, with the tutorial client, then the dress-up of that
        /// client's request; returns the boutique's client anchor.
        /// </summary>
        internal static ClientAnchor OpenDressUp()
        {
            Engine.Reset();
            // Empty Requests and Fame saves and an unset first-client flag give a first-time
            // player, whose boutique opens with the tutorial client.
            SaveManager.Instance.Save("Requests", string.Empty);
            SaveManager.Instance.Save("Fame", string.Empty);
            ProgressManager.Instance.HasCompletedFirstClient = false;
            LocalizationManager.Instance.InitWithSavedLanguage();
            // The telemetry service is created here so that dress-up events reach
            // Amplitude.Instance.Events, which a later test reads.
            TelemetryServiceManager.CreateService<AmplitudeTelemetryService>("Telemetry");
            // The start loads the character, with its pool, before the first view.
            _ = CharacterManager.Instance;
            SceneContent.AddLoadingScreen();
            // This handler stays on the static sceneLoaded event after the method returns, and
            // each call adds it again. Every caller removes it before it ends.
            SceneManager.sceneLoaded += Scenes.PutViewInScene;
            var flow = FlowManager.Instance;
            flow.Initialize(FlowManager.DEFAULT_FLOW_RESOURCE_PATH, "BOUTIQUE");
            flow.Launch();
            BoutiqueContext boutique = null;
            // Up to 300 frames are run until the boutique context exists and is idle. The
            // assignment inside the condition hands out the context it found.
            EngineLoop.RunUntil(() => (boutique = Object.FindObjectOfType<BoutiqueContext>()) != null && boutique.CurrentState != null && boutique.CurrentState.StateId == eBoutiqueStateId.IDLE_STATE, 300);
            // The first active anchor is the client whose request is dressed for.
            var client = boutique.ClientController.ActiveAnchors[0];

            // The client's request travels to the dress-up view under the "CLIENT_REQUEST" key.
            flow.TriggerAction("GO_TO_DRESS_UP", new Dictionary<string, object> { { "CLIENT_REQUEST", client.Request } });
            Engine.RunUntilIdle(300);
            return client;
        }

        internal static DressupContext Context
        {
            // The context is looked up on every read, so it is null once the dress-up scene is
            // gone. The payoff test waits on exactly that.
            get { return Object.FindObjectOfType<DressupContext>(); }
        }

        /// <summary>
        /// Presses the category's button and returns the shelves it fills.
        /// </summary>
        internal static List<InventoryShelf> ChooseCategory(eClothingCategory category)
        {
            // The first category button that is not a request button is tapped through OnTouchUp.
            // One frame then lets the shelves fill.
            Object.FindObjectsOfType<CategoryButton>().First(x => x.ClothingCategory == category && !x.IsRequestButton).GetComponent<UIButton>().OnTouchUp();
            EngineLoop.Frame();
            var builder = Engine.GetField<InventoryShelfBuilder>(Context, "m_InventoryBuilder");
            // The shelves are reached through private fields: the builder's item manager holds the
            // scroll list, and each entry carries one shelf.
            return Engine.GetField<InventoryItemManager>(builder, "m_ItemManager").m_ScrollData.ComponentList.Select(x => x.GetComponentInChildren<InventoryShelf>()).ToList();
        }

        internal static void Tap(InventoryShelf shelf, string clothingId)
        {
            // The slot is picked by the item's index in Items, so slots and items must line up. An
            // ID not on the shelf gives -1, and the list indexer throws.
            Engine.GetField<List<UIButton>>(shelf, "m_Slots")[shelf.Items.FindIndex(x => x.ID == clothingId)].OnTouchUp();
            EngineLoop.Frame();
        }

        [Fact]
        public void GoingToDressUpWithAClientsRequestOpensTheDressUpWithThatClient()
        {
            var client = OpenDressUp();
            var character = client.Character;
            SceneManager.sceneLoaded -= Scenes.PutViewInScene;

            Assert.Equal("DRESS_UP", FlowManager.Instance.CurrentView.Key);
            // The character named by the request's anchor is the one on screen. It is parented
            // under the view's character anchor and plays Idle_01.
            Assert.Same(CharacterManager.Instance.GetCharacter(client.Request.AnchorName), Context.Character);
            Assert.Equal("m_CharacterAnchor", Context.Character.transform.parent.name);
            Assert.True(Context.Character.PartCache.LandanoAnimator.IsPlaying("Idle_01"));
            Assert.Same(client.Request, Context.Progression.Request);
            Assert.Equal("Mia", Context.Progression.Request.RequestData.Name);
        }

        [Fact]
        public void ACategoryFillsTheShelfUnderItsNameLockedItemsStayOffAndAWornHatTappedAgainComesOff()
        {
            OpenDressUp();
            SceneManager.sceneLoaded -= Scenes.PutViewInScene;

            // Single also asserts that hats fill exactly one shelf.
            var shelf = ChooseCategory(eClothingCategory.HAT).Single();
            var header = Engine.GetField<NorleRia.Utilities.BoundedText>(Engine.GetField<InventoryShelfBuilder>(Context, "m_InventoryBuilder"), "m_HeaderText");
            Assert.Equal("HATS", header.GetComponent<TextMesh>().text);
            Assert.Equal(new[] { "HAT_001", "HAT_003" }, shelf.Items.Select(x => x.ID));
            // Only the second mark, at HAT_003's slot, is shown.
            Assert.Equal(new[] { false, true, false }, Engine.GetField<List<GameObject>>(shelf, "m_LockedMarks").Select(x => x.activeSelf));

            // Tapping the locked HAT_003 puts nothing on.
            Tap(shelf, "HAT_003");
            Assert.False(Context.Character.PartCache.CharacterClothing.ContainsKey(eClothingCategory.HAT));
            Tap(shelf, "HAT_001");
            var cache = Context.Character.PartCache;
            Assert.Equal("HAT_001", cache.CharacterClothing[eClothingCategory.HAT].ID);
            Assert.Equal("HT_V01_P01_G", cache.GetClothingAnchorSprite(eClothingCategory.HAT, 1, true).CurrentSprite);
            // Tapping the worn hat again takes it off and releases its anchor's atlas.
            Tap(shelf, "HAT_001");
            Assert.False(cache.CharacterClothing.ContainsKey(eClothingCategory.HAT));
            Assert.Null(cache.GetClothingAnchorSprite(eClothingCategory.HAT, 1, true).AtlasData);
        }

        [Fact]
        public void APieceWornCountsAsWornWhileAnotherCategoryIsOnTheShelves()
        {
            OpenDressUp();
            SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            Tap(ChooseCategory(eClothingCategory.HAT).Single(), "HAT_001");

            ChooseCategory(eClothingCategory.SHIRT);
            var scroller = Engine.GetField<InventoryScrollItemController>(Engine.GetField<InventoryShelfBuilder>(Context, "m_InventoryBuilder"), "m_ScrollController");
            // After the shelves switch to shirts, the scroll controller still reports the hat from
            // the cache as worn.
            Assert.True(scroller.IsWearingClothing(eClothingCategory.HAT, Context.Character.PartCache.CharacterClothing[eClothingCategory.HAT]));
        }

        [Fact]
        public void TappingAnItemPutsItOnWithItsSpriteAndDecorationAndMovesTheRequestsProgression()
        {
            OpenDressUp();
            SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            var progression = Context.Progression;
            // The request's TSHIRT hard requirement starts unmet.
            Assert.False(progression.IsHardRequirementMet("TSHIRT"));
            // Test data: the T-shirt carries a star on its front part.
            CatalogueManager.Instance.GetClothingData("SHIRT_001").Decoration.Add(new DecorationAndStickerData { ID = "STAR", AnchorName = "TO_V01_P02_G" });

            Tap(ChooseCategory(eClothingCategory.SHIRT).Single(), "SHIRT_001");

            Assert.Equal("SHIRT_001", Context.Character.PartCache.CharacterClothing[eClothingCategory.SHIRT].ID);
            var top = Context.Character.PartCache.GetClothingAnchorSprite(eClothingCategory.TOP, 2, true);
            Assert.Equal("TO_V01_P02_G", top.CurrentSprite);
            Assert.Equal("TO_V01_P02_G", top.MeshRenderer.sharedMaterial.name);
            var star = Context.Character.PartCache.CharacterDecorations[eClothingCategory.TOP].Single();
            Assert.Equal("STAR", star.CurrentSprite);
            Assert.Equal("Stickers", star.AtlasData.AtlasName);
            // The star comes from the "Stickers" atlas and hangs under the top sprite's transform,
            // so it follows that sprite.
            Assert.Same(top.transform, star.transform.parent);
            Assert.True(progression.IsHardRequirementMet("TSHIRT"));
            // The shirt adds one to the soft-requirement total, and the first counter on screen
            // shows the same count.
            Assert.Equal(1, progression.GetSoftRequirementTotal());
            Assert.Equal(1, Engine.GetField<List<SoftRequirementCountVisuals>>(Engine.GetField<DressUpProgressionVisuals>(Context, "m_ProgressionVisuals"), "m_SoftRequirementCounts")[0].HashtagCount);
        }

        [Fact]
        public void RequirementIconsShownAgainForARequestAlreadyMetShowItMet()
        {
            OpenDressUp();
            SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            Tap(ChooseCategory(eClothingCategory.SHIRT).Single(), "SHIRT_001");
            var visuals = Engine.GetField<DressUpProgressionVisuals>(Context, "m_ProgressionVisuals");
            var icon = Engine.GetField<List<HardRequirementIconVisuals>>(visuals, "m_HardRequirementIcons")[0];
            Assert.True(Engine.GetField<List<GameObject>>(icon, "m_ActiveOnEquip")[0].activeSelf);

            // The visuals are initialized again with the same progression. The icon stays lit, so
            // re-initializing reads the met state rather than resetting it.
            visuals.Initialize(Context.Progression, Context.Character.PartCache);
            EngineLoop.Frame();
            Assert.True(Engine.GetField<List<GameObject>>(icon, "m_ActiveOnEquip")[0].activeSelf);
        }

        [Fact]
        public void NextCompletesTheRequestRunsThePayoffAndPhotoShootThenTheNextClientArrivesWithNoClothing()
        {
            // This test goes through further scene loads, so the handler is removed in finally,
            // even on failure.
            var client = OpenDressUp();
            try
            {
                Tap(ChooseCategory(eClothingCategory.SHIRT).Single(), "SHIRT_001");
                // The client popup's play button picks the client's headshot, which the post shows.
                FlowManager.Instance.SelectClientHeadshot(client.Request.AnchorName);

                // The screen's action button moves the dress-up to its payoff state.
                Object.FindObjectOfType<ActionUIButton>().OnTouchUp();
                EngineLoop.Frame();
                Assert.Equal(eDressupStateId.PAYOFF_STATE.Value, Context.CurrentState.StateId);
                // The T-shirt met the one hashtag: the happy payoff, then three poses, each pictured.
                var animator = Context.Character.PartCache.LandanoAnimator;
                var clips = new List<string>();
                // Each frame records every new clip name other than Idle_01 once. The loop ends
                // when the dress-up context is gone, within 300 frames.
                EngineLoop.RunUntil(() =>
                {
                    var clip = Engine.GetField<AnimationClip>(animator, "m_CurrentClip");
                    if (clip != null && clip.name != "Idle_01" && !clips.Contains(clip.name))
                    {
                        clips.Add(clip.name);
                    }
                    return Context == null;
                }, 300);
                // Every screenshot key must have a saved picture.
                Assert.True(FlowManager.SCREENSHOT_KEYS.All(FlowManager.Instance.SavedScreenshots.ContainsKey));
                Assert.Equal("Payoff_Happy", clips[0]);
                // Digits are stripped and the names sorted ordinally, so pose order and numbering
                // don't matter. Two distinct names that differ only in digits both become
                // "Pose__Happy", and "Pose_F" sorts before it because 'F' is below '_'.
                Assert.Equal(new[] { "Pose_Funky", "Pose__Happy", "Pose__Happy" }, clips.Skip(1).Select(x => Regex.Replace(x, "\\d", "")).OrderBy(x => x, System.StringComparer.Ordinal));
                Engine.RunUntilIdle(300);

                Assert.Equal("BOUTIQUE", FlowManager.Instance.CurrentView.Key);
                // The boutique's private m_CompletedRequest holds the finished request as a
                // CompletedRequest.
                var completed = (CompletedRequest)Engine.GetField<RequestData>(Object.FindObjectOfType<BoutiqueContext>(), "m_CompletedRequest");
                Assert.Equal("CLIENT_01", completed.ClientId);
                Assert.Equal(100, completed.RewardedLikes);
                // Fame started from an empty save, so the 100 likes rewarded make up the whole
                // total.
                Assert.Equal(100, FameManager.Instance.TotalFame);
                // NewSingleton builds a fresh RequestManager from the current save data, so the
                // count shows what was saved.
                Assert.Equal(1, Engine.NewSingleton<RequestManager>().TotalCompleted);
                Assert.True(ProgressManager.Instance.HasCompletedFirstClient);

                // The client's post, then the boutique's payoff; the next client arrives unclothed.
                var boutique = Object.FindObjectOfType<BoutiqueContext>();
                // Up to 2000 frames are run until the client's post view is fully open.
                EngineLoop.RunUntil(() => FlowManager.Instance.CurrentView.Key == "CLIENT_SOCIAL_POST" && FlowManager.Instance.CurrentView.State == View.eStateId.OPENED, 2000);
                Engine.GetField<List<ActionUIButton>>(Engine.GetField<SetPostData>(FlowManager.Instance.CurrentView, "m_PostData"), "m_BackButtons")[0].OnTouchUp();
                EngineLoop.RunUntil(() => boutique.CurrentState.StateId == eBoutiqueStateId.PAYOFF_POPUP_STATE, 600);
                BoutiquePayoffTests.TapThroughPayoffs(boutique);
                Assert.NotEmpty(boutique.ClientController.ActiveAnchors);
                // Every client who arrives next wears nothing.
                Assert.All(boutique.ClientController.ActiveAnchors, x => Assert.Empty(x.Character.PartCache.CharacterClothing));
            }
            finally
            {
                SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            }
        }

        [Fact]
        public void PiecesPutOnMakeTheClientReactAndTheDressUpEventsReachTheTelemetry()
        {
            OpenDressUp();
            try
            {
                var shelf = ChooseCategory(eClothingCategory.HAT).Single();
                // Tapping the locked hat first makes the telemetry count one level-locked tap.
                Tap(shelf, "HAT_003");
                Tap(shelf, "HAT_001");
                // Mia asks for a T-shirt and #Casual: a hat meets neither, a casual T-shirt both.
                var animator = Context.Character.PartCache.LandanoAnimator;
                // The hat meets none of the request's needs, so the client reacts unhappily.
                Assert.True(animator.IsPlaying("InGame_Head_Unhappy"));
                Tap(ChooseCategory(eClothingCategory.SHIRT).Single(), "SHIRT_001");
                Assert.True(animator.IsPlaying("InGame_Body_Happy"));
                // NEXT is triggered directly on the flow, so the completion event is sent without
                // the payoff animations being watched.
                FlowManager.Instance.TriggerAction("NEXT");
                Engine.RunUntilIdle(300);

                // Exactly one CompleteCustomer event must have been logged; its values are
                // strings.
                var sent = Amplitude.Instance.Events.Single(x => x.Key == "CompleteCustomer").Value;
                Assert.Equal("CLIENT_01", sent["customer_id"]);
                Assert.Equal("2", sent["nb_item_selected"]);
                Assert.Equal("1", sent["nb_item_level_locked_tapped"]);
                // Choosing the hat category and then the shirt category makes two category
                // changes.
                Assert.Equal("2", sent["nb_category_change"]);
                // The counts are one unhappy reaction (the hat), no happy reaction and one very
                // happy reaction (the T-shirt).
                Assert.Equal(new[] { "1", "0", "1" }, new[] { sent["nb_unhappy_reaction"], sent["nb_happy_reaction"], sent["nb_very_happy_reaction"] });
                Assert.Equal("1", sent["nb_item_hat_equipped"]);
            }
            finally
            {
                SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            }
        }
    }
}
