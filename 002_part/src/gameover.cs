using UnityEngine;

public class gameover : MonoBehaviour
{
    gameplay objGamePlay;
    controls Objcontrols;
    // Start is called before the first frame update
    void Start()
    {
        // Both objects must exist by these exact names in the scene.
        objGamePlay = GameObject.Find("scriptObject").GetComponent<gameplay>();
        Objcontrols = GameObject.Find("controlsUI").GetComponent<controls>();

    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// A collider tagged "delivery" leaving this trigger or contact ends the run as a failure.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "delivery")
        {
            objGamePlay.showGameOver();
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.tag == "delivery")
        {
            objGamePlay.showGameOver();
        }
    }

}
