/*
 * Animator state hook that finds the BlockExplodeEffect on the animator's object or an ancestor
 * and tells it the animation ended.
 */
using UnityEngine;

namespace ProjectBB {
public class BlockExplodeEffectBehaviour : StateMachineBehaviour {
	private BlockExplodeEffect effectObj;

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<BlockExplodeEffect>().OnEndAnimation();
	}
}
}
