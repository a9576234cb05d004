/*
 * Two reward kinds: RUBY is 0 and ITEM is 1.
 */
namespace ProjectBB
{
	public enum enRewardType
	{
		RUBY,
		ITEM,
	}
}
