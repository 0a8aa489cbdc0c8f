using Autofac;
using Common;
using Common._3dpControl;
using Common.Sketchpads;
using System;
using UICommon.Camera;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.UI.GraphicRaycaster;

namespace CanvasControl.Tests
{
    // One class, so the tests run one after another: the container, the mode and the handlers are static.
    public class CanvasControlTests
    {
        /// <summary>
        /// Both flags together equal BlockingObjects.All (1 | 2 = 3), which is the value the tests
        /// expect whenever a canvas is blocked.
        /// </summary>
        private const BlockingObjects Blocked = BlockingObjects.TwoD | BlockingObjects.ThreeD;
        private static readonly IContainer Container = DependencyInjection.Container;
        private static IControlFactory Factory => Container.ResolveKeyed<IControlFactory>("CanvasControl");
        /// <summary>
        /// This is the same camera object on every read, because StageCamera is a single instance
        /// that keeps the camera it made; the tests compare against it with Assert.Same.
        /// </summary>
        private static Camera StageCamera => Container.Resolve<IStageCamera>().Cameara;

        private static CanvasControl Create(RuntimeMode mode)
        {
            // The mode set here stays in force for every later control and test until something
            // sets it again.
            Container.Resolve<IRuntime>().Mode = mode;
            return (CanvasControl)Factory.Create();
        }

        private static GraphicRaycaster Raycaster(CanvasControl control) => control.GetComponent<GraphicRaycaster>();

        [Fact]
        public void CreateByIdSetsUpCanvasWithDeclaredDefaults()
        {
            // Editable reads the scene manager, which must be in place when the handler runs.
            CanvasControl created = null;
            // created stays null unless the handler ran during Create and saw Editable already
            // true.
            CanvasControl.OnCreatedHandler = c => created = c.Editable ? c : null;
            var control = Create(RuntimeMode.Editor);
            Assert.Same(control, created);
            Assert.Equal("CanvasControl", control.gameObject.name);
            // Before Initialize, the raycaster is expected to block both 2D and 3D, even in Editor
            // mode.
            Assert.Equal(Blocked, Raycaster(control).blockingObjects);
            Assert.Equal(new Vector2(800, 600), control.ReferenceResolution);
            // The stub scaler starts at a zero resolution, so 800 by 600 here must have been set
            // by the control.
            Assert.Equal(new Vector2(800, 600), control.GetComponent<CanvasScaler>().referenceResolution);
        }

        [Fact]
        public void MountResetsTheGivenObjectAndRejectsNull()
        {
            var go = new GameObject("Template");
            // The non-default scale and position let the assertions below see Mount reset them to
            // one and zero.
            go.transform.localScale = new Vector3(2, 2, 2);
            go.transform.localPosition = new Vector3(1, 2, 3);
            var control = (CanvasControl)Factory.Mount(go);
            Assert.Same(go, control.gameObject);
            Assert.Equal(Vector3.one, go.transform.localScale);
            Assert.Equal(Vector3.zero, go.transform.localPosition);
            // A null template is expected to fail with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => Factory.Mount(null));
        }

        [Fact]
        public void InitializeD2MakesScreenCanvasOnStageCamera()
        {
            var control = Create(RuntimeMode.Editor);
            control.Initialize(RenderSpace.D2);
            var scaler = control.GetComponent<CanvasScaler>();
            Assert.Equal("Canvas2D", control.gameObject.name);
            // 5 is the stub's layer number for "UI".
            Assert.Equal(5, control.gameObject.layer);
            Assert.Equal(RenderMode.ScreenSpaceCamera, control.Canvas.renderMode);
            Assert.True(control.Canvas.pixelPerfect);
            Assert.Equal(-1, control.Canvas.sortingOrder);
            Assert.Same(StageCamera, control.Canvas.worldCamera);
            Assert.Equal(BlockingObjects.None, Raycaster(control).blockingObjects);
            Assert.True(Raycaster(control).ignoreReversedGraphics);
            // The stub scaler starts both values at zero, so 1 and 100 must have come from the
            // control.
            Assert.Equal(1f, scaler.scaleFactor);
            Assert.Equal(100f, scaler.referencePixelsPerUnit);
        }

