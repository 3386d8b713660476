using UnityEngine;

/// <summary>
/// Script for pinch-zooming the enlarged UI image.
/// </summary>
public class UIZoomImage : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Update image scale via code in LateUpdate.
	/// </summary>
	void LateUpdate ()
	{
		// Stays 0 without a pinch, so the scale step below then adds nothing.
		float pinchAmount = 0;//how much offset to scale
		
		//call function to see if you are touching
		DetectTouchMovement.Calculate ();
		

		
		// distance of 2 fingers (pinching)
		if (Mathf.Abs (DetectTouchMovement.pinchDistanceDelta) > 0f) {
			pinchAmount = DetectTouchMovement.pinchDistanceDelta;
		}
		
		//Change locally localScale sinc UI sprite
		//normal Scale is 1
		if ((GameObject.Find("EnlargeImage").GetComponent<RectTransform>().localScale.x < 3 && GameObject.Find("EnlargeImage").GetComponent<RectTransform>().localScale.x > 0.5f) || ( 
			GameObject.Find("EnlargeImage").GetComponent<RectTransform>().localScale.x > 3 && pinchAmount < 0 || GameObject.Find("EnlargeImage").GetComponent<RectTransform>().localScale.x < 0.5f && pinchAmount > 0
			
			))
        {
            // Reached when the scale is between 0.5 and 3, or when the pinch moves it back toward
            // that range; each unit of delta adds 0.005, e.g. 20 adds 0.1 to x and y.
            RectTransform tempRect = GameObject.Find("EnlargeImage").GetComponent<RectTransform>();
            tempRect.localScale += new Vector3(0.005f, 0.005f, 0) * pinchAmount;
        }
		
	}
}//end script
