/*
 * Three reward sources, numbered 0 to 2 in declaration order.
 */
namespace ProjectBB
{
	public enum enRewardFrom
	{
		PLAYSTAR_REWARD,
		LOGINBONUS_REWARD,
		DAILYMISSION_REWARD,
	}
}
