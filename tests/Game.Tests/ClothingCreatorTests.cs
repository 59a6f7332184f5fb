using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Clothing.ClothingCreator;
using UnityEngine;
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
            panel.OnSpriteSelected("TO_V01_P02_G");
            Assert.Equal(new[] { "TO_V01_P02_G", "TO_V02_P02_G" }, data.BlueprintPieces.ConvertAll(x => x.ID));
            Assert.Equal("Tops01", data.BlueprintPieces[0].AlriLixAtlas);

            var items = panel.GetComponentsInChildren<SpriteItem>();
            Engine.GetField<Button>(items[0], "m_RemoveButton").onClick.Invoke();
            Assert.Equal(new[] { "TO_V02_P02_G" }, data.BlueprintPieces.ConvertAll(x => x.ID));
            Assert.Equal(1, refreshes);
        }
    }
}
