/*
 * Sets both wheel sets straight to fixed local rotations: unfolded keeps them level at ±90° yaw,
 * and folded adds a -65° tilt on X.
 */
using UnityEngine;

public class StretcherWheels : MonoBehaviour
{
	public Transform leftWheels;

	public Transform rightWheels;

	public void UnfoldWheels()
	{
		leftWheels.localRotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
		rightWheels.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
	}

	public void FoldWheels()
	{
		leftWheels.localRotation = Quaternion.Euler(new Vector3(-65f, -90f, 0f));
		rightWheels.localRotation = Quaternion.Euler(new Vector3(-65f, 90f, 0f));
	}
}
