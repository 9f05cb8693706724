/*
 * Wobbles a transform every frame by rotating it about all three axes with a sine of time.
 */
using UnityEngine;

public class Virus_Anim : MonoBehaviour
{
    public Transform virusTransform;
    public float amplitude = 0.05f;
    public float speed = 5f;
	
	// Update is called once per frame
	void Update ()
    {
        // With the defaults the angle swings between -0.05 and 0.05 degrees, one full cycle every
        // 2π/5, about 1.26 seconds.
        float rot = (amplitude * Mathf.Sin(speed * Time.time));

        virusTransform.localRotation = Quaternion.Euler(new Vector3( -rot, rot, -rot));
    }
}
