using UnityEngine;

public class HasOptionChanged : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Only sets the flag to true; nothing here resets it.
	/// </summary>
	public void optionChanged(){
		GameControl.control.HasClickOption=true;
	}
}
