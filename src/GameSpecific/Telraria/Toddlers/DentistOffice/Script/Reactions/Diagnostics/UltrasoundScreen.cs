using UnityEngine;
using PlayToddlersKit;
using DG.Tweening;

/// <summary>
/// Has no behaviour: Start and Update are empty.
/// </summary>
public class UltrasoundScreen : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
