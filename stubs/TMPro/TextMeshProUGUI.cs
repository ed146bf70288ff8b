// Stand-in for TextMesh Pro's uGUI text component (TMPro.TextMeshProUGUI); not the real TextMesh Pro.
// It holds its values and lays the text out as one fixed-advance line per text line (no font, no mesh, no wrapping),
// so textInfo's character boxes are real positions in the text's local space.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	/// <summary>Where the lines sit in the text's rect.</summary>
	public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public class TextMeshProUGUI : MaskableGraphic
	{
		/// <summary>Share of the point size above the baseline; the rest is below it.</summary>
		const float Ascender = 0.8f;
		const float LineSpacing = 1.2f;

		string text_ = "";
		float fontSize_ = 36f;
		TextAlignmentOptions alignment_ = TextAlignmentOptions.TopLeft;
		bool richText_ = true;
		public TMP_FontAsset font;
		public int maxVisibleCharacters = 99999;

		readonly TMP_TextInfo textInfo_ = new TMP_TextInfo();
		[System.NonSerialized] bool dirty_ = true;
		[System.NonSerialized] Rect laidRect_;

		public string text { get { return text_; } set { text_ = value ?? ""; dirty_ = true; } }
		public float fontSize { get { return fontSize_; } set { fontSize_ = value; dirty_ = true; } }
		public TextAlignmentOptions alignment { get { return alignment_; } set { alignment_ = value; dirty_ = true; } }
		/// <summary>When set, tags such as &lt;size=36&gt; or &lt;color=red&gt; are read, not shown.</summary>
		public bool richText { get { return richText_; } set { richText_ = value; dirty_ = true; } }

		/// <summary>The laid-out characters of the current text (laid out again when the text, size, alignment or rect changed).</summary>
		public TMP_TextInfo textInfo
		{
			get
			{
				if (dirty_ || layoutRect() != laidRect_) ForceMeshUpdate();
				return textInfo_;
			}
		}

		public void ForceMeshUpdate()
		{
			laidRect_ = layoutRect();
			layout(laidRect_);
			dirty_ = false;
		}

		Rect layoutRect()
		{
			var rt = transform as RectTransform;
			return rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
		}

		struct Glyph { public char ch; public int index; public float size; }

		/// <summary>Splits the text into lines of glyphs, reading the rich-text tags (size changes, sprites, line breaks).</summary>
		List<List<Glyph>> glyphLines()
		{
			var lines = new List<List<Glyph>> { new List<Glyph>() };
			var sizes = new Stack<float>();
			float size = fontSize_;
			string s = text_;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (richText_ && c == '<')
				{
					int end = s.IndexOf('>', i + 1);
					if (end > i)
					{
						string tag = s.Substring(i + 1, end - i - 1).Trim().ToLowerInvariant();
						if (tag.StartsWith("size="))
						{
							sizes.Push(size);
							size = parseSize(tag.Substring(5), size);
						}
						else if (tag == "/size") size = sizes.Count > 0 ? sizes.Pop() : fontSize_;
						else if (tag == "br") lines.Add(new List<Glyph>());
						else if (tag.StartsWith("sprite")) lines[lines.Count - 1].Add(new Glyph { ch = '\uFFFC', index = i, size = size });
						i = end;
						continue;
					}
				}
				if (c == '\n') { lines.Add(new List<Glyph>()); continue; }
				if (char.IsControl(c)) continue;
				lines[lines.Count - 1].Add(new Glyph { ch = c, index = i, size = size });
			}
			return lines;
		}

		float parseSize(string v, float current)
		{
			v = v.Trim('"', '\'', ' ');
			bool percent = v.EndsWith("%");
			v = v.TrimEnd('%').Replace("px", "").Replace("em", "");
			if (!float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return current;
			return percent ? fontSize_ * f / 100f : f;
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
			float total = 0f;
			var heights = new float[lines.Count];
			for (int l = 0; l < lines.Count; l++)
			{
				float h = fontSize_;
				foreach (Glyph g in lines[l]) h = Mathf.Max(h, g.size);
				heights[l] = h * LineSpacing;
				total += heights[l];
			}
			float top;
			switch (alignment_)
			{
				case TextAlignmentOptions.Left: case TextAlignmentOptions.Center: case TextAlignmentOptions.Right: top = r.center.y + total * 0.5f; break;
				case TextAlignmentOptions.BottomLeft: case TextAlignmentOptions.Bottom: case TextAlignmentOptions.BottomRight: top = r.yMin + total; break;
				default: top = r.yMax; break;
			}
			for (int l = 0; l < lines.Count; l++)
			{
				float width = 0f;
				foreach (Glyph g in lines[l]) width += advance(g.ch, g.size);
				float x;
				switch (alignment_)
				{
					case TextAlignmentOptions.Top: case TextAlignmentOptions.Center: case TextAlignmentOptions.Bottom: x = r.center.x - width * 0.5f; break;
					case TextAlignmentOptions.TopRight: case TextAlignmentOptions.Right: case TextAlignmentOptions.BottomRight: x = r.xMax - width; break;
					default: x = r.xMin; break;
				}
				float baseline = top - heights[l] / LineSpacing * Ascender;
				foreach (Glyph g in lines[l])
				{
					float a = advance(g.ch, g.size), up = g.size * Ascender, down = g.size * (1f - Ascender);
					chars.Add(new TMP_CharacterInfo
					{
						character = g.ch, index = g.index, lineNumber = l, pointSize = g.size,
						isVisible = !char.IsWhiteSpace(g.ch) && chars.Count < maxVisibleCharacters,
						baseLine = baseline, xAdvance = x + a,
						bottomLeft = new Vector3(x, baseline - down), topLeft = new Vector3(x, baseline + up),
						topRight = new Vector3(x + a, baseline + up), bottomRight = new Vector3(x + a, baseline - down),
					});
					x += a;
				}
				top -= heights[l];
			}
			textInfo_.characterInfo = chars.ToArray();
			textInfo_.characterCount = chars.Count;
			textInfo_.lineCount = lines.Count;
		}

		public override string ToString() { return name + " (TextMeshProUGUI) \"" + text_ + "\""; }
	}
}
