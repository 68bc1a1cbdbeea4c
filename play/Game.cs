using UnityEngine;

namespace Play
{
    // The build's scenes, as the Unity player would have them; each builder lives in Scenes/.
    public static class Game
    {
        static bool registered;

        public static void RegisterScenes()
        {
            // The project's layer collision matrix: a flying chicken (ChickenAI puts it on layer 15) passes over buildings
            // and over the other chickens; a chicken's feet, there to be tapped, meet nothing
            Physics.IgnoreLayerCollision(FarmWorld.FlyingChickensLayer, FarmWorld.BuildingsLayer);
            Physics.IgnoreLayerCollision(FarmWorld.FlyingChickensLayer, FarmWorld.ChickensLayer);
            Physics.IgnoreLayerCollision(FarmWorld.FlyingChickensLayer, FarmWorld.FlyingChickensLayer);
            for (int layer = 0; layer < 32; layer++)
                Physics.IgnoreLayerCollision(FarmWorld.ChickenFeetLayer, layer);
            if (registered)
                return;
            registered = true;
            Engine.RegisterScene(0, "MainMenu", MainMenuScene.Build);
            Engine.RegisterScene(1, "Numbers", NumbersScene.Build);
            // The game; MainMenuController loads index 2
            Engine.RegisterScene(2, "Farm", FarmScene.Build);
            // The Farm's SceneLoader loads it additively by its AISceneName
            Engine.RegisterScene(3, "AI", AIScene.Build);
        }

        // The scene the player starts with: build index 0.
        public const string FirstScene = "0";
    }
}
