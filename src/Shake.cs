/*
 * Shakes the object's local position with iTween for ShakeTime seconds, optionally from Start,
 * then puts it back where it was before.
 */
using UnityEngine;
using System.Collections;

public class Shake : MonoBehaviour 
{
	public 	bool	IsAawkePlay;
	
	public 	float	ShakeTime	= 0.5f;
	public 	Vector3	Amount 		= new Vector3(0.4f, 0.4f, 0.0f);

	Vector3			lastPos		= Vector3.zero;

	private IEnumerator Start()
	{
		if (IsAawkePlay)
		{
			yield return StartCoroutine(play());
		}
	}

	public IEnumerator play()
	{
		iTween t = GetComponent<iTween>();

		if (t != null)
		{
			Destroy(t);

			// Waits one frame for the destroyed iTween to go, then restores the pre-shake position
			// so an interrupted shake leaves no offset.
			yield return null;

			transform.localPosition = lastPos;
		}
		lastPos = transform.localPosition;

		Hashtable table = new Hashtable();
		table.Add("amount", Amount);
		table.Add("time", ShakeTime);

		iTween.ShakePosition(gameObject, table);

		while (GetComponent<iTween>())
		{
			yield return null;
		}

		transform.localPosition = lastPos;
	}
}
