/*
 * Turns UI pointer events into callbacks that receive this GameObject and Arg. Pointer down fires
 * push and one immediate repeat, then starts a hold. While held, Update() fires hold every frame
 * and repeat on a timer, and pointer up fires release only if a hold was in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UGUITouchEvent : MonoBehaviour, IEventSystemHandler, IPointerClickHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
	public float RepeatStartTime = 0.5f;
	public float RepeatOneTime   = 0.05f;

	public object Arg { get; set; }
	public Action<GameObject, object> OnClickCB { get; set; }
	public Action<GameObject, object> OnPushCB { get; set; }
	public Action<GameObject, object> OnRepeatCB { get; set; }
	public Action<GameObject, object> OnHoldCB { get; set; }
	public Action<GameObject, object> OnReleaseCB { get; set; }
	public Action<GameObject, object> OnExitCB { get; set; }

	float repeat_time_;
	bool  is_hold_now_;
	RectTransform tr_;
	RectTransform Tr
	{
		get
		{
			if (tr_ == null)
				tr_ = GetComponent<RectTransform>();

			return tr_;
		}
	}

	protected void Awake()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if(is_hold_now_)
		{
			// リピート設定されたイベントがあるなら
			if(OnRepeatCB != null)
			{
				repeat_time_ += Time.deltaTime;
				// With 0.5 and 0.05, the first timed repeat comes after 0.55 s held; resetting to
				// RepeatStartTime makes each later one 0.05 s apart.
				if(repeat_time_ >= (RepeatStartTime + RepeatOneTime))
				{
					repeat_time_ = RepeatStartTime; // 少し戻す;
					OnRepeatCB(gameObject, Arg);
				}
			}

			// ホールド設定されたイベントがあるなら
			if(OnHoldCB != null)
			{
				OnHoldCB(gameObject, Arg);
			}
		}
	}

	// IPointerClickHandler
	public void OnPointerClick(PointerEventData eventData)
	{
		if(OnClickCB != null)
			OnClickCB(gameObject, Arg);

		// repeat_time_ is zeroed only here, on click, not on pointer down.
		repeat_time_ = 0;
	}

	// IPointerUpHandler
	public void OnPointerUp(PointerEventData eventData)
	{
		if(is_hold_now_){
			if(OnReleaseCB != null)
				OnReleaseCB(gameObject, Arg);
		}

		is_hold_now_ = false;
	}

	// IPointerDownHandler
	public void OnPointerDown(PointerEventData eventData)
	{
		if(OnPushCB != null)
			OnPushCB(gameObject, Arg);

		// 初回押下は実行する
		if(OnRepeatCB != null)
		{
			OnRepeatCB(gameObject, Arg);
		}

		is_hold_now_ = true;
	}

	// IPointerExitHandler
	public void OnPointerExit(PointerEventData eventData)
	{
		// Exit fires its callback but leaves the hold running; only pointer up clears it.
		if(OnExitCB != null)
			OnExitCB(gameObject, Arg);
	}
}
