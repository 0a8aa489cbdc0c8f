/*
 * Makes a control either on a new object or on a given template.
 */
using UnityEngine;

namespace Common._3dpControl
{
    public interface IControlFactory
    {
        IControl Create();

        IControl Mount(GameObject controlTemplate);
    }
}
