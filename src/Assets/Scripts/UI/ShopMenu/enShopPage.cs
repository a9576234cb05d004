namespace ProjectBB
{
	// In ShopMenu.tapButtonList's order
	public enum enShopPage
	{
		/// <summary>
		/// 0, the page ShopMenu.Create opens by default.
		/// </summary>
		RUBY_PAGE,
		BALL_PAGE,
		PACK_PAGE,
	}
}
