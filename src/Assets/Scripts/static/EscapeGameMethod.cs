/*
 * Stores one puzzle answer that all instances share through a static field, and compares player
 * input with an answer array.
 */
using UnityEngine;
using System.Linq;

public class EscapeGameMethod : Singleton<EscapeGameMethod>
{
    private static object[] _answer; // 答え

    private void Awake()
    {
    }

    public object[] answer //プロパティ
    {
        get { return _answer; }
        set { _answer = value; }
    }

    /// <summary>
    /// True only for equal length and element-wise Equals in order.
    /// </summary>
    public static bool AnswerChecker(object[] answer, params object[] playerAnswer)
    {
        if (playerAnswer.SequenceEqual(answer))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
