using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the host as a user would, in a data folder of its own.
public abstract class AppTest : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own empty folder, which Dispose
    /// deletes with all its contents.
    /// </summary>
    protected readonly string data = Directory.CreateTempSubdirectory("app").FullName;
    /// <summary>
    /// One writer per test, kept across every Run and Then, so log counts add up over the whole
    /// test.
    /// </summary>
    protected readonly StringWriter log = new StringWriter();

    // Starts the app afresh and types the commands.
    protected string Run(params string[] commands)
    {
        // Console.SetError is process-wide and the app keeps static state (Settings.control,
        // GameControl.control), which is why the assembly turns off parallel tests.
        Console.SetError(log);
        var output = new StringWriter();
        // Each Run restarts the app on the same data folder, so sessions saved by an earlier Run
        // show up in a later one.
        Program.Run(data, new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }

    // Types more commands into the running app.
    protected static string Then(params string[] commands)
    {
        var output = new StringWriter();
        // Unlike Run, nothing is restarted, so the open screen and unsaved state carry on.
        Program.Commands(new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }

    public void Dispose() => Directory.Delete(data, true);
}

// One test a job of the app.
public class JobTests : AppTest
{
    /// <summary>
    /// Takes the first Text under the named object; the tests read its green channel to tell a
    /// highlighted answer.
    /// </summary>
    static UnityEngine.Color TextColor(string option) => GameObject.Find(option).GetComponentInChildren<Text>().color;

    [Fact]
    public void StartScreenListsSavedSessions()
    {
        Run("StartControl ShowPracticeUI", "NewPractice startNew", "toggle Answer3", "GameControl GoToStart",
            "StartControl ShowExamUI", "NewExam startNew", "GameControl GoToStart");
        string shown = Run("show", "StartControl ShowPracticeUI", "show", "StartControl ShowExamUI", "show");
        Assert.Contains("ExamTitle: MCSA: 70-480\nExamFullName: Programming in HTML5 with JavaScript and CSS3\nPremiumQuestions: 138", shown);
        // 138 questions minus the one ticked answer leaves 137.
        Assert.Contains("Status: Practice-1 (In progress) / Unanswered: 137", shown);
        Assert.Contains("Status: Exam-1 (In progress) / unanswered: 50", shown);
    }

    [Fact]
    public void PanelsShowTheirTitlesAndTheBanner()
    {
        string shown = Run("show", "StartControl ShowPracticeUI", "show", "StartControl ShowExamUI", "show",
            "StartControl ShowStartUI", "show", "StartControl Rate", "StartControl MoreExam");
        // Every show ends with the banner state, so each piece after the first begins with the
        // banner of the screen before it.
        string[] screens = shown.Split("banner: ");
        Assert.StartsWith("ExamTitle:", screens[0]);
        Assert.StartsWith("hidden\nTitlePractice: 70-480\n", screens[1]);
        Assert.StartsWith("shown\nTitleExam: 70-480\n", screens[2]);
        Assert.StartsWith("shown\nExamTitle:", screens[3]);
        Assert.EndsWith("hidden\nopen market://details?id=com.example.certprep.c70_480\nopen market://search?q=pub:Example+Publisher\n", screens[4]);
    }

    [Fact]
    public void NewPracticeHasAllQuestionsInOrder()
    {
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "show ContentQuestion", "GameControl last", "show");
        Assert.Contains("TextQuestion(Clone): Q1. Question 1.\n", shown);
        Assert.Contains("QuestionNo: Q138.\nQuestionCount: 138/138", shown);
        Assert.Contains("TextQuestion(Clone): Q138. Question 138.\n", shown);
        Assert.True(File.Exists(Path.Combine(data, "Practice-1")));
    }

    [Fact]
    public void NewExamHas50RandomQuestionsAndEndsAtTimeUp()
    {
        var commands = new[] { "StartControl ShowExamUI", "NewExam startNew", "show", "GameControl examStart" }.ToList();
        for (int i = 0; i < 50; i++) commands.AddRange(new[] { "show ContentQuestion", "GameControl forward" });
        string shown = Run(commands.ToArray());
        Assert.Contains("Timer: 2:00:00", shown);
        Assert.Contains("Exam: 70-480\nQuestions: 50\nLength: 120 mins\nPass: 70%", shown);
        // Counting distinct question numbers proves the 50 drawn questions have no repeats.
        Assert.Equal(50, Regex.Matches(shown, @"Q\d+\. Question (\d+)\.").Select(m => m.Groups[1].Value).Distinct().Count());
        Assert.True(File.Exists(Path.Combine(data, "Exam-1")));
        // 2:00:00 is 7200 seconds, so after 7199 one second is left and only the next wait 1 runs
        // the clock out.
        shown = Run("StartControl ShowExamUI", "NewExam startNew", "GameControl examStart", "toggle Answer0", "wait 7199", "show", "wait 1", "show",
            "wait 1", "show ReviewItem0");
        Assert.DoesNotContain("Time is up", shown.Split("banner")[0]);
        Assert.Contains("ReviewTitle: Review\n", shown.Split("banner")[1]);
        Assert.Contains("TimeUpText: Time is up", shown.Split("banner")[1]);
        Assert.EndsWith("UserAnswer: A\nReviewMark: [ ]\n", shown);
        // Once closed, the time-up message does not come back on the next tick.
        Assert.DoesNotContain("Time is up", Then("Msg_TimeUp Close", "wait 1", "show"));
        // This Run's exam is the second one saved, so it is named Exam-2; the A ticked before time
        // ran out is still there.
        shown = Then("GameControl GoToStart", "StartControl ShowExamUI", "Exam-2 startE", "wait 1", "show ReviewItem0");
        Assert.EndsWith("UserAnswer: A\nReviewMark: [ ]\n", shown);
    }

    [Fact]
    public void ResumeAtQuestionAnswersAndTimeLeft()
    {
        Run("StartControl ShowPracticeUI", "NewPractice startNew", "toggle Answer1", "GameControl forward", "GameControl GoToStart",
            "StartControl ShowExamUI", "NewExam startNew", "GameControl examStart", "wait 100", "GameControl GoToStart");
        // A right swipe goes back one question, from Q2 to Q1 where B was ticked.
        string shown = Run("StartControl ShowPracticeUI", "Practice-1 startE", "show QuestionNo", "swipe right", "show Answer1",
            "GameControl GoToStart", "StartControl ShowExamUI", "Exam-1 startE", "show Timer");
        // 7200 − 7099 is 101 seconds spent, one more than the 100 waited, which is what 1:58:19
        // shows.
        Assert.Equal("QuestionNo: Q2.\nAnswer1: [x] B. Option B\nTimer: 1:58:19\n", shown);
    }

    [Fact]
    public void AnswersAreSavedOnLeavingAndRestoredOnComingBack()
    {
        // On Q1 the tick on D clears the tick on A, while Q22 keeps both B and D; a left swipe
        // then back must return Q22 with both still ticked.
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "toggle Answer0", "toggle Answer3", "show ContentQuestion",
            "slide PageSlider 22", "toggle Answer1", "toggle Answer3", "show ContentQuestion",
            "swipe left", "GameControl back", "show ContentQuestion", "GameControl first", "show ContentQuestion", "GameControl forward", "show QuestionNo");
        string[] pages = shown.Split("TextQuestion");
        Assert.Contains("Answer0: [ ] A. Option A\nAnswer1: [ ] B. Option B\nAnswer2: [ ] C. Option C\nAnswer3: [x] D. Option D", pages[1]);
        Assert.Contains("Q22.", pages[2]);
        Assert.Contains("Answer1: [x] B. Option B\nAnswer2: [ ] C. Option C\nAnswer3: [x] D. Option D", pages[2]);
        Assert.Contains("Q22.", pages[3]);
        Assert.Contains("Answer1: [x] B. Option B\nAnswer2: [ ] C. Option C\nAnswer3: [x] D. Option D", pages[3]);
        Assert.Contains("Answer3: [x] D. Option D", pages[4]);
        Assert.EndsWith("QuestionNo: Q2.\n", shown);
    }

    [Fact]
    public void MarkedQuestionsInTheReviewAndGoingToOne()
    {
        // ReviewItem1 is question 2 because review items count from zero; after GotoQ, leaving the
        // review returns to Q5, not Q2.
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "GameControl forward", "toggle Mark", "toggle Answer2",
            "GameControl Review", "show ReviewItem1", "ReviewItem4 GotoQ", "show", "GameControl Review", "GameControl backFromReview", "show QuestionNo");
        Assert.Contains("Number: 2.\nUserAnswer: C\nReviewMark: [x]", shown);
        Assert.Contains("QuestionNo: Q5.", shown);
        Assert.DoesNotContain("ReviewTitle", shown);
        Assert.EndsWith("QuestionNo: Q5.\n", shown);
    }

    [Fact]
    public void ShowAndHideTheAnswer()
    {
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "slide PageSlider 138", "toggle Answer3", "GameControl answerButton", "show ContentQuestion");
        Assert.Contains("Check(Clone): [image check]\nTextAnswer(Clone): Answer :D\nTextAnswer(Clone): Explanation 138.", shown);
        // The correct answer is tinted (green 0.48); the others stay at 0.
        Assert.Equal(0.48f, TextColor("Answer3").g);
        Assert.Equal(0f, TextColor("Answer0").g);
        shown = Then("GameControl answerButton", "show");
        Assert.DoesNotContain("TextAnswer", shown);
        // The label is matched as the app spells it.
        Assert.Contains("AnswerButtonText: Show Answeer", shown);
        Assert.Equal(0f, TextColor("Answer3").g);
    }

    [Fact]
    public void EvaluateScoresAndShowsTheRightAnswers()
    {
        var commands = new[] { "StartControl ShowPracticeUI", "NewPractice startNew" }.ToList();
        // Every question is answered correctly except Q2, left blank, and Q8, answered by
        // dragging; 137/138 = 99.275%, shown as 99.28%.
        string[] answers = new Settings().QuestionAnswers;
        for (int i = 0; i < answers.Length; i++)
        {
            if (i == 7) commands.AddRange(new[] { "drag C Field (0)", "drag D Field (1)" });
            else if (i != 1) commands.AddRange(answers[i].Select(letter => "toggle Answer" + (letter - 'A')));
            commands.Add("GameControl forward");
        }
        commands.AddRange(new[] { "GameControl Review", "GameControl Evalute", "show Msg_TestResult", "show ReviewItem1", "show ReviewItem7", "GameControl GoToStart", "show" });
        string shown = Run(commands.ToArray());
        Assert.Contains("ScoreMsg: 99.28%\nExamResultMsg: Pass", shown);
        Assert.Contains("Number: 2.\nResult: A", shown);
        Assert.Contains("Number: 8.\nUserAnswer: CD\nResult: Correct", shown);
        Assert.Contains("Practice-1 (Completed) / Score: 99.28%, Pass", shown);
    }

    [Fact]
    public void BackToStartWithOrWithoutSavingAndTheInterstitials()
    {
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "toggle Answer3", "GameControl GoToStartNoSave", "show",
            "Practice-1 startE", "toggle Answer3", "GameControl GoToStart", "show");
        // GoToStartNoSave drops the tick, so all 138 are still unanswered; GoToStart keeps it.
        Assert.Contains("Unanswered: 138", shown.Split("banner")[0]);
        Assert.Contains("Unanswered: 137", shown.Split("banner")[1]);
        Assert.Contains("Unanswered: 137", Run("StartControl ShowPracticeUI", "Practice-1 startE", "GameControl Review", "GameControl GoToStart", "show"));
        Assert.DoesNotContain("Interstitial", log.ToString());
        // Moving through ten questions brings one interstitial; a slide to question 10 brings the
        // second even without saving.
        Run(new[] { "StartControl ShowPracticeUI", "Practice-1 startE" }.Concat(Enumerable.Repeat("GameControl forward", 10)).Append("GameControl GoToStart").ToArray());
        Assert.Single(Regex.Matches(log.ToString(), "Interstitial ad shown"));
        Run("StartControl ShowPracticeUI", "Practice-1 startE", "slide PageSlider 10", "GameControl GoToStartNoSave");
        Assert.Equal(2, Regex.Matches(log.ToString(), "Interstitial ad shown").Count);
    }

    [Fact]
    public void DeleteASessionOnlyAfterConfirming()
    {
        Run("StartControl ShowPracticeUI", "NewPractice startNew", "GameControl GoToStart");
        // Cancelling keeps both the listing and the file.
        string shown = Run("StartControl ShowPracticeUI", "Practice-1 DeleteSavedHistory", "show Msg_DeleteConfirm", "StartControl CancelDeleteSavedFile", "Msg_DeleteConfirm Close", "show");
        Assert.Contains("DeleteQuestion: Delete this record?", shown);
        Assert.Contains("Status: Practice-1", shown);
        shown = Run("StartControl ShowPracticeUI", "Practice-1 DeleteSavedHistory", "StartControl DeleteSavedFile", "show");
        Assert.DoesNotContain("Practice-1", shown);
        Assert.False(File.Exists(Path.Combine(data, "Practice-1")));
    }

    [Fact]
    public void FontSizeSliderSizesTheQuestionAndIsKept()
    {
        // The second OpenSettings closes the panel; the next question must take the new size.
        Run("StartControl ShowPracticeUI", "NewPractice startNew", "GameControl OpenSettings", "slide FontSizeSlider 60", "GameControl OpenSettings", "GameControl forward");
        Assert.All(GameObject.Find("ContentQuestion").GetComponentsInChildren<Text>(), t => Assert.Equal(60, t.fontSize));
        Assert.Equal(60, Settings.control.fontSize);
        Then("GameControl GoToStart", "Practice-1 startE", "GameControl OpenSettings");
        Assert.Equal(60, GameObject.Find("FontSizeSlider").GetComponent<Slider>().value);
    }

    [Fact]
    public void UnansweredCount()
    {
        // Two questions answered out of 138 leaves 136.
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "toggle Answer3", "GameControl forward", "toggle Answer0",
            "GameControl Review", "GameControl countUnAnswer", "show UnansweredCount");
        Assert.Equal("UnansweredCount: 136\n", shown);
    }

    [Fact]
    public void TitleBarHidesAndShows()
    {
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "PanelQuestion showMenu", "wait 1", "show showMenu");
        Assert.Equal("showMenu: [image downArrow]\n", shown);
        // After the animation the title bar sits 350 up, and a second press brings it back to 0.
        Assert.Equal(350, GameObject.Find("UI").transform.localPosition.y);
        Then("PanelQuestion showMenu", "wait 1");
        Assert.Equal(0, GameObject.Find("UI").transform.localPosition.y);
        Then("GameControl showTitleUI");
        Assert.True(GameObject.Find("UI").transform.localPosition.y > 0);
        Then("wait 1", "GameControl HideTitleUI");
        Assert.True(GameObject.Find("UI").transform.localPosition.y < 0);
    }

    [Fact]
    public void ImagesEnlargeZoomAndPinch()
    {
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "GameControl answerButton", "show ContentQuestion",
            "GameControl EnlargeImage Q1_1 800 600", "show", "GameControl ZoomInImage", "show EnlargeImage", "pinch 100", "show EnlargeImage",
            "pinch -100", "GameControl ZoomOutImage", "show EnlargeImage", "GameControl CloseImage", "show");
        Assert.Contains("ImageQuestion(Clone): [image Q1_1]", shown);
        Assert.Contains("ImageAnswer(Clone): [image Q1_A1]", shown);
        Assert.Contains("EnlargeImage: [image Q1_1]\nbanner: hidden", shown);
        // 800 × 600 is shown at 1.8 times, giving 1440 × 1080.
        Assert.Equal(new Vector2(1440, 1080), ((RectTransform)GameControl.control.CurrentEnlargeImage.transform).sizeDelta);
        // Zoom in gives ×1.1 and a pinch of 100 adds 0.5; pinching back and zooming out returns to
        // ×1.
        Assert.Contains("EnlargeImage: [image Q1_1 x1.1]\nEnlargeImage: [image Q1_1 x1.6]\nEnlargeImage: [image Q1_1]\nTitleText", shown);
        Assert.DoesNotContain("EnlargeImage:", shown.Substring(shown.LastIndexOf("TitleText")));
        Assert.Equal(1, GameControl.control.CurrentEnlargeImage.transform.localScale.x);
    }

    [Fact]
    public void DragAndDropMakesTheAnswer()
    {
        // D then C is the wrong order for Q8 and must survive forward and back; the resumed
        // session swaps them and is marked right.
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "slide PageSlider 8", "drag D Field (0)", "drag C Field (1)",
            "GameControl forward", "GameControl back", "show Field (0)", "show Field (1)", "GameControl answerButton", "show ContentQuestion");
        Assert.Contains("D: D\nC: C\n", shown);
        Assert.Contains("X(Clone): [image x]\nTextAnswer(Clone): Answer :", shown);
        shown = Run("StartControl ShowPracticeUI", "Practice-1 startE", "drag D Field (1)", "drag C Field (0)", "GameControl answerButton", "show ContentQuestion");
        Assert.Contains("Check(Clone): [image check]", shown);
    }

    [Fact]
    public void SettingsAreKeptOverSceneLoadsAndThePurchaseFlagSaved()
    {
        Run("StartControl ShowPracticeUI", "NewPractice startNew");
        Settings kept = Settings.control;
        Then("GameControl GoToStart", "Practice-1 startE", "GameControl GoToStart");
        // The Settings object must live through scene loads with no second copy.
        Assert.Same(kept, Settings.control);
        Assert.Single(Player.Roots, root => root.name == "Settings");
        Assert.True(kept.UpgradePro);
        Assert.True(File.Exists(Path.Combine(data, "IAP.data")));
    }

    [Fact]
    public void ReadVceLogsItsIntegers()
    {
        // Three 32-bit little-endian integers: 1, 2 + 1·256 = 258, and all 0xFF bytes = −1.
        File.WriteAllBytes(Path.Combine(data, "Isaca.vce"), new byte[] { 1, 0, 0, 0, 2, 1, 0, 0, 255, 255, 255, 255 });
        Run();
        Assert.Contains("1\n258\n-1\n", log.ToString());
    }
}
