/*
 * A Unity UI control that adds its own Canvas, CanvasScaler and GraphicRaycaster on awake and
 * switches them between screen-space-camera rendering (D2) and world-space rendering (D3).
 * Assigning RenderSpace first picks a camera in CameraRefresh, then reconfigures the canvas,
 * scaler and raycaster in CanvasRefresh. OnStart assigns the stored space again so values set
 * before start take effect. The scaler properties keep each value in a field and also push it to
 * the CanvasScaler. In D3, the camera choice and the raycast blocking depend on whether the
 * runtime is in Editor mode and whether the object lies outside a nested 3dp.
 */
using Autofac;
using Common;
using System;
using UICommon.Camera;
using UICommon.Serialize;
using UnityEngine;
using UnityEngine.UI;
using Common._3dpControl;
using Common.Sketchpads;
using Newtonsoft.Json;

namespace CanvasControl
{
    [DefaultValueClass]
    public class CanvasControl : Common._3dpControl.Control
    {
        private Canvas _canvas;
        private CanvasScaler _scaler;
        protected override void OnAwake()
        {
            base.OnAwake();
            this.transform.localScale = Vector3.one;
            this.transform.localPosition = Vector3.zero;
            // The components are added here, not looked up, so every member that touches _canvas,
            // _scaler or _raycaster needs OnAwake to have run first.
            this._canvas = this.gameObject.AddComponent<Canvas>();
            this._scaler = this.gameObject.AddComponent<CanvasScaler>();
            this._raycaster = this.gameObject.AddComponent<GraphicRaycaster>();
            // D3-style blocking is only the starting value; the D2 refresh and
            // CanvasRaycastRefresh overwrite it.
            this._raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.TwoD | GraphicRaycaster.BlockingObjects.ThreeD;


            // Resolved once and reused by Editable and CameraRefresh.
            this._sceneManager = DependencyInjection.Container.Resolve<ISceneManager>();

            // Raised after the components exist, so subscribers can already read Canvas.
            OnCreatedHandler?.Invoke(this);
        }

        protected override void OnDestroy()
        {
            // Only raises the static handler.
            OnDestroyHandler?.Invoke(this);
        }

        private CanvasScaler.ScaleMode _scaleMode= CanvasScaler.ScaleMode.ConstantPixelSize;
        private CanvasScaler.ScreenMatchMode _screenMatchMode= CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        /// <summary>
        /// These defaults match the DefaultValue attributes on the matching properties.
        /// </summary>
        private float _matchWidthOrHeight = 0;
        [JsonIgnore]
        public static Action<CanvasControl> OnCreatedHandler;
        [JsonIgnore]
        public static Action<CanvasControl> OnDestroyHandler;

        [JsonIgnore]
        public bool IsReceiveRaycaster
        {
            get
            {
                // CanvasRaycastRefresh overwrites this flag from the runtime mode.
                return this._raycaster.enabled;
            }

            set
            {
                this._raycaster.enabled = value;
            }
        }
        [JsonIgnore]
        public bool Editable => !this._sceneManager.IsBelongToNested3dp(gameObject);

        public void Initialize(RenderSpace space)
        {
            // The setter refreshes the camera and canvas before the name and transform below are
            // changed.
            this.RenderSpace = space;

            this.gameObject.name = space == RenderSpace.D3 ? "Canvas3D":"Canvas2D";
            if (space == RenderSpace.D3)
            {
                this.transform.localPosition = Vector3.zero;
                this.transform.localEulerAngles = new Vector3(0, -180, 0);
                this.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                var rect = this.transform.GetComponent<RectTransform>();
                // At 0.01 scale, 1920x1080 units become 19.2 x 10.8 world units, turned 180
                // degrees about Y.
                rect.sizeDelta = new Vector2(1920, 1080);
            }
        }


        private RenderSpace _space;
        private Camera _camera;
        private Vector2 _referenceResolution;

        [JsonIgnore]
        public override bool UseStageEditor { get; set; } = false;
        public RenderSpace RenderSpace
        {
            get
            {
                return this._space;
            }
            set
            {
                this._space = value;
                // CameraRefresh must run first so the canvas refresh writes the newly chosen
                // camera into worldCamera.
                CameraRefresh();
                CanvasRefresh();
            }
        }
        [JsonIgnore]
        public Camera Camera
        {
            get
            {
                // Only the getter falls back to Camera.main; _camera itself stays null.
                return this._camera == null ? Camera.main : this._camera;
            }
            set
            {
                if (value == null)
                    throw new ArgumentException("value");

                // In D2 the camera always comes from the stage camera, so an assigned value is
                // dropped.
                if (this.RenderSpace == RenderSpace.D2)
                {
                    return;
                }
                this._camera = value;
                CanvasRefresh();
            }
        }

        [JsonIgnore]
        public Canvas Canvas => this._canvas;

        public void CameraRefresh()
        {
            var app = DependencyInjection.Container;
            if (this.RenderSpace == RenderSpace.D3)
            {
                var rt = app.Resolve<IRuntime>();
                // Outside Editor mode, or when not editable, _camera keeps whatever it held
                // before, which may be null.
                if (rt.Mode == RuntimeMode.Editor && this.Editable)
                    this._camera = this._sceneManager.EditorCamera;
            }
            else
            {
                // D2 always uses the stage camera, replacing any earlier value.
                this._camera = app.Resolve<IStageCamera>().Cameara;
            }

            this._canvas.worldCamera = this._camera;
        }

