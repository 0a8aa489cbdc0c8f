/*
 * Gives the editor camera and tells whether an object belongs to a nested 3dp.
 */
using UnityEngine;

namespace Common.Sketchpads
{
    public interface ISceneManager
    {
        Camera EditorCamera { get; }

        bool IsBelongToNested3dp(GameObject go);
    }
}
