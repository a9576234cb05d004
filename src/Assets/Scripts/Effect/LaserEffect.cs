/*
 * Draws a brief laser beam across the parent, horizontally or vertically, and destroys it after
 * 0.4 s. Create tints the sprite by type and calls ShowEffect. ShowEffect sizes the beam to
 * LASER_LENGTH by LASER_TICKNESS and places it on the row or column given by localPos. It then
 * grows the beam's thickness from zero while fading it out.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace ProjectBB {
public class LaserEffect : MonoBehaviour {
	//===============================================================================
	//	Public - Enum
	//===============================================================================
	public enum enType {
		LINE_LASER = 0,
		BOMB_LASER,
	}

	public enum enDirection {
		HORIZON = 1,
		VERTICAL = 2,
	}

	//===============================================================================
	//	Public - Const
	//===============================================================================
	public static Color[] LASER_COLOR = {
		new Color( 158/255f,	255/255f, 	0/255f),
		new Color( 255/255f, 	20/255f, 	0/255f),
	};

	public const float LASER_LENGTH = 10f;
	public const float LASER_TICKNESS = 0.50f;

	//===============================================================================
	//	Public - Refs
	//===============================================================================
	public SpriteRenderer	image;

	//===============================================================================
	//	Private - Var
	//===============================================================================
	private Sequence		showAni;

	//===============================================================================
	//	Create
	//===============================================================================
	public static LaserEffect Create(enType type, enDirection dir, Vector3 localPos, GameObject parent = null) {
		GameObject obj = Instantiate(Resources.Load("Prefabs/PlayScene/Effect/LaserEffect")) as GameObject;
		LaserEffect laser = obj.GetComponent<LaserEffect>();
		// enType values start at 0 and follow LASER_COLOR's order, so LINE_LASER takes the first
		// color and BOMB_LASER the second.
		laser.image.color = LASER_COLOR[(int)type];
		laser.ShowEffect(dir, localPos, parent);
		return laser;
	}
	private void ShowEffect(enDirection dir, Vector3 localPos, GameObject parent) {
		float w = (dir == enDirection.HORIZON) ? LASER_LENGTH : LASER_TICKNESS;
		float h = (dir == enDirection.HORIZON) ? LASER_TICKNESS : LASER_LENGTH;

		Vector3 baseScale = new Vector3(w, h, 1f);
		
		// A horizontal beam sits at x 0 and localPos.y, a vertical one at localPos.x and y 0, so
		// only the coordinate across the beam comes from localPos.
		float posX = (dir == enDirection.HORIZON) ? 0f : localPos.x;
		float posY = (dir == enDirection.HORIZON) ? localPos.y : 0f;
		Vector3 pos = new Vector3(posX, posY, 0f);

		if (parent != null) {
			transform.SetParent(parent.transform);
		}
		transform.localPosition = pos;
		transform.localScale = baseScale;
		
		// 크기 초기화
		float resetW = (dir == enDirection.HORIZON) ? w : 0;
		float resetH = (dir == enDirection.HORIZON) ? 0 : h;
		transform.localScale = new Vector3(resetW, resetH, 1f);
			
		// 애니메이션 재생
		if (showAni != null)
			showAni.Kill();

		showAni = DOTween.Sequence();
		showAni.Append(transform.DOScale(baseScale, 0.25f).SetEase(Ease.InSine));
		// The fade starts at 0.15 s, while the 0.25 s growth is still running, and ends at 0.4 s.
		// That sets the sequence length, so the appended destroy runs at 0.4 s.
		showAni.Insert(0.15f, image.DOFade(0f, 0.25f).SetEase(Ease.InSine));
		showAni.AppendCallback(() => {
			Destroy(gameObject);
		});
	}
}
}
