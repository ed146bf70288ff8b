/*
 * Expands control codes written as "[%field:field:...]" inside a string into text. decode either
 * treats the whole input as one code, or uses parceCtrlCodeStrings to split it into code bodies
 * and the plain text between them. Each body then goes through decodeCtrlCode, which builds a
 * chain of AppliCtrlCode nodes, one per colon-separated field, and passes the chain head to the
 * subclass's decodeAppliData for the replacement text. conbineStrings rejoins the pieces.
 * loadMessageData has to be called before decode.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AppliCtrlCodeDecoderBase
{
	protected class AppliCtrlCode
	{
		public string thisCode;
		public AppliCtrlCode next;
		public AppliCtrlCode()
		{
		}
	}
	
	// ----------------------------------------------------------
	// abstract
	// ----------------------------------------------------------

	// app依存の値参照処理
	protected abstract bool decodeAppliData(ref AppliCtrlCode code, out string outMessage);
	
	// ctrl code使用テンプレートデータの読み込み
	public abstract void loadMessageData();
	
	
	// ----------------------------------------------------------
	/// <summary>
	/// 制御コードデコード呼び出し
	/// 既に読み込まれているテンプレートデータを参照する
	/// 事前にloadMessageDataは呼んでおく必要あり。
	/// </summary>
	/// <returns>
	/// The decode.
	/// </returns>
	/// <param name='code'>
	/// デコードする文字列.
	/// </param>
	/// <param name='outStr'>
	/// 出力来歴
	/// </param>
	public bool decode(string code, out string outStr, bool isDirectCode)
	{
		bool isDecodeOccured = false;
		
		string subStr = string.Empty;
		// パースの結果1つ以上の置換が発生した事が保存されるフラグを必ずfalseからスタートさせる
		
		AppliCtrlCode root = new AppliCtrlCode();
		// ↑はダミー。envOptional属性の再帰処理終点のコードが発火しないようにする。

		AppliCtrlCode nowCodeTop = root;

		if(isDirectCode){
			isDecodeOccured = decodeCtrlCode(code, ref subStr, ref nowCodeTop, ref root);
		}
		else
		{
			List<string> parsedCode = null;
			List<string> restStrings = null;
			if(parceCtrlCodeStrings( code, out parsedCode, out restStrings))
			{
				int i, iMax = parsedCode.Count;
				for( i = 0; i < iMax; ++ i)
				{
					string codeStr = string.Empty;
					// Each segment is read into a chain of its own.
					root = new AppliCtrlCode();
					nowCodeTop = root;
					// A body whose decode returns false is rejoined as its inner text, without the
					// "[%" and "]" that surrounded it.
					if(decodeCtrlCode(parsedCode[i],ref codeStr , ref nowCodeTop, ref root))
					{
						parsedCode[i] = codeStr;
						isDecodeOccured = true;
					}
					
				}
				subStr = conbineStrings(restStrings, parsedCode);
			}
			else
			{
				subStr = code;	
			}
		}


		outStr = subStr;

		return isDecodeOccured ;
	}

	public bool parceCtrlCodeStrings(string code, out List<string> innerCtrlCodes, out List<string> restStrings)
	{
		bool success = false;
		
		int codeLen = code.Length;
		int searchPos = 0;
		int lastCtrlEndPos = 0;
		
		innerCtrlCodes = new List<string>();
		restStrings = new List<string>();
		
		while(searchPos < codeLen)
		{
			int tmpStringTop = code.IndexOf("[%",searchPos);
			if(tmpStringTop != -1)
			{
				int tmpStringEnd = code.IndexOf("]", tmpStringTop );
				if(tmpStringEnd != -1)
				{
					// Example: in "ab[%x:y]cd" the opener is at 2 and "]" at 7, so the body length
					// is 7 - 2 - 2 = 3, giving "x:y". The text before it is "ab", and the next
					// text starts at 2 + 3 + 3 = 8, just past "]".
					int innerStrLen = tmpStringEnd - tmpStringTop - 2;
					
					// 制御コード抽出
					innerCtrlCodes.Add(code.Substring(tmpStringTop + 2 , innerStrLen));
					// 制御コード外文字列抽出
					restStrings.Add(code.Substring(lastCtrlEndPos , tmpStringTop  - lastCtrlEndPos));
					lastCtrlEndPos = tmpStringTop + innerStrLen + 3;
					
					// 処理済みの位置をマーク
					searchPos = tmpStringEnd + 1;
					
					success = true;
				}
				else
				{
					// 閉じられていない制御コード開始が見つかった為、その先から検索を続ける。
					searchPos = tmpStringTop + 1;
				}
			}
			else
			{
				// Adding the tail here leaves restStrings one entry longer than innerCtrlCodes; if
				// the input ends exactly at a "]", the loop stops first and the counts are equal.
				int lastStrLen = code.Length - lastCtrlEndPos;
				string lastString = code.Substring(lastCtrlEndPos , lastStrLen);
				restStrings.Add(lastString);
				break;
			}
		}
		
		return success;
	}

	public string conbineStrings(List<string> partss, List<string> ctrls)
	{
		string outS = string.Empty;
		int cnt = partss.Count;
		int ctrlCnt = ctrls.Count;
		// Interleaves as text0, code0, text1, code1, and so on; either list's extra entries are
		// appended in order.
		for(int i = 0; i < cnt || i < ctrlCnt; ++ i)
		{
			if( i < cnt)
				outS += partss[i];

			if( i < ctrlCnt)
				outS += ctrls[i];
		}

		return outS;
	}

	private bool decodeCtrlCode(string ctrlCode, ref string outString , ref AppliCtrlCode nowAppCtrl, ref AppliCtrlCode parent)
	{
		// fileCode			:	制御ファイル名		必須属性
		// messaegeCode		:	メッセージCode番号	任意属性
		// elementCode		:	pageなどのElementコード	任意属性

		int codeLen = ctrlCode.Length;
		int codeTop = 0;

		while(codeTop < codeLen){

			int nextPos = ctrlCode.IndexOf(":", codeTop );

			// A colon at position 0 gives nextPos 0, which counts as no colon, so the whole body
			// becomes one field. Example: "a:b:c" fills the head with "a" and two further nodes
			// with "b" and "c", while "a:" leaves the last node's thisCode null.
			if(nextPos > 0)
			{
				nowAppCtrl.thisCode = ctrlCode.Substring(codeTop , nextPos - codeTop);
				nowAppCtrl.next = new AppliCtrlCode();
				nowAppCtrl = nowAppCtrl.next;
				codeTop = nextPos + 1;
			}
			else
			{
				nowAppCtrl.thisCode =  ctrlCode.Substring(codeTop , codeLen - codeTop);

				break;
			}
		}

		// 終点処理呼び出し

		string subStr = string.Empty;
		// parent is the chain head; nowAppCtrl now points at the last field.
		bool isDecodedOccured = decodeAppliData( ref parent, out subStr);

		outString += subStr;
		
		return isDecodedOccured;
	}
}
