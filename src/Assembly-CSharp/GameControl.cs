/*
 * Runs one exam or practice session: it reads the question bank named by Settings.control.ExamName
 * from Resources, restores or creates the session's save file, then builds one question page at a
 * time under ParentPanel and a review list under ParentPanelReview. Start calls Load first because
 * CreateReviewItems, getQuestionData and the coroutines all index the per-question arrays
 * (selectQuestions, selectAnswers, UserAnswers, markQuestions) that Load fills. Page changes
 * follow one pattern: save the on-screen answer into UserAnswers, rebuild the page from the bank's
 * text lines, then coroutines restore saved choices, fix the layout and reveal answers once
 * evaluated. Scoring compares UserAnswers with selectAnswers, and each save writes the whole state
 * to a binary file in Application.persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GoogleMobileAds.Api;

/// <summary>
/// Questions are numbered from 1 in currentQuestion while every per-question array is indexed from
/// 0, so the index currentQuestion - 1 appears throughout.
/// </summary>
public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Set to the live instance in Start; this class's own methods also reach their state through
    /// it, for example control.UserAnswers.
    /// </summary>
    public static GameControl control;

    public Text TitleText;
    public Text ExamTitleText;
    public Text Score;
    public Text ExamResult;
    public Text ScoreMsg;
    public Text ExamResultMsg;
    public Text PassingScore;

    public Slider fontSetting;
    public Slider pageProcess;

    public GameObject canvasQuestion;
    public GameObject canvasReview;
    public GameObject canvasNavButton;
    public GameObject GameSettings;
    public GameObject Timer;
    public GameObject AnswerButton;
    public GameObject EvaluateButton;
    public GameObject ExamResultText;
    public GameObject ReviewTitle;
    public GameObject Msg_ExamStart;
    public GameObject Msg_TestResult;
    public GameObject Msg_TimeUp;
    public Text unAnsweredCountText;
    public GameObject EnlargeImagePanel;
    public GameObject CurrentEnlargeImage;
    public GameObject ImageUI;
    public GameObject NavLeft;
    public GameObject NavRight;

    public GameObject prefabToggle;
    public GameObject prefabRadio;
    public GameObject prefabTextQuestion;
    public GameObject prefabImageQuestion;
    public GameObject prefabTextAnswer;
    public GameObject prefabImageAnswer;
    public GameObject prefabReviewItem;
    public GameObject prefabImageCheck;
    public GameObject prefabImageX;
    /// <summary>
    /// One review row per question, created in CreateReviewItems; in each row the child Text at
    /// index 1 holds the user's answer and index 2 the result written by CountResult.
    /// </summary>
    public GameObject[] ReviewItemObjects;


    public ToggleGroup togGroup;

    public bool IsSettingOpen;
    public bool IsSettingOpen1;
    /// <summary>
    /// Set by backFromReview so the next changePage skips saving, since Review already saved the
    /// answer before hiding the page.
    /// </summary>
    public bool IsBackFromReview;
    /// <summary>
    /// Cleared whenever a page is built or restored; changePage saves the on-screen answer only
    /// while it is true.
    /// </summary>
    public bool HasClickOption;
    /// <summary>
    /// False from the start of checkOption until the saved choices are back on screen; Update waits
    /// for it before the time-up review, so the answer saved then is the restored one and not a
    /// half-built page.
    /// </summary>
    private bool IsOptionChecked;
    public RectTransform ParentPanel;
    public RectTransform ParentPanelReview;

    public Text QuestionCount;
    public Text QuestionNo;

    /// <summary>
    /// The raw question bank split on '\n'; getQuestionData scans it for the block of the current
    /// question.
    /// </summary>
    public string[] ExamDatabyLine;
    /// <summary>
    /// The 1-based position in this session, not the question number in the bank; selectQuestions
    /// maps one to the other.
    /// </summary>
    public int currentQuestion;
    public string CurrentQuestinData;
    public string CurrentAnswerList;
    public string[] CurrentAnswerListbyLine;
    public string CurrentAnswer;
    public string CurrentExplanation;

    public bool IsDragQuestion;

    public int QuestionsCount;
    public string UserAnswer;
    /// <summary>
    /// Per question: option letters such as "AC", or for drag questions one character per drop
    /// field with a space for an empty field; string.Empty means unanswered.
    /// </summary>
    public string[] UserAnswers;
    public bool[] markQuestions;
    /// <summary>
    /// Bank question numbers in session order: 1..N for practice, a random pick for a new exam.
    /// </summary>
    public int[] selectQuestions;
    /// <summary>
    /// The correct answer for each session position, copied from Settings.control.QuestionAnswers
    /// when the session is created.
    /// </summary>
    public string[] selectAnswers;
    public bool isShowAnswer;
    public bool IsEvaluated;
    /// <summary>
    /// Remaining exam time in seconds, counted down in Update and stored in the save file.
    /// </summary>
    public float leftTime;

    private GameObject HitObject = null;

    public GameObject Msg_Swipt;

    private Vector3 fp;
    private Vector3 lp;
    private float dragDistance = 50f;

    void Start()
    {
        // Must be set before any coroutine or other code reads GameControl.control.
        control = this;
        canvasQuestion.SetActive(true);
        canvasNavButton.SetActive(true);
        EvaluateButton.SetActive(false);
        ExamResultText.SetActive(false);
        ReviewTitle.SetActive(false);

        Debug.Log(Application.persistentDataPath);//取得應用程式暫存目錄

        AdControl.control.loadGoogleAd();


        // The exam's text asset must exist under Resources with this name; otherwise txtAsset is
        // null and the split on the next line throws.
        TextAsset txtAsset = Resources.Load(Settings.control.ExamName) as TextAsset;
        ExamDatabyLine = txtAsset.text.Split('\n');

        Msg_ExamStart.SetActive(false);
        // Shows the full exam time before the save file is read; once the countdown runs, Update
        // replaces it with leftTime.
        setTimerText(Settings.control.ExamTime);
        ImageUI.SetActive(false);



        //判斷模式
        if (Settings.control.startFileName.Contains("Practice"))
        {
            Timer.SetActive(false);
            AnswerButton.SetActive(true);
            Settings.control.isExamStart = true;
        }
        else
        {
            Timer.SetActive(true);
            AnswerButton.SetActive(false);
            // A brand-new exam waits behind Msg_ExamStart until examStart sets isExamStart; a
            // resumed exam starts counting at once.
            if (Settings.control.startFileName == "NewExam")
            {
                Msg_ExamStart.SetActive(true);
            }
            else
            {
                Settings.control.isExamStart = true;
            }
        }

        // Load must run before the UI is built: it sets QuestionsCount, currentQuestion and the
        // per-question arrays, and for a new session replaces saveFileName, which the next line
        // displays.
        Load(Settings.control.startFileName);

        TitleText.text = Settings.control.saveFileName;
        ExamTitleText.text = Settings.control.ExamName;

        fontSetting.value = Settings.control.fontSize;
        // The slider's range is the question count, so its value doubles as the current question
        // number.
        pageProcess.maxValue = QuestionsCount;

        // Review rows are created before the first page because checkUserAnswer and
        // checkDragAnswer write into ReviewItemObjects.
        CreateReviewItems();
        getQuestionData();

        // Each of these coroutines waits before acting, so it works on the page getQuestionData
        // has just built.
        StartCoroutine(checkOption());
        StartCoroutine(ReLayout());
        StartCoroutine(checkIsEvaluted());

        AdControl.control.ShowBannerAD();

        setNavPosition();
        // Setting the slider last puts it on the resumed question.
        pageProcess.value = currentQuestion;

        // The swipe hint appears for 3 seconds, and only for a new practice session.
        if (Settings.control.startFileName.Contains("Practice") && Settings.control.isNewExam) {
            StartCoroutine(showMsg_Swipt());
        }
    }

    IEnumerator showMsg_Swipt() {
        Msg_Swipt.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        Msg_Swipt.SetActive(false);
    }

    /// <summary>
    /// Places the two navigation buttons 350 units left and right of bottom centre, raised above
    /// the banner. The banner's pixel height is scaled to a 1920-unit-high canvas: a 100 px banner
    /// on a 2400 px screen gives 100 * 1920 / 2400 = 80, plus a margin of 20, so 100.
    /// </summary>
    private void setNavPosition() {

        float bannerHeight = 0;
        // Without a banner view the buttons sit 20 units above the bottom edge.
        if (AdControl.control.bannerView != null)
            bannerHeight = AdControl.control.bannerView.GetHeightInPixels();
        float marginBottom = (bannerHeight * 1920f / Screen.height) + 20;

        NavLeft.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0);
        NavLeft.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0);
        NavLeft.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
        NavLeft.GetComponent<RectTransform>().anchoredPosition = new Vector3(-350, marginBottom, 0);

        NavRight.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0);
        NavRight.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0);
        NavRight.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
        NavRight.GetComponent<RectTransform>().anchoredPosition = new Vector3(350, marginBottom, 0);
    }

    /// <summary>
    /// Writes seconds as H:MM:SS, padding minutes and seconds to two digits but not hours: 3725
    /// gives 3725 % 60 = 5 and 3725 % 3600 / 60 = 2, so "1:02:05". Zero or less clears the text,
    /// which is how practice sessions and finished exams show no time.
    /// </summary>
    private void setTimerText(float leftTime)
    {
        if (leftTime > 0)
        {
            if ((int)(leftTime % 60) < 10)
            {
                if ((int)(leftTime % 3600 / 60) < 10)
                {
                    Timer.GetComponent<Text>().text = (int)(leftTime / 3600) + ":" + "0" + (int)(leftTime % 3600 / 60) + ":" + "0" + (int)(leftTime % 60);
                }
                else
                {
                    Timer.GetComponent<Text>().text = (int)(leftTime / 3600) + ":" + (int)(leftTime % 3600 / 60) + ":" + "0" + (int)(leftTime % 60);
                }
            }
            else
            {
                if ((int)(leftTime % 3600 / 60) < 10)
                {
                    Timer.GetComponent<Text>().text = (int)(leftTime / 3600) + ":" + "0" + (int)(leftTime % 3600 / 60) + ":" + (int)(leftTime % 60);
                }
                else
                {
                    Timer.GetComponent<Text>().text = (int)(leftTime / 3600) + ":" + (int)(leftTime % 3600 / 60) + ":" + (int)(leftTime % 60);
                }
            }
        }
        else
        {
            Timer.GetComponent<Text>().text = string.Empty;
        }
    }

    /// <summary>
    /// Counts down only for an unevaluated session whose startFileName contains "Exam", which
    /// covers both "NewExam" and saved exam files, and only after the start message is dismissed.
    /// </summary>
    void Update()
    {
        if (IsEvaluated == false)
        {
            if (Settings.control.startFileName.Contains("Exam") && Settings.control.isExamStart == true)
            {
                if (leftTime > 0)
                {
                    // Clamped at 0 so the time written by Save never goes negative.
                    leftTime -= Time.deltaTime;
                }
                else
                {
                    leftTime = 0;
                }

                if (leftTime > 0)
                {
                    setTimerText(leftTime);
                }
                else if (leftTime <= 0 && canvasQuestion.activeSelf && IsOptionChecked)
                {
                    setTimerText(leftTime);
                    Review();
                    Msg_TimeUp.SetActive(true);
                }
            }
        }
        else
        {
            // After evaluation the timer stays blank, and zero is the time that gets saved.
            leftTime = 0;
            setTimerText(leftTime);
        }
       
    }

    /// <summary>
    /// Handler for the start message of a new exam; until it runs isExamStart is false and Update
    /// does not count down.
    /// </summary>
    public void examStart()
    {
        Settings.control.isExamStart = true;
        Msg_ExamStart.SetActive(false);
    }

    /// <summary>
    /// Moves the objects named "UI" and "UI2" up by 300 units; HideTitleUI moves them down by the
    /// same amount, so calls must pair up or the panels drift.
    /// </summary>
    public void showTitleUI() {

        Vector2 localPosition;
        localPosition = GameObject.Find("UI").GetComponent<RectTransform>().localPosition;
        localPosition.y += 300;
        GameObject.Find("UI").GetComponent<RectTransform>().localPosition = localPosition;

        Vector2 localPosition1;
        localPosition1 = GameObject.Find("UI2").GetComponent<RectTransform>().localPosition;
        localPosition1.y += 300;
        GameObject.Find("UI2").GetComponent<RectTransform>().localPosition = localPosition1;
    }

    public void HideTitleUI()
    {
        Vector2 localPosition;
        localPosition = GameObject.Find("UI").GetComponent<RectTransform>().localPosition;
        localPosition.y -= 300;
        GameObject.Find("UI").GetComponent<RectTransform>().localPosition = localPosition;

        Vector2 localPosition1;
        localPosition1 = GameObject.Find("UI2").GetComponent<RectTransform>().localPosition;
        localPosition1.y -= 300;
        GameObject.Find("UI2").GetComponent<RectTransform>().localPosition = localPosition1;
    }

    /// <summary>
    /// Rebuilds the page for the slider's current value. Saving comes first and reads the old page,
    /// still on screen, before currentQuestion changes; it is skipped when nothing was clicked or
    /// when coming back from review, where Review had already saved.
    /// </summary>
    public void changePage()
    {
        Debug.Log("Change Page");
        isShowAnswer = false;
        AnswerButton.GetComponentInChildren<Text>(true).text = "Show Answeer";
        if (IsBackFromReview == false && HasClickOption == true)
        {
            saveUserAnswer();
        }       
        IsBackFromReview = false;
        HasClickOption = false;
        // Rounded because the slider's value is a float.
        currentQuestion = (int)Math.Round(pageProcess.value);

        getQuestionData();
        StartCoroutine(checkOption());
        StartCoroutine(ReLayout());
        StartCoroutine(checkIsEvaluted());
        // Scrolls the question panel back to the top for the new page.
        GameObject.Find("PanelQuestion").GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
    }

    /// <summary>
    /// Only moves the slider; building the page is left to changePage, which reads the slider's
    /// value.
    /// </summary>
    public void back()
    {
        if (currentQuestion > 1)
        {
            pageProcess.value -= 1;
        }
    }

    /// <summary>
    /// The ad check uses the question being left, so an interstitial shows when leaving question
    /// 10, 20, 30 and so on; on the last question the page does not move but the check and banner
    /// steps still run.
    /// </summary>
    public void forward()
    {
        if (currentQuestion % 10 == 0) {
            AdControl.control.showGoogleAd();
        }

        if (currentQuestion < QuestionsCount)
        {
            pageProcess.value += 1;
        }

        // The banner's height may have changed, so the buttons are placed again.
        AdControl.control.bannerView.Show();
        setNavPosition();

    }

    /// <summary>
    /// Unlike changePage, saves without checking HasClickOption, and builds the page itself after
    /// moving the slider.
    /// </summary>
    public void first()
    {
        isShowAnswer = false;
        AnswerButton.GetComponentInChildren<Text>(true).text = "Show Answeer";
        saveUserAnswer();     
        pageProcess.value = 1;
        getQuestionData();
        StartCoroutine(checkOption());
        StartCoroutine(ReLayout());
        StartCoroutine(checkIsEvaluted());
    }

    /// <summary>
    /// Same steps as first, jumping to QuestionsCount.
    /// </summary>
    public void last()
    {
        isShowAnswer = false;
        AnswerButton.GetComponentInChildren<Text>(true).text = "Show Answeer";
        saveUserAnswer();
        pageProcess.value = QuestionsCount;
        getQuestionData();
        StartCoroutine(checkOption());
        StartCoroutine(ReLayout());
        StartCoroutine(checkIsEvaluted());

    }

    /// <summary>
    /// Shows the question page for currentQuestion again; IsBackFromReview stops the next
    /// changePage from saving over the answer Review stored, and checkIsEvaluted reveals the
    /// answers if the exam was evaluated during review.
    /// </summary>
    public void backFromReview()
    {
        canvasQuestion.SetActive(true);
        canvasNavButton.SetActive(true);
        EvaluateButton.SetActive(false);
        ExamResultText.SetActive(false);
        ReviewTitle.SetActive(false);
        IsBackFromReview = true;
        pageProcess.value = currentQuestion;
        StartCoroutine(checkIsEvaluted());
    }

    /// <summary>
    /// Switches between showAnswer and hideAnswer; every page change resets isShowAnswer to false,
    /// so the button starts at "Show" again.
    /// </summary>
    public void answerButton()
    {
        if (isShowAnswer == false)
        {
            isShowAnswer = true;
            showAnswer();
            AnswerButton.GetComponentInChildren<Text>().text = "Hide Answeer";
        }
        else
        {
            isShowAnswer = false;
            hideAnswer();
            AnswerButton.GetComponentInChildren<Text>().text = "Show Answeer";
        }
    }

    /// <summary>
    /// Copies the on-page Mark toggle into markQuestions and into the review row's toggle so both
    /// views agree; markQuestions reaches disk on the next Save.
    /// </summary>
    public void mark()
    {
        control.markQuestions[control.currentQuestion - 1] = GameObject.Find("Mark").GetComponent<Toggle>().isOn;
        ReviewItemObjects[control.currentQuestion -1].GetComponentInChildren<Toggle>().isOn = GameObject.Find("Mark").GetComponent<Toggle>().isOn;
    }

    /// <summary>
    /// Removes what showAnswer added and turns the correct options' text back to black.
    /// </summary>
    public void hideAnswer()
    {
        GameObject[] answerObjects = GameObject.FindGameObjectsWithTag("answer");
        foreach (GameObject answerObject in answerObjects)
        {
            Destroy(answerObject);
        }

        GameObject[] answerImageObjects = GameObject.FindGameObjectsWithTag("AnswerImage");
        foreach (GameObject answerImageObject in answerImageObjects)
        {
            Destroy(answerImageObject);
        }

        GameObject[] answerResultObjects = GameObject.FindGameObjectsWithTag("answerResult");
        foreach (GameObject answerResultObject in answerResultObjects)
        {
            Destroy(answerResultObject);
        }

        if (IsDragQuestion == false)
        {
            // Each answer letter maps to its option object by its code minus 65: for "BD", 'B' is
            // 66 and 'D' is 68, so Answer1 and Answer3. Drag questions have no option objects and
            // are skipped.
            char[] stringArray = CurrentAnswer.ToCharArray();

            for (int i = 0; i < stringArray.Length; i++)
            {
                int t = stringArray[i];
                if (CurrentAnswer.Contains(stringArray[i].ToString()))
                {
                    GameObject.Find("Answer" + (t - 65).ToString()).GetComponentInChildren<Text>().color = Color.black;
                }
            }
        }

        StartCoroutine(ReLayout());

    }

    /// <summary>
    /// Clears any earlier answer display, grades the on-screen answer, then adds a check or cross
    /// image, the answer line and the explanation split into text and images, and colours the
    /// correct options blue. The grade uses UserAnswer freshly read from the page, not the stored
    /// UserAnswers entry.
    /// </summary>
    public void showAnswer()
    {
       
        GameObject[] answerObjects = GameObject.FindGameObjectsWithTag("answer");
        foreach (GameObject answerObject in answerObjects)
        {
            Destroy(answerObject);
        }

        GameObject[] answerImageObjects = GameObject.FindGameObjectsWithTag("AnswerImage");
        foreach (GameObject answerImageObject in answerImageObjects)
        {
            Destroy(answerImageObject);
        }

        GameObject[] answerResultObjects = GameObject.FindGameObjectsWithTag("answerResult");
        foreach (GameObject answerResultObject in answerResultObjects)
        {
            Destroy(answerResultObject);
        }

        if (IsDragQuestion == true)
        {
            checkDragAnswer();
            GameObject answerResult=null;
            Debug.Log("CurrentAnswer:" + CurrentAnswer);
            Debug.Log("UserAnswer" + UserAnswer);
            if (checkIfAnswerCorrect(UserAnswer, CurrentAnswer))
            {
                answerResult = Instantiate(prefabImageCheck);               
            }
            else
            {
                answerResult = Instantiate(prefabImageX);
            }
            answerResult.transform.SetParent(ParentPanel, false);
            

            // For drag questions the answer line carries only the label, no letters.
            GameObject answerItem = Instantiate(prefabTextAnswer);
            answerItem.transform.SetParent(ParentPanel, false);
            answerItem.GetComponent<Text>().text = "Answer :";
            answerItem.GetComponent<Text>().fontSize = Settings.control.fontSize;
        }
        else
        {
            checkUserAnswer();
            GameObject answerResult=null;
            if (checkIfAnswerCorrect(UserAnswer, CurrentAnswer))
            {
                answerResult = Instantiate(prefabImageCheck);               
            }
            else
            {
               answerResult = Instantiate(prefabImageX);
            }
            answerResult.transform.SetParent(ParentPanel, false);

            GameObject answerItem = Instantiate(prefabTextAnswer);
            answerItem.transform.SetParent(ParentPanel, false);
            answerItem.GetComponent<Text>().text = "Answer :" + CurrentAnswer;
            answerItem.GetComponent<Text>().fontSize = Settings.control.fontSize;
        }

        // checkAnswerImageExist returns false on every path, so this empty loop amounts to one
        // call that fills itemList with text pieces and image tokens in reading order.
        List<string> itemList = new List<string>();
        while (checkAnswerImageExist(CurrentExplanation, itemList))
        { }


        for (int i = 0; i < itemList.Count; i++)
        {
            // Image tokens are the pieces containing "{Q" followed by the current bank question
            // number.
            if (itemList[i].Contains("{Q" + selectQuestions[currentQuestion - 1].ToString()))
            {
                GameObject prefabItem = Instantiate(prefabImageAnswer);
                prefabItem.transform.SetParent(ParentPanel, false);
                // The sprite name is the token minus its first and last characters: for question
                // 12 the token is 8 characters starting "{Q12", and the name is the 6 after the
                // brace.
                prefabItem.GetComponent<Image>().sprite = Resources.Load<Sprite>(itemList[i].Substring(1, selectQuestions[currentQuestion - 1].ToString().Length + 4));
                prefabItem.GetComponent<Image>().SetNativeSize();

                // Height-to-width ratio after SetNativeSize. Images taller than 1920:1080 are
                // capped at 1300 high, others are set 980 wide: a 500x1000 image (ratio 2) becomes
                // 650x1300, a 1000x500 image (ratio 0.5) becomes 980x490.
                float resolution = prefabItem.GetComponent<RectTransform>().rect.height / prefabItem.GetComponent<RectTransform>().rect.width;
                if (resolution > (1920f / 1080f))
                {
                    prefabItem.GetComponent<RectTransform>().sizeDelta = new Vector2((int)(1300f / resolution), 1300f);
                }
                else
                {
                    prefabItem.GetComponent<RectTransform>().sizeDelta = new Vector2(980f, (int)(980f * resolution));
                }

            }
            else
            {
                GameObject prefabItem = Instantiate(prefabTextAnswer);
                prefabItem.transform.SetParent(ParentPanel, false);
                prefabItem.GetComponent<Text>().text = itemList[i].TrimStart().TrimEnd();
                prefabItem.GetComponent<Text>().fontSize = Settings.control.fontSize;
            }
        }


        if (IsDragQuestion == false)
        {
            char[] stringArray = CurrentAnswer.ToCharArray();

            for (int i = 0; i < stringArray.Length; i++)
            {
                int t = stringArray[i];
                if (CurrentAnswer.Contains(stringArray[i].ToString()))
                {
                    // Correct options turn blue here; hideAnswer sets them back to black.
                    GameObject.Find("Answer" + (t - 65).ToString()).GetComponentInChildren<Text>().color = new Color(0f, 0.48f, 1f);
                }
            }
        }

        // The panel's contents changed, so the layout is redone after the coroutine's delay.
        StartCoroutine(ReLayout());

    }

    /// <summary>
    /// Splits checkString around image tokens of the current bank question and appends the pieces
    /// to saveList in order: non-blank text before a token, the token itself, then it recurses on
    /// the rest. Question tokens are 5 characters plus the number's digits long, so for question 7
    /// that is 6 characters starting "{Q7". Blank pieces are dropped, and the method returns false
    /// on every path, the recursion's last call included.
    /// </summary>
    public bool checkImageExist(string checkString, List<string> saveList)
    {
        if (checkString.Contains("{Q" + selectQuestions[currentQuestion - 1].ToString()))
        {
            string first = checkString.Substring(0, checkString.IndexOf("{Q" + selectQuestions[currentQuestion - 1].ToString()));
            // The rest starts just past the token, so the recursion ends once no token remains.
            string rest = checkString.Substring(checkString.IndexOf("{Q" + selectQuestions[currentQuestion - 1].ToString()) + selectQuestions[currentQuestion - 1].ToString().Length + 5);

            if (first.TrimEnd().TrimStart().Length > 0)
            {
                saveList.Add(first);
            }

            saveList.Add(checkString.Substring(checkString.IndexOf("{Q" + selectQuestions[currentQuestion - 1].ToString()), selectQuestions[currentQuestion - 1].ToString().Length + 5));
            return checkImageExist(rest, saveList);
        }
        else
        {
            if (checkString.TrimEnd().TrimStart().Length > 0)
            {
                saveList.Add(checkString);
            }

            return false;
        }
    }

    /// <summary>
    /// Same splitting as checkImageExist, but explanation tokens are one character longer: 6 plus
    /// the number's digits.
    /// </summary>
    public bool checkAnswerImageExist(string checkString, List<string> saveList)
    {
        if (checkString.Contains("{Q" + selectQuestions[currentQuestion - 1].ToString()))
        {
            string first = checkString.Substring(0, checkString.IndexOf("{Q" + selectQuestions[currentQuestion - 1].ToString()));
            string rest = checkString.Substring(checkString.IndexOf("{Q" + selectQuestions[currentQuestion - 1].ToString()) + selectQuestions[currentQuestion - 1].ToString().Length + 6);

            if (first.TrimEnd().TrimStart().Length > 0)
            {
                saveList.Add(first);
            }

            saveList.Add(checkString.Substring(checkString.IndexOf("{Q" + selectQuestions[currentQuestion - 1].ToString()), selectQuestions[currentQuestion - 1].ToString().Length + 6));
            return checkAnswerImageExist(rest, saveList);
        }
        else
        {
            if (checkString.TrimEnd().TrimStart().Length > 0)
            {
                saveList.Add(checkString);
            }

            return false;
        }
    }

    /// <summary>
    /// Builds the page for currentQuestion. It finds the line containing "Question No : " plus the
    /// bank number, then reads the following lines into three parts: the question text until a line
    /// containing "A. ", the option lines until a line containing "Answer : ", and, after skipping
    /// that line, the explanation until the next "Question No". The correct answer comes from
    /// selectAnswers, not from the bank's answer line.
    /// </summary>
    public void getQuestionData()
    {
        // The page label uses the session position, while the lookup uses the bank number from
        // selectQuestions.
        CurrentQuestinData = "Q" + (currentQuestion) + ". ";
        CurrentAnswerList = string.Empty;
        CurrentAnswer = string.Empty;
        CurrentExplanation = string.Empty;
        IsDragQuestion = false;
        for (int i = 0; i < ExamDatabyLine.Length; i++)
        {
            if (ExamDatabyLine[i].Contains("Question No : " + selectQuestions[currentQuestion - 1].ToString()))
            {
                // The loops read ExamDatabyLine[i + 1], so i stays on the last line consumed and
                // each following loop picks up right after it.
                for (; ExamDatabyLine[i + 1].Contains("A. ") == false; i++)
                {
                    CurrentQuestinData += ExamDatabyLine[i + 1] + '\n';
                }

                for (; ExamDatabyLine[i + 1].Contains("Answer : ") == false; i++)
                {
                    CurrentAnswerList += ExamDatabyLine[i + 1] + '\n';
                }

                // Steps over the "Answer : " line so it lands in neither the options nor the
                // explanation.
                i++;
                for (; ExamDatabyLine[i + 1].Contains("Question No") == false; i++)
                {
                    CurrentExplanation += ExamDatabyLine[i + 1] + '\n';
                }
                break;
            }
        }

        CurrentExplanation = CurrentExplanation.TrimStart().TrimEnd();

        CurrentAnswer = selectAnswers[currentQuestion - 1];
        QuestionNo.text = "Q" + (currentQuestion) + ".";

        // Trim removes the trailing '\n' added to each line, so no empty last option is created.
        CurrentAnswerListbyLine = CurrentAnswerList.Trim().Split(new char[] { '\n' });


        // Destroy takes effect at the end of the frame, so the old page's objects still exist for
        // the rest of this call; the coroutines started after this method wait before looking
        // objects up, so they find only the new ones.
        GameObject[] toggleObjects = GameObject.FindGameObjectsWithTag("toggle");
        foreach (GameObject toggleObject in toggleObjects)
        {
            Destroy(toggleObject);
        }

        GameObject[] answerObjects = GameObject.FindGameObjectsWithTag("answer");
        foreach (GameObject answerObject in answerObjects)
        {
            Destroy(answerObject);
        }

        GameObject[] answerResultObjects = GameObject.FindGameObjectsWithTag("answerResult");
        foreach (GameObject answerResultObject in answerResultObjects)
        {
            Destroy(answerResultObject);
        }

        GameObject[] textObjects = GameObject.FindGameObjectsWithTag("text");
        foreach (GameObject textObject in textObjects)
        {
            Destroy(textObject);
        }


        GameObject[] questionImageObjects = GameObject.FindGameObjectsWithTag("QuestionImage");
        foreach (GameObject questionImageObject in questionImageObjects)
        {
            Destroy(questionImageObject);
        }

        GameObject[] answerImageObjects = GameObject.FindGameObjectsWithTag("AnswerImage");
        foreach (GameObject answerImageObject in answerImageObjects)
        {
            Destroy(answerImageObject);
        }

        GameObject[] dragQuestionObjects = GameObject.FindGameObjectsWithTag("DragQuestion");
        foreach (GameObject dragQuestionObject in dragQuestionObjects)
        {
            Destroy(dragQuestionObject);
        }

        GameObject[] dragAnswersObjects = GameObject.FindGameObjectsWithTag("DragAnswers");
        foreach (GameObject dragAnswersObject in dragAnswersObjects)
        {
            Destroy(dragAnswersObject);
        }

        // Same single-call pattern as in showAnswer: the question text is split into text blocks
        // and image tokens.
        List<string> itemList = new List<string>();
        while (checkImageExist(CurrentQuestinData, itemList))
        { }
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].Contains("{Q" + selectQuestions[currentQuestion - 1].ToString()))
            {
                GameObject prefabItem = Instantiate(prefabImageQuestion);
                
                prefabItem.transform.SetParent(ParentPanel, false);
                // Question image names are the token minus its first and last characters, one
                // character shorter than in explanations because question tokens are 5 plus digits
                // long.
                prefabItem.GetComponent<Image>().sprite = Resources.Load<Sprite>(itemList[i].Substring(1, selectQuestions[currentQuestion - 1].ToString().Length + 3));
                prefabItem.GetComponent<Image>().SetNativeSize();

                float resolution = prefabItem.GetComponent<RectTransform>().rect.height / prefabItem.GetComponent<RectTransform>().rect.width;
                if (resolution > (1920f / 1080f))
                {
                    prefabItem.GetComponent<RectTransform>().sizeDelta = new Vector2((int)(1300f / resolution), 1300f);
                }
                else
                {
                    prefabItem.GetComponent<RectTransform>().sizeDelta = new Vector2(980f, (int)(980f * resolution));
                }
            }
            else
            {
                GameObject prefabItem = Instantiate(prefabTextQuestion);
                prefabItem.transform.SetParent(ParentPanel, false);
                prefabItem.GetComponent<Text>().text = itemList[i].TrimStart().TrimEnd();
                prefabItem.GetComponent<Text>().fontSize = Settings.control.fontSize;
            }

        }

        // A first option line of exactly "A. Drag" marks a drag question; its layout comes from
        // two prefabs named after the bank number, for question 12 "Prefabs/Q12_DragQuestion" and
        // "Prefabs/Q12_DragAnswers".
        if (CurrentAnswerListbyLine[0] == "A. Drag")
        {
            Debug.Log("IsDragQuestion:true");
            IsDragQuestion = true;
            HasClickOption = false;

            GameObject DragQuestion = Instantiate(Resources.Load("Prefabs/Q" + selectQuestions[currentQuestion - 1] + "_DragQuestion") as GameObject);
            DragQuestion.transform.SetParent(ParentPanel, false);
            DragQuestion.name = "DragQuestion";

            GameObject DragAnswers = Instantiate(Resources.Load("Prefabs/Q" + selectQuestions[currentQuestion - 1] + "_DragAnswers") as GameObject);
            DragAnswers.transform.SetParent(ParentPanel, false);
            // The fixed name lets checkOption find the drag items with
            // GameObject.Find("DragAnswers").
            DragAnswers.name = "DragAnswers";
        }
        else
        {
            IsDragQuestion = false;
            HasClickOption = false;

            for (int i = 0; i < CurrentAnswerListbyLine.Length; i++)
            {
                GameObject prefabItem = null;
                // A correct answer of more than one letter gives checkboxes; a single letter gives
                // radio buttons joined in togGroup so only one stays on.
                if (CurrentAnswer.Length > 1)
                {
                    prefabItem = Instantiate(prefabToggle);
                }
                else
                {
                    prefabItem = Instantiate(prefabRadio);
                    prefabItem.GetComponent<Toggle>().group = togGroup;
                }

                prefabItem.transform.SetParent(ParentPanel, false);
                // The names Answer0, Answer1 and so on link option letters to objects for
                // checkOption, checkUserAnswer and the answer colouring.
                prefabItem.name = "Answer" + i;
                prefabItem.GetComponentInChildren<Text>().text = CurrentAnswerListbyLine[i];
                prefabItem.GetComponentInChildren<Text>().fontSize = Settings.control.fontSize;
            }

            GameObject[] OptionBackgrounds = GameObject.FindGameObjectsWithTag("OptionBackground");
            foreach (GameObject OptionBackground in OptionBackgrounds)
            {
                // Option boxes scale with font size: at 40 they are 52 by 52 and sit 20 units
                // down.
                OptionBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(Settings.control.fontSize * 1.3f, Settings.control.fontSize * 1.3f);
                OptionBackground.GetComponent<RectTransform>().anchoredPosition = new Vector2(OptionBackground.GetComponent<RectTransform>().anchoredPosition.x, Settings.control.fontSize * -0.5f);
            }

            GameObject[] Checkmarks = GameObject.FindGameObjectsWithTag("Checkmark");
            foreach (GameObject Checkmark in Checkmarks)
            {
                Checkmark.GetComponent<RectTransform>().sizeDelta = new Vector2(Settings.control.fontSize * 1.3f, Settings.control.fontSize * 1.3f);
            }
        }
        

        
    }

    /// <summary>
    /// Saves, flags which kind of session the start scene is returning from, removes the banner and
    /// loads "start". The interstitial shows when leaving on a question number divisible by 5.
    /// </summary>
    public void GoToStart()
    {
        if (currentQuestion % 5 == 0)
        {
            AdControl.control.showGoogleAd();
        }

        saveUserAnswer();
        if (Settings.control.startFileName.Contains("Practice"))
        {
            Settings.control.isFromPractice = true;
        }
        else if (Settings.control.startFileName.Contains("Exam"))
        {
            Settings.control.isFromExam = true;
        }

   
        AdControl.control.RemoveBannerAD();
        SceneManager.LoadScene("start");
    }

    /// <summary>
    /// Same return as GoToStart but without saving, so the on-screen answer and changes since the
    /// last save are not written, and the banner is not removed here.
    /// </summary>
    public void GoToStartNoSave()
    {
        if (currentQuestion % 5 == 0)
        {
            AdControl.control.showGoogleAd();
        }


        if (Settings.control.startFileName.Contains("Practice"))
        {
            Settings.control.isFromPractice = true;
        }
        else if (Settings.control.startFileName.Contains("Exam"))
        {
            Settings.control.isFromExam = true;
        }
        SceneManager.LoadScene("start");
    }

    public void OpenSettings()
    {
        if (IsSettingOpen == false)
        {

            GameSettings.SetActive(true);
            IsSettingOpen = true;
        }
        else
        {
            GameSettings.SetActive(false);
            IsSettingOpen = false;
        }
    }

    /// <summary>
    /// Runs only while an object named FontSizeSlider exists, and applies the rounded slider value
    /// to every text, answer and option on the page plus the option boxes, using the same 1.3 and
    /// -0.5 factors as getQuestionData. The size is kept in Settings.control.fontSize, which later
    /// pages read.
    /// </summary>
    public void setFontSize()
    {
        if (GameObject.Find("FontSizeSlider") != null) {
            Settings.control.fontSize = (int)Math.Round(GameObject.Find("FontSizeSlider").GetComponent<Slider>().value);

            GameObject[] textObjects = GameObject.FindGameObjectsWithTag("text");
            foreach (GameObject textObject in textObjects)
            {
                textObject.GetComponent<Text>().fontSize = Settings.control.fontSize;
            }

            GameObject[] answerObjects = GameObject.FindGameObjectsWithTag("answer");
            foreach (GameObject answerObject in answerObjects)
            {
                answerObject.GetComponent<Text>().fontSize = Settings.control.fontSize;
            }

            GameObject[] toggleObjects = GameObject.FindGameObjectsWithTag("toggle");
            foreach (GameObject toggleObject in toggleObjects)
            {
                toggleObject.GetComponentInChildren<Text>().fontSize = Settings.control.fontSize;
            }

            GameObject[] OptionBackgrounds = GameObject.FindGameObjectsWithTag("OptionBackground");
            foreach (GameObject OptionBackground in OptionBackgrounds)
            {
                OptionBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(Settings.control.fontSize * 1.3f, Settings.control.fontSize * 1.3f);
                OptionBackground.GetComponent<RectTransform>().anchoredPosition = new Vector2(OptionBackground.GetComponent<RectTransform>().anchoredPosition.x, Settings.control.fontSize*-0.5f);
            }

            GameObject[] Checkmarks = GameObject.FindGameObjectsWithTag("Checkmark");
            foreach (GameObject Checkmark in Checkmarks) {
                Checkmark.GetComponent<RectTransform>().sizeDelta = new Vector2(Settings.control.fontSize * 1.3f, Settings.control.fontSize * 1.3f);
            }
        }
        
    }

    /// <summary>
    /// After 0.1 s, once the new page exists, an evaluated session shows its answers and the button
    /// offers to hide them.
    /// </summary>
    IEnumerator checkIsEvaluted()
    {
        yield return new WaitForSeconds(0.1f);
        if (IsEvaluated == true)
        {
            isShowAnswer = true;
            showAnswer();
            AnswerButton.GetComponentInChildren<Text>(true).text = "Hide Answeer";
        }
    }

    /// <summary>
    /// Puts the stored answer and mark of currentQuestion back on the page. It waits first so that
    /// GameObject.Find sees the new page's objects instead of old ones still pending destruction.
    /// </summary>
    IEnumerator checkOption()
    {
        IsOptionChecked = false;
        yield return new WaitForSeconds(0.001f);
        if (IsDragQuestion == true)
        {
            Debug.Log("Setup Drag Option");

            Debug.Log("User Answers:" + control.UserAnswers[control.currentQuestion - 1]);
            // Each non-space character at position i names the drag item to move into "Field (i)":
            // "C A" puts item C in Field (0), leaves Field (1) empty and puts item A in Field (2).
            // Matching is one character at a time, so item names must be single characters for a
            // saved answer to come back.
            char[] userAnswerArray = control.UserAnswers[control.currentQuestion - 1].ToCharArray();
            for (int i = 0; i < userAnswerArray.Length; i++)
            {
                if (userAnswerArray[i] != ' ')
                {
                    Transform targetField = GameObject.Find("Field (" + i + ")").GetComponent<Transform>();
                    GameObject targetItem = null;
                    DragAndDropItem[] items = GameObject.Find("DragAnswers").GetComponentsInChildren<DragAndDropItem>();
                    foreach (DragAndDropItem item in items)
                    {
                        if (item.gameObject.name == userAnswerArray[i].ToString())
                        {
                            targetItem = item.gameObject;
                        }
                    }
                    targetItem.transform.SetParent(targetField, false);
                }
            }
        }
        else
        {

            if (control.UserAnswers[control.currentQuestion - 1] != string.Empty)
            {
                for (int i = 0; i < CurrentAnswerListbyLine.Length; i++)
                {
                    // Option index i maps to letter i + 65, so index 2 is 'C'; a stored "AC" turns
                    // on Answer0 and Answer2.
                    char t = (char)(i + 65);
                    if (control.UserAnswers[control.currentQuestion - 1].Contains(t.ToString()))
                    {
                        GameObject.Find("Answer" + i).GetComponent<Toggle>().isOn = true;
                    }
                }
            }
            // Cleared after restoring, so the restored choices alone do not count as a click for
            // changePage.
            HasClickOption = false;
        }

        if (control.markQuestions[control.currentQuestion - 1] == true)
        {
            GameObject.Find("Mark").GetComponent<Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("Mark").GetComponent<Toggle>().isOn = false;
        }
        // Lets Update's time-up check go ahead.
        IsOptionChecked = true;
    }

    /// <summary>
    /// Reads the option toggles into letters in option order, so ticking C and then A still gives
    /// "AC", and writes the result into the review row's answer text. It sets UserAnswer only;
    /// saveUserAnswer copies it into UserAnswers.
    /// </summary>
    public void checkUserAnswer()
    {
        Debug.Log("Check User Answer");
        UserAnswer = string.Empty;
        for (int i = 0; i < CurrentAnswerListbyLine.Length; i++)
        {
            if ((GameObject.Find("Answer" + i) != null) && (GameObject.Find("Answer" + i).GetComponent<Toggle>().isOn == true))
            {
                int t = i + 65;
                UserAnswer += ((char)t).ToString();
            }
        }

        Text[] texts = ReviewItemObjects[control.currentQuestion - 1].GetComponentsInChildren<Text>();
        texts[1].text = UserAnswer;
    }

    /// <summary>
    /// Reads one entry per drop field, counted by the DragField tag and looked up as "Field (0)",
    /// "Field (1)" and so on. GetComponentsInChildren includes the field itself at index 0, so more
    /// than one RectTransform means an item sits there, and index 1 is that item, whose name is
    /// appended; an empty field adds a space.
    /// </summary>
    public void checkDragAnswer()
    {
        Debug.Log("Check Drag Answer");
        UserAnswer = string.Empty;
        GameObject[] fields = GameObject.FindGameObjectsWithTag("DragField");
        Debug.Log("Length:" + fields.Length);
        for (int i = 0; i < fields.Length; i++)
        {
            if (GameObject.Find("Field (" + i + ")").GetComponentsInChildren<RectTransform>().Length > 1)
            {
                UserAnswer += GameObject.Find("Field (" + i + ")").GetComponentsInChildren<RectTransform>()[1].name;
            }
            else
            {
                UserAnswer += " ";
            }
        }

        Text[] texts = ReviewItemObjects[control.currentQuestion - 1].GetComponentsInChildren<Text>();
        texts[1].text = UserAnswer;
    }


    /// <summary>
    /// Reads the page into UserAnswers only while the exam is unevaluated and the question page is
    /// showing; during review or after evaluation the stored answers stay as they are. The file is
    /// written in every case.
    /// </summary>
    public void saveUserAnswer()
    {
        Debug.Log("User Answer Before:" + UserAnswer);
        Debug.Log("Start Save User Answer");
        if (IsEvaluated == false && canvasQuestion.activeSelf)
        {
            if (IsDragQuestion == true)
            {
                Debug.Log("Run checkDragAnswer");
                checkDragAnswer();
            }
            else
            {
                Debug.Log("Run checkUserAnswer");
                checkUserAnswer();
            }
            Debug.Log("User Answer After:" + UserAnswer);
            control.UserAnswers[control.currentQuestion - 1] = UserAnswer;
        }
        Save(Settings.control.saveFileName);
    }

    public void ResetLayout()
    {
        StartCoroutine(ReLayout());
    }

    /// <summary>
    /// After 0.1 s, sets each option's height to its rendered line count times the font size, so 3
    /// lines at size 40 give 120.
    /// </summary>
    IEnumerator ReLayout()
    {
        yield return new WaitForSeconds(0.1f);
        GameObject[] toggleObjects = GameObject.FindGameObjectsWithTag("toggle");
        foreach (GameObject toggleObject in toggleObjects)
        {
            toggleObject.GetComponent<RectTransform>().sizeDelta = new Vector2(toggleObject.GetComponent<RectTransform>().sizeDelta.x, (toggleObject.GetComponentInChildren<Text>().cachedTextGenerator.lineCount) * Settings.control.fontSize);
        }

        // Switching the spacing between 60 and 61 on each call changes the layout group, so it
        // recalculates the content with the new option heights.
        if (GameObject.Find("ContentQuestion").GetComponent<VerticalLayoutGroup>().spacing == 60) {
            GameObject.Find("ContentQuestion").GetComponent<VerticalLayoutGroup>().spacing = 61;
        }
        else {
            GameObject.Find("ContentQuestion").GetComponent<VerticalLayoutGroup>().spacing = 60;
        }

        QuestionCount.text = currentQuestion + "/" + QuestionsCount;
    }

    /// <summary>
    /// Counts entries still equal to string.Empty; a drag answer of only spaces is not empty, so it
    /// counts as answered.
    /// </summary>
    public void countUnAnswer()
    {
        int count = 0;
        for (int i = 0; i < QuestionsCount; i++)
        {
            if (UserAnswers[i] == string.Empty)
            {
                count += 1;
            }
        }

        unAnsweredCountText.text = count.ToString();
    }

    /// <summary>
    /// Without a ':' the strings must match exactly, order included. With ':' the correct answer is
    /// split into groups and the user's answer, which has no colons, is cut into consecutive slices
    /// of the same lengths; each slice must contain every character of its group, in any order. For
    /// correct "AB:C" and user "BAC": slice "BA" holds A and B and slice "C" holds C, so the result
    /// is true. An empty user answer is false.
    /// </summary>
    public bool checkIfAnswerCorrect(string userAnswer, string correctAnswer)
    {
        if (correctAnswer.Contains(":"))
        {
            if (userAnswer == string.Empty)
            {
                return false;
            }

            //2019/10/13 發現多選題使用拉放類型時，第一列順序有差
            string[] correctAnswerMatch = correctAnswer.Split(':');
            int charToSplit = 0;
            for (int i = 0; i < correctAnswerMatch.Length; i++)
            {
                Debug.Log("User Answer Group " + i + ":" + userAnswer.Substring(charToSplit, correctAnswerMatch[i].Length));
                Debug.Log("Correct Answer Group " + i + ":" + correctAnswerMatch[i]);

                for (int j = 0; j < correctAnswerMatch[i].Length; j++)
                {
                    if (!userAnswer.Substring(charToSplit, correctAnswerMatch[i].Length).Contains(correctAnswerMatch[i][j].ToString()))
                    {
                        Debug.Log(userAnswer.Substring(charToSplit, correctAnswerMatch[i].Length) + " not contain " + correctAnswerMatch[i][j].ToString());
                        return false;
                    }
                    else
                    {
                        Debug.Log(userAnswer.Substring(charToSplit, correctAnswerMatch[i].Length) + " contain " + correctAnswerMatch[i][j].ToString());
                    }
                }
                // Moves to the start of the next slice.
                charToSplit += correctAnswerMatch[i].Length;
            }
            return true;            
        }
        else
        {
            if (userAnswer == correctAnswer)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Marks each review row "Correct" in green or shows the right answer in red, then scores as a
    /// percentage of QuestionsCount rounded to two places away from zero: 7 of 9 is 77.777...,
    /// shown as 77.78%.
    /// </summary>
    public void CountResult()
    {
        int count = 0;
        for (int i = 0; i < QuestionsCount; i++)
        {
            Text[] texts = ReviewItemObjects[i].GetComponentsInChildren<Text>();
            if (checkIfAnswerCorrect(UserAnswers[i], selectAnswers[i]))
            {
                texts[2].text = "Correct";
                texts[2].color = new Color(0.41f, 0.6f, 0.12f);
                count += 1;
            }
            else
            {
                texts[2].text = selectAnswers[i];
                texts[2].color = new Color(0.97f, 0.38f, 0.32f);
            }

        }

        double score = Math.Round(((float)count / (float)QuestionsCount) * 100, 2, MidpointRounding.AwayFromZero);
        Score.text = score + "%";
        ScoreMsg.text = score + "%";
        PassingScore.text = Math.Round(((float)Settings.control.PassScores / (float)Settings.control.TotalScores) * 100, 2, MidpointRounding.AwayFromZero) + "%";

        // The rounded score must be strictly above the pass percentage: with PassScores 700 of
        // TotalScores 1000 the threshold is 70, and a score of exactly 70 fails.
        if (score > ((float)Settings.control.PassScores / (float)Settings.control.TotalScores) * 100)
        {
            ExamResult.text = "Pass";
            ExamResult.color = new Color(0.41f, 0.6f, 0.12f);
            ExamResultMsg.text = "Pass";
            ExamResultMsg.color = new Color(0.41f, 0.6f, 0.12f);
        }
        else
        {
            ExamResult.text = "Fail";
            ExamResult.color = new Color(0.97f, 0.38f, 0.32f);
            ExamResultMsg.text = "Fail";
            ExamResultMsg.color = new Color(0.97f, 0.38f, 0.32f);
        }
    }

    /// <summary>
    /// Grades, then sets IsEvaluated so later saves leave the answers untouched and each page shows
    /// its answers; Save stores the evaluated state so a reload resumes in it.
    /// </summary>
    public void Evalute()
    {
        CountResult();
        IsEvaluated = true;
        Msg_TestResult.SetActive(true);
        EvaluateButton.SetActive(false);
        ExamResultText.SetActive(true);
        Save(Settings.control.saveFileName);
    }

    /// <summary>
    /// Builds QuestionsCount review rows from the loaded arrays, so Load must have run. The first
    /// Text child gets the row number and Text index 1 the stored answer; an evaluated session also
    /// gets its results filled in.
    /// </summary>
    public void CreateReviewItems()
    {
        ReviewItemObjects = new GameObject[QuestionsCount];
        for (int i = 0; i < QuestionsCount; i++)
        {
            GameObject prefabItem = Instantiate(prefabReviewItem);
            prefabItem.transform.SetParent(ParentPanelReview, false);
            prefabItem.name = "ReviewItem" + i;
            prefabItem.GetComponentInChildren<Text>().text = (i + 1) + ".";
            ReviewItemObjects[i] = prefabItem;

            Toggle tog = prefabItem.GetComponentInChildren<Toggle>();
            Text[] texts = prefabItem.GetComponentsInChildren<Text>();


            if (markQuestions[i] == true)
            {
                tog.isOn = true;
            }
            else
            {
                tog.isOn = false;
            }

            texts[1].text = UserAnswers[i];

        }

        if (IsEvaluated == true)
        {
            CountResult();
        }

    }

    /// <summary>
    /// Saves while canvasQuestion is still active, since saveUserAnswer reads the page only then,
    /// and hides the page afterwards. The Evaluate button appears only before grading.
    /// </summary>
    public void Review()
    {
        saveUserAnswer();
        canvasQuestion.SetActive(false);
        canvasNavButton.SetActive(false);
        ReviewTitle.SetActive(true);

        if (IsEvaluated)
        {
            EvaluateButton.SetActive(false);
            ExamResultText.SetActive(true);
        }
        else
        {
            EvaluateButton.SetActive(true);
            ExamResultText.SetActive(false);
        }

        // Scrolls the list near the current row: question 23 of 50 gives 1 - 20 / 50 = 0.6.
        float ReviewHeight = 1 - ((float)(currentQuestion - 3) / ((float)QuestionsCount));
        GameObject.Find("PanelReview").GetComponent<ScrollRect>().normalizedPosition = new Vector2(0.5f, ReviewHeight);
    }

    /// <summary>
    /// Shows a Resources sprite full screen, fitted to a 1920 by 1080 box. Wider images are rotated
    /// 90 degrees; taller or square ones stay upright.
    /// </summary>
    public void EnlargeImage(string imageName,float imageWidth, float imageHeight)
    {
        AdControl.control.bannerView.Hide();

        CurrentEnlargeImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(imageName);


        if (imageWidth > imageHeight)
        {
            // Landscape: a 1600x600 image (ratio 2.67, above 16:9) becomes 1920x720, while a
            // 1200x900 image becomes 1440x1080.
            if ((imageWidth / imageHeight) > (16f / 9f))
            {
                CurrentEnlargeImage.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, (int)(1920 * (imageHeight / imageWidth)));
                Debug.Log("Case 1");
            }
            else
            {
                CurrentEnlargeImage.GetComponent<RectTransform>().sizeDelta = new Vector2((1080 * imageWidth / imageHeight), 1080);
                Debug.Log("Case 2");
            }
            CurrentEnlargeImage.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 90);
        }
        else
        {
            // Portrait: 600x1600 (ratio 0.375, below 9:16) becomes 720x1920, 900x1200 becomes
            // 1080x1440, and a square image becomes 1080x1080.
            if ((imageWidth / imageHeight) < (9f / 16f))
            {
                CurrentEnlargeImage.GetComponent<RectTransform>().sizeDelta = new Vector2((int)(1920 * (imageWidth / imageHeight)), 1920);
                Debug.Log("Case 3");
            }
            else
            {
                CurrentEnlargeImage.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, (int)(1080 * (imageHeight / imageWidth)));
                Debug.Log("Case 4");
            }
            CurrentEnlargeImage.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
        }

        EnlargeImagePanel.SetActive(true);
        ImageUI.SetActive(true);
    }

    /// <summary>
    /// Resets the scale changed by ZoomInImage and ZoomOutImage, so the next image opens at scale
    /// 1.
    /// </summary>
    public void CloseImage()
    {
        EnlargeImagePanel.SetActive(false);
        ImageUI.SetActive(false);
        CurrentEnlargeImage.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Each step adds 0.1 to the x and y scale of the object named EnlargeImage; ZoomOutImage takes
    /// the same step away.
    /// </summary>
    public void ZoomInImage()
    {
        RectTransform rectTransform = GameObject.Find("EnlargeImage").GetComponent<RectTransform>();
        rectTransform.localScale = rectTransform.localScale + new Vector3(0.1f, 0.1f, 0);
    }

    public void ZoomOutImage()
    {
        RectTransform rectTransform = GameObject.Find("EnlargeImage").GetComponent<RectTransform>();
        rectTransform.localScale = rectTransform.localScale - new Vector3(0.1f, 0.1f, 0);
    }


    /// <summary>
    /// Writes the whole session state to persistentDataPath/fileName, replacing any file of that
    /// name. The bank's text is not stored; it is read again from Resources on each start.
    /// </summary>
    public void Save(string fileName)
    {
        BinaryFormatter bf = new BinaryFormatter();

        FileStream file = File.Create(Application.persistentDataPath + "/" + fileName);
        ExamData data = new ExamData();

        data.currentQuestion = currentQuestion;
        data.UserAnswers = UserAnswers;
        data.markQuestions = markQuestions;
        data.IsEvaluated = IsEvaluated;
        data.selectQuestions = selectQuestions;
        data.selectAnswers = selectAnswers;
        data.leftTime = leftTime;

        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Restores a saved session when the file exists. Otherwise it starts a new one: all answers
    /// empty and unmarked, practice with bank questions 1..N in order and no time, a new exam with
    /// a random set and the full exam time. The new session is saved at once under the next free
    /// number, and saveFileName switches to it.
    /// </summary>
    public void Load(string fileName)
    {
        if (File.Exists(Application.persistentDataPath + "/" + fileName))
        {
            Debug.Log("Exist Save File");
            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits which types Deserialize will build; any other type named in the
            // file makes it throw SerializationException.
            bf.Binder = new ExamDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open);
            ExamData data = (ExamData)bf.Deserialize(file);

            currentQuestion = data.currentQuestion;
            UserAnswers = data.UserAnswers;
            markQuestions = data.markQuestions;
            IsEvaluated = data.IsEvaluated;
            selectQuestions = data.selectQuestions;
            selectAnswers = data.selectAnswers;

            leftTime = data.leftTime;

            file.Close();

            // The count comes from the stored selection, not from Settings, so a resumed session
            // keeps its own size.
            QuestionsCount = selectQuestions.Length;
            Settings.control.saveFileName = fileName;
        }
        else
        {
            Debug.Log("No Save File");

            // Practice uses TotalQuestionsPro questions, an exam ExamQuestions of them.
            if (Settings.control.startFileName.Contains("Practice"))
            {
                QuestionsCount = Settings.control.TotalQuestionsPro;
            }
            else
            {
                QuestionsCount = Settings.control.ExamQuestions;
            }

            Debug.Log("Questions Count:" + QuestionsCount);
            // Existing save files are scanned to number the new one.
            string[] files = Directory.GetFiles(Application.persistentDataPath);

            int highestNumber = 0;
            string savefilename = string.Empty;

            currentQuestion = 1;
            //2019/10/13:解決NullReferenceException問題
            UserAnswers = new string[QuestionsCount];
            markQuestions = new bool[QuestionsCount];
            selectQuestions = new int[QuestionsCount];
            selectAnswers = new string[QuestionsCount];

            for (int i = 0; i < QuestionsCount; i++)
            {
                UserAnswers[i] = string.Empty;
                markQuestions[i] = false;               
            }

            IsEvaluated = false;

            if (fileName == "NewPractice")
            {
                for (int i = 0; i < QuestionsCount; i++)
                {
                    selectQuestions[i] = i + 1;
                }

                for (int i = 0; i < QuestionsCount; i++)
                {
                    selectAnswers[i] = Settings.control.QuestionAnswers[selectQuestions[i] - 1];
                }

                foreach (string w in files)
                {
                    if (w.Contains("Practice"))
                    {
                       
                        int number;
                        // Skips "Practice" and one more character: a path ending "Practice-3"
                        // parses as 3, so the new file is "Practice-4". Names whose tail does not
                        // parse are ignored.
                        if (int.TryParse(w.Substring(w.IndexOf("Practice") + 9), out number) && number > highestNumber)
                        {
                            highestNumber = number;
                        }
                    }
                }
                leftTime = 0;
                savefilename = "Practice-" + (highestNumber + 1);

            }
            else if (fileName == "NewExam")
            {
                List<int> randomQuestions = new List<int>();

                // The pool holds every bank number from 1 to TotalQuestionsPro and each pick is
                // removed from it, so no question repeats; ExamQuestions must not exceed
                // TotalQuestionsPro.
                for (int i = 1; i < Settings.control.TotalQuestionsPro + 1; i++)
                {
                    randomQuestions.Add(i);
                }

                for (int i = 0; i < QuestionsCount; i++)
                {
                    selectQuestions[i] = randomQuestions[UnityEngine.Random.Range(0, randomQuestions.Count)];
                    randomQuestions.Remove(selectQuestions[i]);
                }


                for (int i = 0; i < QuestionsCount; i++)
                {
                    selectAnswers[i] = Settings.control.QuestionAnswers[selectQuestions[i] - 1];
                }


                foreach (string w in files)
                {
                    if (w.Contains("Exam"))
                    {
                        int number;
                        // Skips "Exam" plus one character, so "Exam-2" gives 2 and the new file is
                        // "Exam-3".
                        if (int.TryParse(w.Substring(w.IndexOf("Exam") + 5), out number) && number > highestNumber)
                        {
                            highestNumber = number;
                        }
                    }

                }

                leftTime = Settings.control.ExamTime;
                savefilename = "Exam-" + (highestNumber + 1);

            }

            // Written immediately, so a later Load of the new name finds it.
            Save(savefilename);
            Settings.control.saveFileName = savefilename;
        }
    }

    /// <summary>
    /// Maps type names in the save file to the four types the save format uses, matching on the
    /// full type name and ignoring the assembly name.
    /// </summary>
    private sealed class ExamDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type[] allowedTypes = { typeof(ExamData), typeof(string[]), typeof(bool[]), typeof(int[]) };
            foreach (Type allowedType in allowedTypes)
            {
                if (typeName == allowedType.FullName)
                {
                    return allowedType;
                }
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