        [Fact]
        public void InitializeD3InEditorTakesEditorCamera()
        {
            var control = Create(RuntimeMode.Editor);
            control.Initialize(RenderSpace.D3);
            Assert.Equal("Canvas3D", control.gameObject.name);
            // The canvas is turned half a turn about y and scaled so that its 1920 by 1080 units
            // span 19.2 by 10.8 scene units (1920 × 0.01 = 19.2).
            Assert.Equal(new Vector3(0, -180, 0), control.transform.localEulerAngles);
            Assert.Equal(new Vector3(0.01f, 0.01f, 0.01f), control.transform.localScale);
            Assert.Equal(new Vector2(1920, 1080), control.GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(RenderMode.WorldSpace, control.Canvas.renderMode);
            // In Editor mode, the in-scene canvas takes the scene manager's editor camera, not the
            // stage camera.
            Assert.Same(Container.Resolve<ISceneManager>().EditorCamera, control.Canvas.worldCamera);
            Assert.Equal(BlockingObjects.None, Raycaster(control).blockingObjects);
        }

        [Fact]
        public void InSceneCanvasOutsideEditingKeepsStoredCameraAndIsBlocked()
        {
            // Runtime mode: no camera is stored, so Camera falls back to Camera.main.
            var mainCamera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var control = Create(RuntimeMode.Runtime);
            control.Initialize(RenderSpace.D3);
            Assert.Null(control.Canvas.worldCamera);
            Assert.Same(mainCamera, control.Camera);
            // At run time, an in-scene canvas blocks both 2D and 3D.
            Assert.Equal(Blocked, Raycaster(control).blockingObjects);
            // Destroying it removes it from the stub scene at once, so later Camera.main lookups
            // no longer find it.
            GameObject.Destroy(mainCamera.gameObject);

            // Editor mode, under a nested presentation's root: not editable.
            var root = new GameObject("Nested3dp");
            ((SceneManager)Container.Resolve<ISceneManager>()).Nested3dpRoots.Add(root);
            var camera = new GameObject("Camera").AddComponent<Camera>();
            var nested = Create(RuntimeMode.Editor);
            // Parenting under the registered root makes IsBelongToNested3dp true for this control
            // through the parent walk.
            nested.transform.parent = root.transform;
            nested.Initialize(RenderSpace.D3);
            nested.Camera = camera;
            // The refresh is expected to move the assigned camera onto the canvas.
            nested.CameraRefresh();
            Assert.False(nested.Editable);
            Assert.Same(camera, nested.Canvas.worldCamera);
            // Even in Editor mode, a canvas that is not editable stays blocked.
            Assert.Equal(Blocked, Raycaster(nested).blockingObjects);
        }

        [Fact]
        public void AssignedCameraIsKeptOnInSceneCanvasOnly()
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            var control = Create(RuntimeMode.Editor);
            control.Initialize(RenderSpace.D2);
            control.Camera = camera;
            // On a screen canvas the assignment is expected to be dropped, so Camera still gives
            // the stage camera.
            Assert.Same(StageCamera, control.Camera);
            control.Initialize(RenderSpace.D3);
            control.Camera = camera;
            Assert.Same(camera, control.Canvas.worldCamera);
            // A null camera is expected to be rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => control.Camera = null);
        }

        [Fact]
        public void RaycastRefreshFollowsSpaceAndMode()
        {
            var control = Create(RuntimeMode.Runtime);
            control.Initialize(RenderSpace.D3);
            var raycaster = Raycaster(control);
            // The mode changes after Initialize, so only CanvasRaycastRefresh carries it to the
            // raycaster.
            Container.Resolve<IRuntime>().Mode = RuntimeMode.Editor;
            control.CanvasRaycastRefresh();
            Assert.Equal(BlockingObjects.None, raycaster.blockingObjects);
            Assert.False(control.IsReceiveRaycaster);

            Container.Resolve<IRuntime>().Mode = RuntimeMode.Runtime;
            control.CanvasRaycastRefresh();
            Assert.Equal(Blocked, raycaster.blockingObjects);
            Assert.True(control.IsReceiveRaycaster);

            // Switching to D2 and pre-setting Blocked shows that the refresh clears blocking on a
            // screen canvas even in Runtime mode.
            control.RenderSpace = RenderSpace.D2;
            raycaster.blockingObjects = Blocked;
            control.CanvasRaycastRefresh();
            Assert.Equal(BlockingObjects.None, raycaster.blockingObjects);
            // Turning raycast receiving off is expected to disable the raycaster component itself.
            control.IsReceiveRaycaster = false;
            Assert.False(raycaster.enabled);
        }

        [Fact]
        public void ScalerSettingsReachTheScalerAndSurviveRefresh()
        {
            var control = Create(RuntimeMode.Editor);
            var scaler = control.GetComponent<CanvasScaler>();
            control.ScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            control.ReferenceResolution = new Vector2(1280, 720);
            control.ScreenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
            control.MatchWidthOrHeightValue = 0.5f;
            Assert.Equal(CanvasScaler.ScaleMode.ScaleWithScreenSize, scaler.uiScaleMode);
            Assert.Equal(new Vector2(1280, 720), scaler.referenceResolution);
            Assert.Equal(CanvasScaler.ScreenMatchMode.Expand, scaler.screenMatchMode);
            Assert.Equal(0.5f, scaler.matchWidthOrHeight);

            // Initialize must keep the scaler settings made before it.
            control.Initialize(RenderSpace.D3);
            Assert.Equal(CanvasScaler.ScaleMode.ScaleWithScreenSize, scaler.uiScaleMode);
        }

        [Fact]
        public void FirstFrameMakesScreenCanvasAndDestroyRaisesHandler()
        {
            CanvasControl destroyed = null;
            CanvasControl.OnDestroyHandler = c => destroyed = c;
            var control = Create(RuntimeMode.Editor);
            // Frame sends Start to the control, which is expected to give it the screen-canvas
            // setup without Initialize being called.
            Engine.Frame();
            Assert.Equal(RenderMode.ScreenSpaceCamera, control.Canvas.renderMode);
            Assert.Same(StageCamera, control.Canvas.worldCamera);
            // The stub runs OnDestroy before Destroy returns, so the handler has already run when
            // the assertion checks it.
            GameObject.Destroy(control.gameObject);
            Assert.Same(control, destroyed);
        }
    }
}
