using System.Linq;
using System.Reflection;
using Quarelio.Reflection;

namespace Quarelio.Unity
{
    /// <summary>
    /// A model whose members are read and written by name.
    /// </summary>
    public abstract class AbstractData : IDataModel
    {
        /// <summary>
        /// Public instance fields, less those declared in this library (such as AssetModel's).
        /// </summary>
        public FieldInfo[] GetFields()
        {
            return GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.DeclaringType.Assembly != typeof(AbstractData).Assembly).ToArray();
        }

        /// <summary>
        /// Public instance properties, less those declared in this library (such as RowId).
        /// </summary>
        public PropertyInfo[] GetProperties()
        {
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.DeclaringType.Assembly != typeof(AbstractData).Assembly).ToArray();
        }

        /// <summary>
        /// Any field or property of that name, public or not, static or not; null when none.
        /// </summary>
        public object GetMemberValue(string name)
        {
            return MemberValue.Get(this, name);
        }

        /// <summary>
        /// Sets the field or property of that name, converting the value to its type; a name
        /// without a member is ignored.
        /// </summary>
        public void SetMemberValue(string name, object value)
        {
            MemberValue.Set(this, name, value);
        }
    }
}
