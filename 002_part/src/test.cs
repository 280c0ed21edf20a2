using UnityEngine;
using System.Collections;

public class test : MonoBehaviour {

	public GameObject[] levels;
	public GameObject[] arrTerrainData;
	// Use this for initialization
	void Start () {
		// The level object and its terrain are both indexed by menu.selectedLevel, so both arrays
		// need an entry for every level.
		levels[menu.selectedLevel].SetActive(true);
		Instantiate(arrTerrainData[menu.selectedLevel]);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator goToGameplay(){

		yield return new WaitForSeconds(3);
		Application.LoadLevel("gameplay");

	}
}
