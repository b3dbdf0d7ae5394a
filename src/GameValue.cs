/*
 * Fixed sizes of the game board.
 */
public static class GameValue {
	public const int BBTAN_BLOCK_COUNT_X = 7;
	public const int BBTAN_BLOCK_COUNT_Y = 9;
}
