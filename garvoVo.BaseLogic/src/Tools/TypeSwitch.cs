using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.Tools
{
    /// <summary>
    /// Runs the case registered for an object's type: chain Case&lt;T&gt; calls, then call Switch.
    /// An object of no listed type is not handled.
    /// </summary>
    public class TypeSwitch
    {
        private readonly Dictionary<Type, Action<object>> cases = new Dictionary<Type, Action<object>>();

        public TypeSwitch Case<T>(Action<T> action)
        {
            cases[typeof(T)] = o => action((T) o);
            return this;
        }

        public void Switch(object o)
        {
            Action<object> action;
            if (cases.TryGetValue(o.GetType(), out action))
                action(o);
        }
    }
}
