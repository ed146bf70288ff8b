/*
 * Plays a logo animation on two Animators and judges its end by wall-clock time. run() starts both
 * clips and records the start time. skip() jumps both clips forward and shifts that start time to
 * match. isEnd() is true once more than END_TIME seconds have passed.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// Sprite風味付けパネルスクリプト
/// </summary>
public class Menu_Logo : MenuBase
{
	private UnityEngine.Animator anim1_;
	private UnityEngine.Animator anim2_;

	private DateTime start_time_;
	private const float SKIP_TIME = 4.5f;
	private const float END_TIME = 8f;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// アニメ
		UnityEngine.Transform tr = transform;
		anim1_ = tr.FindChild("logo_anim1").GetComponent<UnityEngine.Animator>();
		anim2_ = tr.FindChild("logo_anim2").GetComponent<UnityEngine.Animator>();

		anim1_.StopPlayback();
		anim2_.StopPlayback();
	}

	/// <summary>
	/// 演出開始
	/// </summary>
	public void run()
	{
		anim1_.Play("LogoAnimation");
		anim2_.Play("LogoAnimation2");

		start_time_ = DateTime.Now;
	}

	public void skip()
	{
		UnityEngine.AnimatorStateInfo info = anim1_.GetCurrentAnimatorStateInfo(0);
		// Normalized time times clip length gives seconds elapsed; for example 0.25 of a 12 s clip
		// is 3 s.
		float time = info.normalizedTime*info.length;

		// Before 4.5 s a skip jumps to the 4.5 s mark; from 4.5 s on it jumps to 8 s. At exactly 0
		// s nothing happens.
		if(time < SKIP_TIME)
		{
			if(time > 0f)
			{
				// At 3 s, addms is 1500, and moving the start time back by that amount makes the
				// timer also read 4.5 s.
				int addms = (int)((SKIP_TIME-time)*1000f);
				anim1_.CrossFade("LogoAnimation", 0f, 0, SKIP_TIME/info.length);
				anim2_.CrossFade("LogoAnimation2", 0f, 0, SKIP_TIME/info.length);
				start_time_ = start_time_.Subtract(new TimeSpan(0 ,0 ,0 ,0, addms));
			}
		}
		else
		{
			anim1_.CrossFade("LogoAnimation", 0f, 0, END_TIME/info.length);
			anim2_.CrossFade("LogoAnimation2", 0f, 0, END_TIME/info.length);
			// The start time becomes now minus 8 s, so isEnd turns true as soon as any further
			// time passes.
			start_time_ = DateTime.Now.Subtract(new TimeSpan(0 ,0 ,0 ,0, (int)(END_TIME*1000)));
		}
	}

	public bool isEnd()
	{
		TimeSpan ts = DateTime.Now - start_time_;
		return ts.TotalSeconds > END_TIME;
	}
}
