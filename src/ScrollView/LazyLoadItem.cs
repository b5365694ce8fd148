/*
 * Base component for a scroll-view item. Its two virtual methods do nothing unless overridden, and
 * its index and active fields are kept out of Unity serialization.
 */
using UnityEngine;

namespace Quarelio.Unity.ScrollView
{
    public class LazyLoadItem : MonoBehaviour
    {
        public string cellIdentifier;
        [System.NonSerialized]
        public int cellIndex;
        [System.NonSerialized]
        public int dataIndex;
        [System.NonSerialized]
        public bool active;

        public virtual void RefreshCellView()
        {
            
        }

        public virtual void RenderUI()
        {
            
        }
    }
}
