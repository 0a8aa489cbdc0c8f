/*
 * Builds one Autofac container on first use by scanning every type of this assembly for [Register]
 * attributes.
 */
using Autofac;
using System.Reflection;

namespace Common
{
    public static class DependencyInjection
    {
        // Built once from the [Register] classes of this assembly, one instance each.
        public static IContainer Container { get; } = Build();

        private static IContainer Build()
        {
            var builder = new ContainerBuilder();
            foreach (var type in typeof(DependencyInjection).Assembly.GetTypes())
            {
                foreach (var register in type.GetCustomAttributes<RegisterAttribute>())
                {
                    // Each attribute adds its own single-instance registration, so a class with
                    // two attributes gets two registrations, each resolving its own instance.
                    var registration = builder.RegisterType(type).SingleInstance();
                    if (register.Key == null)
                        registration.As(register.Service);
                    else
                        registration.Keyed(register.Key, register.Service);
                }
            }
            return builder.Build();
        }
    }
}
