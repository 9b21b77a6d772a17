// Stand-in for Unity's Time, Input, Screen, Application and Debug, fed by the frame loop and the
// host; everything printed goes to Engine.Output. Not Unity's code.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.deltaTime;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;

        /// <summary>True for the one frame in which the host pressed the button.</summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static string absoluteURL => Engine.Url;

        public static void OpenURL(string url) => Engine.Output.WriteLine("open URL " + url);

        public static void Quit()
        {
            Engine.Output.WriteLine("quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output.WriteLine(message);

        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Engine.Output.WriteLine("error: " + message);
        }

        public static void LogException(Exception exception) => LogError(exception);
    }
}
