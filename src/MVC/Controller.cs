/*
 * Generic controller with a lazily built model of type M; instances are reached through
 * EsSceneManager.
 */
namespace Quarelio.Unity.MVC
{
		public class Controller<C, M> : BaseController
				where C : Controller<C, M>, new()
				where M : IDataModel, new()
		{
				protected M _model;

				public static C Instance
				{
						get
						{
								// Only CacheControllerAttribute types come back as one shared
								// object; for others each read builds a new C with its own model.
								return EsSceneManager.GetOrCreateController<C>();
						}
				}

				public M Model
				{
						get
						{
								if (_model == null) _model = new M();
								return _model;
						}
				}

				public void ChangeModel(M model)
				{
						_model = model;
				}

		}
}
