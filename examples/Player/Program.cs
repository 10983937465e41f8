// The headless player: does the Unity player's part for this game and nothing of its logic. It
// imports the design data into the Data asset, builds the scene's root object, runs frames in real
// time and prints what the main screen shows once a second; a player's taps are simulated on the
// main screen's products. Usage: dotnet run --project examples/Player -- [seconds] [data folder]
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Game;
using Game.Model;
using Game.UI;
using Google.GData.Spreadsheets;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;

        // In Unity an editor import does this once and saves the asset.
        Data gdd = ScriptableObject.CreateInstance<Data>();
        gdd.spreadsheetId = args.Length > 1 ? args[1] : "data";
        gdd.Parse(new SpreadsheetsService("Player").Query(new WorksheetQuery(gdd.spreadsheetId, "private", "full")));

        // The scene: one root object, put together while inactive and then woken as a scene load does.
        GameObject root = new GameObject("Game");
        root.SetActive(false);
        root.AddComponent<SpritePool>();
        root.AddComponent<SoundEffectsController>();
        root.AddComponent<EffectsController>();
        root.AddComponent<Purchaser>();
        root.AddComponent<NotificationController>();
        root.AddComponent<MainController>().gdd = gdd;
        NavigationController navigation = root.AddComponent<NavigationController>();
        root.SetActive(true);

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0, printed = 0;
        while (last < seconds)
        {
            Thread.Sleep(1000 / 30);
            double now = clock.Elapsed.TotalSeconds;
            EngineLoop.RunFrame((float)(now - last));
            last = now;
            if (now - printed >= 1)
            {
                printed = now;
                Print(navigation, now);
                Play(navigation);
            }
        }
        EngineLoop.Quit();
    }

    /// <summary>
    /// The player's finger: takes the Welcome Back coins, then on every product of the active store
    /// presses add (buying in the popup that opens, if it can) and taps.
    /// </summary>
    private static void Play(NavigationController navigation)
    {
        if (navigation.welcomeBackPopup.gameObject.activeSelf) navigation.welcomeBackPopup.Continue();
        foreach (ProductView product in navigation.mainScreen.products.SelectMany(s => s).Where(p => p.gameObject.activeSelf))
        {
            product.ChooseDesign();
            if (navigation.chooseDesignPopup.gameObject.activeSelf) navigation.chooseDesignPopup.OnPurchase();
            if (navigation.designCustomizationPopup.gameObject.activeSelf) navigation.designCustomizationPopup.OnFinish();
            navigation.ShowMainScreen();
            product.Tap();
        }
    }

    private static void Print(NavigationController navigation, double time)
    {
        Transform screen = navigation.mainScreen.transform;
        Console.WriteLine("[{0,5:0.0}s] coins {1}  credits {2}", time, Label(screen, "coins"), Label(screen, "credits"));
        foreach (ProductView product in navigation.mainScreen.products.SelectMany(s => s).Where(p => p.gameObject.activeSelf))
        {
            Console.WriteLine("    {0,-14} {1,-8} {2,-10} {3}", Label(product.transform, "title"), Label(product.transform, "price"),
                Label(product.transform, "items"), Label(product.transform, "remainingTime"));
        }
        if (navigation.welcomeBackPopup.gameObject.activeSelf)
        {
            Console.WriteLine("    Welcome back! {0}", Label(navigation.welcomeBackPopup.transform, "info"));
        }
    }

    /// <summary>A label's text without its rich-text tags.</summary>
    private static string Label(Transform parent, string name)
    {
        return Regex.Replace(parent.Find(name).GetComponent<Text>().text, "<[^>]*>", string.Empty).Replace('\n', ' ');
    }
}
