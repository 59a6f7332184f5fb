using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>
    /// Gives each loaded view scene its view as the Player does, with a plain View for the views
    /// whose class is not built yet.
    /// </summary>
    public static class Scenes
    {
        public static void PutViewInScene(Scene scene, LoadSceneMode mode)
        {
            SceneContent.PutViewInScene(scene, typeof(View));
        }
    }
}
