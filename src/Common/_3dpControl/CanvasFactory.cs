/*
 * Factory registered under the control id "CanvasControl" that creates a GameObject, or takes a
 * given one, and attaches a CanvasControl through AddComponentAndInitialize.
 */
using Autofac;
using CanvasControl;
using Common._3dpControl;
using System;
using UICommon._3dpControl;
using UnityEngine;

namespace Common._3dpControl
{
    //命名规则：xxxxFactory xxx代表控件类型及名称，这里的控件类型代表控件id,Factory是固定的
    [RegisterAttribute(typeof(IControlFactory),"CanvasControl")]
    internal class CanvasFactory:IControlFactory
    {
        public IControl Create()
        {
            GameObject go = new GameObject("CanvasControl");
            // Create is Mount on a fresh, empty object.
            return Mount(go);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new System.ArgumentNullException(nameof(controlTemplate));
            }

            return controlTemplate.AddComponentAndInitialize<CanvasControl.CanvasControl>();
        }
    }
}