        public void CanvasRaycastRefresh()
        {
            var mode = DependencyInjection.Container.Resolve<IRuntime>().Mode;

            if (this.RenderSpace == RenderSpace.D2)
            {
                this._raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;
            }
            else
            {
                // Same rule as in Canvas3DRefresh: an editable canvas in Editor mode blocks
                // nothing.
                this._raycaster.blockingObjects = (mode == RuntimeMode.Editor && this.Editable) ? GraphicRaycaster.BlockingObjects.None : GraphicRaycaster.BlockingObjects.TwoD | GraphicRaycaster.BlockingObjects.ThreeD;
            }
            // Raycasts stay off in every mode except Runtime, whatever the blocking settings are.
            this._raycaster.enabled = mode == RuntimeMode.Runtime;
        }


        private ISceneManager _sceneManager;

        private GraphicRaycaster _raycaster;

        
        [System.ComponentModel.DefaultValueAttribute(CanvasScaler.ScaleMode.ConstantPixelSize)]
        public UnityEngine.UI.CanvasScaler.ScaleMode ScaleMode
        {
            get
            {
                return this._scaleMode;
            }

            set
            {
                this._scaleMode = value;
                // SetCanvasScaler applies the stored mode again on every refresh.
                _scaler.uiScaleMode = this._scaleMode;
            }
        }

        /// <summary>
        /// 缩放模式使用参考分辨率，而不是以像素为单位来进行缩放
        /// </summary>
        /// <summary>
        ///Use scale factor : 使用固定象素为单位，不进行缩放，scale factor = 1
        ///Scale With Screen Size : 使用参考分辨率进行等比缩放   reference resolution
        ///Constant Physical Size : 不进行像素缩放，使用固定的尺寸大小：         
        /// </summary>
        [UIDefaultValue(typeof(Vector2), 800f, 600f, 0f, 1f)]
        public Vector2 ReferenceResolution
        {
            get { return _referenceResolution; }
            set
            {
                _referenceResolution = value;
                // SetCanvasScaler never resets this, so the value survives later refreshes.
                _scaler.referenceResolution = value;
            }
        }



        [System.ComponentModel.DefaultValueAttribute(CanvasScaler.ScreenMatchMode.MatchWidthOrHeight)]
        public CanvasScaler.ScreenMatchMode ScreenMatchMode
        {
            get
            {
                return this._screenMatchMode;
            }
            set
            {
                this._screenMatchMode = value;
                this._scaler.screenMatchMode = value;
            }
        }

        /// <summary>
        /// 匹配
        /// </summary>
        /// <summary>
        ///MatchWidthOrHeight 宽度或高度   0
        ///Expand 扩张 当屏幕较宽时，选择等比例匹配纵比 ，屏幕较高时选择等比例匹配宽度
        ///Shrink      屏幕较宽水平拉伸，   屏幕较高时 垂直拉伸
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        public float MatchWidthOrHeightValue
        {
            get
            {
                return this._matchWidthOrHeight;
            }
            set
            {
                this._matchWidthOrHeight = value;
                // Unity uses this weight only with ScaleWithScreenSize and MatchWidthOrHeight: 0
                // matches width, 1 matches height, and 0.5 blends the two.
                this._scaler.matchWidthOrHeight = value;
            }
        }
        private void CanvasRefresh()
        {
            // Any space other than D2 takes the world-space path.
            if (this._space == RenderSpace.D2)
            {
                this.Canvas2DRefresh();
            }
            else
            {
                this.Canvas3DRefresh();
            }
        }
        /// <summary>
        /// 屏幕 Canvas
        /// </summary>
        private void Canvas2DRefresh()
        {
            this.gameObject.layer = LayerMask.NameToLayer("UI");

            this._canvas.renderMode = RenderMode.ScreenSpaceCamera;
            // A sorting order of -1 draws before canvases on the same sorting layer that use the
            // default order of 0.
            this._canvas.pixelPerfect = true;
            this._canvas.sortingOrder = -1;
            this._canvas.worldCamera = this._camera;

            SetCanvasScaler();

            var r=SetGraphicRaycaster();
            // Screen-space canvases never let 2D or 3D objects block their raycasts.
            r.blockingObjects = GraphicRaycaster.BlockingObjects.None;
        }

        /// <summary>
         /// 平面 canvas
        /// </summary>
        private void Canvas3DRefresh()
        {
            // Unlike the D2 path, the layer is left unchanged here.
            this._canvas.renderMode = RenderMode.WorldSpace;
            this._canvas.worldCamera = this._camera;

            SetCanvasScaler();

            var r = SetGraphicRaycaster();
            r.blockingObjects = (DependencyInjection.Container.Resolve<IRuntime>().Mode == RuntimeMode.Editor && Editable) ? GraphicRaycaster.BlockingObjects.None : GraphicRaycaster.BlockingObjects.TwoD | GraphicRaycaster.BlockingObjects.ThreeD;
        }

        private GraphicRaycaster SetGraphicRaycaster()
        {
            var ray = this.gameObject.GetComponent<GraphicRaycaster>();
            // Graphics facing away from the camera are not hit, which matters for the D3 canvas
            // turned 180 degrees.
            ray.ignoreReversedGraphics = true;

            return ray;
        }


        private void SetCanvasScaler()
        {
            // This is the same component that OnAwake stored in _scaler.
            var scaler = this.gameObject.GetComponent<CanvasScaler>();
            // Applies the stored ScaleMode with factor 1 and 100 pixels per unit on each refresh.
            scaler.uiScaleMode = this._scaleMode;
            scaler.scaleFactor = 1f;
            // Resets the scale factor to 1 and the pixels per unit to 100 on every refresh.
            // ReferenceResolution, ScreenMatchMode and the match weight are left as set.
            scaler.referencePixelsPerUnit = 100f;
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Assigning the same value again runs the setter's camera and canvas refresh once the
            // start phase is reached.
            this.RenderSpace = this._space;
        }
    }
}
