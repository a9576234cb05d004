/*
 * Spawns a self-destroying block explosion: Create instantiates the prefab, parents and positions
 * it, and plays the BombEffect animator state. When that state exits, BlockExplodeEffectBehaviour
 * calls OnEndAnimation, which destroys the object.
 */
using UnityEngine;
using DG.Tweening;

namespace ProjectBB {
public class BlockExplodeEffect : MonoBehaviour {
	//===============================================================================
	//	Public - Refs In Prefab
	//===============================================================================
	public Animator animator;

	//===============================================================================
	//	Show Game Effect
	//===============================================================================
	public static BlockExplodeEffect Create(Vector3 localPos, GameObject parent = null) {
		GameObject obj = Instantiate(Resources.Load("Prefabs/PlayScene/Effect/BlockExplodeEffect")) as GameObject;
		BlockExplodeEffect effect = obj.GetComponent<BlockExplodeEffect>();
		effect.ShowEffect(localPos, parent);
		return effect;
	}

	private void ShowEffect(Vector3 localPos, GameObject parent) {
		if (parent != null) {
			transform.SetParent(parent.transform);
		}
		// Without a parent the object stays at the root, so this local position is its world
		// position.
		transform.localPosition = localPos;

		animator.Play("BombEffect");
	}

	public void OnEndAnimation() {
		Destroy(gameObject);
	}
}
}
