/*
 * Abstract base that lets tutorial overlays be started and removed through one type.
 */
using UnityEngine;

namespace ProjectBB
{
	public abstract class TutorialObject : MonoBehaviour
	{
		public abstract void ShowTutorial ();
		public abstract void DestroyTutorial ();
	}	
}
