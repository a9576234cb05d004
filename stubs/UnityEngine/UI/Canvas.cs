// Stand-in for Unity's UnityEngine.Canvas and CanvasGroup (ProjectBB's stubs): plain holders, nothing is drawn.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public bool overrideSorting;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}
