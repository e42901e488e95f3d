/*
 * Spins the object continuously about the negative z axis at 300 degrees per second.
 */
using UnityEngine;

public class RotateProgress : MonoBehaviour {
	float rotateY = 0;
	void Update () {
		rotateY += Time.deltaTime*300;
		transform.localRotation = Quaternion.AngleAxis(rotateY, Vector3.back);
	}
}
