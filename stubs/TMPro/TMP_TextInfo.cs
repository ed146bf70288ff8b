// Stand-in for TextMesh Pro's layout results (TMP_TextInfo, TMP_CharacterInfo) and font asset (TMP_FontAsset);
// not the real TextMesh Pro. TextMeshProUGUI fills them from its current text.
using UnityEngine;

namespace TMPro
{
	/// <summary>The characters laid out for the current text, one per shown character (tags and line breaks are not characters).</summary>
	public class TMP_TextInfo
	{
		public int characterCount;
		public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
	}

	/// <summary>One laid-out character: its box corners in the text's local space.</summary>
	public struct TMP_CharacterInfo
	{
		public Vector3 bottomLeft;
		public Vector3 topLeft;
		public Vector3 bottomRight;
	}

	/// <summary>A font asset (an asset object, as a ScriptableObject is): a name and nothing to draw with.</summary>
	public class TMP_FontAsset : Object
	{
	}
}
