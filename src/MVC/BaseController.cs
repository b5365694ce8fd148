/*
 * Base for controllers: the constructor registers the instance with EsSceneManager when its type
 * carries CacheControllerAttribute, then calls the Init hook.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Quarelio.Reflection;

namespace Quarelio.Unity.MVC
{
    public interface IController
		{
		}
    public class BaseController : IController
    {
        public BaseController()
        {
            AfterInitController();
        }
        protected void AfterInitController()
        {
            var attr = CustomAttribute.GetCustomAttribute<CacheControllerAttribute>(GetType());
            if (attr != null)
            {
                EsSceneManager.Instance.RegisterController(this);
            }
            // Init runs inside the base constructor, after derived field initializers but before
            // any derived constructor body.
            Init();
        }
        protected virtual void Init()
        {

        }

    }
}
