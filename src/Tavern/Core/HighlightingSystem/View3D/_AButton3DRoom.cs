/*
 * Room variant of the 3D button that sends one more SetCursor after the base enter and exit logic,
 * so an enter ends on CursorOver with the label and an exit ends on the Default cursor.
 */
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.HighlightingSystem.Cursors;

namespace Tavern.Core.HighlightingSystem.View3D
{
    public abstract class _AButton3DRoom : _AButton3D
    {
        internal override void EnterObject()
        {
            base.EnterObject();
            GameStream.DispatchEvent(GameStreamEvent.SetCursor,
                new CursorData { CursorType = CursorOver, LabelText = InfoLabel == string.Empty ? null : InfoLabel, OneLineInfo = OneLineInfo });
        }

        internal override void ExitObject()
        {
            base.ExitObject();
            GameStream.DispatchEvent(GameStreamEvent.SetCursor, new CursorData {CursorType = CursorType.Default, LabelText = null});
        }
    }
}
