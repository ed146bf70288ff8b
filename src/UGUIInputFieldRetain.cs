/*
 * Opens the touch keyboard with the current text when the required Button is clicked. Once that
 * keyboard reports done while this object is selected, it copies the keyboard text into TextObj
 * and fires onEndEdit, but only if the text changed. Every frame the placeholder replaces TextObj
 * while the text is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class UGUIInputFieldRetain: MonoBehaviour {

	public Text TextObj;
	public Text PlacehokderObj;

	public TouchScreenKeyboard keyboard;
	public TouchScreenKeyboardType keyboardtype;

	public InputField.SubmitEvent onEndEdit;

	public string text {
		get {
			return TextObj.text;
		}
		set {
			TextObj.text = value;
		}
	}
	void Awake () {

		Button clickButton = GetComponent<Button>();

		clickButton.onClick.AddListener(openKeyboard);

		// Awake replaces the event, so listeners must be added after Awake.
		onEndEdit = new InputField.SubmitEvent();
	}

	void Update() {
		if( keyboard != null
		   && EventSystem.current != null
		   && EventSystem.current.currentSelectedGameObject != null
		   && EventSystem.current.currentSelectedGameObject.Equals(gameObject)
		   && keyboard.done) {
			if( TextObj.text != keyboard.text ) {
				TextObj.text = keyboard.text;
				onEndEdit.Invoke(TextObj.text);
			}
		}
		if( TextObj.text == null || TextObj.text.Length <= 0 ) {
			TextObj.enabled = false;
			PlacehokderObj.enabled = true;
		}
		else {
			TextObj.enabled = true;
			PlacehokderObj.enabled = false;
		}
	}

	public void openKeyboard() {
		keyboard = TouchScreenKeyboard.Open(TextObj.text, keyboardtype);
	}
}
