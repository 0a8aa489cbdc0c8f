// Stand-in for the Unity engine, which does not run here: only the members that the project calls, doing the engine's work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Takes the object out of the scene and sends OnDestroy to its components.
        public static void Destroy(Object obj)
        {
            // This stub removes the object at once, sends OnDestroy before returning, and reaches
            // only this object's own components. Unity instead defers destruction to the end of
            // the frame, also destroys the children, and accepts a component, which this cast
            // rejects.
            var go = (GameObject)obj;
            GameObject.scene.Remove(go);
            foreach (var component in go.components)
            {
                Engine.Send(component, "OnDestroy");
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            this.Attach(new Transform());
            scene.Add(this);
        }

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public Transform transform => this.GetComponent<Transform>();

        // Awake runs at once; a Canvas turns the Transform into a RectTransform, keeping its values.
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            var old = this.transform;
            if (component is Canvas && !(old is RectTransform))
            {
                this.components.Remove(old);
                this.Attach(new RectTransform { localPosition = old.localPosition, localEulerAngles = old.localEulerAngles, localScale = old.localScale, parent = old.parent });
            }
            this.Attach(component);
            Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

        private void Attach(Component component)
        {
            component.gameObject = this;
            this.components.Add(component);
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => this.gameObject.transform;
        public override string name { get => this.gameObject.name; set => this.gameObject.name = value; }
        public T GetComponent<T>() => this.gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get; set; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an object tagged "MainCamera".
        public static Camera main => GameObject.scene.Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool pixelPerfect { get; set; }
        public int sortingOrder { get; set; }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> builtIn = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };

        public static int NameToLayer(string layerName) => builtIn.TryGetValue(layerName, out var layer) ? layer : -1;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    // Not the engine's API: stands for its frame loop.
    public static class Engine
    {
        // One frame: Start runs once on each component of the scene not yet started.
        public static void Frame()
        {
            foreach (var component in GameObject.scene.SelectMany(go => go.components).Where(c => !c.started).ToList())
            {
                component.started = true;
                Send(component, "Start");
            }
        }

        // A message method is found by name on the type or a base type, whatever its access.
        internal static void Send(Component component, string message)
        {
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(component, null);
                    return;
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        /// <summary>
        /// Unity's ScaleMode also has ConstantPhysicalSize, and its ScreenMatchMode also has
        /// Shrink.
        /// </summary>
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        public enum ScreenMatchMode { MatchWidthOrHeight, Expand }

        /// <summary>
        /// These properties start at zero here, whereas Unity's scaler starts at an 800 by 600
        /// reference resolution, a scale factor of 1 and 100 reference pixels per unit.
        /// </summary>
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; }
        public float referencePixelsPerUnit { get; set; }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        [Flags]
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        public BlockingObjects blockingObjects { get; set; }
        /// <summary>
        /// This starts false here, whereas Unity's raycaster starts with it true.
        /// </summary>
        public bool ignoreReversedGraphics { get; set; }
    }
}
