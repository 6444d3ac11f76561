/*
 * On Awake, adds ContinueLevelWithAD from the main camera's CameraController as a click listener
 * on yourButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class assignContinueButton : MonoBehaviour
{
	public UnityEngine.UI.Button yourButton;

	void Awake()
	{
		Button btn = yourButton.GetComponent<Button>();
		btn.onClick.AddListener(Camera.main.GetComponent<CameraController>().ContinueLevelWithAD);
	}
}
