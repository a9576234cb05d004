namespace ProjectBB
{
	/// <summary>
	/// Kinds of reward event raised on the main scene.
	/// </summary>
	public enum enMainSceneEventType
	{
		GET_LOGIN_BONUS,
		GET_DAILY_MISSION_REWARD,
	}
}
