/*
 * Turns a 3D steering-wheel button into a steering angle. InitializeSteering measures the button's
 * on-screen rectangle with getBoundingRect and stores its centre. Each LateUpdate reads the mouse
 * in the macOS editor and touches elsewhere. While the wheel is held, the change in the pointer's
 * angle around the centre is added to wheelAngle, within ±maximumAngle. When the wheel is
 * released, wheelAngle eases back to zero. The button is then rolled about Z by that angle.
 */
using UnityEngine;

public class SteeringControl : MonoBehaviour{
	
	private const int Size = 8;
	/// <summary>
	/// These are shared static scratch buffers for getBoundingRect: pos holds the 8 box corners and
	/// points their screen projections. Every call overwrites them.
	/// </summary>
	public static Vector3[] pos = new Vector3[8];
	public static Vector3[] points = new Vector3[8];
	public float maximumAngle = 85.0f;
	public float wheelSize = 256.0f;
	public float wheelAngle;
	public Vector2 deltaPivot = Vector2.zero;
	public float wheelFreeSpeed = 200.0f;
	private bool wheelBeingHeld = true;
	private int touchId = -1;
	private Vector2 touchPosition = Vector2.zero;
	private Rect wheelPosition;
	private Vector2 wheelCenter;
	private float wheelTempAngle;
	private Transform trBtnSteering;
	private Rect rectSteering;
	public Camera camGUI;
	
	/// <summary>
	/// Call this before the first LateUpdate. LateUpdate rotates trBtnSteering, which is only
	/// assigned here.
	/// </summary>
	public  void InitializeSteering(){
		trBtnSteering = transform;
		wheelBeingHeld = false;
		rectSteering=getBoundingRect(trBtnSteering,camGUI);
		wheelPosition = rectSteering;
		// The rectangle uses a top-left origin, while mouse and touch positions are bottom-up. The
		// centre's y is therefore flipped back, so that Screen.height 1080, y 800 and height 200
		// give 180.
		wheelCenter = new Vector2(wheelPosition.x + wheelPosition.width * 0.5f,
			Screen.height - wheelPosition.y - wheelPosition.height * 0.5f);
		wheelAngle = 0.0f;
	}

	void Start () {
		
	}
	
	void Update () {
		
	}

