/*
 * Click callback delegate that receives a target GameObject.
 */
using UnityEngine; 

namespace Quarelio.Unity.UI {
	public delegate void OnClickDelegate(GameObject targetObject);
}
