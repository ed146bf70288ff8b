/// <summary>
/// アプリ依存の制御コードを何もデコードしないデコーダ.
/// アプリ用のデコーダが設定されるまで使われる.
/// </summary>
public class AppliCtrlCodeDecoderDummy : AppliCtrlCodeDecoderBase
{
	// app依存の値参照処理（何もしない）
	protected override bool decodeAppliData(ref AppliCtrlCode code, out string outMessage)
	{
		// Out parameters must be assigned on every path, so the message is set empty before false
		// reports no decode.
		outMessage = string.Empty;
		return false;
	}

	// テンプレートデータはない
	public override void loadMessageData()
	{
	}
}
