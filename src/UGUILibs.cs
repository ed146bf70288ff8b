/*
 * Static helpers for uGUI screens. The attach methods find a UGUIButton, Slider, Toggle or
 * ToggleGroup, either from a transform or by child name under a root, and hook a callback that
 * receives the control's GameObject and a caller-chosen arg. The anim methods are iterators that
 * yield null between steps of Libs.animAction or Libs.animActionOver, and every text overload
 * feeds into animTextCore. The position helpers convert between viewport, screen and canvas-local
 * coordinates through UGUIManager.UGUICamera.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using TMPro;
using UnityEngine.EventSystems;

public class UGUILibs
{

	/// <summary>
	/// Assigns rather than adds, so a second call replaces the earlier click callback. Returns null
	/// when the transform is null or has no UGUIButton, so callers can test whether the hook took.
	/// </summary>
	public static UGUIButton attachButtonCB(Transform btn_tr, object arg, Action<GameObject, object> cb)
	{
		if (btn_tr == null)
		{
			return null;
		}

		UGUIButton btn_cmp = btn_tr.GetComponent<UGUIButton>();
		if (btn_cmp == null)
		{
			return null;
		}
		btn_cmp.OnClickCB = cb;
		// The click, push and repeat attachers all write this one Arg, so hooking two of them with
		// different args keeps only the later arg.
		btn_cmp.Arg = arg;
		return btn_cmp;
	}

    public static UGUIButton attachButtonCB(Transform root, string btn_name, object arg, Action<GameObject, object> cb)
    {
        if (root == null)
        {
            return null;
        }
        return attachButtonCB(root.FindChild(btn_name), arg, cb);
    }

    public static UGUIButton attachButtonPushCB(Transform btn_tr, object arg, Action<GameObject, object> cb)
	{
		if (btn_tr == null)
		{
			return null;
		}
		UGUIButton btn_cmp = btn_tr.GetComponent<UGUIButton>();
		if (btn_cmp == null)
		{
			return null;
		}
		btn_cmp.OnPushCB = cb;
		btn_cmp.Arg = arg;
		return btn_cmp;
	}

    public static UGUIButton attachButtonPushCB(Transform root, string btn_name, object arg, Action<GameObject, object> cb)
    {
        if (root == null)
        {
            return null;
        }
        return attachButtonPushCB(root.FindChild(btn_name), arg, cb);
    }

    public static UGUIButton attachButtonRepeatCB(Transform btn_tr, object arg, Action<GameObject, object> cb)
	{
		if (btn_tr == null)
		{
			return null;
		}
		UGUIButton button = btn_tr.GetComponent<UGUIButton>();
		if (button == null)
		{
			return null;
		}
		button.OnRepeatCB = cb;
		button.Arg = arg;
		return button;
	}

    public static UGUIButton attachButtonRepeatCB(Transform root, string btn_name, object arg, Action<GameObject, object> cb)
    {
        if (root == null)
        {
            return null;
        }
        return attachButtonRepeatCB(root.FindChild(btn_name), arg, cb);
    }

    public static Slider attachUpdateSliderCB(Transform root, object arg, Action<GameObject, object, float> cb)
	{
		if (root == null)
		{
			return null;
		}

		Slider slider = root.GetComponent<Slider>();
		if (slider != null)
		{
            // AddListener appends, so attaching twice to the same slider runs cb twice on each
            // change.
            slider.onValueChanged.AddListener(a =>
            {
                cb.Invoke(slider.gameObject, arg, a);
            }
            );
		}
		return slider;
	}

    public static Slider attachUpdateSliderCB(Transform root, string child_name, object arg, Action<GameObject, object, float> cb)
    {
        if (root == null)
        {
            return null;
        }
        return attachUpdateSliderCB(root.FindChild(child_name), arg, cb);
    }

    public static Toggle attachUpdateToggleCB(Transform root, object arg, Action<GameObject, object, bool> cb)
	{
		if (root == null)
		{
			return null;
		}

		Toggle toggle = root.GetComponent<Toggle>();
		if (toggle != null)
		{
            toggle.onValueChanged.AddListener(a =>
            {
                cb.Invoke(toggle.gameObject, arg, a);
            });
		}
		return toggle;
	}

    public static Toggle attachUpdateToggleCB(Transform root, string child_name, object arg, Action<GameObject, object, bool> cb)
    {
        if (root == null)
        {
            return null;
        }
        return attachUpdateToggleCB(root.FindChild(child_name), arg, cb);
    }


    public static ToggleGroup attachUpdateToggleGroupCB(Transform root, object arg, Action<GameObject, object, bool> cb, string default_on_name)
	{
		if (root == null)
		{
			return null;
		}

		ToggleGroup toggle_gp = root.GetComponent<ToggleGroup>();
		if (toggle_gp != null)
		{
			// Every active toggle under the group gets the callback, whether it is on or off now.
			var toggles = toggle_gp.GetComponentsInChildren<Toggle>();
			foreach (Toggle toggle in toggles)
			{
				attachUpdateToggleCB(toggle.transform, arg, cb);
			}

			// The toggle named default_on_name is turned on, and the group turns the others off.
			foreach (Toggle toggle in toggles)
			{
				// The callbacks are attached before this step so that setting isOn raises
				// onValueChanged into them. Only the first toggle with a matching name is used,
				// and with no match no toggle is changed.
				if (default_on_name == toggle.name)
				{
					toggle.isOn = true;
					toggle_gp.NotifyToggleOn(toggle);
					break;
				}
			}
		}
		return toggle_gp;
	}

    public static ToggleGroup attachUpdateToggleGroupCB(Transform root, string child_name, object arg, Action<GameObject, object, bool> cb, string default_on_name)
    {
        if (root == null)
        {
            return null;
        }
        return attachUpdateToggleGroupCB(root.FindChild(child_name), arg, cb, default_on_name);
    }

    public static Vector2 convWorldToUIPosition(Vector3 worldPosition, Camera cam, RectTransform canvas_rect)
	{
		return convWorldToUIPosition(worldPosition, cam, canvas_rect.sizeDelta);
	}

    /// <summary>
    /// Scales the viewport point (0..1) by the canvas size and shifts it by half, which gives a
    /// point relative to the canvas centre. For viewport (0.75, 0.5) on a 1280x720 canvas: x = 960
    /// − 640 = 320, y = 0.
    /// </summary>
    public static Vector2 convWorldToUIPosition(Vector3 worldPosition, Camera cam, Vector2 canvas_size)
	{
		Vector2 viewport= cam.WorldToViewportPoint(worldPosition);
		Vector2 position = new Vector2(viewport.x * canvas_size.x - canvas_size.x * 0.5f, viewport.y * canvas_size.y - canvas_size.y * 0.5f);
		return position;
	}

	/// <summary>
	/// Clears the text, then advances animTextCore once per yield. The lambda checks cmp again at
	/// each step, so a destroyed component is not written to.
	/// </summary>
	public static IEnumerator animText(Text cmp, float time, string txt, Action<string> on_change_cb=null)
	{
		if (cmp == null)
		{
			yield break;
		}

		cmp.text = string.Empty;
		var anim = animTextCore(time, txt, on_change_cb, str =>
		{
			if (cmp != null)
			{
				cmp.text = str;
			}
		});
		while (anim.MoveNext())
		{
			yield return null;
		}
	}

	public static IEnumerator animText(TMPro.TextMeshProUGUI cmp, float time, string txt, Action<string> on_change_cb = null)
	{
		if (cmp == null)
		{
			yield break;
		}

		cmp.text = string.Empty;
		var anim = animTextCore(time, txt, on_change_cb, str =>
		{
			if (cmp != null)
			{
				cmp.text = str;
			}
		});
		while (anim.MoveNext())
		{
			yield return null;
		}
	}

	public static IEnumerator animText(UGUITMProControl cmp, float time, string txt, Action<string> on_change_cb = null)
	{
		if (cmp == null)
		{
			yield break;
		}

		cmp.text = string.Empty;
		var anim = animTextCore(time, txt, on_change_cb, str =>
		{
			if (cmp != null)
			{
				cmp.text = str;
			}
		});
		while (anim.MoveNext())
		{
			yield return null;
		}
	}

	/// <summary>
	/// At progress t the prefix length is lerp(0, txt.Length, t) truncated to int. ret is rebuilt
	/// only when that length grows, so on_change_cb fires once for each new prefix, while cb
	/// receives the current prefix on every step. With an empty txt the length stays 0 and cb gets
	/// the empty string.
	/// </summary>
	private static IEnumerator animTextCore(float time, string txt, Action<string> on_change_cb, Action<string> cb)
	{
		string ret = string.Empty;

		var iten = Libs.animActionOver(time, t =>
		{
			int length = (int)MMath.lerp(0, txt.Length, t);
			if (ret.Length < length)
			{
				// length is greater than ret.Length here, so the substring is non-empty and
				// reading its last character stays in range.
				ret = txt.Substring(0, Mathf.Min(txt.Length, length));
				//富文本标签被截断时的处理
				if (ret[ret.Length - 1] == '<')
				{
					// ret is extended through the next '>', and t is replaced by MMath.facter(0,
					// txt.Length, index + 1), which the lambda returns. For "ab<b>cd</b>" at t =
					// 0.3, length 3 gives "ab<", and '>' at index 4 makes ret "ab<b>".
					int index = txt.IndexOf('>', ret.Length);
					if (index >= 0)
					{
						ret = txt.Substring(0, index + 1);
						t = MMath.facter(0, txt.Length, index + 1);
					}
				}
				if (on_change_cb != null)
				{
					on_change_cb.Invoke(ret);
				}
			}
			cb.Invoke(ret);
			return t;
		});

		while (iten.MoveNext())
		{
			yield return null;
		}
	}

	/// <summary>
	/// time is per character, so the total is txt.Length * time: 20 characters at 0.05 take 1
	/// second. txt.Length is read before the null check on cmp runs.
	/// </summary>
	public static IEnumerator animTextOneTime(Text cmp, float time, string txt, Action<string> on_change_cb = null)
	{
		var itener = animText(cmp, txt.Length * time, txt, on_change_cb);

		while (itener.MoveNext())
		{
			yield return null;
		}
	}

	public static IEnumerator animTextOneTime(TMPro.TextMeshProUGUI cmp, float time, string txt, Action<string> on_change_cb = null)
	{
		var itener = animText(cmp, txt.Length * time, txt, on_change_cb);
		while (itener.MoveNext())
		{
			yield return null;
		}
	}

	public static IEnumerator animTextOneTime(UGUITMProControl cmp, float time, string txt, Action<string> on_change_cb = null)
	{
		var itener = animText(cmp, txt.Length * time, txt, on_change_cb);
		while (itener.MoveNext())
		{
			yield return null;
		}
	}

	/// <summary>
	/// start is not applied before the first step. The lambda returns false to Libs.animAction once
	/// cmp is gone.
	/// </summary>
	public static IEnumerator animImageColor(Graphic cmp, float time, Color start, Color end)
	{
		if (cmp == null)
		{
			yield break;
		}

		var func = Libs.animAction(time, (t) =>
		{
			if (cmp == null)
			{
				return false;
			}

			Color cur=Color.Lerp(start, end, t);
			cmp.color = cur;
			return true;
		});
		while (func.MoveNext())
		{
			yield return null;
		}
	}

	public static IEnumerator animImageAlpha(Graphic cmp, float time, float start, float end)
	{
		if (cmp == null)
		{
			yield break;
		}


		// The colour is captured once, so its RGB stays as it was at the start, and any RGB change
		// made elsewhere during the fade is overwritten.
		Color color = cmp.color;
		var func = Libs.animAction(time, (t) =>
		{
			if (cmp == null)
			{
				return false;
			}

			color.a = MMath.lerp(start, end, t);
			cmp.color = color;
			return true;
		});
		while (func.MoveNext())
		{
			yield return null;
		}
	}

	public static IEnumerator animImageAlpha(UGUITMProControl cmp, float time, float start, float end)
	{
		if (cmp == null)
		{
			yield break;
		}

		Color color = cmp.color;
		var func = Libs.animAction(time, (t) =>
		{
			if (cmp == null)
			{
				return false;
			}

			color.a = MMath.lerp(start, end, t);
			cmp.color = color;
			return true;
		});
		while (func.MoveNext())
		{
			yield return null;
		}
	}

    public static IEnumerator animCanvasGroupAlpha(CanvasGroup cmp, float time, float start, float end)
    {
        if (cmp == null)
        {
            yield break;
        }

        // Sets start at once, before Libs.animAction takes its first step.
        cmp.alpha= start;
        var func = Libs.animAction(time, (t) =>
        {
            if (cmp == null)
            {
                return false;
            }

            cmp.alpha = MMath.lerp(start, end, t);
            return true;
        });
        while (func.MoveNext())
        {
            yield return null;
        }
    }
    public static Vector3 getTextTailPos(UGUITMProControl label)
	{
		if (label.ugui_text != null)
		{
			return getTextTailPos(label.ugui_text);
		}
		if (label.tmpro_text != null)
		{
			return getTextTailPos(label.tmpro_text);
		}
		return label.transform.position;
	}

	/// <summary>
	/// The label's text and position are changed for measuring and restored before returning. The
	/// result is in canvas-local coordinates from uguiToWorldPos.
	/// </summary>
	public static Vector3 getTextTailPos(Text label)
	{
		float x = 0;
		float y = 0;

		RectTransform label_rect = label.rectTransform;

		string real_text = label.text;
		string[] lines = real_text.Split('\n');
		// Only the text after the last '\n' counts. Split returns at least one element, so lin is
		// never negative.
		int lin = Math.Max(lines.Length - 1, 0);
		string txt = lines[lin];
		//解富文本
		while (true)
		{
			// For "a<b>c</b>": '<' at 1 and '>' at 3 give length 3, leaving "ac</b>"; the next
			// pass removes 4 characters, leaving "ac". For "a<b" the search for '>' gives −1, so
			// length is −1.
			int index = txt.IndexOf('<');
			if (index < 0)
			{
				break;
			}
			// A '<' with no later '>' is plain text, so stripping ends there.
			int length = txt.IndexOf('>', index) - index + 1;
			if (length <= 0)
			{
				break;
			}
			txt = txt.Remove(index, length);
		}

		// With the stripped last line set as the text, preferredWidth measures only that line. The
		// full text is restored before preferredHeight is read, so the height covers every line.
		label.text = txt;
		// Right and lower alignments leave x or y at 0. Centred and middle alignments add half of
		// Jalrinex.JalrinexConfigs.BASE_RESOLUTION, while upper alignments add half the font size
		// to the height.
		switch (label.alignment)
		{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
				x = label.preferredWidth;
				break;
			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
				x = label.preferredWidth * 0.5f + Jalrinex.JalrinexConfigs.BASE_RESOLUTION[0] * 0.5f;
				break;
		}
		label.text = real_text;
		switch (label.alignment)
		{
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
				y = label.preferredHeight+label.fontSize*0.5f;
				break;
			case TextAnchor.MiddleLeft:
			case TextAnchor.MiddleCenter:
				y = label.preferredHeight * 0.5f + Jalrinex.JalrinexConfigs.BASE_RESOLUTION[1] * 0.5f;
				break;
		}

		// The label is moved to the computed anchored point only so its position can be read, then
		// its saved world position is written back.
		Vector3 r_pos = label_rect.position;
		label_rect.anchoredPosition = new Vector2(x, -y);
		Vector3 ret = uguiToWorldPos(label.canvas, label_rect);
		label_rect.position = r_pos;
		return ret;
	}

    /// <summary>
    /// Offsets from the last character's bottom-left corner by half of bottomRight − topLeft on
    /// each axis, in textInfo's coordinates.
    /// </summary>
    public static Vector3 getTextTailPos(TMPro.TextMeshProUGUI label)
    {
        // Reads the last laid-out character; with none laid out, the label's own position stands in,
        // as for a label without text.
        if (label.textInfo.characterCount == 0)
        {
            return label.transform.position;
        }
        TMP_CharacterInfo ch_info = label.textInfo.characterInfo[label.textInfo.characterCount - 1];
        Vector3 size = ch_info.bottomRight - ch_info.topLeft;
        Vector3 point = ch_info.bottomLeft;
        point.x += size.x * 0.5f;
        point.y += size.y * 0.5f;
        return point;
    }
	/// <summary>
	/// Projects tr's world position to the screen, then back into the canvas RectTransform's local
	/// space with the same camera.
	/// </summary>
	public static Vector2 uguiToWorldPos(Canvas canvas, RectTransform tr)
	{
		Camera cam = UGUIManager.UGUICamera;
		Camera canvasCam = UGUIManager.UGUICamera;
		Vector2 screenpos = RectTransformUtility.WorldToScreenPoint(canvasCam, tr.position);
		RectTransform canvasRect = canvas.GetComponent<RectTransform>();
		Vector2 ret;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenpos, cam, out ret);
		return ret;
	}

	public static Canvas getMyCanvas(Transform tr)
	{
		while (tr != null)
		{
			Canvas ret = tr.GetComponent<Canvas>();
			if (ret != null)
			{
				return ret;
			}
			tr = tr.parent;
		}
		return null;
	}

	/// <summary>
	/// A 2560x1440 screen against a 1280x720 base gives (2, 2).
	/// </summary>
	public static Vector2 calcScreenScale()
	{
		return new Vector2(Screen.width / Configs.BASE_RESOLUTION[0],
						Screen.height / Configs.BASE_RESOLUTION[1]);
	}

	public static UGUITouchEvent attachClickEvent(GameObject obj, Action<GameObject, object> act)
	{
		UGUITouchEvent ret = Libs.attachComponent<UGUITouchEvent>(obj);
		ret.OnClickCB = act;
		return ret;
	}

}
