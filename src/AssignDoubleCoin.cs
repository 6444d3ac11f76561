/*
 * On Awake, makes this object's own Button call DoubleCoinsWithAD on the main camera's
 * CameraController; yourButton is not read.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssignDoubleCoin : MonoBehaviour
{
	public UnityEngine.UI.Button yourButton;

	void Awake()
	{
		Button btn = GetComponent<Button>();
		btn.onClick.AddListener(Camera.main.GetComponent<CameraController>().DoubleCoinsWithAD);
	}
}
