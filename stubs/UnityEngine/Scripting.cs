// Stand-in for the Unity engine's scene manager, UI button and events: only what the game's
// scripts call.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the frame; a name the host did not register fails.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Engine.scenes.ContainsKey(sceneName))
                Engine.next = sceneName;
            else
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded: it is not in the build settings.");
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
