using System;
using System.ComponentModel;
using System.Linq;

namespace UICommon.Serialize
{
    // Default value of an engine value type, built by the constructor that takes the most of the
    // leading numbers: (typeof(Vector2), 800f, 600f, 0f, 1f) gives new Vector2(800, 600).
    public class UIDefaultValueAttribute : DefaultValueAttribute
    {
        public UIDefaultValueAttribute(Type type, params float[] values) : base((object)null)
        {
            var constructor = type.GetConstructors()
                .Where(c => c.GetParameters().Length <= values.Length)
                .OrderByDescending(c => c.GetParameters().Length)
                .First();
            this.SetValue(constructor.Invoke(values.Take(constructor.GetParameters().Length).Cast<object>().ToArray()));
        }
    }
}
