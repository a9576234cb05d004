/*
 * Four game mode values, numbered 0 to 3 in declaration order.
 */
namespace ProjectBB
{
	public enum enGameMode
	{
		STAGE_MODE,
		BALL100_MODE,
		CLASSIC_MODE,
		DAILYMISSION_MODE,
	}
}
