// Stand-in for Unity's UnityEngine.UI.ScrollRect (ProjectBB's stubs): content placed in the viewport by normalised position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		bool m_HasPrev;
		Vector3 m_PrevPos;
		Vector2 m_PrevSize;

		RectTransform View
		{
			get { return viewport != null ? viewport : GetComponent<RectTransform>(); }
		}

		// 0 = content's low edge at the viewport's low edge, 1 = its high edge at the viewport's high edge.
		static float A(Vector2 v, bool y)
		{
			return y ? v.y : v.x;
		}

		float Get(bool y)
		{
			if (content == null)
				return 0f;
			float c = A(content.sizeDelta, y), v = A(View.sizeDelta, y);
			if (c <= v)
				return 0f;
			float low = A(content.localPosition, y) - A(content.pivot, y) * c;
			return (-A(View.pivot, y) * v - low) / (c - v);
		}

		void Set(bool y, float n)
		{
			if (content == null)
				return;
			float c = A(content.sizeDelta, y), v = A(View.sizeDelta, y);
			if (c <= v)
				return;
			Vector3 p = content.localPosition;
			float at = A(content.pivot, y) * c - A(View.pivot, y) * v - n * (c - v);
			content.localPosition = y ? new Vector3(p.x, at, p.z) : new Vector3(at, p.y, p.z);
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(Get(false), Get(true)); }
			set
			{
				Set(false, value.x);
				Set(true, value.y);
				Notify();
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return Get(false); }
			set
			{
				Set(false, value);
				Notify();
			}
		}

		public float verticalNormalizedPosition
		{
			get { return Get(true); }
			set
			{
				Set(true, value);
				Notify();
			}
		}

		// As Unity's LateUpdate (run here as Update): onValueChanged whenever the content moved or resized (and on the first frame).
		void Update()
		{
			Notify();
		}

		void Notify()
		{
			if (content == null)
				return;
			Vector3 pos = content.localPosition;
			Vector2 size = content.sizeDelta;
			if (m_HasPrev && pos == m_PrevPos && size == m_PrevSize)
				return;
			m_HasPrev = true;
			m_PrevPos = pos;
			m_PrevSize = size;
			onValueChanged.Invoke(normalizedPosition);
		}
	}
}
