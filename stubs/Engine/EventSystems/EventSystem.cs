// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, BaseRaycaster): raycasts only; no input module dispatches events.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    /// <summary>
    /// current is the first enabled EventSystem, as in Unity.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        protected virtual void OnEnable()
        {
            systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>
        /// Clears the list, then appends the hits of every active and enabled GraphicRaycaster in the scene.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var raycaster in FindObjectsOfType<UnityEngine.UI.GraphicRaycaster>())
            {
                if (raycaster.isActiveAndEnabled)
                    raycaster.Raycast(eventData, raycastResults);
            }
        }
    }
}