	void LateUpdate () {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            if (wheelBeingHeld)
            {
                Vector2 pos = Input.mousePosition;
                // Vector2.Angle is unsigned, from 0 to 180 measured from straight up. The
                // pointer's side of the centre sets the sign: on the right, a rise from 30 to 45
                // lowers wheelAngle by 15.
                float angle = Vector2.Angle(Vector2.up, pos - wheelCenter);
                // Within 20 pixels of the centre the angle is unstable, so wheelAngle is left
                // alone, though wheelTempAngle still follows the pointer.
                if (Vector2.Distance(pos, wheelCenter) > 20.0f)
                {
                    if (pos.x > wheelCenter.x)
                    {
                        wheelAngle -= angle - wheelTempAngle;
                    }
                    else
                    {
                        wheelAngle += angle - wheelTempAngle;
                    }
                }
                if (wheelAngle > maximumAngle)
                {
                    wheelAngle = maximumAngle;
                }
                else if (wheelAngle < -maximumAngle)
                {
                    wheelAngle = -maximumAngle;
                }
                wheelTempAngle = angle;

                if (Input.GetMouseButtonUp(0))
                {
                    wheelBeingHeld = false;
                }
            }
            else
            {

                if (Input.GetMouseButtonDown(0))
                {
                    if (wheelPosition.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
                    {
                        wheelBeingHeld = true;
                        wheelTempAngle = Vector2.Angle(Vector2.up, (Vector2)Input.mousePosition - wheelCenter);
                    }
                }
                if (!Mathf.Approximately(0.0f, wheelAngle))
                {
                    // The wheel returns at wheelFreeSpeed degrees per second, which is 3.2 degrees
                    // in a 0.016 s frame at 200. If the remaining angle is smaller than one step,
                    // it snaps to 0 and returns before the rotation is applied. The button catches
                    // up on the next frame.
                    float deltaDelta = wheelFreeSpeed * Time.deltaTime;
                    if (Mathf.Abs(deltaDelta) > Mathf.Abs(wheelAngle))
                    {
                        wheelAngle = 0.0f;
                        return;
                    }
                    if (wheelAngle > 0.0f)
                    {
                        wheelAngle -= deltaDelta;
                    }
                    else
                    {
                        wheelAngle += deltaDelta;
                    }
                }

            }
        }
        else
        {
            if (wheelBeingHeld)
            {
                foreach (Touch touch in Input.touches)
                {
                    // Only the finger that grabbed the wheel steers it. If that finger is absent
                    // this frame, touchPosition keeps its last value.
                    if (touch.fingerId == touchId)
                    {
                        touchPosition = touch.position;
                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            wheelBeingHeld = false;
                        }
                    }
                }
                float angle = Vector2.Angle(Vector2.up, touchPosition - wheelCenter);
                if (Vector2.Distance(touchPosition, wheelCenter) > 20.0f)
                {
                    if (touchPosition.x > wheelCenter.x)
                    {
                        wheelAngle -= angle - wheelTempAngle;
                    }
                    else
                    {
                        wheelAngle += angle - wheelTempAngle;
                    }
                }
                if (wheelAngle > maximumAngle)
                {
                    wheelAngle = maximumAngle;
                }
                else if (wheelAngle < -maximumAngle)
                {
                    wheelAngle = -maximumAngle;
                }
                wheelTempAngle = angle;
            }
            else
            {
                foreach (Touch touch in Input.touches)
                {
                    Debug.Log("000");
                    if (touch.phase == TouchPhase.Began)
                    {
                        // Touch y counts from the bottom while wheelPosition counts from the top,
                        // so y is flipped before the hit test.
                        if (wheelPosition.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)))
                        {
                            wheelBeingHeld = true;
                            wheelTempAngle = Vector2.Angle(Vector2.up, touch.position - wheelCenter);
                            touchId = touch.fingerId;
                        }
                    }
                }
                if (!Mathf.Approximately(0.0f, wheelAngle))
                {
                    float deltaDelta = wheelFreeSpeed * Time.deltaTime;
                    if (Mathf.Abs(deltaDelta) > Mathf.Abs(wheelAngle))
                    {
                        wheelAngle = 0.0f;
                        return;
                    }
                    if (wheelAngle > 0.0f)
                    {
                        wheelAngle -= deltaDelta;
                    }
                    else
                    {
                        wheelAngle += deltaDelta;
                    }
                }
            }
        }
		
		trBtnSteering.localRotation = Quaternion.Euler(0, 0, wheelAngle);
	}
	
	
	
	public static Rect getBoundingRect (Transform obj, Camera cam) {
		return getBoundingRect (obj, cam, new Rect (0, 0, 0, 0));
	}


	/// <summary>
	/// Projects the 8 corners of the object's renderer bounds to screen space and flips y to a
	/// top-left origin. It returns the min/max box. buffer pads that box: xMin and yMin move the
	/// origin left and up, and xMax and yMax add to width and height. The object needs a Renderer.
	/// </summary>
	public static Rect getBoundingRect (Transform obj, Camera cam, Rect buffer) {
		Vector3 cen = obj.GetComponent<Renderer>().bounds.center;
		Vector3 ext = obj.GetComponent<Renderer>().bounds.extents;
		
		pos[0] = new Vector3(cen.x-ext.x, cen.y-ext.y, cen.z-ext.z);
		pos[1] = new Vector3(cen.x-ext.x, cen.y-ext.y, cen.z+ext.z);
		pos[2] = new Vector3(cen.x-ext.x, cen.y+ext.y, cen.z-ext.z);
		pos[3] = new Vector3(cen.x-ext.x, cen.y+ext.y, cen.z+ext.z);
		pos[4] = new Vector3(cen.x+ext.x, cen.y-ext.y, cen.z-ext.z);
		pos[5] = new Vector3(cen.x+ext.x, cen.y-ext.y, cen.z+ext.z);
		pos[6] = new Vector3(cen.x+ext.x, cen.y+ext.y, cen.z-ext.z);
		pos[7] = new Vector3(cen.x+ext.x, cen.y+ext.y, cen.z+ext.z);
		
		for (int i = 0; i < points.Length; i++) {
			points[i] = cam.WorldToScreenPoint(pos[i]);
			points[i].y = Screen.height - points[i].y;
		}
	
		float minX, maxX;
		minX = maxX = points[0].x;
		float minY, maxY;
		minY = maxY = points[0].y;
		
		for (int i = 0; i < points.Length; i++) {
			if (points[i].x < minX) {
				minX = points[i].x;
			} else if (points[i].x > maxX) {
				maxX = points[i].x;
			}
			
			if (points[i].y < minY) {
				minY = points[i].y;
			} else if (points[i].y > maxY) {
				maxY = points[i].y;
			}
		}
		
		return (new Rect (minX - buffer.xMin, minY - buffer.yMin, 
		                  maxX - minX + buffer.xMax, maxY - minY + buffer.yMax));
	}
	
}
