namespace ProjectBB
{
	// From 1: ITEM_RUBYCOST, itemIconSprites and useItemButtons are indexed by (int)type - 1
	public enum enItemType
	{
		/// <summary>
		/// BOMB is 1; an ITEM Goods' index is cast to this type.
		/// </summary>
		_START = 1,
		BOMB = _START,
		SPAWN_BALL,
		REWIND,
	}
}
