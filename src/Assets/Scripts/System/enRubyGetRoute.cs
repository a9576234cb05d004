/*
 * Five ways rubies are gained, numbered 0 to 4 in order.
 */
namespace ProjectBB
{
	public enum enRubyGetRoute
	{
		BUY_IAP,
		SEE_AD,
		GET_REWARD,
		GET_LOGINBONUS,
		GET_DAILYMISSIONREWARD,
	}
}
