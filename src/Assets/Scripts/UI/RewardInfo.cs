/*
 * Plain pair of a group number and an index number that identify a reward.
 */
using UnityEngine;

namespace ProjectBB
{
	public class RewardInfo
	{
		public int group;
		public int index;
		
		private RewardInfo() { }

		public RewardInfo(int _group, int _index)
		{
			group = _group;
			index = _index;
		}
	}
}
