/*
 * Gives the stage's camera through the Cameara property.
 */
namespace UICommon.Camera
{
    public interface IStageCamera
    {
        UnityEngine.Camera Cameara { get; }
    }
}
