// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: plain rectangle test of its canvas's graphics in screen pixels.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Plain hit test: a Graphic's rectangle is its RectTransform's rect size centred on its position, read as screen
    /// pixels (no pivot, anchors, scale or camera). Hits are the active, enabled raycastTarget Graphics whose nearest
    /// Canvas is this raycaster's; they come topmost first (the last in hierarchy order first).
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            var graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var graphic = graphics[i];
                if (!graphic.isActiveAndEnabled || !graphic.raycastTarget || graphic.canvas != canvas)
                    continue;
                var rt = graphic.rectTransform;
                var size = rt.rect.size;
                var center = rt.position;
                var point = eventData.position;
                if (Mathf.Abs(point.x - center.x) <= size.x / 2 && Mathf.Abs(point.y - center.y) <= size.y / 2)
                {
                    resultAppendList.Add(new RaycastResult());
                }
            }
        }
    }
}
