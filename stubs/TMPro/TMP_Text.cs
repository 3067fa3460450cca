// TextMesh Pro stand-in: TMP_Text, TextMeshProUGUI, TextMeshPro and TMP_FontAsset. Nothing is drawn;
// a text holds its string, color, font, material and settings.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
		Left = 513, Center = 514, Right = 516, Justified = 520,
		BottomLeft = 1025, Bottom = 1026, BottomRight = 1028,
		BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
		MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
		CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196,
	}

	[Flags]
	public enum FontStyles
	{
		Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16,
		SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512,
	}

	public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }

	public class TMP_FontAsset : ScriptableObject
	{
		public Material material;
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected TMP_FontAsset m_fontAsset;
		[SerializeField] protected Material m_sharedMaterial;
		[SerializeField] protected float m_fontSize = 36f;
		[SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
		[SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
		[SerializeField] protected bool m_enableWordWrapping = true;
		[SerializeField] protected bool m_isRichText = true;
		[SerializeField] protected bool m_enableAutoSizing;
		[SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
		Material m_fontMaterialInstance;

		public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
		public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
		public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
		public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; } }
		public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
		public bool enableWordWrapping { get { return m_enableWordWrapping; } set { m_enableWordWrapping = value; } }
		public bool richText { get { return m_isRichText; } set { m_isRichText = value; } }
		public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = value; } }
		public TextOverflowModes overflowMode { get { return m_overflowMode; } set { m_overflowMode = value; } }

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

		public Material fontSharedMaterial
		{
			get { return m_sharedMaterial; }
			set { m_sharedMaterial = value; m_fontMaterialInstance = null; }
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

		public void SetText(string sourceText) { text = sourceText; }

		public void SetText(string sourceText, float arg0) { text = string.Format(sourceText, arg0); }

		public void SetText(string sourceText, float arg0, float arg1) { text = string.Format(sourceText, arg0, arg1); }

		public void ForceMeshUpdate() { }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
		public int sortingOrder { get; set; }
	}
}
