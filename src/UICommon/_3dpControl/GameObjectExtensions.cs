using System;
using System.ComponentModel;
using System.Reflection;
using UICommon.Serialize;
using UnityEngine;

namespace UICommon._3dpControl
{
    public static class GameObjectExtensions
    {
        // Adds the component (the engine runs its Awake); a [DefaultValueClass] component then takes
        // the DefaultValue of each writable property, converted to the property's type.
        public static T AddComponentAndInitialize<T>(this GameObject gameObject) where T : UnityEngine.Component
        {
            var component = gameObject.AddComponent<T>();
            var type = component.GetType();
            if (type.GetCustomAttribute<DefaultValueClassAttribute>() == null)
                return component;

            foreach (var property in type.GetProperties())
            {
                var attribute = property.GetCustomAttribute<DefaultValueAttribute>();
                if (attribute == null || !property.CanWrite)
                    continue;
                property.SetValue(component, Convert.ChangeType(attribute.Value, property.PropertyType));
            }
            return component;
        }
    }
}
