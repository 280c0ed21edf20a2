/*
 * Waits one second after the scene starts, then replaces it with the "menu" scene.
 */
using System.Collections;using UnityEngine;using UnityEngine.SceneManagement;public class splash : MonoBehaviour {	void Start () {		StartCoroutine (loadMenu ());
	}	void Update () {
	}	IEnumerator loadMenu() {
		// WaitForSeconds uses scaled time, so a timeScale of zero holds back the load.
		yield return new WaitForSeconds (1.0f);		SceneManager.LoadScene ("menu");	}
}
