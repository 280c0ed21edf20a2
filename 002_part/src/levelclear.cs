using UnityEngine;

public class levelclear : MonoBehaviour {
	
	private gameplay objGamePlay;

	// Use this for initialization
	void Start () {
		objGamePlay = GameObject.Find("scriptObject").GetComponent<gameplay>();	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Fires when the collider leaves the trigger; the root tag check makes child colliders of the
	/// player's truck count as the player.
	/// </summary>
	void OnTriggerExit(Collider collider){
		if(collider.transform.root.tag=="tagplayer"){
			objGamePlay.showLevelClear();
		}
	}
}
