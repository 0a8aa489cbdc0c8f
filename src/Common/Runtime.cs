/*
 * The registered IRuntime, a plain settable mode that starts at Editor.
 */
namespace Common
{
    [Register(typeof(IRuntime))]
    public class Runtime : IRuntime
    {
        public RuntimeMode Mode { get; set; }
    }
}
