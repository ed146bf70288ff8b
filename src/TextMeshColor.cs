/*
 * Copies the color field onto a TextMesh on awake, on inspector edits and every frame, including
 * in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextMeshColor : MonoBehaviour {
	public Color color;
	public TextMesh text;
	
	public TextMeshColor() {
	}
	
	void Awake () {
		reload ();
	}
	
	void OnValidate () {
		reload ();
	}
	
	void Update () {
		reload ();
	}
	
	private void reload () {
		// Without an assigned TextMesh, this uses one on the same GameObject, if there is one.
		if(text == null) {
			text = GetComponent<TextMesh>();
		}
		if(text != null) {
			text.color = color;
		}
	}
}
