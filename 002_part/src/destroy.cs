using UnityEngine;

public class destroy : MonoBehaviour
{

	public void Main ()
	{
	}

	public void Start () {
		// The object removes itself seven seconds after Start.
		Destroy(this.gameObject, 7);
	}
	
	// Update is called once per frame
	public void Update () {
	
	}
}
