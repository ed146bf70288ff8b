/*
 * Draws a column of debug text lines over a background box sized to fit them. Both draw overloads
 * first measure the block with calcWindowMax. The anchor overload then turns the anchor into a
 * top-left corner 10 pixels in from the screen edges, and drawInner paints the box and then each
 * line downward. Width is estimated from character count at half the font size per character, not
 * measured from glyphs. Because it uses GUI calls, it has to run inside an OnGUI pass.
 */
using UnityEngine;

public class DebugDrawStrings
{
	const float POS_MERGIN = 10f;
	static float TEXT_MERGIN = 5f;

	public static Font Font;
	
	public enum eAnchor
	{
		Top,
		Bottom,
		LTop,
		RTop,
		LBottom,
		RBottom,
	};
	/// <summary>
	/// 文字を画面のアンカー位置で個別の色で描画
	/// </summary>
	public static void draw( string[] strings, Color[] colors, float text_size, eAnchor anchor)
	{
		float wMax;
		float hMax;
		
		calcWindowMax( strings, text_size, out wMax, out hMax );
		
		Vector2 start_pos = new Vector2(0,0);
		// Each case only picks the top-left corner. For example, with Screen.width 800 and wMax
		// 105, Top gives x = 400 - 52.5 = 347.5 and y = 10. Screen.width/2 is integer division, so
		// a width of 801 also gives 400.
		switch(anchor)
		{
		case eAnchor.Top:
			start_pos.x = Screen.width/2 - (wMax/2);
			start_pos.y = POS_MERGIN;
			break;
		case eAnchor.Bottom:
			start_pos.x = Screen.width/2 - (wMax/2);
			start_pos.y = Screen.height - hMax - POS_MERGIN;
			break;
		case eAnchor.LTop:
			start_pos.x = POS_MERGIN;
			start_pos.y = POS_MERGIN;
			break;
		case eAnchor.RTop:
			start_pos.x = Screen.width - wMax - POS_MERGIN;
			start_pos.y = POS_MERGIN;
			break;
		case eAnchor.LBottom:
			start_pos.x = POS_MERGIN;
			start_pos.y = Screen.height - hMax - POS_MERGIN;
			break;
		case eAnchor.RBottom:
			start_pos.x = Screen.width - wMax - POS_MERGIN;
			start_pos.y = Screen.height - hMax - POS_MERGIN;
			break;
		};
		
		drawInner(strings, colors, text_size, start_pos, wMax, hMax);
	}
	/// <summary>
	/// 文字を画面内の任意の開始座標で個別の色で描画
	/// </summary>
	public static void draw( string[] strings, Color[] colors, float text_size, Vector2 start_pos)
	{
		float wMax;
		float hMax;
		
		calcWindowMax( strings, text_size, out wMax, out hMax );
		
		drawInner(strings, colors, text_size, start_pos, wMax, hMax);
	}
	/// <summary>
	/// 最大ウインドウサイズを取得
	/// </summary>
	static void calcWindowMax(string[] strings, float text_size, out float wMax, out float hMax)
	{
		wMax = 0f;
		// Height is one text_size per line, plus a 5-pixel margin above and below. For
		// {"abc","hello"} at size 20, hMax = 40 + 10 = 50 and wMax = 5 * 10 + 5 = 55. An empty
		// array gives 5 by 10.
		hMax = strings.Length * text_size;
		
		//最長の文章から幅を測る
		for(int i = 0; i < strings.Length; ++i){
			if(wMax < strings[i].Length){
				wMax = strings[i].Length;
			}
		}
		wMax = wMax * (text_size/2);
		wMax += TEXT_MERGIN;
		hMax += TEXT_MERGIN*2;
	}
	
	/// <summary>
	/// 描画処理
	/// </summary>
	static void drawInner(string[] strings, Color[] colors, float text_size, Vector2 start_pos, float wMax, float hMax)
	{
		Rect text_rect = new Rect();
		text_rect.x = start_pos.x;
		text_rect.y = start_pos.y;
		text_rect.width = text_size;
		text_rect.height = text_size;

		Rect window_rect = new Rect(text_rect.x, text_rect.y, wMax, hMax);

		//文字の背景
		GUI.Box( window_rect, GUIContent.none);

		//文字を描画する
		GUIStyle style = new GUIStyle(); 
		style.fontSize = (int)text_size;
		
		//書き込まれる文章のマージンの面倒くさいのでキメちゃう
		text_rect.x += TEXT_MERGIN;
		text_rect.y += TEXT_MERGIN;
		
		// When colors is not null it needs at least as many entries as strings. After the call,
		// GUI.color is left at the last line's color. When colors is null, the current GUI.color
		// and the style's default text color are used.
		for(int i = 0; i < strings.Length; ++i){
			string text = strings[i];
			
			//色を変える
			if( colors != null ){
				GUI.color = colors[i];
				style.normal.textColor = colors[i];
			}
			// Each label rect gets text_size per character, which is twice the per-character width
			// the background box was sized with.
			text_rect.width = text_size*text.Length;
			//描画
			GUI.Label( text_rect, text, style);
			//次の文章は下にさげて書く
			text_rect.y += text_size;
		}
	}
}
