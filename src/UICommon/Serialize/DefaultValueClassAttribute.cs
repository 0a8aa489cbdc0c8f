using System;

namespace UICommon.Serialize
{
    // The properties of the class take their declared default values when it is created.
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultValueClassAttribute : Attribute
    {
    }
}
