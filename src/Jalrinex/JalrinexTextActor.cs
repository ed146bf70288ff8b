/*
 * Shows a string on screen through a UGUIPanel GameObject that has a child Text with a black
 * outline. Positions use a top-left origin with y growing downward, so y is negated in the
 * RectTransform. Rich-text tags are tracked in a list: text_ keeps the text with only the opening
 * and explicit closing tags, and setText appends the closing tags of the still-open tags in
 * reverse order so the label always gets balanced markup. save and load carry the text, font size,
 * line spacing and tags in one fixed order.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalrinex;

namespace Jalrinex {
	/**
	* 文字列を表示するタイプのアクタークラスです.
	* ゲーム画面制御のルーチンからは、JalrinexCommandManagerで利用するべきでしょう.
	* @note summary 文字列を画面に表示するタイプのアクタークラス.
	* @note listclass
	*/
	public class JalrinexTextActor : JalrinexActor
	{
		public const int DEFAULT_FONT_SIZE = 32;
		public const int DEFAULT_ROTATE = 0;
		public const int DEFAULT_POSITION_X = 30;
		public const int DEFAULT_POSITION_Y = 30;

		/// <summary>
		/// Opaque white, as RGBA bytes in the range 0 to 255.
		/// </summary>
		public static byte[] DEFAULT_COLOR = new byte[]{255,255,255,255};

		public UnityEngine.UI.Text label;
		private RectTransform tr;
		private string text_;

		/// <summary>
		/// Root object that holds the Text; destroying it removes the label too, and setActive
		/// toggles it.
		/// </summary>
		private UGUIPanel panel_;

		/// <summary>
		/// Set by setWindowSize and used by setPosition to size the text area.
		/// </summary>
		private int window_h_;
		private int window_w_;

		private enum eTextTagType
		{
			Color,
			Size,
			MAX,
		};

		/** テキストタグ */
		private class TagData
		{
			public eTextTagType type;
			public string close_tag;
			public string apply_tag;
		};
		/// <summary>
		/// Tags still open, oldest first; their close tags are appended in reverse order.
		/// </summary>
		private List<TagData> tags_;
	
		/// <summary>
		/// Last angle passed to setRotateZ, needed to apply only the change next time.
		/// </summary>
		private int rotate_;

		/** ctor. */
		public JalrinexTextActor() {
		}

		/** 現在表示されているテキストを取得. */
		public string text{
			get{ return text_; }
		}
		/** Unityのゲームオブジェクトに設定したオリジナルのテキスト. */
		public string orgText{ 
			get{ return label.text; }
		}


		//JalrinexActor
		//-----------------------------------------------------------
		/** 色を0～255の範囲で取得. */
		public override byte[] getColor() { 
			return conv_c_to_i(label.color);
		}
		/** Z軸周りの回転を取得. */
		public override int getRotateZ() { return rotate_; }
		/** X座標を取得(画像左上から). */
		public override int getX() { return (int)tr.anchoredPosition.x; }
		/** Y座標を取得(画像左上から). */
		public override int getY() { return (int)(-tr.anchoredPosition.y); }
		/** 横幅の実サイズを取得. */
		public override int getW() { return (int)label.preferredWidth; }
		/** 縦幅の実サイズを取得. */
		public override int getH() { return (int)label.preferredHeight; }
		/** 横幅の基本サイズを取得. */
		public override int getOrgW() { return (int)label.preferredWidth; }
		/** 縦幅の基本サイズを取得. */
		public override int getOrgH() { return (int)label.preferredHeight; }

		// コマンドテキスト位置から、テキストが表示されているが位置尻尾位置が取得できる.
		public int[] getTailPos()
		{
			float x = 0;
			float y = 0;


			// ２行あります
			// ２行から後ろを取得しよう
			string orgtext = label.text;
			// Only the last line is measured, since the tail lies on it.
			string[] orgtexts = orgtext.Split(new char[]{'\n'} );
			int use_gyousu = Mathf.Max( orgtexts.Length - 1, 0  );
			string text = orgtexts[use_gyousu];

			while(true) {
				// Strips rich-text tags so preferredWidth measures only visible characters; a '<'
				// with no later '>' is plain text and ends the stripping.
				int tag_start = text.IndexOf('<');
				if(tag_start < 0 || text.IndexOf('>', tag_start) < 0) {
					break;
				}
				// E.g. "ab<size=40>c" has '<' at index 2 and '>' at index 10, giving a length of 9
				// and leaving "abc".
				int tag_len = text.IndexOf('>', tag_start)-tag_start+1;
				text = text.Remove(tag_start, tag_len);
			}


			// The label briefly holds the stripped last line so preferredWidth measures only that,
			// then the original text is put back.
			label.text = text;
			switch( label.alignment )
			{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
				// E.g. x = 30 and a measured width of 100 give a tail x of 130. Alignments not
				// listed leave x at 0.
				x = label.preferredWidth + (int)tr.anchoredPosition.x;
				break;
			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
				x = label.preferredWidth*0.5f + JalrinexConfigs.BASE_RESOLUTION[0]*0.5f;
				break;
			}
			label.text = orgtext;


			switch( label.alignment )
			{
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
				// anchoredPosition.y is the negated y, so this is height + y - fontSize/2; e.g. 64
				// + 30 - 16 = 78. The height here comes from the full restored text.
				y = label.preferredHeight - tr.anchoredPosition.y - label.fontSize*0.5f;
				break;
			case TextAnchor.MiddleLeft:
			case TextAnchor.MiddleCenter:
				y = label.preferredHeight*0.5f + JalrinexConfigs.BASE_RESOLUTION[1]*0.5f;
				break;
			}
			int[] v = { (int)x, (int)y };
			
			return v;
		}

		public int[] getNextLinePos()
		{
			// The next line starts at the same x, just below the text: preferredHeight + y, e.g.
			// 64 + 30 = 94.
			int[] v = { (int)tr.anchoredPosition.x, (int)label.preferredHeight - (int)tr.anchoredPosition.y }; 
			return v;
		}

		//-----------------------------------------------------------
		/**
		 * 初期化処理を行います.
		 * @param [in] parent 親ルーチン.
		 * @param [in] id アクターに割り当てられたID.
		 * @param [in] data テキストの繋がった状態を一気に登録する場合は、データ側で区切り文字登録を行います.
		 */
		public override void initialize(JalrinexRoutine parent, string id, JalrinexResource data) {

			Vector2 res = new Vector2( JalrinexConfigs.BASE_RESOLUTION[0], JalrinexConfigs.BASE_RESOLUTION[1] );

			base.initialize(parent, id, data);
			GameObject panel = new GameObject( id + "_panel"  );
			panel_ = Libs.attachComponent<UGUIPanel>( panel );
			panel_.Priority = 100;
			panel_.DrawMode = UGUIPanel.eDrawMode._Custom;

			GameObject tex = new GameObject(id);
			// The Text must sit under the panel before setColor runs, because setActive acts on
			// tr.parent.
			Libs.bindTransform(panel.transform, tex.transform );
			tex.layer = panel.layer;

			label = Libs.attachComponent<UnityEngine.UI.Text>(tex);
			label.alignment = TextAnchor.UpperLeft;
			tr = label.rectTransform;
	
			tr.anchorMin = new Vector2(0, 1);
			tr.anchorMax = new Vector2(0, 1);
			tr.pivot = new Vector2(0, 1);
			rotate_ = 0;

			var outline = Libs.attachComponent<UnityEngine.UI.Outline>(tex);
			outline.effectDistance = new Vector2(2, 2);
			outline.effectColor = new Color(0, 0, 0, 1);


			//初期化
			setPosition(DEFAULT_POSITION_X,DEFAULT_POSITION_Y);
			// Each setter forces a panel update, so tr and label must already exist.
			setRotateZ(DEFAULT_ROTATE);
			setFontSize( DEFAULT_FONT_SIZE );
			setColor(DEFAULT_COLOR[0], DEFAULT_COLOR[1], DEFAULT_COLOR[2], 255);


			label.text = string.Empty;
			label.font = UGUIManager.Instance.Fonts[ 0 ];

			text_ = string.Empty;

			//タグ用のリストを作っておく
			if(tags_ == null) {
				// The list is created once and kept across later initialize calls.
				tags_ = new List<TagData>(2);
			}

			panel_.apply( res ); 

			//表示領域の初期化
			setWindowSize((int)res.x, (int)res.y);
			// setWindowSize replaces the sizeDelta that setPosition computed, so the text area
			// starts at the full base resolution.
			reload();
		}

		/**
		 * データを破棄して、メモリリソースを解放します.
		 */
		public override void release() {
			if( panel_ != null )
			{
				// Destroying the panel also destroys the child label; label and panel_ are cleared
				// afterwards.
				GameObject.Destroy( panel_.gameObject );
			}
			panel_ = null;;
			label = null;
			base.release();
		}

		/**
		 * 現在の書式を保存します.
		 * @note summary 現在の書式を保存します.
		 * @param [in] text テキスト.
		 * @param [in] colors カラー(32bit).
		 * @param [in] font_size フォントサイズ.
		 * @param [in] rotate_a 回転.
		 * @param [in] x 表示 X 座標.
		 * @param [in] y 表示 Y 座標.
		 */
		public void restore(string text,byte[] colors,int font_size,int rotate_a,int x,int y) {

			// Position is set before font size, so setPosition sizes the area with the previous
			// font size.
			setText(text);
			setPosition(x,y);
			setRotateZ(rotate_a);
			setFontSize(font_size);
			setColor(colors[0],colors[1],colors[2],colors[3]);
			reload();
		}

		/**
		 * 状態を更新します.
		 * @param [in] delta 時間の更新差分量.
		 * @return poolで管理している場合に有効で、poolへ帰還するかを指示通知します.
		 * trueでpool帰還へ移行、falseで処理維持します.
		 */
		public override bool update(long delta) {
			return base.update(delta);
		}

		/**
		 * 最新情報を反映させる.
		 */
		private void reload() {
			panel_.forceUpdate();
		}

		/**
		 * カラータグ生成.
		 * @param [in] colors RGBA.
		 * @return 生成されたタグ.
		 */
		private string conv_i_to_color_tag(byte[] colors) {
			// E.g. {255,128,0,255} gives "<color=#ff8000ff>".
			string ret = "<color=#"
				+ conv_i_to_color_tag_one(colors[0])

				+ conv_i_to_color_tag_one(colors[1])
				+ conv_i_to_color_tag_one(colors[2])
				+ conv_i_to_color_tag_one(colors[3])
				+ ">";
			return ret;
		}

		/**
		 * カラータグ用内部処理、esc文字化する必要があるようです.
		 * @param [in] color ４桁文字化.
		 * @return 16進数として文字化される.
		 */
		private string conv_i_to_color_tag_one(byte color) {
			string color_tag_one = System.Convert.ToString(color, 16);

			// Pads single hex digits, e.g. 8 becomes "08", so every channel takes exactly two
			// characters.
			if(color_tag_one.Length <= 1) color_tag_one = "0" + color_tag_one;

			return color_tag_one;
		}

		/**
		 * カラータグを登録する.
		 * @param [in] colors カラー.
		 */
		public void addColor(byte[] colors) {
			addTextTag(eTextTagType.Color, conv_i_to_color_tag(colors));

		}

		/**
		 * フォントサイズを強拡大.
		 * @param [in] size 倍数.
		 */
		public void addSizeTag(int size) {
			string tag = "<size=" + size + ">";
			addTextTag(eTextTagType.Size, tag);
		}

		/**
		 * テキストを設定します.
		 * @param [in] text テキスト.
		 */
		public void setText(string text) {
			//文字列を設定することで付与されていた書式は全て破棄されます

			if( text == string.Empty )
			{
				// Empty text drops all tags, so none of their close tags are appended.
				tags_.Clear();
			}

			string closed_text = text;
			// Reverse order closes the inner tags first; e.g. tags [Size, Color] end the text with
			// "</color></size>".
			for(int i = tags_.Count-1; i >= 0; --i) {
				closed_text += tags_[i].close_tag;
			}

			label.text = closed_text;
			text_ = text;
			reload();
		}

		/**
		 * 座標を設定します(画像左上から).
		 * @param [in] x 設定X座標.
		 * @param [in] y 設定Y座標.
		 */
		public override void setPosition(int x, int y) {
			// y is negated because the anchor and pivot sit at the top-left and Unity's y grows
			// upward.
			tr.anchoredPosition = new Vector2(x, -y);
			// E.g. a 1280 by 720 window, x = y = 30 and font size 32 give an area of 1218 by 718.
			tr.sizeDelta = new Vector2(window_w_ - x - label.fontSize , window_h_ + y - label.fontSize);
			reload();
		}

		/**
		 * Z軸周りの回転を設定します.
		 * @param [in] rotate 設定角度.
		 */
		public override void setRotateZ(int rotate) {
			// Rotate adds to the current rotation, so only the change from rotate_ is applied.
			tr.Rotate( SceneBase.MenuCamera.transform.forward, rotate - rotate_ );
			// E.g. going from 10 to 30 rotates by 20 more degrees.
			rotate_ = rotate;
			reload();
		}

		/** setScale　実装なし. */
		public override void setScale(int w, int h) {
		}

		/**
		 * フォントサイズを設定します.
		 * @param [in] font_size フォントサイズ.
		 */
		public void setFontSize(int font_size) {			
			label.fontSize = font_size;
			reload();
		}

		/**
		 * 行感覚を設定します.
		 * @param [in] line_space 行間.
		 */
		public void setFontLineSpace(float line_space) {			
			label.lineSpacing = line_space;
		}
		
		/**
		 * フォント配置のセット.
		 */
		public void setAlignment(int alignment_type) {
			// The int is cast directly to a TextAnchor value; e.g. 0 is UpperLeft.
			label.alignment = (TextAnchor)alignment_type;
		}

		/**
		 * センタリング用.
		 */
		public void setWindowSize(int w, int h) {
			// Later setPosition calls shrink the area from these sizes.
			window_w_ = w;
			window_h_ = h;
			tr.sizeDelta = new Vector2(w, h);
		}

		/**
		 * 色を0～255の範囲で設定.
		 */
		public override void setColor(byte r, byte g, byte b, byte a) {
			label.color = conv_i_to_c( new byte[]{ r,g,b,a } );

			// An alpha of 0 hides the whole panel; any other alpha shows it.
			setActive(a > 0);
		}

		/** collisionRectを取得. */
		public override int[] getCollisionRect() {
			int[] rect = new int[4]{getX(), getY(), getW(), getH()};

			return rect;
		}


		/** 実行状態指示. */
		public override void setActive( bool is_active )
		{
			// Acts on the panel, the label's parent, not on the label itself.
			Libs.SetActive( tr.parent.gameObject, is_active );
		}

		/** 実行状態指示. */
		public override bool isActive()
		{
			return Libs.GetActive( tr.parent.gameObject );
		}


		/**
		 * 重心のセット, 一般に回転を作用させたい場合に一緒に設定します.
		 * @note summary ピボット設定, 0～1.0 回転したい場合は setRotateZ と一緒に利用して下さい.
		 * @param [in] x 横位置.
		 * @param [in] y 縦位置.
		 */
		public override void setPivot(float x, float y) {
			// y is flipped so 0 means top, matching the top-left coordinates; getPivotY flips it
			// back.
			tr.pivot = new Vector2(x, 1 - y);
		}

		/**
		 * 重心を取得.
		 * @return 0～1.0.
		 */
		public override float getPivotX() {
			return tr.pivot.x;
		}

		/**
		 * 重心を取得.
		 * @return 0～1.0.
		 */
		public override float getPivotY() {
			return 1 - tr.pivot.y;
		}

		/**
		 * アクターの種別IDを取得します.
		 * @return 種別ID.
		 */
		public override byte getTypeID() { return (byte)eJalrinexActorType.Text; }

		/**
		 * セーブ用.
		 * @return セーブ文字.
		 */
		public override string save() {
			string vsb = base.save();

			JalrinexStringBuilder builder = new JalrinexStringBuilder(vsb);

			string text = JalrinexLibs.base64Encode( text_ );
			saveElement( ref builder, text );
			saveElement( ref builder, label.fontSize );
			saveElement( ref builder, label.lineSpacing );

			//書式を保存しておく(セーブ　＆　ロード　が成立しない場合は、エラーログによる通知紹介が宜しいかと思います.
			saveElement( ref builder, tags_.Count );
			// Only the type and opening tag are saved; load rebuilds each closing tag from the
			// type.
			for( int i = 0 ; i < tags_.Count ; ++i )
			{
				saveElement( ref builder, (int)tags_[ i ].type );
				saveElement( ref builder, tags_[ i ].apply_tag );
			}

			return builder.ToString();
		}

		/**
		 * ロード用.
		 * @param [in] vs セーブ文字.
		 */
		public override void load(string[] vs) {
			base.load(vs);

			// Fields are read in the order save wrote them after the base fields.
			string text = JalrinexLibs.base64Decode( les(vs) );
			label.fontSize = lei( vs );
			label.lineSpacing = lef( vs );

			int tag_size = lei( vs );
			for( int i = 0 ; i < tag_size ; ++i )
			{
				TagData t = new TagData();
				t.type = (eTextTagType)lei( vs );
				t.apply_tag = les( vs );
				t.close_tag = createCloseTag(t.type);
				tags_.Add( t );
			}

			// Rebuilds the label so the loaded tags' close tags are appended.
			setText( text );
		}

		/** unityのソート関数 */
		public override void setSortLayer( int sort_layer )
		{
			// The panel is re-applied at the base resolution so the new priority takes effect.
			panel_.Priority = sort_layer;
			panel_.apply( new Vector2( JalrinexConfigs.BASE_RESOLUTION[0], JalrinexConfigs.BASE_RESOLUTION[1] ) );
		}
		public override int getSortLayer()
		{
			return panel_.Priority;
		}
		/** unityのゲームオブジェクトを引き渡します. */
		public override GameObject getUnityPanelGameObject()
		{
			if( panel_ == null )
			{
				return null;
			}
			return panel_.gameObject;
		}

		/** フォント */
		public void setFont( object font )
		{
			label.font = font as UnityEngine.Font;
		}

		/** テキストタグを追加 */
		private void addTextTag(eTextTagType type, string tag) {
			//単独タグの場合は新規に追加
			closeTextTag(type);

			//現在適用されているタグを保存しておく
			TagData[] save = tags_.ToArray();
			//一度全て閉じて
			closeTextTagAll();

			//現在のタグを適用する.
			addTextTagInner(type, tag);
			//保存してあったものも適用する
			for( int i = 0 ; i < save.Length ; ++i )
			{
				// Saved tags reopen after the new one. E.g. with [Color] open, addSizeTag(40)
				// appends "</color><size=40><color=#...>" and leaves tags_ as [Size, Color].
				addTextTagInner( save[ i ].type, save[ i ].apply_tag );
			}
		}

		private void addTextTagInner( eTextTagType type, string tag )
		{
			// The tag is appended before its TagData is added, so its close tag is first appended
			// on the next setText.
			setText(text_ + tag);

			string tag_close = createCloseTag(type);

			TagData tagging = new TagData();
			tagging.type = type;
			tagging.close_tag = tag_close;
			tagging.apply_tag = tag;
			tags_.Add(tagging);
		}

		/** 全てのタグを閉じる */
		private void closeTextTagAll() {
			// Each pass closes and removes the entry at index 0, so the loop ends when the list is
			// empty.
			while(tags_.Count > 0) {
				closeTextTag(tags_[0].type);
			}
		}

		/** テキストタグを閉じる */
		private void closeTextTag(eTextTagType type) {
			for(int i = 0; i < tags_.Count; ++i) {
				if(tags_[i].type == type) {
					// The close tag becomes part of text_, and only the first entry of this type
					// is removed.
					setText(text_ + tags_[i].close_tag);

					tags_.RemoveAt(i);
					break;
				}
			}
		}

		/** 閉じ方タグ作成. */
		private string createCloseTag(eTextTagType type) {
			// MAX and any other type get an empty close tag.
			string ret = string.Empty;
			switch(type) {
				case eTextTagType.Color: {
					ret = "</color>";
				}break;
				case eTextTagType.Size: {
					ret = "</size>";
				}break;
			}
			return ret;
		}
	}

}//namespace jalrinex
