/*
 * Null comes first, so a default CursorType or CursorData holds Null, not Default.
 */
namespace Tavern.Core.HighlightingSystem.Cursors
{
	public enum CursorType
	{
		Null,
		Default,
		Over,
		Loading,
		Miner,
		Aim,
	}
}
