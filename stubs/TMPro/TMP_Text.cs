// TextMesh Pro stand-in: TMP_Text, TextMeshProUGUI and TMP_FontAsset. Nothing is drawn;
// a text holds its string, color, font, material and alignment.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft = 257, Top = 258,
		Left = 513, Center = 514,
	}

	public class TMP_FontAsset : ScriptableObject
	{
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected TMP_FontAsset m_fontAsset;
		[SerializeField] protected Material m_sharedMaterial;
		[SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
		Material m_fontMaterialInstance;

		public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
		public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
		public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }

		public float alpha
		{
			get { return color.a; }
			set
			{
				Color c = color;
				c.a = value;
				color = c;
			}
		}

		// Reading it makes a per-text copy named "<shared> (Instance)", as TextMesh Pro does.
		public Material fontMaterial
		{
			get
			{
				if (m_fontMaterialInstance == null && m_sharedMaterial != null)
				{
					m_fontMaterialInstance = new Material(m_sharedMaterial);
					m_fontMaterialInstance.name = m_sharedMaterial.name + " (Instance)";
				}
				return m_fontMaterialInstance;
			}
			set
			{
				m_sharedMaterial = value;
				m_fontMaterialInstance = null;
			}
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
