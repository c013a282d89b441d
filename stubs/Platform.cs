// Stand-in for the Unity engine (UnityEngine), not the engine itself: time, screen, input fed
// by the host, the application, movies, resources and the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)EngineHost.time;
        public static float fixedTime => (float)EngineHost.fixedTime;
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape, LeftArrow, RightArrow }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public Touch(Vector2 position, TouchPhase phase) { this.position = position; this.phase = phase; }
    }

    // The host sets what the next frame sees; presses, keys and touches last that one frame.
    // As on a device, the first touch also drives the mouse.
    public static class Input
    {
        public static Vector3 mousePosition;
        static Touch[] current = new Touch[0];
        static bool mouseDown, mouseUp;
        static readonly List<KeyCode> keys = new List<KeyCode>();

        public static Touch[] touches
        {
            get => current;
            set { current = value; if (value.Length > 0) mousePosition = value[0].position; }
        }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButtonDown(int button) =>
            button == 0 && (mouseDown || touchCount > 0 && touches[0].phase == TouchPhase.Began);
        public static bool GetMouseButtonUp(int button) =>
            button == 0 && (mouseUp || touchCount > 0 && touches[0].phase >= TouchPhase.Ended);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static void PressMouse(Vector3 position) { mousePosition = position; mouseDown = true; }
        public static void ReleaseMouse(Vector3 position) { mousePosition = position; mouseUp = true; }
        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            keys.Clear();
            touches = new Touch[0];
        }
        internal static void Reset()
        {
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "letters-game")).FullName;
        // The level the game last asked for; nothing is loaded.
        public static string requestedLevel;

        public static void LoadLevel(string name) => requestedLevel = name;

        // Writes a blank (white) 1x1 PNG, since nothing is rendered, under persistentDataPath as a phone does.
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(persistentDataPath + "/" + filename, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII="));
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        // The movie the game last asked to play; nothing is shown.
        public static string playedMovie;

        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode,
            FullScreenMovieScalingMode scalingMode) => playedMovie = path;
    }

    // Assets the host registers by path; a registered GameObject is a prefab, out of the scene.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        public static void Add(string path, Object asset)
        {
            if (asset is GameObject go) EngineHost.Prefab(go);
            assets[path] = asset;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
