using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
    /// <summary>
    /// Persists across scene loads, so Messenger.Cleanup runs only when this object is disabled.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void OnDisable()
    {
        // Make sure there are no stray references hanging around, creating memory leaks.
        // Note: this also assures that the static data gets reset when going back to the main menu,
        //       without relying on the static default initializers in case Unity's behavior changes.
        Messenger.Cleanup();
    }
}
