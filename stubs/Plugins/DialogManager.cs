// Stand-in for the native dialog plug-in (DialogManager); not the real plug-in. There is no native window: the
// question is printed, and the host answers it with Answer(yes), which calls the game's callback.
using System;
using UnityEngine;

public class DialogManager
{
	static DialogManager instance_;
	public static DialogManager Instance { get { return instance_ ?? (instance_ = new DialogManager()); } }

	string ok_ = "OK", cancel_ = "Cancel";
	Action<bool> pending_;

	/// <summary>True while a dialog waits for its answer.</summary>
	public bool IsOpen { get { return pending_ != null; } }

	/// <summary>The button labels of the dialogs that follow.</summary>
	public void SetLabel(string decide, string cancel, string close)
	{
		ok_ = decide; cancel_ = cancel;
	}

	/// <summary>Opens a yes/no dialog. The native dialog is modal, so a second one asked for while one is open is not shown.</summary>
	public void ShowSelectDialog(string title, string message, Action<bool> callback)
	{
		if (IsOpen) { Console.WriteLine("[Dialog] already open"); return; }
		pending_ = callback ?? (_ => { });
		Console.WriteLine("[Dialog] " + title + ": " + message + " [" + ok_ + " / " + cancel_ + "]");
	}

	/// <summary>Answers the open dialog (true: the OK button) and calls its callback; false when no dialog is open.</summary>
	public bool Answer(bool yes)
	{
		if (!IsOpen) return false;
		Action<bool> cb = pending_;
		pending_ = null;
		Console.WriteLine("[Dialog] answered " + (yes ? ok_ : cancel_));
		cb(yes);
		return true;
	}
}
