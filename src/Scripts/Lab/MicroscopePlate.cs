/*
 * Tags a plate with the number the microscope uses to pick a screen.
 */
using UnityEngine;

public class MicroscopePlate : MonoBehaviour
{
    public int numPlate;
}
