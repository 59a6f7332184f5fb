/*
 * Boots the game as on a start. After a reset it loads scene 0, runs one frame and the game
 * assembly's before-scene-load methods, then initializes the GameInitializer loaded from
 * resources. It checks the culture, the save file and the localization, and that the flow reaches
 * the LegalView scene within 10 frames.
 */
using System.Globalization;
using System.IO;
using TelraTia.Initialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void InitializerRunsTheModulesAndLaunchesTheFirstView()
        {
            Engine.Reset();
            SceneManager.LoadScene(0);
            EngineLoop.Frame();
            EngineLoop.RunInitializeOnLoadMethods(typeof(GameInitializer).Assembly, RuntimeInitializeLoadType.BeforeSceneLoad);
            // The culture is set to French before Initialize, so the en-US check below shows that
            // the initializer sets the culture itself.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("fr-FR");

            var initializer = Resources.Load<GameInitializer>("Initialization/GameInitializer");
            initializer.Initialize();

            Assert.True(initializer.IsInitialized);
            Assert.Equal("en-US", CultureInfo.CurrentCulture.Name);
            Assert.True(File.Exists(Path.Combine(Engine.DataPath, SaveManager.FILE_NAME)));
            Assert.Equal("OK", LocalizationManager.Instance.GetLocalizedString("CONFIRM_BUTTON_MSG"));

            EngineLoop.RunUntil(() => !FlowManager.Instance.IsBusy, 10);
            Assert.True(SceneManager.GetSceneByName("LegalView").isLoaded);
        }
    }
}
