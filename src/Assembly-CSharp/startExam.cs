/*
 * Button handlers that record this GameObject's name as Settings.control.startFileName, with
 * isNewExam false to resume or true to start fresh, before StartControl.startGame;
 * DeleteSavedHistory stores it for confirmed deletion.
 */
using UnityEngine;

public class startExam : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void startE(){
		Settings.control.isNewExam=false;
		Settings.control.startFileName= gameObject.name;
        StartControl.control.startGame();
    }
	public void startNew(){
		Settings.control.isNewExam=true;
		Settings.control.startFileName= gameObject.name;
        StartControl.control.startGame();
    }
	public void DeleteSavedHistory(){
		Settings.control.tmpdeleteFileName= gameObject.name;
		StartControl.control.ShowDeleteSavedFileConfirm();
	}
}
