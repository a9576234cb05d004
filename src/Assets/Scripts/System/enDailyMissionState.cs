/*
 * Four daily mission states, numbered 0 to 3 in declaration order.
 */
namespace ProjectBB
{
	public enum enDailyMissionState
	{
		NO_MISSION,
		NEED_NEW_MISSION,
		MISSION_DOING,
		MISSION_CLEARED,
	}
}
