/*
 * Selects the Button on the same object so that it receives event-system focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ForceButtonSelector : MonoBehaviour {
	public void ForceSelectButton() {
		gameObject.GetComponent<Button>().Select();
	}
}
