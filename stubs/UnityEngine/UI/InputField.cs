// Stand-in for the Unity engine (UnityEngine.UI): InputField; typed characters (stand-in method Type) pass onValidateInput, '\0' refuses one
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public OnValidateInput onValidateInput;
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (v == m_Text)
					return;
				m_Text = v;
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		// stand-in: what typing s at the end of the field does, one key at a time
		public void Type(string s)
		{
			if (!IsActive() || !IsInteractable())
				return;
			foreach (char ch in s)
			{
				char c = onValidateInput != null ? onValidateInput(m_Text, m_Text.Length, ch) : ch;
				if (c == '\0')
					continue;
				m_Text += c;
				m_OnValueChanged.Invoke(m_Text);
			}
		}
	}
}
