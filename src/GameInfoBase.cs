/*
 * Base component whose subclasses supply an info string and a current color.
 */
using UnityEngine;

/// <summary>
/// GameInfoBase
/// </summary>
public abstract class GameInfoBase : MonoBehaviour
{
	public abstract string getInfo();

	public abstract Color getNowColor();
}
