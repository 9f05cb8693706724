/*
 * Holds only a reference to an elevator controller, which is set in the inspector.
 */
using DG.Tweening;
using UnityEngine;

public class LocationChangeElevatorDoors : MonoBehaviour
{
	public ElevatorController elevatorController;
}
