// Stand-in for the Unity engine: Screen, SystemInfo, Input (what the Player presses), QualitySettings, Handheld
// and the Android Java bridge, with the plain values of a desktop run (no device, no Android).
using System;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 96f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return 4096; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    // What the player presses, as the Player's touch and key actions set it (Press/Release, between frames):
    // reported frame by frame as Unity does. A press is seen from the next frame on (GetKeyDown on that frame,
    // GetKey until the release, GetKeyUp on the frame after it). One touch at a time; as on a device, it also
    // reads as mouse button 0 at its position (Began on the press frame, Stationary while held, Ended).
    public static class Input
    {
        sealed class Press { public int down, up = int.MaxValue; }
        static readonly System.Collections.Generic.Dictionary<KeyCode, Press> keys = new System.Collections.Generic.Dictionary<KeyCode, Press>();
        static Vector2 touchPosition;

        public static void PressKey(KeyCode key) { keys[key] = new Press { down = Time.frameCount + 1 }; }
        public static void ReleaseKey(KeyCode key) { Press p; if (keys.TryGetValue(key, out p)) p.up = Math.Max(Time.frameCount, p.down) + 1; }
        public static void PressTouch(Vector2 position) { touchPosition = position; PressKey(KeyCode.Mouse0); }
        public static void ReleaseTouch() { ReleaseKey(KeyCode.Mouse0); }

        static Press Of(KeyCode key) { Press p; return keys.TryGetValue(key, out p) ? p : new Press { down = int.MaxValue }; }
        static KeyCode Button(int button) { return KeyCode.Mouse0 + button; }

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { var p = Of(KeyCode.Mouse0); return Time.frameCount >= p.down && Time.frameCount <= p.up ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            var p = Of(KeyCode.Mouse0);
            var phase = Time.frameCount == p.down ? TouchPhase.Began : Time.frameCount == p.up ? TouchPhase.Ended : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = touchPosition, phase = phase, tapCount = 1 };
        }
        public static Vector3 mousePosition { get { return touchPosition; } }
        public static bool GetKey(KeyCode key) { var p = Of(key); return Time.frameCount >= p.down && Time.frameCount < p.up; }
        public static bool GetKeyDown(KeyCode key) { return Time.frameCount == Of(key).down; }
        public static bool GetKeyUp(KeyCode key) { return Time.frameCount == Of(key).up; }
        public static bool GetMouseButton(int button) { return GetKey(Button(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(Button(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(Button(button)); }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static void Vibrate() { }
    }

    // Reaches no Android: calls do nothing and return default values.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
