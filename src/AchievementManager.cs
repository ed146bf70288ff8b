/*
 * Concrete achievement singleton; Awake runs only the base setup.
 */
using UnityEngine;

//実績システム始動！
public class AchievementManager : AchievementBase<AchievementManager>
{
	protected override void Awake ()
	{
		base.Awake();
	}
}
