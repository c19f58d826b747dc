/*
 * Shows a number and slides its background left by three quarters of the font size per digit
 * beyond the first: font size 40 with 123 gives x = -60.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointInfo : MonoBehaviour {

	public Image pointBg;
	public Text pointText;

	public void SetPoint(int point){

		if (pointText != null) {
			pointText.text = point.ToString ();
			pointBg.transform.localPosition = new Vector3 (-(pointText.fontSize * 3 / 4) * (pointText.text.Length - 1), pointBg.transform.localPosition.y, pointBg.transform.localPosition.z);
		}
	}
}
