/*
 * Serializable snapshot of one saved session's progress and answers.
 */
using System;
 
[Serializable]
class ExamData{
	public int currentQuestion;
	public string[] UserAnswers;
	public bool[] markQuestions;
	public int[] selectQuestions;
	public string[] selectAnswers;
	public bool IsEvaluated;
	public float leftTime;
}
