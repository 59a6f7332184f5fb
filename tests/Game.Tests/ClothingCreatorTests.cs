/*
 * Tests the clothing creator from its smaller parts up to a full run that saves a new item to
 * disk. The parts covered are the sprite panel that adds and removes blueprint pieces, fabric data
 * and its stored scale, and a sticker placed on a model. Every test except the fabric-scale one
 * resets the engine before it builds its objects. The full run moves through the creator's states
 * only through the Next helper, which presses the context's next button and then runs one frame.
 * The test reads each new state only after that frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NorleRia.Dressup;
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Clothing.ClothingCreator;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ClothingCreatorTests
    {
        [Fact]
        public void SpriteSelectionPanelAddsAndRemovesTheItemsSprites()
        {
            Engine.Reset();
            // The panel is wired by hand: a disabled SpriteItem template with a remove button, set
            // into private fields, is the pattern the panel copies for each sprite.
            var panel = new GameObject("SpritePanel").AddComponent<SpriteSelectionPanel>();
            var template = new GameObject("Template").AddComponent<SpriteItem>();
            template.transform.SetParent(panel.transform, false);
            var removeButton = new GameObject("Remove").AddComponent<Button>();
            removeButton.transform.SetParent(template.transform, false);
            Engine.SetField(template, "m_RemoveButton", removeButton);
            Engine.SetField(panel, "m_Template", template);
            template.gameObject.SetActive(false);
            var data = new ClothingData();
            int refreshes = 0;

            panel.Initialize(data, () => refreshes++);
            panel.OnSpriteSelected("TO_V01_P02_G");
            panel.OnSpriteSelected("TO_V02_P02_G");
            // Selecting an ID already in the list neither duplicates nor removes it, so the list
            // stays at two pieces in selection order.
            panel.OnSpriteSelected("TO_V01_P02_G");
            Assert.Equal(new[] { "TO_V01_P02_G", "TO_V02_P02_G" }, data.BlueprintPieces.ConvertAll(x => x.ID));
            // Only the sprite ID is passed in, so the atlas name here is filled in by the panel
            // itself.
            Assert.Equal("Tops01", data.BlueprintPieces[0].AtlasName);

            // GetComponentsInChildren skips inactive objects by default, so the disabled template
            // is left out and items[0] is the item made for the first sprite.
            var items = panel.GetComponentsInChildren<SpriteItem>();
            Engine.GetField<Button>(items[0], "m_RemoveButton").onClick.Invoke();
            Assert.Equal(new[] { "TO_V02_P02_G" }, data.BlueprintPieces.ConvertAll(x => x.ID));
            // The count is 1 after one removal, so the three selections did not call the refresh
            // callback; only the remove button did.
            Assert.Equal(1, refreshes);
        }

        [Fact]
        public void ClothingCreatorNamesAndMakesANewItemAndSavesIt()
        {
            Engine.Reset();
            // The tag table, read here first, keeps its hashtag texts: the language comes first,
            // as at the start.
            LocalizationManager.Instance.InitWithSavedLanguage();
            // Catalogue.Save writes under Assets/ of the working folder, which has to exist.
            string folder = Path.Combine(Engine.DataPath, "Creator");
            // The SHIRT text folder is created up front so the save at the end has a folder to
            // write into.
            Directory.CreateDirectory(Path.Combine(folder, "Assets/OtherResources/Text/Clothes/SHIRT"));
            string workingFolder = Directory.GetCurrentDirectory();
            // The working folder is switched for the whole run and put back in the finally block,
            // even when an assertion fails.
            Directory.SetCurrentDirectory(folder);
            try
            {
                var context = SceneContent.LayOutClothingCreator(SceneManager.GetActiveScene());
                // One frame lets the context enter its first state, the naming state, before it is
                // cast.
                EngineLoop.Frame();
                var naming = (ClothingCreatorNamingState)context.CurrentState;
                // The next button stays hidden until both file names are filled in.
                Assert.False(context.NextButton.gameObject.activeSelf);

                Engine.GetField<InputField>(naming, "m_FileName_Save").text = "SHIRT_NEW";
                Engine.GetField<InputField>(naming, "m_FileName_Load").text = "SHIRT_NEW";
                // A frame after typing the names lets the next button appear before Next presses
                // it.
                EngineLoop.Frame();
                Next(context);
                var part = (ClothingCreatorPartSelectionState)context.CurrentState;
                var sprites = Engine.GetField<Dropdown>(part, "m_SpriteDropdown");
                // The option is found by its text, so this does not depend on the dropdown's
                // order; FindIndex gives -1 if the text is missing.
                sprites.value = sprites.options.FindIndex(x => x.text == "TO_V02_P02_G");

                Next(context);
                var fabric = (ClothingCreatorFabricSelectionState)context.CurrentState;
                Engine.GetField<Dropdown>(fabric, "m_FabricDropdown").value = 1;
                // Index 1 in each dropdown is what the save below reads back as the STRIPES fabric
                // and the PINK colour ramp.
                Engine.GetField<Dropdown>(fabric, "m_ColorDropdown").value = 1;
                // A scale typed as nothing keeps the slider's scale.
                Engine.GetField<Slider>(fabric, "m_ScaleSlider").value = 0.5f;
                // Ending an edit with empty text must leave the slider's 0.5, which the save then
                // keeps as the fabric scale's x.
                Engine.GetField<InputField>(fabric, "m_ScaleInput").onEndEdit.Invoke(string.Empty);

                Next(context);
                Assert.IsType<ClothingCreatorStickerSelectionState>(context.CurrentState);
                // The last Next, from the sticker state, is what saves the item.
                Next(context);

                var saved = CatalogueManager.LoadImmediate().LoadData("SHIRT_NEW");
                Assert.Equal("SHIRT_NEW", saved.ID);
                // Assert.Same checks reference identity, so the category must come back as the
                // same SHIRT instance.
                Assert.Same(eClothingCategory.SHIRT, saved.ClothingType);
                Assert.Equal("TSHIRT", saved.GetMainSubtype());
                // The saved blueprint holds both TO_V01_P02_G and TO_V02_P02_G, even though only
                // TO_V02_P02_G was picked in this run.
                Assert.Equal(new[] { "TO_V01_P02_G", "TO_V02_P02_G" }, saved.BlueprintPieces.ConvertAll(x => x.ID));
                Assert.Equal("STRIPES", saved.Fabric.ID);
                Assert.Equal("PINK", saved.Fabric.ColorRamp.ID);
                Assert.Equal(0.5f, saved.Fabric.Scale.x);
            }
            finally
            {
                // The working folder is restored so that later tests resolve relative paths from
                // where they started.
                Directory.SetCurrentDirectory(workingFolder);
            }
        }

        [Fact]
        public void AFabricListGivenNewDataGivesTheNewItems()
        {
            Engine.Reset();
            var fabrics = ScriptableObject.CreateInstance<FabricDataList>();
            fabrics.SetData(new List<TextAsset> { new TextAsset("{\"ID_KEY\": \"DOTS\"}") });
            Assert.Equal("DOTS", fabrics.Data[0].ID);

            // After a second SetData, Data[0] is the new fabric, so the list is replaced rather
            // than appended to.
            fabrics.SetData(new List<TextAsset> { new TextAsset("{\"ID_KEY\": \"STRIPES\"}") });
            Assert.Equal("STRIPES", fabrics.Data[0].ID);
        }

        [Fact]
        public void AFabricSavedAndLoadedAgainKeepsItsSpriteScale()
        {
            // The scale is stored as text; 0.125 and 0.375 are exact in binary floating point, so
            // exact equality holds after parsing.
            var fabric = new FabricData(new Hashtable { { "LOSSY_SCALE_KEY", "(0.125, 0.375, 1)" } }, 0);
            Assert.Equal(new Vector3(0.125f, 0.375f, 1f), new FabricData(fabric.Serialize(), 0).SpriteLossyScale);
        }

        [Fact]
        public void AStickerWhoseAnchorMatchesNoPieceIsNotMade()
        {
            Engine.Reset();
            // The sticker prefab is registered under the path the model loads stickers from.
            Resources.Add("Prefabs/Placeholder/Clothing/Stickers/HEART", new GameObject("HEART"));
            ClothingCreatorPersistentData.Instance.ClothingData.Decoration.Add(new DecorationAndStickerData { ID = "HEART", AnchorName = "NO_SUCH_PIECE" });
            var model = new GameObject("Model").AddComponent<CreationStudioClothingModel>();
            // The model has no sprites, so no piece can carry the anchor the sticker names.
            Engine.SetField(model, "m_Sprites", new AtlasSprite[0]);

            model.RefreshStickers();
            // A clone would be named HEART(Clone) by Unity's Instantiate, so finding none shows
            // that no sticker was made.
            Assert.Null(GameObject.Find("HEART(Clone)"));
        }

        private static void Next(ClothingCreatorContext context)
        {
            // The frame after the click lets the state change take effect before the caller reads
            // CurrentState.
            context.NextButton.onClick.Invoke();
            EngineLoop.Frame();
        }
    }
}
