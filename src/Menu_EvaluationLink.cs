/*
 * Wires the four buttons of this panel, and every one of them closes the panel through the
 * collection scene manager. OK sets the evaluation flag and opens a store page in the browser. No
 * sets the flag without opening anything, and the bug report button opens the mailer.
 */
using UnityEngine;

public class Menu_EvaluationLink : MenuBase {
	public enum eBtn {
		OK,
		CANCEL,
		NO,
		BUGREPORT,
		MAX
	};

	public Transform managerObject;

	protected override void Awake () {
		base.Awake ();
		Transform t = transform;
		UGUILibs.attachButtonCB(t, "OK/okButton", null, (o, arg) =>
                                {
			
			GP.Instance.setIsEvaluation(true);
		
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.lanrimex.showatrendy");
			CollectionSceneManager.Instance.setActivePanel((int)CollectionSceneManager.ePanel.EvaluationLink, false);
		}
		);

		// Cancel leaves the evaluation flag untouched, unlike OK and No.
		UGUILibs.attachButtonCB(t, "Cancel/cancelButton", null, (o, arg) =>
		              {
			CollectionSceneManager.Instance.setActivePanel((int)CollectionSceneManager.ePanel.EvaluationLink, false);
		}
		);

		UGUILibs.attachButtonCB(t, "No/NoButton", null, (o, arg) =>
		              {
			GP.Instance.setIsEvaluation(true);
			CollectionSceneManager.Instance.setActivePanel((int)CollectionSceneManager.ePanel.EvaluationLink, false);
		}
		);
		UGUILibs.attachButtonCB (t, "BugReport/bugReportButton", null, (o, arg) =>
		                         {
			GP.Instance.OpenMailer();
			CollectionSceneManager.Instance.setActivePanel((int)CollectionSceneManager.ePanel.EvaluationLink, false);
		}
		);
	}
}
