/*
 * Start subscribes both handlers to each collider in allColliders, so they run on every touch down
 * and touch up. The handlers read the touched collider's name and compare it against the store
 * button names.
 */
using UnityEngine;

public class Store : MonoBehaviour {

	public ObserverCollider[] allColliders;

	// Use this for initialization
	void Start () {
		foreach (ObserverCollider btn in allColliders)
		{
			btn.TouchDown += processButtonsDown;
			btn.TouchUp += processButtonsUp;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void processButtonsUp(ObserverTouch source)
	{
		string btnName = source.TouchCollider.name;
	}
	
public void processButtonsDown(ObserverTouch source)
{
    string btnName = source.TouchCollider.name;

    if (btnName == "btnStoreRestore")
    {

    }
    else if (btnName == "btnStoreAll" || btnName == "btnStoreExpart" || btnName == "btnStoreMaster" || btnName == "btnStoreNovice" || btnName == "btnStoreTrainee" || btnName == "btnStoreVeteran" || btnName == "btnStoreMaster"){
    }



    }
}
