using UnityEngine;

namespace Quarelio.Unity.ScrollView
{
    /// <summary>
    /// The scroller that the lazy-load delegates report on.
    /// </summary>
    public class LazyLoadScroller : MonoBehaviour
    {
    }
}
