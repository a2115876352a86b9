/*
 * Lets a 3D view object react when the mouse button is released.
 */
namespace Tavern.Core.HighlightingSystem.View3D
{
    interface IRelease
    {
        void OnMouseButtonUp();
    }
}
