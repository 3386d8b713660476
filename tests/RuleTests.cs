using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests : AppTest
{
    [Fact]
    public void AnswerGroupsMatchInAnyOrderAndOtherAnswersExactly()
    {
        Run();
        // Both the GameControl copy and the StartControl copy of the check must follow the same
        // rules.
        var checks = new Func<string, string, bool>[] { new GameObject("g").AddComponent<GameControl>().checkIfAnswerCorrect, StartControl.control.checkIfAnswerCorrect };
        foreach (Func<string, string, bool> check in checks)
        {
            // Letters inside a colon-separated group may come in any order, but the groups keep
            // theirs: "BA" matches "AB", while "C" must come last.
            Assert.True(check("BAC", "AB:C"));
            Assert.False(check("ACB", "AB:C"));
            Assert.False(check("", "AB:C"));
            // Without a colon the answer must match exactly.
            Assert.True(check("CD", "CD"));
            Assert.False(check("DC", "CD"));
        }
    }

    [Fact]
    public void NewSessionsTakeTheNextFreeNumber()
    {
        Run("StartControl ShowPracticeUI", "NewPractice startNew", "GameControl GoToStart", "StartControl ShowExamUI", "NewExam startNew", "GameControl GoToStart");
        File.Copy(Path.Combine(data, "Practice-1"), Path.Combine(data, "Practice-7"));
        // The new number is one above the highest taken, so gaps are skipped: after Practice-7
        // comes Practice-8, not Practice-2.
        File.Copy(Path.Combine(data, "Exam-1"), Path.Combine(data, "Exam-3"));
        string shown = Run("StartControl ShowPracticeUI", "NewPractice startNew", "show TitleText", "GameControl GoToStart",
            "StartControl ShowExamUI", "NewExam startNew", "show TitleText");
        Assert.Equal("TitleText: Practice-8\nTitleText: Exam-4\n", shown);
    }

    [Fact]
    public void SaveFileHoldingAnotherTypeIsRefused()
    {
        Run();
        using (FileStream file = File.Create(Path.Combine(data, "Practice-1")))
            new BinaryFormatter().Serialize(file, new ArrayList());
        Assert.Throws<SerializationException>(() => new GameObject("g").AddComponent<GameControl>().Load("Practice-1"));
    }

    [Fact]
    public void TimerPadsMinutesAndSecondsUnderTen()
    {
        string shown = Run("StartControl ShowExamUI", "NewExam startNew", "GameControl examStart", "wait 6599.796875", "show Timer",
            "show Timer", "wait 589.59375", "show Timer", "show Timer");
        // Hours are not padded, while minutes and seconds are, as in 0:09:59.
        Assert.Equal("Timer: 0:10:00\nTimer: 0:09:59\nTimer: 0:00:10\nTimer: 0:00:09\n", shown);
    }

    [Fact]
    public void UnknownObjectOrMethodIsSaidAndTheHostGoesOn()
    {
        // An unknown name is reported and the later steps still run.
        Assert.Equal("no object Nothing\nno method Nothing on StartControl\nExamTitle: MCSA: 70-480\n", Run("Nothing here", "StartControl Nothing", "show ExamTitle"));
    }
}
