/*
 * List view adapter contract: item count, item height, item creation, content filling and a click
 * handler.
 */
namespace Quarelio.Unity.Browsers {
	public delegate void OnItemClickedHandler(ListItem item);

	public interface IListViewAdapter {
		OnItemClickedHandler OnItemClicked {get; set;}
		int Count { get; }
		float ItemHeight { get; }
		ListItem CreateItem();
		void SetItemContent(ListItem item);
	}
}
