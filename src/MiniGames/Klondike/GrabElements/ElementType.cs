/*
 * Names four element kinds: trash and three sizes of gold.
 */
namespace MiniGames.Klondike.GrabElements {

	public enum ElementType {
		Trash,
		SmallGold,
		MiddleGold,
		BigGold,
	}
}
