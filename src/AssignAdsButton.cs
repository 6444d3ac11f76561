/*
 * On Start, adds the main camera's CameraController.ExitAd as a click listener on the assigned
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssignAdsButton : MonoBehaviour
{
	public UnityEngine.UI.Button yourButton;

	void Start()
	{
		Button btn = yourButton.GetComponent<Button>();
		btn.onClick.AddListener(Camera.main.GetComponent<CameraController>().ExitAd);
	}
}
