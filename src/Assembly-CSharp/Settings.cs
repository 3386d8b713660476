using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
// The settings of the app
// Use a static instance across the whole app renders through entire app runs time
// and this GameController can be found by
// Settings.control.***

//app setting 
public class Settings : MonoBehaviour
{
    //singleton mode 
    //control is the instance
    public static Settings control;
    public int fontSize = 50;
    /// <summary>
    /// Name of the history entry waiting for delete confirmation; empty means nothing is pending.
    /// </summary>
    public string tmpdeleteFileName=string.Empty;
    //
    public string admobAppId_Android = "ca-app-pub-0000000000000000~0000000000";
    public string admobBanner_Android = "ca-app-pub-0000000000000000/0000000001";
    public string admobInterstitial_Android = "ca-app-pub-0000000000000000/0000000002";
    
    public string admobBanner_ios = "ca-app-pub-0000000000000000/0000000003";
    public string admobInterstitial_ios = "ca-app-pub-0000000000000000/0000000004";
    
    //App information
    public string BrandName="MCSA";
    public string ExamName = "70-480";
    public string ExamFullName="Programming in HTML5 with JavaScript and CSS3";
    /// <summary>
    /// QuestionAnswers holds one entry per question, 138 in all to match this; entries with several
    /// letters have more than one answer.
    /// </summary>
    public int TotalQuestionsPro = 138;
    public string[] QuestionAnswers
    =  new string[] {
        "D", "A", "A", "C", "D", "D", "A", "CD", "C", "A",
        "D", "D", "D", "C", "B", "C", "C", "D", "D", "A",
        "A", "BD", "A", "BC", "C", "D", "D", "A", "B", "D",
        "C", "CE", "A", "C", "D", "A", "AB", "BC", "A", "B",
        "A", "D", "BC", "B", "A", "C", "D", "C", "B", "C",
        "AB", "C", "C", "D", "B", "A", "C", "C", "CD", "A",
        "C", "B", "C", "B", "C", "B", "D", "C", "A", "B",
        "BC", "C", "AB", "B", "A", "A", "AB", "BD", "C", "D",
        "A", "C", "BC", "B", "D", "A", "A", "C", "A", "C",
        "B", "A", "AE", "D", "A", "D", "C", "B", "C", "ADE",
        "A", "B", "A", "B", "B", "A", "A", "A", "A", "B",
        "C", "D", "AC", "C", "D", "C", "C", "BD", "A", "C",
        "B", "A", "C", "A", "B", "D", "D", "A", "B", "C",
        "B", "D", "D", "C", "BD", "B", "C", "D"
    };
    public int ExamQuestions=50;
	public float ExamTime = 7200; //7200 seconds = 2hour;  3600s=1hour

    public int TotalScores=1000;
    /// <summary>
    /// A practice or exam score must be strictly above PassScores/TotalScores; with 700 and 1000
    /// that means above 70%.
    /// </summary>
    public int PassScores=700;
    public string saveFileName = "Exam";
    //System Value,Don't change it unless you know it.
    public bool isFromPractice;
    public bool isFromExam;
    public bool isNewExam;
    public bool isExamStart;
    public bool UpgradePro;
    public string startFileName;

    /// <summary>
    /// The first instance becomes the persistent singleton; later copies, e.g. from reloading the
    /// scene, destroy their own object.
    /// </summary>
    void Awake()
    {
        // if the singleton hasn't been initialized yet
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);//before 
            control = this;//after singleton instance
        }
        else if (control != this)
        {
            Destroy(gameObject);
        }
        	// These lines still run on a duplicate being destroyed, but they only touch that
        	// duplicate's fields, so the surviving instance keeps its isFromPractice and
        	// isFromExam for StartControl.
        	isFromPractice=false;
		    isFromExam=false;
            // Default only; LoadIAP replaces it with the saved value when IAP.data exists.
            UpgradePro=true;
            LoadIAP();//new add
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

//the below new add
    public void SaveIAP()
    {
        
        BinaryFormatter formatter = new BinaryFormatter();
        // File.Create overwrites any existing IAP.data.
        FileStream file = File.Create(Application.persistentDataPath + "/IAP.data");
		IAPData data=new IAPData ();
		data.UpgradePro = UpgradePro;
		formatter.Serialize(file, data);
		file.Close();
      
    }
   public void LoadIAP()
   {
	   if (File.Exists(Application.persistentDataPath+"/IAP.data")) 
	   {
	   	BinaryFormatter formatter = new BinaryFormatter();
		   FileStream file = File.Open(Application.persistentDataPath+"/IAP.data", FileMode.Open);
		   IAPData data = (IAPData)formatter.Deserialize(file);
		   UpgradePro=data.UpgradePro;
		   file.Close();
	   }
	   else
	   {
		   // With no file yet, the value is set true and written, so the next launch reads it
		   // back.
		   UpgradePro=true;
		   SaveIAP();//对这个apk来说  如果没有 login文件时给个新的.
	   }
	}
}
