// Stand-in for the Unity engine (UnityEngine.EventSystems.EventSystem): plain, written from the game's calls;
// no engine code. There is no UI layout, so whether the pointer is over a UI object is what the host says
// (Host.PointerOverUI).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The enabled EventSystem (the last one enabled), or null when there is none.
        public static EventSystem current { get; set; }

        public bool IsPointerOverGameObject() { return Host.PointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return Host.PointerOverUI; }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }
}
