/*
 * Seven ruby use routes numbered 0 to 6, so __UNKNOWN is the default value.
 */
namespace ProjectBB
{
	public enum enRubyUseRoute
	{
		__UNKNOWN,
		NONE,
		BUY_SHOP_ITEM,
		USE_CONTINUE,
		USE_ITEM_BOMB,
		USE_ITEM_SPAWNBALL,
		USE_ITEM_REWIND,
	}
}
