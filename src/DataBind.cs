using System;
using System.Collections.Generic;

namespace Quarelio.Unity
{
    /// <summary>
    /// A value whose subscribers hear each change.
    /// </summary>
    public class DataBind<T>
    {
        private T _value;
        private Action<T> _onChange;

        /// <summary>
        /// Setting a different value runs every subscribed handler with it; an equal one runs none.
        /// </summary>
        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                _onChange?.Invoke(value);
            }
        }

        public void SubscribeOnChange(Action<T> onChange)
        {
            _onChange += onChange;
        }

        /// <summary>
        /// The handler hears the next change only, then is removed.
        /// </summary>
        public void SubscribeOnceOnChange(Action<T> onChange)
        {
            Action<T> once = null;
            once = value =>
            {
                _onChange -= once;
                onChange(value);
            };
            _onChange += once;
        }
    }
}
