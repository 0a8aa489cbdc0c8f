/*
 * A shared mode flag that tells editing apart from run time.
 */
namespace Common
{
    public enum RuntimeMode
    {
        Editor,
        Runtime
    }

    public interface IRuntime
    {
        RuntimeMode Mode { get; set; }
    }
}
