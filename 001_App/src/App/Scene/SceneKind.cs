/*
 * Lists the kinds of scene that a SceneKind value can name.
 */
using System.Windows;

namespace App.Scene
{
    public enum SceneKind
    {
        /// <summary>
        /// Value zero, so an unset SceneKind defaults to None.
        /// </summary>
        None,
        TreeD,
        Plane,
    }
}
