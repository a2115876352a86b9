/*
 * Bundles a cursor type, a label text, a one-line flag and an integer lock.
 */
namespace Tavern.Core.HighlightingSystem.Cursors
{
	public struct CursorData
	{
		public CursorType CursorType;
		public string LabelText;
		public bool OneLineInfo;
		public int Lock;
	}
}
