/*
 * Three goods kinds, numbered 0 to 2 in declaration order.
 */
namespace ProjectBB
{
	public enum enGoodsType
	{
		RUBY,
		ITEM,
		BALL,
	}
}
