/*
 * Read-only camera view: position, local position and zoom.
 */
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public interface ICameraObserver
    {
        Vector3 Position { get; }
        Vector3 LocalPosition { get; }
        float Zoom { get; }
    }
}
