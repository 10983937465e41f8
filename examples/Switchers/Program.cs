// ZenroVex example: a TextSwitcher records a label's values for each orientation while editing,
// and applies the recorded values when the screen turns while playing.
using System;
using UnityEngine;
using UnityEngine.UI;
using ZenroVex;

public static class Program
{
    public static void Main()
    {
        GameObject title = new GameObject("Title");
        Text text = title.AddComponent<Text>();

        // Editing: the switcher writes the label's values into the current orientation's state.
        Application.isPlaying = false;
        Turn(1080, 1920);
        title.AddComponent<TextSwitcher>();
        text.text = "Portrait title";
        text.fontSize = 48;
        EngineLoop.RunFrame(0.02f);
        Turn(1920, 1080);
        text.text = "Landscape title";
        text.fontSize = 32;
        EngineLoop.RunFrame(0.02f);

        // Playing: turning the screen applies the state recorded for the new orientation.
        Application.isPlaying = true;
        foreach (int[] size in new[] { new[] { 1080, 1920 }, new[] { 1920, 1080 }, new[] { 1080, 1920 } })
        {
            Turn(size[0], size[1]);
            Console.WriteLine("{0,-9} {1}x{2}: \"{3}\" at size {4}", OrientationChangeHandler.GetCurrentStateId(StatesSet.PortraitLandscape),
                size[0], size[1], text.text, text.fontSize);
        }
    }

    private static void Turn(int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
        EngineLoop.RunFrame(0.02f);
    }
}
