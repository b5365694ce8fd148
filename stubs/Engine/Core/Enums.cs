// Stand-in for Unity's UnityEngine enum HideFlags (the engine is not rebuilt here).
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        DontSave = 52,
        HideAndDontSave = 61
    }
}
