/*
 * Interface exposing a shared material, a canvas-rebuild hook and an instance ID.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TMPro
{
	public interface ITextElement
	{
		Material sharedMaterial { get; }
		void Rebuild(CanvasUpdate update);
		int GetInstanceID();
	}
}
