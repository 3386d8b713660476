/*
 * Builds the start screen. Start lists each file in the persistent data folder whose path contains
 * "Practice" or "Exam" as a history entry, loading it through Load into the shared answer fields
 * and summarising it as a score or an unanswered count. It then fills titles and opens the panel
 * that the Settings return flags ask for. Entry buttons either call startGame, which loads the
 * practice scene while Update draws progress, or begin the delete flow of
 * ShowDeleteSavedFileConfirm followed by DeleteSavedFile or CancelDeleteSavedFile.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class StartControl : MonoBehaviour {
	public GameObject StartUI;
	public GameObject PracticeUI;
	public GameObject ExamUI;
	public GameObject Msg_DeleteConfirm;
	public GameObject PremiumVersion;

	public Text ExamTitle;
	public Text ExamFullName;
	public Text TitlePractice;
	public Text TitleExam;
	public Sprite PracticeBackground;
	public Sprite ExamBackground;


	public GameObject prefabHistory;
	public RectTransform HistoryPanelPractice;
	public RectTransform HistoryPanelExam;
	/// <summary>
	/// Set in Start, so it refers to this scene's controller only once the scene has started.
	/// </summary>
	public static StartControl control;


	/// <summary>
	/// Each Load call overwrites these four fields, and Start reads them straight after for the
	/// file just loaded.
	/// </summary>
	public string[] UserAnswers;
	public string[] selectAnswers;
	public bool IsEvaluated;
	public float leftTime;
	/// <summary>
	/// Assigned by LoadALevel; while it is non-null, Update resizes the progress bar.
	/// </summary>
	AsyncOperation async=null;
	public GameObject StatusBar;
	public GameObject StatusPrecess;

	/// <summary>
	/// Every image named "delete" inside any history entry, gathered in Start and switched on by
	/// detectDeleteButtonVisible.
	/// </summary>
	List<GameObject> deleteItems=new List<GameObject>();

	// Use this for initialization
	void Start () {
		control=this;
		AdControl.control.ShowBannerAD ();
	   PremiumVersion.SetActive(true);
		string[] files = Directory.GetFiles(Application.persistentDataPath);
		foreach (string file in files) {
			UserAnswers=null;
			selectAnswers=null;
			IsEvaluated=false;
			leftTime=0;
			// Practice is tested first, so a path containing both words is listed as practice.
			if(file.Contains("Practice")){
				GameObject newHistory = Instantiate(prefabHistory);
				newHistory.transform.SetParent (HistoryPanelPractice, false);
				// Load and DeleteSavedFile treat this name as a path relative to the persistent
				// data folder, and GameObject.Find later locates the entry by it.
				newHistory.name=file.Substring(file.IndexOf("Practice"));
				newHistory.GetComponent<Image>().sprite=PracticeBackground;
				Image[] imgs=newHistory.GetComponentsInChildren<Image>();
				foreach (var i in imgs) {
					if(i.gameObject.name=="delete")
					{
						deleteItems.Add(i.gameObject);
					}
				}
				Load(file.Substring(file.IndexOf("Practice")));
				int unanswerCount=0;
				int correctCount=0;
				for(int i=0;i<UserAnswers.Length;i++)
				{
					// Only empty strings count as unanswered; any other answer is checked against
					// selectAnswers at the same index.
					if(UserAnswers[i]==string.Empty)
					{
						unanswerCount++;
					}else if(checkIfAnswerCorrect(UserAnswers[i],selectAnswers[i])){
						correctCount++;
					}
				}
				if(IsEvaluated){
					// Percent of all questions, not of answered ones: 35 correct of 50 gives 70.
					double score=System.Math.Round((float)correctCount/(float)UserAnswers.Length*100f, 2, System.MidpointRounding.AwayFromZero);
					string PassFailFlag=string.Empty;
					// Strictly greater: with 700 of 1000 the threshold is 70, so exactly 70% shows
					// Fail.
					if(score>(float)Settings.control.PassScores/(float)Settings.control.TotalScores*100f){
						PassFailFlag="Pass";
					}else{
						PassFailFlag="Fail";
					}
					newHistory.GetComponentInChildren<Text>().text=file.Substring(file.IndexOf("Practice"))+" (Completed)\nScore: "+score+"%, "+ PassFailFlag+"\nupdated:"+File.GetCreationTime(file).ToString();
				}else{
					newHistory.GetComponentInChildren<Text>().text=file.Substring(file.IndexOf("Practice"))+" (In progress)\nUnanswered: "+unanswerCount+"\nupdated:"+File.GetCreationTime(file).ToString();
				}


			}else if(file.Contains("Exam")){
				GameObject newHistory = Instantiate(prefabHistory);
				newHistory.transform.SetParent (HistoryPanelExam, false);
				newHistory.name=file.Substring(file.IndexOf("Exam"));
				newHistory.GetComponent<Image>().sprite=ExamBackground;
				Image[] imgs=newHistory.GetComponentsInChildren<Image>();
				foreach (var i in imgs) {
					if(i.gameObject.name=="delete")
					{
						deleteItems.Add(i.gameObject);
					}
				}
				// Same counting and scoring as the practice branch, using the part of the path
				// from "Exam" onward.
				Load(file.Substring(file.IndexOf("Exam")));
				int unanswerCount=0;
				int correctCount=0;
				string correctQuestion=string.Empty;
				for(int i=0;i<UserAnswers.Length;i++)
				{
					if(UserAnswers[i]==string.Empty)
					{
						unanswerCount++;
					}else if(checkIfAnswerCorrect(UserAnswers[i],selectAnswers[i])){
						correctCount++;
						correctQuestion+=(i)+",";
					}
				}
				if(IsEvaluated){
					double score=System.Math.Round((float)correctCount/(float)UserAnswers.Length*100f, 2, System.MidpointRounding.AwayFromZero);
					string PassFailFlag=string.Empty;
					if(score>(float)Settings.control.PassScores/(float)Settings.control.TotalScores*100f){
						PassFailFlag="Pass";
					}else{
						PassFailFlag="Fail";
					}
					newHistory.GetComponentInChildren<Text>().text=file.Substring(file.IndexOf("Exam"))+" (Completed)\nScore: "+score+"%, "+ PassFailFlag+"\nupdated:"+File.GetCreationTime(file).ToString();
				}else{
					newHistory.GetComponentInChildren<Text>().text=file.Substring(file.IndexOf("Exam"))+" (In progress)\nunanswered: "+unanswerCount+"\nupdated:"+File.GetCreationTime(file).ToString();
				}

			}
		}
		ExamTitle.text=Settings.control.BrandName+": "+Settings.control.ExamName;
		ExamFullName.text=Settings.control.ExamFullName;
		TitlePractice.text=Settings.control.ExamName;
		TitleExam.text=Settings.control.ExamName;
		Settings.control.isExamStart=false;
		detectDeleteButtonVisible();
		// Return flags are cleared once used, so a later load of this scene falls back to the
		// start panel unless one is set again.
		if (Settings.control.isFromPractice)   {
			Settings.control.isFromPractice=false;
			ShowPracticeUI();
		}else if(Settings.control.isFromExam){
			Settings.control.isFromExam=false;
			ShowExamUI();
		}else
		{
			ShowStartUI ();
		
		}
}
	/// <summary>
	/// When correctAnswer holds ":", it is split into groups, and each group must match the
	/// same-length slice of userAnswer in any letter order: "AB:C" against "BAC" checks "BA" for A
	/// and B, then "C", and returns true. Otherwise the strings must be equal, so "DC" fails
	/// against "CD".
	/// </summary>
	public bool checkIfAnswerCorrect(string userAnswer,string correctAnswer){
		//if question type is multiple choice, the answer format will be ":" without space
		if(correctAnswer.Contains(":")){
			if(userAnswer==string.Empty)
			{
				return false;
			}
			//change answer format to same as userAnswer
			string[] answers = correctAnswer.Split(':');
			int pos=0;
			for(int i=0; i<answers.Length; i++) {
				for(int j=0; j<answers[i].Length; j++)
				{
					//see if userAnswer contains contains ',' then add it
					if(!userAnswer.Substring(pos,answers[i].Length).Contains(answers[i][j].ToString()))
					{
						return false;
					}
				}
				//end first for loop, increse position
				pos+=answers[i].Length;
			}
			return true;
		}else{
			if(userAnswer==correctAnswer){
				return true;
			}else{
				return false;
			}
		}
	}
	
	public void Rate(){
		Application.OpenURL("market://details?id=com.example.certprep.c70_480");
	}
	
	public void MoreExam(){
		Application.OpenURL("market://search?q=pub:Example+Publisher");
	}
	void detectDeleteButtonVisible(){
		for (int i=0;i<deleteItems.Count;i++)
		{
			deleteItems[i].SetActive(true);
		}
	}

	// Update is called once per frame
	void Update () {
		// PENDING load, just set new target progress (destination load size).
		//async.progress gow from 0-0.89
		if (async != null) {
			// Width is progress times 845, so at 0.5 the bar is 422.5 wide.
			RectTransform rt = StatusPrecess.GetComponent<RectTransform>();
			rt.sizeDelta=new Vector2(async.progress*845,rt.sizeDelta.y);
		}
	}

	/// <summary>
	/// Only the start panel hides the banner; the practice and exam panels show it.
	/// </summary>
	public void ShowStartUI()
	{
		StartUI.SetActive(true);
		PracticeUI.SetActive(false);
		ExamUI.SetActive (false);
		AdControl.control.bannerView.Hide ();
	}
	
	public void ShowPracticeUI()
	{
		StartUI.SetActive(false);
		PracticeUI.SetActive(true);
		ExamUI.SetActive (false);
        AdControl.control.bannerView.Show ();
	}

    
	public void ShowExamUI()
	{
		StartUI.SetActive(false);
		PracticeUI.SetActive(false);
        ExamUI.SetActive (true);
        AdControl.control.bannerView.Show ();
	}
	public void ShowDeleteSavedFileConfirm(){
		Msg_DeleteConfirm.SetActive(true);

	}
	/// <summary>
	/// tmpdeleteFileName, set by an entry's delete button, names both the file and the entry
	/// GameObject to destroy; clearing it makes a repeated call do nothing.
	/// </summary>
	public void DeleteSavedFile()
	{
		if (Settings.control.tmpdeleteFileName!=string.Empty) {
			File.Delete (Application.persistentDataPath + "/" + Settings.control.tmpdeleteFileName);
			Destroy (GameObject.Find (Settings.control.tmpdeleteFileName));
			Settings.control.tmpdeleteFileName=string.Empty;
		}
	

	}

	public void CancelDeleteSavedFile(){
	
		Settings.control.tmpdeleteFileName=string.Empty;
	}

	/// <summary>
	/// fileName is relative to the persistent data folder and must hold a serialized ExamData.
	/// </summary>
	public void Load(string fileName)
	{
		BinaryFormatter formatter = new BinaryFormatter();
		FileStream file = File.Open(Application.persistentDataPath+"/"+fileName, FileMode.Open);
		ExamData data = (ExamData)formatter.Deserialize(file);
		UserAnswers=data.UserAnswers;
		IsEvaluated=data.IsEvaluated;
		selectAnswers=data.selectAnswers;
		leftTime=data.leftTime;
		file.Close();
		
	}
	/// <summary>
	/// startExam sets Settings.control.isNewExam and startFileName before calling this.
	/// </summary>
	public void startGame(){
		AdControl.control.RemoveBannerAD ();
		StatusBar.SetActive (true);
		StartCoroutine(LoadALevel());
	}
	IEnumerator LoadALevel() {
		async=SceneManager.LoadSceneAsync("practice");
		yield return async;
	}

}
