/*
 * Disposes each listed DisposableProperty once, when this component starts.
 */
using UnityEngine;

public class DisposeInteractablesOnStart : MonoBehaviour {

	public DisposableProperty[] disposables;

	void Start () {
		for (int i = 0; i < disposables.Length; ++i) {
			disposables[i].Dispose();
		}
	}

}
