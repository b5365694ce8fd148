using UnityEngine;

namespace Quarelio.Unity.Browsers
{
    /// <summary>
    /// One item of a list view, made and filled by an IListViewAdapter.
    /// </summary>
    public class ListItem : MonoBehaviour
    {
    }
}
