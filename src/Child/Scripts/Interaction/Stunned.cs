/*
 * Spins its object every frame by rotateVector, taken as degrees per second because the vector is
 * scaled by frame time; the zero default leaves it still.
 */
using UnityEngine;

public class Stunned : MonoBehaviour {
    public Vector3 rotateVector = Vector3.zero;

    void Update() {
        transform.Rotate(rotateVector * Time.deltaTime);
    }
}
