// Stand-in for Unity's UnityEngine.FontStyle and TextAnchor enums: the same names.
namespace UnityEngine
{
    public enum FontStyle
    {
        Bold = 1
    }

    public enum TextAnchor
    {
        UpperLeft
    }
}
