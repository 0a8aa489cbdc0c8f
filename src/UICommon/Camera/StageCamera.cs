/*
 * The registered IStageCamera creates a camera on a new StageCamera object at the first read, then
 * keeps returning that same camera.
 */
using Common;
using UnityEngine;

namespace UICommon.Camera
{
    [Register(typeof(IStageCamera))]
    public class StageCamera : IStageCamera
    {
        private UnityEngine.Camera _camera;

        // 舞台相机，第一次使用时创建
        public UnityEngine.Camera Cameara => this._camera ?? (this._camera = new GameObject("StageCamera").AddComponent<UnityEngine.Camera>());
    }
}
