// Stand-in for TextMesh Pro's uGUI text component (TMPro.TextMeshProUGUI); not the real TextMesh Pro.
// It holds its values and lays the text out from the top left as one fixed-advance line per text line (no font, no
// mesh, no wrapping), so textInfo's character boxes are real positions in the text's local space.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : MaskableGraphic
	{
		/// <summary>Share of the point size above the baseline; the rest is below it.</summary>
		const float Ascender = 0.8f;
		const float LineSpacing = 1.2f;

		string text_ = "";
		float fontSize_ = 36f;

		readonly TMP_TextInfo textInfo_ = new TMP_TextInfo();
		[System.NonSerialized] bool dirty_ = true;
		[System.NonSerialized] Rect laidRect_;

		public string text { get { return text_; } set { text_ = value ?? ""; dirty_ = true; } }
		public float fontSize { get { return fontSize_; } set { fontSize_ = value; dirty_ = true; } }

		/// <summary>The laid-out characters of the current text (laid out again when the text, size or rect changed).</summary>
		public TMP_TextInfo textInfo
		{
			get
			{
				if (dirty_ || layoutRect() != laidRect_)
				{
					laidRect_ = layoutRect();
					layout(laidRect_);
					dirty_ = false;
				}
				return textInfo_;
			}
		}

		Rect layoutRect()
		{
			var rt = transform as RectTransform;
			return rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
		}

		struct Glyph { public char ch; public float size; }

		/// <summary>Splits the text into lines of glyphs, reading the rich-text tags (size changes in points, sprites).</summary>
		List<List<Glyph>> glyphLines()
		{
			var lines = new List<List<Glyph>> { new List<Glyph>() };
			var sizes = new Stack<float>();
			float size = fontSize_;
			string s = text_;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '<')
				{
					int end = s.IndexOf('>', i + 1);
					if (end > i)
					{
						string tag = s.Substring(i + 1, end - i - 1).Trim().ToLowerInvariant();
						if (tag.StartsWith("size="))
						{
							sizes.Push(size);
							if (float.TryParse(tag.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) size = f;
						}
						else if (tag == "/size") size = sizes.Count > 0 ? sizes.Pop() : fontSize_;
						else if (tag.StartsWith("sprite")) lines[lines.Count - 1].Add(new Glyph { ch = '\uFFFC', size = size });
						i = end;
						continue;
					}
				}
				if (c == '\n') { lines.Add(new List<Glyph>()); continue; }
				if (char.IsControl(c)) continue;
				lines[lines.Count - 1].Add(new Glyph { ch = c, size = size });
			}
			return lines;
		}

		/// <summary>Half the point size for narrow characters, the full size for wide (CJK, full-width) ones and sprites.</summary>
		static float advance(char c, float size)
		{
			bool wide = c >= '\u2E80' && !(c >= '\uFF61' && c <= '\uFFDC');
			return wide ? size : size * 0.5f;
		}

		void layout(Rect r)
		{
			var lines = glyphLines();
			var chars = new List<TMP_CharacterInfo>();
			float top = r.yMax;
			foreach (List<Glyph> line in lines)
			{
				float h = fontSize_;
				foreach (Glyph g in line) h = Mathf.Max(h, g.size);
				float x = r.xMin, baseline = top - h * Ascender;
				foreach (Glyph g in line)
				{
					float a = advance(g.ch, g.size), up = g.size * Ascender, down = g.size * (1f - Ascender);
					chars.Add(new TMP_CharacterInfo
					{
						bottomLeft = new Vector3(x, baseline - down), topLeft = new Vector3(x, baseline + up),
						bottomRight = new Vector3(x + a, baseline - down),
					});
					x += a;
				}
				top -= h * LineSpacing;
			}
			textInfo_.characterInfo = chars.ToArray();
			textInfo_.characterCount = chars.Count;
		}
	}
}
