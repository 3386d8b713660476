// The app's two scenes and their prefabs, built in code as Unity would load them.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BuildStart and BuildPractice are handed to Player by Program under "start" and "practice", and
/// each one creates a whole scene's objects and wires them into its controller's fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// A new object starts as a root, and SetParent then moves it under the parent without keeping
    /// its world position.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (tag != null) go.tag = tag;
        // Objects made inactive here, such as popups and the Prefabs holders, exist from the start
        // but are hidden until something activates them.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Every label gets font size 50, and its text defaults to empty, which Program's show skips.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "", string tag = null)
    {
        Text label = Obj(name, parent, true, tag).AddComponent<Text>();
        label.text = text;
        label.fontSize = 50;
        return label;
    }

    /// <summary>
    /// An image with no sprite is not printed by show.
    /// </summary>
    static Image Picture(string name, GameObject parent, Sprite sprite = null, string tag = null)
    {
        Image image = Obj(name, parent, true, tag).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// The start scene has three singleton-style objects, a StartControl whose fields point at the
    /// objects built below, and a hidden history template.
    /// </summary>
    public static void BuildStart()
    {
        Obj("Settings").AddComponent<Settings>();
        // AdControl's Awake keeps the first instance across scene loads and destroys any later
        // copy, so rebuilding this scene leaves one ad controller.
        Obj("AdControl").AddComponent<AdControl>();
        Obj("readVCE").AddComponent<readVCE>();
        StartControl control = Obj("StartControl").AddComponent<StartControl>();

        control.StartUI = Obj("StartUI");
        control.ExamTitle = Label("ExamTitle", control.StartUI);
        control.ExamFullName = Label("ExamFullName", control.StartUI);
        // The premium block starts hidden; its label carries GetValue_QuestionsPremium.
        control.PremiumVersion = Obj("PremiumVersion", control.StartUI, false);
        Label("PremiumQuestions", control.PremiumVersion).gameObject.AddComponent<GetValue_QuestionsPremium>();

        control.PracticeUI = Obj("PracticeUI");
        control.TitlePractice = Label("TitlePractice", control.PracticeUI);
        Obj("NewPractice", control.PracticeUI).AddComponent<startExam>();
        // This cast works because every stub GameObject gets a RectTransform as its transform.
        control.HistoryPanelPractice = (RectTransform)Obj("HistoryPanelPractice", control.PracticeUI).transform;

        control.ExamUI = Obj("ExamUI");
        control.TitleExam = Label("TitleExam", control.ExamUI);
        Obj("NewExam", control.ExamUI).AddComponent<startExam>();
        control.HistoryPanelExam = (RectTransform)Obj("HistoryPanelExam", control.ExamUI).transform;

        // The delete popup is a hidden root with SettingsPopup and a fixed question text.
        control.Msg_DeleteConfirm = Obj("Msg_DeleteConfirm", null, false);
        control.Msg_DeleteConfirm.AddComponent<SettingsPopup>();
        Label("DeleteQuestion", control.Msg_DeleteConfirm, "Delete this record?");
        control.StatusBar = Obj("StatusBar", null, false);
        // StatusPrecess stays active itself but is hidden with its inactive parent StatusBar.
        control.StatusPrecess = Obj("StatusPrecess", control.StatusBar);
        // Both background sprites are 1000×300 and sit on no object, so show never prints them.
        control.PracticeBackground = new Sprite("PracticeBackground", 1000, 300);
        control.ExamBackground = new Sprite("ExamBackground", 1000, 300);

        // The Prefabs holder is inactive, so show stops there and the templates inside never
        // appear on screen; copies made by Instantiate become roots of their own.
        GameObject prefabs = Obj("Prefabs", null, false);
        Image history = Picture("History", prefabs);
        history.gameObject.AddComponent<startExam>();
        Label("Status", history.gameObject);
        Picture("delete", history.gameObject);
        // The history template is an image without a sprite, with startExam, a Status label and a
        // delete picture.
        control.prefabHistory = history.gameObject;
    }

    public static void BuildPractice()
    {
        GameControl control = Obj("GameControl").AddComponent<GameControl>();
        // Both arrows are 100×100; upArrow is also the showMenu picture, and both go to TapDetect.
        Sprite upArrow = new Sprite("upArrow", 100, 100), downArrow = new Sprite("downArrow", 100, 100);

        GameObject ui = Obj("UI");
        control.TitleText = Label("TitleText", ui);
        control.ExamTitleText = Label("ExamTitleText", ui);
        control.Timer = Label("Timer", ui).gameObject;
        Picture("showMenu", ui, upArrow);
        GameObject ui2 = Obj("UI2");
        control.QuestionNo = Label("QuestionNo", ui2);
        control.QuestionCount = Label("QuestionCount", ui2);
        Toggle mark = Obj("Mark", ui2).AddComponent<Toggle>();
        Label("MarkLabel", mark.gameObject, "Mark");
        // The new value is ignored, so every change of the Mark toggle calls mark().
        mark.onValueChanged.AddListener(on => control.mark());
        control.AnswerButton = Obj("AnswerButton", ui2);
        Label("AnswerButtonText", control.AnswerButton, "Show Answeer");
        // The page slider takes whole numbers from 1, and its maximum is not set here.
        control.pageProcess = Obj("PageSlider", ui2).AddComponent<Slider>();
        control.pageProcess.wholeNumbers = true;
        control.pageProcess.minValue = 1;
        // Every value change, including one from the "slide PageSlider N" command, calls
        // changePage().
        control.pageProcess.onValueChanged.AddListener(value => control.changePage());

        // While this canvas is present, Program's show leaves out CanvasReview.
        control.canvasQuestion = Obj("CanvasQuestion");
        // The swipe command looks up PanelQuestion by this name and calls the pointer handlers
        // found on it.
        GameObject panel = Obj("PanelQuestion", control.canvasQuestion);
        panel.AddComponent<ScrollRect>();
        TapDetect tap = panel.AddComponent<TapDetect>();
        tap.upArrow = upArrow;
        tap.downArrow = downArrow;
        // ContentQuestion stacks its children 60 apart and holds the ToggleGroup, and it is handed
        // to the controller as ParentPanel.
        GameObject content = Obj("ContentQuestion", panel);
        content.AddComponent<VerticalLayoutGroup>().spacing = 60;
        control.togGroup = content.AddComponent<ToggleGroup>();
        control.ParentPanel = (RectTransform)content.transform;
        control.canvasNavButton = Obj("NavButtons");
        control.NavLeft = Obj("NavLeft", control.canvasNavButton);
        control.NavLeft.AddComponent<NavPosition>();
        control.NavRight = Obj("NavRight", control.canvasNavButton);
        control.NavRight.AddComponent<NavPosition>();

        // The review canvas holds the review list, the Evaluate button, the result labels and the
        // unanswered count.
        control.canvasReview = Obj("CanvasReview");
        control.ReviewTitle = Label("ReviewTitle", control.canvasReview, "Review").gameObject;
        GameObject review = Obj("PanelReview", control.canvasReview);
        review.AddComponent<ScrollRect>();
        control.ParentPanelReview = (RectTransform)Obj("ReviewContent", review).transform;
        control.EvaluateButton = Label("EvaluateButton", control.canvasReview, "Evaluate").gameObject;
        control.ExamResultText = Obj("ExamResultText", control.canvasReview);
        control.Score = Label("Score", control.ExamResultText);
        control.ExamResult = Label("ExamResult", control.ExamResultText);
        control.PassingScore = Label("PassingScore", control.ExamResultText);
        control.unAnsweredCountText = Label("UnansweredCount", control.canvasReview);
        control.unAnsweredCountText.gameObject.AddComponent<unAnswerCount>();

        // The settings popup starts hidden; its font slider runs in whole numbers from 30 to 80,
        // and each change calls setFontSize().
        control.GameSettings = Obj("GameSettings", null, false);
        control.GameSettings.AddComponent<SetFontSlideValue>();
        control.GameSettings.AddComponent<SettingsPopup>();
        control.fontSetting = Obj("FontSizeSlider", control.GameSettings).AddComponent<Slider>();
        control.fontSetting.wholeNumbers = true;
        control.fontSetting.maxValue = 80;
        control.fontSetting.minValue = 30;
        control.fontSetting.onValueChanged.AddListener(value => control.setFontSize());

        // Unlike the other messages, Msg_ExamStart is created active, and its four labels are
        // wired into its component.
        control.Msg_ExamStart = Obj("Msg_ExamStart");
        Msg_ExamStart examStart = control.Msg_ExamStart.AddComponent<Msg_ExamStart>();
        examStart.Exam = Label("Exam", control.Msg_ExamStart);
        examStart.Questions = Label("Questions", control.Msg_ExamStart);
        examStart.Length = Label("Length", control.Msg_ExamStart);
        examStart.Pass = Label("Pass", control.Msg_ExamStart);
        // The result and time-up popups start hidden, each with SettingsPopup.
        control.Msg_TestResult = Obj("Msg_TestResult", null, false);
        control.Msg_TestResult.AddComponent<SettingsPopup>();
        control.ScoreMsg = Label("ScoreMsg", control.Msg_TestResult);
        control.ExamResultMsg = Label("ExamResultMsg", control.Msg_TestResult);
        control.Msg_TimeUp = Obj("Msg_TimeUp", null, false);
        control.Msg_TimeUp.AddComponent<SettingsPopup>();
        Label("TimeUpText", control.Msg_TimeUp, "Time is up");
        // Label always makes an active object, so the swipe hint is hidden right after it is
        // built.
        control.Msg_Swipt = Label("Msg_Swipt", null, "Swipe left or right to change the question").gameObject;
        control.Msg_Swipt.SetActive(false);
        // The enlarged image panel starts hidden, and its picture has UIZoomImage.
        control.EnlargeImagePanel = Obj("EnlargeImagePanel", null, false);
        control.CurrentEnlargeImage = Picture("EnlargeImage", control.EnlargeImagePanel).gameObject;
        control.CurrentEnlargeImage.AddComponent<UIZoomImage>();
        control.ImageUI = Obj("ImageUI");

        GameObject prefabs = Obj("Prefabs", null, false);
        // Toggle and Radio are built the same way and differ here only by name.
        control.prefabToggle = Option("Toggle", prefabs);
        control.prefabRadio = Option("Radio", prefabs);
        // Each template carries its tag, and copies keep it because Copy clones the object's
        // fields.
        control.prefabTextQuestion = Label("TextQuestion", prefabs, "", "text").gameObject;
        control.prefabImageQuestion = Picture("ImageQuestion", prefabs, null, "QuestionImage").gameObject;
        control.prefabTextAnswer = Label("TextAnswer", prefabs, "", "answer").gameObject;
        control.prefabImageAnswer = Picture("ImageAnswer", prefabs, null, "AnswerImage").gameObject;
        // Check and X share the tag answerResult and differ only by their 100×100 sprites.
        control.prefabImageCheck = Picture("Check", prefabs, new Sprite("check", 100, 100), "answerResult").gameObject;
        control.prefabImageX = Picture("X", prefabs, new Sprite("x", 100, 100), "answerResult").gameObject;
        // Each review row copies this template: GoToQuestion, three labels and a ReviewMark
        // toggle.
        control.prefabReviewItem = Obj("ReviewItem", prefabs);
        control.prefabReviewItem.AddComponent<GoToQuestion>();
        Label("Number", control.prefabReviewItem);
        Label("UserAnswer", control.prefabReviewItem);
        Label("Result", control.prefabReviewItem);
        Obj("ReviewMark", control.prefabReviewItem).AddComponent<Toggle>();

        // The drag question has two children tagged DragField, the targets of the drag command.
        GameObject dragQuestion = Obj("Q8_DragQuestion", prefabs, true, "DragQuestion");
        Obj("Field (0)", dragQuestion, true, "DragField");
        Obj("Field (1)", dragQuestion, true, "DragField");
        // Registered prefabs are served by Resources.Load before any file lookup, and registering
        // again under the same path replaces the old object.
        Resources.Register("Prefabs/Q8_DragQuestion", dragQuestion);
        GameObject dragAnswers = Obj("Q8_DragAnswers", prefabs, true, "DragAnswers");
        foreach (string letter in new[] { "A", "B", "C", "D" })
        {
            // Each answer, A to D, is a label showing its letter, with DragAndDropItem and the
            // HasOptionChanged that the drag command calls.
            GameObject item = Label(letter, dragAnswers, letter).gameObject;
            item.AddComponent<DragAndDropItem>();
            item.AddComponent<HasOptionChanged>();
        }
        Resources.Register("Prefabs/Q8_DragAnswers", dragAnswers);
    }

    // A radio or toggle option: its background with a checkmark, and its label.
    static GameObject Option(string name, GameObject prefabs)
    {
        GameObject option = Obj(name, prefabs, true, "toggle");
        Toggle toggle = option.AddComponent<Toggle>();
        HasOptionChanged changed = option.AddComponent<HasOptionChanged>();
        toggle.onValueChanged.AddListener(on => changed.optionChanged());
        // The checkmark sits inside OptionBackground, both tagged with their own names.
        Obj("Checkmark", Obj("OptionBackground", option, true, "OptionBackground"), true, "Checkmark");
        // This empty label is the first Text in the option, so show prints it as the option's
        // label.
        Label("Label", option);
        return option;
    }
}
