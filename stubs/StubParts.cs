// Stands in for the Unity engine's restart of the outside parts: clears their state, but for the Facebook service's side (EngineHost.Reset calls it).
internal static class StubParts
{
    internal static void Reset()
    {
        UnityEngine.Physics.Reset();
        Facebook.Unity.FB.HostReset();
        ControlFreak2.CF2Input.HostReset();
        UnityEngine.AndroidJavaObject.HostReset();
    }
}
