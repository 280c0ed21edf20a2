/*
 * Keeps this camera trailing the selected car. Start caches the transform and finds the GameObject
 * named "Player" plus the saved selectedcar index. It then loads that car's distance and height
 * through setDistance. Each LateUpdate eases yaw and height toward the target's. changeCamera
 * switches cameraNo between 0, the damped chase view, and 1, a top view 14 units above the target
 * that looks down.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {

	public Transform target;
	public Camera camMain;
	
	public float distance = 0.2f;
	public float height = 0.08f;
	public float heightDamping = 70.0f;
	public float rotationDamping = 10.0f;
	int carNo = 4;

	Transform transform;
    private int cameraNo;
   

	// Use this for initialization
	void Start () {
		
		transform = gameObject.transform;
		target = GameObject.Find("Player"+PlayerPrefs.GetInt("selectedcar")).transform;
		setDistance();	
	}
    

    public void changeCamera() {
        if (cameraNo == 1)
        {
            cameraNo = 0;
            distance = 50;
            height = 20;
            setDistance();

        }
        else if (cameraNo == 0) {
            cameraNo = 1;
            distance = 50;
            height = 20;
        }
        Debug.Log("cam" + cameraNo);

    }

    void setDistance() {
  
        // Indices other than 0 to 3 leave distance and height at their current values.
        switch (PlayerPrefs.GetInt("selectedcar")) {
            case 0:
                distance = 17;
                height = 8;
                break;
            case 1:
                distance = 17;
                height = 7;
                break;
            case 2:
                distance = 16.5f;
                height = 7;
                break;
            case 3:
                distance = 19.5f;
                height = 12;
                break;
        }
    }

	
	void LateUpdate ()
	{
		
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping*Time.deltaTime);
		// With heightDamping 70 and a 0.02 s frame, t is 1.4. Mathf.Lerp clamps that to 1, so
		// height snaps to the wanted value. Yaw, with rotationDamping 10, closes 20% of its gap
		// per frame.
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping*Time.deltaTime);
		

		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		transform.position  = target.position;
		transform.position -= currentRotation * Vector3.forward * distance;
		

		Vector3 v3 = transform.position; 
		v3.y = currentHeight;
        if (cameraNo == 0)
            transform.position = v3;
        else
        {
            transform.position = new Vector3(target.position.x, target.position.y + 14, target.position.z);
        }
		transform.LookAt (target);

        if(cameraNo==0)
            transform.localRotation = Quaternion.Euler(23, currentRotationAngle, 0);
        else
            transform.localRotation = Quaternion.Euler(90, currentRotationAngle, 0);

	}
}
