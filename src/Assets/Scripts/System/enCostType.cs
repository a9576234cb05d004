/*
 * Two cost kinds, numbered 0 and 1 in declaration order.
 */
namespace ProjectBB
{
	public enum enCostType
	{
		RUBY,
		CASH,
	}
}
