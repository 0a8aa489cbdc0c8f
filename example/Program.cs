using Autofac;
using Common;
using Common._3dpControl;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CanvasControl.Example
{
    // The engine's and the editor's part, printing what each step left.
    internal static class Program
    {
        private static void Main()
        {
            // Tagged so that the stub's Camera.main finds this camera.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            CanvasControl.OnCreatedHandler = c => Console.WriteLine("created: " + c.gameObject.name);
            CanvasControl.OnDestroyHandler = c => Console.WriteLine("destroyed: " + c.gameObject.name);

            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("CanvasControl");
            var created = (CanvasControl)factory.Create();
            created.Initialize(RenderSpace.D2);
            var mounted = (CanvasControl)factory.Mount(new GameObject("Template"));
            mounted.Initialize(RenderSpace.D3);
            Print("initialized", created, mounted);

            Engine.Frame();
            Print("first frame", created, mounted);

            // There is one shared IRuntime, so both controls see the new mode, and the refresh
            // calls below carry it to their raycasters.
            DependencyInjection.Container.Resolve<IRuntime>().Mode = RuntimeMode.Runtime;
            created.CanvasRaycastRefresh();
            mounted.CanvasRaycastRefresh();
            Print("runtime", created, mounted);

            GameObject.Destroy(created.gameObject);
            GameObject.Destroy(mounted.gameObject);
        }

        private static void Print(string step, params CanvasControl[] controls)
        {
            foreach (var c in controls)
            {
                Console.WriteLine($"{step}: {c.gameObject.name} {c.Canvas.renderMode}, camera {c.Canvas.worldCamera?.name}, layer {c.gameObject.layer}, blocking {c.GetComponent<GraphicRaycaster>().blockingObjects}, receives raycasts {c.IsReceiveRaycaster}");
            }
        }
    }
}
