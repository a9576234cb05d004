namespace ProjectBB
{
	// Blocks 1-99, items 101-199, obstacles 201-299 (StageObject.Create); stage files use these numbers
	public enum enObjectType
	{
		/// <summary>
		/// Values count up from each start, e.g. ITEM_XLASER is 102; inserting a member shifts the
		/// rest.
		/// </summary>
		_BLOCK_START = 1,			// rect block
		BLOCK_TRI_LD,
		BLOCK_TRI_LU,
		BLOCK_TRI_RD,
		BLOCK_TRI_RU,
		BLOCK_BOMB,
		BLOCK_ARMOR_OPEN,
		BLOCK_ARMOR_CLOSED,
		BLOCK_FIXED,
		BLOCK_FIXEDARMOR_OPEN,
		BLOCK_FIXEDARMOR_CLOSED,

		_ITEM_START = 101,			// gain ball item
		ITEM_XLASER,
		ITEM_YLASER,
		ITEM_FORCEUP,

		_OBSTACLE_START = 201,		// plate
	}
}
