// Stands in for the ControlFreak2 on-screen joystick: axes and button releases the host sets.
using System.Collections.Generic;

namespace ControlFreak2
{
    /// <summary>
    /// A value stays as the host set it until the host sets it again (or a reset clears it).
    /// </summary>
    public static class CF2Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, bool> buttonsUp = new Dictionary<string, bool>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetButtonUp(string name) => buttonsUp.TryGetValue(name, out var v) && v;

        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButtonUp(string name, bool value) { buttonsUp[name] = value; }

        internal static void HostReset() { axes.Clear(); buttonsUp.Clear(); }
    }
}
