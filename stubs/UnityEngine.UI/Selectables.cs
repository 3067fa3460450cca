// Unity engine stand-in: uGUI selectables (Selectable, Button, Toggle, ToggleGroup, Slider, Dropdown).
// Button.onClick and the value events of Toggle, Slider and Dropdown are real UnityEvents.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color disabledColor { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color(1f, 1f, 1f, 1f),
					disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
				};
			}
		}
	}

	[Serializable]
	public class AnimationTriggers
	{
		public string normalTrigger { get; set; } = "Normal";
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
		Graphic m_TargetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; } }

		// As in the editor, the target graphic defaults to the graphic on the same object.
		public Graphic targetGraphic
		{
			get
			{
				if (m_TargetGraphic == null)
					m_TargetGraphic = GetComponent<Graphic>();
				return m_TargetGraphic;
			}
			set { m_TargetGraphic = value; }
		}

		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
	}

	// A button object always carries its Image here (Unity's menu makes them together), so a
	// placeholder button has the target graphic that callers read.
	[RequireComponent(typeof(Image))]
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		/// <summary>
		/// Nothing here raises this on a press, so only a direct onClick.Invoke() fires it; Unity's
		/// Button calls it on a pointer click or submit.
		/// </summary>
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null)
					m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null)
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn)
						m_Group.NotifyToggleOn(this);
				}
			}
		}

		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		void Set(bool value, bool notify)
		{
			if (m_IsOn == value)
				return;
			// Switching off the group's last on toggle returns here with no event; Unity's Toggle
			// keeps it on but still calls onValueChanged with true.
			if (m_Group != null && !value && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this))
				return;
			m_IsOn = value;
			if (m_Group != null && value)
				m_Group.NotifyToggleOn(this, notify);
			if (notify)
				onValueChanged.Invoke(value);
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

		/// <summary>
		/// A toggle that was never registered still turns every registered one off; Unity's
		/// ToggleGroup throws an ArgumentException for it.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle other in m_Toggles.ToArray())
			{
				if (other == toggle)
					continue;
				if (sendCallback)
					other.isOn = false;
				else
					other.SetIsOnWithoutNotify(false);
			}
		}

		internal bool AnyOtherOn(Toggle toggle)
		{
			foreach (Toggle other in m_Toggles)
				if (other != toggle && other.isOn)
					return true;
			return false;
		}

		public void SetAllTogglesOff(bool sendCallback = true)
		{
			bool oldAllowSwitchOff = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle toggle in m_Toggles.ToArray())
			{
				if (sendCallback)
					toggle.isOn = false;
				else
					toggle.SetIsOnWithoutNotify(false);
			}
			m_AllowSwitchOff = oldAllowSwitchOff;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] float m_Value;

		public SliderEvent onValueChanged = new SliderEvent();

		public virtual float value { get { return m_Value; } set { Set(value); } }

		void Set(float input)
		{
			float newValue = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers)
				newValue = Mathf.Round(newValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			onValueChanged.Invoke(newValue);
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData() { }
			public OptionData(string text) { this.text = text; }

			public string text { get; set; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] int m_Value;
		List<OptionData> m_Options = new List<OptionData>();

		public DropdownEvent onValueChanged = new DropdownEvent();

		public Text captionText { get; set; }
		public int value { get { return m_Value; } set { Set(value); } }

		void Set(int input)
		{
			// With no options the clamp gives -1 (Mathf.Clamp(3, 0, -1) is -1), which is stored
			// and sent; Unity's Dropdown ignores the set while its option list is empty.
			int newValue = Mathf.Clamp(input, 0, m_Options.Count - 1);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			RefreshShownValue();
			onValueChanged.Invoke(newValue);
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? string.Empty : string.Empty;
		}

		public void AddOptions(List<string> options)
		{
			foreach (string text in options)
				m_Options.Add(new OptionData(text));
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}
	}
}
