/*
 * Loads the colour table asset from Resources on first use and keeps it in a static field.
 * GetBlockColor scans the list in order and gives the first entry whose name matches, or null when
 * none does.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectBB
{
	[System.Serializable]
	public class BlockColorInfo
	{
		public string name;
		public Color minColor;		// hp 1
		public Color maxColor;		// the field's biggest hp
		public Color textColor;
	}

	// Block colours of each stage group (PlayScene.STAGEMODE_COLOR_LIST)
	[CreateAssetMenu(menuName = "Project BB/Create Block Color List", fileName = "BlockColorList")]
	public class BlockColorList : ScriptableObject
	{
		public List<BlockColorInfo> list;

		static private BlockColorList __instance;
		static public BlockColorList GetInstance()
		{
			if (__instance == null)
			{
				// If the asset is missing or is another type, __instance stays null, so the next
				// call tries the load again.
				__instance = Resources.Load("Table/BlockColorList") as BlockColorList;
			}

			return __instance;
		}

		public BlockColorInfo GetBlockColor(string name)
		{
			foreach (BlockColorInfo itor in list)
			{
				if (itor.name.Equals(name))
					return itor;
			}
			return null;
		}
	}
}
