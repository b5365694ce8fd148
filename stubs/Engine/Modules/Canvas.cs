// Stand-in for Unity's UnityEngine.Canvas: a marker component that UI hangs under; nothing is rendered.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
