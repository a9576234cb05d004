/*
 * Asset table that maps keyword strings to sprites; it is loaded once from Resources and searched
 * by keyword.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectBB
{
	[System.Serializable]
	public class SpriteInfo
	{
		public string keyword;
		public Sprite sprite;
	}

	[CreateAssetMenu(menuName = "Project BB/Create Sprite List", fileName = "SpriteListTable")]
	public class SpriteList : ScriptableObject
	{
		public List<SpriteInfo> list;

		static private SpriteList __instance;
		static public SpriteList GetInstance()
		{
			if(__instance == null)
			{
				__instance = Resources.Load("Table/SpriteListTable") as SpriteList;
				// After a failed load __instance stays null, so the next call tries loading again.
				if (__instance == null)
				{
					return null;
				}
			}

			return __instance;
		}

		static public Sprite _GetSprite(string keyword)
		{
			return GetInstance().GetSprite(keyword);
		}

		public Sprite GetSprite(string keyword)
		{
			// Linear scan with an exact, case-sensitive match; the first matching entry wins, and
			// null means no match.
			foreach(SpriteInfo itor in list)
			{
				if(itor.keyword.Equals(keyword))
					return itor.sprite;
			}
			return null;
		}
	}
}
