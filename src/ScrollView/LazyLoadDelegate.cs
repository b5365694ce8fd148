/*
 * Callback signatures and the data-source contract for LazyLoadScroller. Events report scrolling,
 * snapping, tweening, and cell views being created, reused, recycled or changing visibility.
 */
using UnityEngine;

namespace Quarelio.Unity.ScrollView {
	public delegate void ScrollerScrolledDelegate(LazyLoadScroller scroller, Vector2 val, float scrollPosition);
	public delegate void ScrollerScrollingChangedDelegate(LazyLoadScroller scroller, bool scrolling);
	public delegate void ScrollerSnappedDelegate(LazyLoadScroller scroller, int cellIndex, int dataIndex, LazyLoadItem cellView);
	public delegate void ScrollerTweeningChangedDelegate(LazyLoadScroller scroller, bool tweening);

	public delegate void CellViewInstantiated(LazyLoadScroller scroller, LazyLoadItem cellView);
	public delegate void CellViewReused(LazyLoadScroller scroller, LazyLoadItem cellView);
	public delegate void CellViewWillRecycleDelegate(LazyLoadItem cellView);
	public delegate void CellViewVisibilityChangedDelegate(LazyLoadItem cellView);

	/// <summary>
	/// Implementers supply the item count, a size for each data index, and an item view for each
	/// data index and view index.
	/// </summary>
	public interface ILazyLoadImplement {
		int GetNumberItems(LazyLoadScroller scroller);
		/// <summary>
		/// Size is asked per data index, so items need not be uniform.
		/// </summary>
		float GetItemsViewSize(LazyLoadScroller scroller, int dataIndex);
		LazyLoadItem ItemFactory(LazyLoadScroller scroller, int dataIndex, int viewIndex);
	}
}
