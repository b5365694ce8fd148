/*
 * Singleton hub that owns the UI view list, a controller cache keyed by type, and scene loading.
 * Views are created under a ViewsContainer object stretched inside the first Canvas found. They
 * are kept in listViewInstance and ordered by renderOrder through sibling indices. Hiding drops a
 * view from the list only when the hide destroys it. Controllers enter the cache only through
 * RegisterController, which BaseController calls for types marked with CacheControllerAttribute.
 * Scene calls are passed to one SceneTransfer created in Init.
 */
using System.Collections.Generic;
using System.Linq;
using Quarelio.Linq;
using Quarelio.Unity.Utils;

using UnityEngine;
using UnityEngine.SceneManagement;
using Quarelio.Unity.Core;

namespace Quarelio.Unity.MVC
{

		public class EsSceneManager : Singleton<EsSceneManager>
		{
				private readonly Dictionary<System.Type, IController> cacheController = new Dictionary<System.Type, IController>();
				private readonly List<BaseView> listViewInstance = new List<BaseView>();
				[SerializeField] private GameObject _viewContainer;
				private SceneTransfer sceneTransfer;

				protected override void Init()
				{
						gameObject.isStatic = true;
						// DontSave keeps the manager object from being saved into a scene.
						gameObject.hideFlags = HideFlags.DontSave;
						sceneTransfer = new SceneTransfer();
						InitWindowsContainer();
				}

				private static EsSceneManager GetInstance()
				{
						// The container is re-checked on every access, so one that was destroyed
						// is rebuilt before use.
						Instance.InitWindowsContainer();
						return Instance;
				}

				public Transform ViewContainer { get { return GetInstance()._viewContainer.transform; } set { GetInstance()._viewContainer = value.gameObject; } }
			
				private void InitWindowsContainer()
				{
						if (_viewContainer == null)
						{
								var canvas = FindObjectOfType<Canvas>();
						// Without a Canvas the method returns early and _viewContainer stays null.
						if (canvas == null) { Log.Error("Please create a Canvas UI."); return; }
								_viewContainer = new GameObject("ViewsContainer");
								_viewContainer.transform.SetParent(canvas.transform, false);
								var container = _viewContainer.AddOrGetComponent<RectTransform>();
								container.SetAnchorStretch();
						}
				}


				public static V GetOrCreateView<V>() where V : BaseView
				{
						return GetInstance()._GetOrCreateView<V>(GetInstance().ViewContainer);
				}

				public static V GetOrCreateView<V>(Transform parent) where V : BaseView
				{
						return GetInstance()._GetOrCreateView<V>(parent);
				}


				private V _GetOrCreateView<V>(Transform parent) where V : BaseView
				{
						// Reuses the first live listed view of type V, including one that a
						// non-destroying hide only deactivated. Destroyed views are filtered out
						// by WindowsAvailable.
						var w = WindowsAvailable.FirstOrDefault(t => t is V) as V;
						if (w == null)
						{
								// New views start disabled and inactive, with position, scale,
								// size delta and rotation reset; Show activates them later.
								w = Singleton<V>.Instance;
								w.enabled = false;
								w.gameObject.SetActive(false);
								w.gameObject.SetParent(parent);
								var rect = w.gameObject.AddOrGetComponent<RectTransform>();
								w.transform.localScale = Vector3.one;
								w.transform.localPosition = Vector3.zero;
								rect.anchoredPosition = Vector3.zero;
								rect.sizeDelta = Vector3.zero;
								rect.localRotation = Quaternion.identity;


								// The view is listed before Sort runs, but Sort only looks at
								// strictly higher orders, so the view never compares against
								// itself.
								listViewInstance.Add(w);
								Sort(w);
						}
						return w;
				}




				internal void HideView(BaseView view)
				{
						if (view == null) return;
						// The list entry is looked up before DoHideAndRemove runs. If the view
						// isn't listed, listedView is null and Remove does nothing.
						var listedView = WindowsAvailable.FirstOrDefault(p => p.viewId == view.viewId);
						var isRemoved = view.DoHideAndRemove();
						if (isRemoved) listViewInstance.Remove(listedView);
				}


				
				/// <summary>
				/// Puts the window just before the lowest sibling of the next higher renderOrder,
				/// so higher orders draw on top. Example: with orders 1 and 9 present, a new
				/// order-5 view goes before the first order-9 sibling. When no higher order exists,
				/// the window goes last.
				/// </summary>
				private void Sort(BaseView window)
				{
						// The int? projection makes FirstOrDefault return null when no higher
						// order exists, instead of 0, which could be a real renderOrder.
						var nearOrder = WindowsAvailable.Where(p => p.renderOrder > window.renderOrder).OrderBy(p => p.renderOrder).Take(1).Select(p => (int?)p.renderOrder).FirstOrDefault();
						int indexNearest = 0;
						if (nearOrder != null)
						{
								indexNearest = WindowsAvailable.Where(p => p.renderOrder == nearOrder).Select(p => p == null ? 0 : p.transform.GetSiblingIndex()).Min();
								window.transform.SetSiblingIndex(indexNearest);
						}
						else
						{
								window.transform.SetAsLastSibling();
						}
				}

				/// <summary>
				/// Rebuilt on every read; Unity's overloaded null check drops views whose objects
				/// were destroyed.
				/// </summary>
				private BaseView[] WindowsAvailable => listViewInstance.Where(p => p != null && p.IsAlive).ToArray();

				#region Controller
				public static T GetOrCreateController<T>() where T : BaseController, new()
				{
						return Instance._GetOrCreateController<T>();
				}

				private T _GetOrCreateController<T>() where T : BaseController, new()
				{
						// An unregistered type gets a new instance on each call. That instance's
						// constructor registers it when the type has CacheControllerAttribute, so
						// later calls return it.
						if (IsRegistered<T>())
						{
								return (T)cacheController[typeof(T)];
						}
						return new T();
				}

				public bool IsRegistered<T>() where T : BaseController, new()
				{
						return cacheController.ContainsKey(typeof(T));
				}

				public void RegisterController(IController controller)
				{
						// Entries are keyed by runtime type, so a second controller of the same
						// type replaces the first.
						cacheController[controller.GetType()] = controller;
				}

				public void UnregisterController(IController controller)
				{
						cacheController.Remove(controller.GetType());
				}

		#endregion Controller

				#region  Scenes

				public static SceneTransfer Transfer
				{
						get
						{
								return Instance.sceneTransfer;
						}
				}

				public static SceneTransfer LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single, System.Action<Scene> callback = null, bool addHistory = true)
				{
						Instance.sceneTransfer.LoadScene(index, mode, callback, addHistory);
						// Returns the shared transfer so callers can chain further calls on it.
						return Transfer;
				}

				public static SceneTransfer LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single, System.Action<Scene> callback = null, bool addHistory = true)
				{
						Instance.sceneTransfer.LoadScene(sceneName, mode, callback,addHistory);
						return Transfer;
				}
		
				public static bool LoadScenePrev(System.Action<Scene> callback = null)
				{
						return Instance.sceneTransfer.PrevScene(callback);
				}

				#endregion Scenes
		}
}
