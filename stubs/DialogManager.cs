// Stand-in for a UI asset's dialog (a MonoBehaviour in the scene): it holds the open dialog's message
// and callback; the start prints the message, and Close calls the callback and closes the dialog.
using System;
using UnityEngine;

public class DialogManager : MonoBehaviour
{
	public static DialogManager Instance;
	public string message;
	public string[] labels;
	private Action<bool> callback;

	private void Awake() { Instance = this; }

	public void SetLabel(string yes, string no, string close) { labels = new[] { yes, no, close }; }

	public void ShowSubmitDialog(string message, Action<bool> callback)
	{
		this.message = message;
		this.callback = callback;
	}

	public void Close()
	{
		Action<bool> done = callback;
		message = null;
		callback = null;
		done?.Invoke(false);
	}
}
