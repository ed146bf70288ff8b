/*
 * Checks MessageSystem's message lookup and control-code parsing, the MessageObject that types
 * parsed text out, and the UGUI and TMPro labels that show a message by id. boot enters the Test
 * scene and sets user code 1 to 7. Message 2's [%1] then reads 7, which is why Parsed expects it.
 * The play helper decodes a raw string with messageDecode and plays it in All mode, so each parser
 * branch is checked once the play call returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Messages by id: the message files, the control-code parser, the typewriter MessageObject and the labels.</summary>
public class MessageTests
{
	// J_msg_base id 2 is "Message 2 [%1][N][C1]Line 2[W0.5][C0] end"; user code 1 is set to "7".
	const string Parsed = "Message 2 7[dc143c]Line 2[ffffff] end";

	static void boot()
	{
		Run.Boot(SceneBase.eScene.Test);
		Run.Until(() => Run.Panel<Menu_Test>() != null && !SceneBase.IsTransitScene, 5f, "the test scene");
		UserCtrlCodeStore.Instance.setUserCtrlCode(1, 7);
	}

	[Fact]
	public void GetMessageGivesTheParsedTextWithTheUserCode()
	{
		boot();
		MessageSystem.MessageData data = MessageSystem.Instance.getMessage(2);
		// [N] and [W0.5] add no text to drawMsgData. They are kept as control-code objects
		// instead.
		Assert.Equal(Parsed, data.drawMsgData);
		// An id that has no message returns null.
		Assert.Equal(new[] { MessageSystem.eCtrlCode.NewLine, MessageSystem.eCtrlCode.Wait }, data.ctrlCodeObjs.Values.Select(c => c.type).OrderBy(t => t));
		Assert.Null(MessageSystem.Instance.getMessage(999));
	}

	[Fact]
	public void MessageObjectTypesOneCharacterPerStepWaitsAtWAndCallsBack()
	{
		boot();
		MessageObject obj = MessageSystem.Instance.createMessage();
		int newLines = 0;
		bool ended = false;
		obj.setNewLineCB(o => newLines++);
		obj.setEndCB(o => ended = true);
		obj.setMessageData(2);
		obj.play(MessageSystem.eDrawMode.ADV);
		// In ADV mode, the first character is shown as soon as play is called.
		Assert.Equal("M", obj.getDrawString());
		Run.Until(() => obj.getDrawString() != "M", 1f, "the second character");
		Assert.Equal("Me", obj.getDrawString());

		Run.Until(() => obj.getDrawString().EndsWith("Line 2"), 3f, "the text before [W0.5]");
		float shown = Time.time;
		Run.Until(() => !obj.getDrawString().EndsWith("Line 2"), 2f, "the text after [W0.5]");
		// The [W0.5] wait holds the text for at least 0.5 s.
		Assert.True(Time.time - shown >= 0.5f, "waited " + (Time.time - shown));
		Run.Until(() => ended, 2f, "the end callback");
		// The finished text has a line break where [N] stood, and the newline callback fired once.
		Assert.Equal(Parsed.Replace("7[", "7\n["), obj.getDrawString());
		Assert.Equal(1, newLines);
	}

	[Fact]
	public void AnUnclosedBracketIsShownAndThePlayEnds()
	{
		boot();
		MessageObject obj = MessageSystem.Instance.createMessage();
		obj.setMessageData("Card [1");
		obj.play(MessageSystem.eDrawMode.All);
		// An unclosed "[" is shown as plain text, and the play ends at once.
		Assert.False(obj.isPlay());
		Assert.Equal("Card [1", obj.getDrawString());
	}

	[Fact]
	public void MessagesStillLoadAndDecodeAfterAnotherMessageSystemIsDestroyed()
	{
		boot();
		// Creates and immediately destroys a second MessageSystem. The loads and unloads in
		// between must still work on Instance.
		System.Action destroyAnother = () => Object.DestroyImmediate(new GameObject("Another").AddComponent<MessageSystem>().gameObject);
		destroyAnother();
		MessageSystem.Instance.unloadMessage(2);
		destroyAnother();
		MessageSystem.Instance.loadMessage(2);
		destroyAnother();
		Assert.Equal("B", play("A[P]B").getDrawString());
	}

	class ChainDecoder : AppliCtrlCodeDecoderBase
	{
		public override void loadMessageData() {}
		protected override bool decodeAppliData(ref AppliCtrlCode code, out string outMessage)
		{
			outMessage = "";
			// Walks the codes linked through next and wraps each one in angle brackets.
			for (AppliCtrlCode c = code; c != null; c = c.next) outMessage += "<" + c.thisCode + ">";
			return true;
		}
	}

	[Fact]
	public void AppliDecoderReadsEachCodeOnItsOwn()
	{
		// "[%a:b]" splits at the colon into two linked codes, and "[%c]" is a single code.
		new ChainDecoder().decode("x[%a:b]y[%c]", out string decoded, false);
		Assert.Equal("x<a><b>y<c>", decoded);
	}

	[Fact]
	public void UGUILabelShowsItsMsgID()
	{
		boot();
		UGUILabel label = new GameObject("Label").AddComponent<UGUILabel>();
		// Setting MsgID sets the label's text at once.
		label.MsgID = 2;
		Assert.Equal(Parsed, label.text);
	}

	[Fact]
	public void UGUITMProControlShowsItsMessageIDAtAwake()
	{
		boot();
		GameObject go = new GameObject("Tmp");
		// The object is kept inactive until MessageID is set, so Awake runs on activation and uses
		// that id.
		go.SetActive(false);
		go.AddComponent<TMPro.TextMeshProUGUI>();
		UGUITMProControl control = go.AddComponent<UGUITMProControl>();
		control.MessageID = 2;
		go.SetActive(true);
		Assert.Equal(Parsed, control.tmpro_text.text);
	}

	//----------------------------------------------------- the control-code parser's branches, played at once

	static MessageObject play(string source, MessageObject obj = null)
	{
		obj = obj ?? MessageSystem.Instance.createMessage();
		MessageSystem.MessageData data = new MessageSystem.MessageData();
		MessageSystem.Instance.messageDecode(ref data, ref source);
		obj.setMessageData(data);
		obj.play(MessageSystem.eDrawMode.All);
		return obj;
	}

	[Fact]
	public void NewPageStartsTheTextAgainAndCallsBack()
	{
		boot();
		MessageObject obj = MessageSystem.Instance.createMessage();
		int pages = 0;
		obj.setNewPageCB(o => pages++);
		// [P] clears what came before, so only "B" remains, and the new-page callback fires once.
		play("A[P]B", obj);
		Assert.Equal("B", obj.getDrawString());
		Assert.Equal(1, pages);
	}

	[Fact]
	public void ClearRollsBackToTheLastFinishedMessage()
	{
		boot();
		MessageObject obj = play("A");
		// The earlier play left "A" as the finished text, so [B] drops "X" and the result is "AC".
		play("X[B]C", obj);
		Assert.Equal("AC", obj.getDrawString());
	}

	[Fact]
	public void InputWaitHoldsWhileTheCallbackPauses()
	{
		boot();
		MessageObject obj = MessageSystem.Instance.createMessage();
		// The callback pauses the object at [I]. After unpausing, a single frame is enough to show
		// "B".
		obj.setInputWaitCB(o => o.setPauseFlag(true));
		play("A[I]B", obj);
		Engine.Run(0.1f);
		Assert.Equal("A", obj.getDrawString());
		obj.setPauseFlag(false);
		Engine.Frame();
		Assert.Equal("AB", obj.getDrawString());
	}

	[Fact]
	public void CharaAndFaceCodesCallBackAndAreNoColour()
	{
		boot();
		MessageObject obj = MessageSystem.Instance.createMessage();
		var calls = new List<string>();
		obj.setCharaChangeCB(o => calls.Add("chara"));
		obj.setFaceChangeCB(o => calls.Add("face"));
		// [CA1] and [FA2] show nothing and call back in that order.
		play("A[CA1]B[FA2]C", obj);
		Assert.Equal("ABC", obj.getDrawString());
		Assert.Equal(new[] { "chara", "face" }, calls);
	}

	[Fact]
	public void AnUnknownCodeDropsOnlyItsBracket()
	{
		boot();
		// An unknown code loses only its "[", so "X]" stays in the text.
		Assert.Equal("AX]B", play("A[X]B").getDrawString());
	}
}
