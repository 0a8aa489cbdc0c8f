using System;

namespace Common
{
    // Registers the class in DependencyInjection.Container as the service, keyed when a key is given.
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(Type service, string key = null)
        {
            this.Service = service;
            this.Key = key;
        }

        public Type Service { get; }
        public string Key { get; }
    }
}
