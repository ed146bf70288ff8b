/*
 * Runs an iTween ValueTo from 0 to 1 on a target GameObject through a temporary TweenObject
 * component, passing each sampled value and the end of the tween to caller delegates. The static
 * entry adds the component, stores the callbacks, optionally hands the component to the caller,
 * then runs the instance coroutine on CoroutinePlayer, which waits for the tween to finish and
 * removes the component.
 */
using UnityEngine;
using System.Collections;

public class TweenObject : MonoBehaviour {
	public delegate void ValueToCB(float v);
	public delegate void EndCB();
	public ValueToCB ValueCB;
	public EndCB TweenEndCB;

	public delegate void GetObjCB(TweenObject o);

	public static IEnumerator tweenValueTo(GameObject target, ValueToCB cb, EndCB end_cb, float time, iTween.EaseType ease_type) {
		yield return CoroutinePlayer.Instance.StartCoroutine(tweenValueTo(target, cb, end_cb, time, ease_type, iTween.LoopType.none, null));
	}

	public static IEnumerator tweenValueTo(GameObject target, ValueToCB cb, EndCB end_cb, float time, iTween.EaseType ease_type, iTween.LoopType loop_type, GetObjCB get_cb) {
		TweenObject tween = target.AddComponent<TweenObject>();
		tween.ValueCB = cb;
		tween.TweenEndCB = end_cb;
		if (get_cb != null) {
			// This runs before the tween starts, so a caller holding the component can destroy it
			// early, and OnDestroy then removes the iTween as well.
			get_cb(tween);
        }
		yield return CoroutinePlayer.Instance.StartCoroutine(tween.tweenValueTo(target, time, ease_type, loop_type));
    }

	private GameObject target;
    private iTween tween_ = null;

    void OnDestroy() {
        if (tween_ != null) {
            Destroy(tween_);
        }
    }
	
	IEnumerator tweenValueTo(GameObject target, float time, iTween.EaseType ease_type, iTween.LoopType loop_type) {

		Hashtable table = createCommonTable(time, ease_type, loop_type);
		table.Add("from", 0.0f);
		table.Add("to", 1.0f);
		// iTween calls "onValue" and "onEnd" by name on the target, so they reach this component
		// only because it was added to that same object.
		table.Add("onupdate", "onValue");

		iTween.ValueTo(target, table);
		tween_ = target.GetComponent<iTween>();
		// Waits until the target is destroyed or has no iTween component at all, so any other
		// iTween on the target also keeps this loop running.
		while (target != null && target.GetComponent<iTween>() != null) {
			yield return null;
		}

		Destroy(this);
	}
	
	private Hashtable createCommonTable(float time, iTween.EaseType ease_type, iTween.LoopType loop_type) {
		Hashtable table_ = new Hashtable();
		table_.Add("time", time);
		table_.Add("easetype", ease_type);
		table_.Add("looptype", loop_type);
		table_.Add("ignoretimescale", false);
		table_.Add("oncomplete", "onEnd");

		return table_;
	}

	private void onValue(float val) {
		if (ValueCB != null) {
			ValueCB(val);
        }
	}

	private void onEnd() {
        if (TweenEndCB != null) {
            TweenEndCB();
		}
	}
}
