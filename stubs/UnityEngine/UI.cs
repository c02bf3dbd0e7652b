// Stand-in for the Unity engine (not the real engine): the UI components (state only, nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		/// <summary>
		/// Does nothing in this stub; Unity's version brings the layout of every canvas up to date.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] internal Color m_Color = Color.white;

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;

		// Lines after a simple word wrap (a character is taken as half the font size wide) times 1.2 font sizes.
		public float preferredHeight
		{
			get
			{
				if (string.IsNullOrEmpty(text)) return 0f;
				float width = rectTransform != null ? rectTransform.sizeDelta.x : 0f;
				int perLine = width > 0f ? Math.Max(1, (int)(width / (fontSize * 0.5f))) : int.MaxValue;
				int lines = 0;
				foreach (string paragraph in text.Split('\n'))
				{
					int used = 0;
					lines++;
					foreach (string word in paragraph.Split(' '))
					{
						int len = word.Length;
						if (used > 0 && used + 1 + len > perLine) { lines++; used = 0; }
						used += (used > 0 ? 1 : 0) + len;
						while (used > perLine) { lines++; used -= perLine; }
					}
				}
				return lines * fontSize * 1.2f;
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] internal float m_FillAmount = 1f;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour
	{
		[SerializeField] internal bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		/// <summary>
		/// Only the flag counts in this stub; Unity also asks enclosing CanvasGroups whether they
		/// allow interaction.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }
		public bool IsActive() { return isActiveAndEnabled; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			// The pressed pointer button is ignored here, as in Toggle below; Unity's Button and
			// Toggle react only to the left button.
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] internal bool m_IsOn = true;
		public ToggleEvent onValueChanged = new ToggleEvent();

		// Setting a different value calls onValueChanged.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		public float minValue = 0f;
		public float maxValue = 1f;
		[SerializeField] internal float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		// Clamped to [minValue, maxValue]; a different value calls onValueChanged.
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		/// <summary>
		/// A plain field here: Unity's Scrollbar.value is a property that clamps to 0..1 and raises
		/// a change event.
		/// </summary>
		public float value;
		public float size = 0.2f;
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : MonoBehaviour
	{
		public float preferredHeight = -1f;
	}
}
