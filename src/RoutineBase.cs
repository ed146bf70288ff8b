/*-----------------------------------------*/
using UnityEngine;

/*-----------------------------------------*/
public class RoutineBase : MonoBehaviour {
    
	protected string prevRoutine{ get; private set;}
	protected string nowRoutine{ get; private set;}
	
	//----------------------------------------------
	/// <summary>
	/// 巡回スタート
	/// </summary>
	public virtual void runRoutine(string routine_name)
	{
		// The endRoutine hook runs before the switch, so subclasses can tidy up the old routine.
		endRoutine();
		
		this.prevRoutine = this.nowRoutine;
		// Routines are coroutine methods named "routine_" plus a name: runRoutine("idle") stops
		// routine_ plus the previous name, then starts routine_idle by name so it can be stopped
		// later.
		string prevRoutineCoroutineName = "routine_"+this.prevRoutine;
		base.StopCoroutine(prevRoutineCoroutineName);

		this.nowRoutine = routine_name;
		string nowRoutineCoroutineName = "routine_"+routine_name;
		
		base.StartCoroutine(nowRoutineCoroutineName);
	}
	
	//----------------------------------------------
	
	public virtual void endRoutine(){}
}
