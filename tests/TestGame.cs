using System;
using System.IO;
using Game;
using Game.Model;
using Google.GData.Spreadsheets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game the way the headless player does, on a fresh PlayerPrefs file; the tests
    /// share the engine's static state, so they run one at a time and each begins with Reset.
    /// </summary>
    public static class TestGame
    {
        static TestGame()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(AppContext.BaseDirectory, "test-playerprefs.txt"));
        }

        /// <summary>Ends any running game and forgets every saved value.</summary>
        public static void Reset()
        {
            EngineLoop.Quit();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        public static Data LoadData()
        {
            Data gdd = ScriptableObject.CreateInstance<Data>();
            gdd.spreadsheetId = "data";
            gdd.Parse(new SpreadsheetsService("Tests").Query(new WorksheetQuery(gdd.spreadsheetId, "private", "full")));
            return gdd;
        }

        /// <summary>Builds the scene's root as the player does and runs its first frame.</summary>
        public static MainController Start()
        {
            GameObject root = new GameObject("Game");
            root.SetActive(false);
            root.AddComponent<Game.UI.SpritePool>();
            root.AddComponent<SoundEffectsController>();
            root.AddComponent<EffectsController>();
            root.AddComponent<Purchaser>();
            root.AddComponent<NotificationController>();
            root.AddComponent<MainController>().gdd = LoadData();
            root.AddComponent<NavigationController>();
            root.SetActive(true);
            EngineLoop.RunFrame(0.02f);
            return MainController.Instance;
        }

        /// <summary>Starts the game and runs a tenth of a second, so every screen has been refreshed.</summary>
        public static Data Begin()
        {
            Data gdd = Start().gdd;
            Frames(0.1f);
            return gdd;
        }

        public static NavigationController Navigation => NavigationController.Instance;

        public static void Frames(float seconds, float step = 0.1f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += step) EngineLoop.RunFrame(step);
        }
    }
}
