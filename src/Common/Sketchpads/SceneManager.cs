/*
 * The registered ISceneManager creates its editor camera on the first read and keeps it. It
 * answers nested-3dp membership from the Nested3dpRoots set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common.Sketchpads
{
    [Register(typeof(ISceneManager))]
    public class SceneManager : ISceneManager
    {
        private Camera _editorCamera;

        // 编辑器自己的相机，第一次使用时创建
        public Camera EditorCamera => this._editorCamera ?? (this._editorCamera = new GameObject("EditorCamera").AddComponent<Camera>());

        // Roots of the nested presentations; loading a nested 3dp adds its root here.
        public HashSet<GameObject> Nested3dpRoots { get; } = new HashSet<GameObject>();

        public bool IsBelongToNested3dp(GameObject go)
        {
            // The walk starts at the object itself, so a registered root counts as belonging. An
            // object with no registered ancestor gives false.
            for (var transform = go.transform; transform != null; transform = transform.parent)
            {
                if (this.Nested3dpRoots.Contains(transform.gameObject))
                    return true;
            }
            return false;
        }
    }
}
