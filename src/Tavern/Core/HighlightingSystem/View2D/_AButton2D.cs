/*
 * Base for 2D buttons in which subclasses override the empty virtual hooks. The ray caster calls
 * EnterObject and ExitObject, which first send SetCursor on GameStream and then run the matching
 * hook. On destruction the button runs OnDestroying and then dispatches "_AButton2D:OnDestroy" to
 * its listeners.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.HighlightingSystem.Cursors;

namespace Tavern.Core.HighlightingSystem.View2D
{
    /// <summary>
    /// The 2D twin of _AButton3D, driven by RayCast2D: entering sets the cursor and its label,
    /// leaving resets it.
    /// </summary>
    public abstract class _AButton2D : EMonoObject
    {
        public string InfoLabel = string.Empty;
        public CursorType CursorOver = CursorType.Over;

        public virtual void OnMouseButtonDown()
        {
        }

        public virtual void OnMouseButtonClick()
        {
        }

        public virtual void OnMouseOverObject()
        {
        }

        public virtual void OnMouseEnterObject()
        {
        }

        public virtual void OnMouseExitObject()
        {
        }

        public virtual void OnDestroying()
        {
        }

        internal void EnterObject()
        {
            // An empty InfoLabel is sent as a null label, so a button with no label adds no text
            // to the cursor data.
            GameStream.DispatchEvent(GameStreamEvent.SetCursor, new CursorData { CursorType = CursorOver, LabelText = InfoLabel == string.Empty ? null : InfoLabel });
            OnMouseEnterObject();
        }

        internal void ExitObject()
        {
            // Leaving always sends the default cursor with no label, whatever CursorOver was.
            GameStream.DispatchEvent(GameStreamEvent.SetCursor, new CursorData { CursorType = CursorType.Default, LabelText = null });
            OnMouseExitObject();
        }

        private void OnDestroy()
        {
            OnDestroying();
            DispatchEvent(new ERespond("_AButton2D:OnDestroy"));
        }
    }
}
