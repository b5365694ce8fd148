/*
 * Base for views bound to a controller C. Controller resolves lazily: it takes the cached instance
 * when C has CacheControllerAttribute and is registered, and otherwise builds a new C and calls
 * OnControlerInit.
 */
using System;
using Quarelio.Threading.Tasks;
using Quarelio.Reflection;
namespace Quarelio.Unity.MVC
{
		public abstract class View<C, M> : BaseView where C : Controller<C, M>, new() where M : IDataModel, new()
		{
				private C _controller;
				/// <summary>
				/// Reading Model may construct the controller first.
				/// </summary>
				public M Model { get { return Controller.Model; } }

				public C Controller
				{
						get
						{
								if (Object.Equals(_controller, default(C)))
								{
										var attr = CustomAttribute.GetCustomAttribute<CacheControllerAttribute>(typeof(C));
										if (attr != null && EsSceneManager.Instance.IsRegistered<C>())
										{
												_controller = EsSceneManager.GetOrCreateController<C>();
										}
										if (_controller == null)
										{
												// For a C marked with CacheControllerAttribute, this
												// constructor also registers the new instance, so
												// later views pick up the same one.
												_controller = new C();
												OnControlerInit();
										}
								}
								return _controller;
						}
				}

				protected virtual void OnControlerInit()
				{
				}
				public void ChangeController(C controller)
				{
						_controller = controller;
				}
		}
}
