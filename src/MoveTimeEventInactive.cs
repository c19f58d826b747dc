/*
 * Holds only a reference to a UI Text and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveTimeEventInactive : MonoBehaviour {

	public Text timeText;
}
