/*
 * A marker interface for controls, with no members of its own.
 */
namespace Common._3dpControl
{
    public interface IControl
    {
    }
}
