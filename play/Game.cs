using UnityEngine;

namespace Play
{
    // The build's scenes, as the Unity player would have them; each builder lives in Scenes/.
    public static class Game
    {
        static bool registered;

        public static void RegisterScenes()
        {
            if (registered)
                return;
            registered = true;
            // 0 MainMenu (MainMenuController): Engine.RegisterScene(0, "MainMenu", MainMenuScene.Build);
            Engine.RegisterScene(1, "Numbers", NumbersScene.Build);
            // 2 Farm (the game; MainMenuController loads index 2): Engine.RegisterScene(2, "Farm", FarmScene.Build);
            // AI (the Farm's SceneLoader loads it additively by its AISceneName): Engine.RegisterScene(3, "AI", AIScene.Build);
        }

        // The scene the player starts with: the lowest build index registered.
        public static string FirstScene()
        {
            for (int i = 0; i < 10; i++)
            {
                if (Engine.HasScene(i.ToString()))
                    return i.ToString();
            }
            return "Numbers";
        }
    }
}
