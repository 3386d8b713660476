using UnityEngine;
using UnityEngine.UI;

public class SetFontSlideValue : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Each time this is enabled, the child slider is pulled back to Settings.control.fontSize.
	/// </summary>
	void OnEnable()
	{
		if(gameObject.GetComponentInChildren<Slider>().value!=Settings.control.fontSize)
		{
			gameObject.GetComponentInChildren<Slider>().value=Settings.control.fontSize;
		}
	}
}
