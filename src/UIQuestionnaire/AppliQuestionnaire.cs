/*
 * Connects questionnaire buttons to the base class's answer, decline, later and transmission
 * steps; closing counts as answering later.
 */
using System.Collections;
using UnityEngine;

public class AppliQuestionnaire : UIQuestionnaire.QuestionnaireBase
{

    public void OnAnswer()
    {
        AnswerButton();
    }

    public void OnNoAnswer()
    {
        NoAnswerButton();
    }

    public void OnLaterAnswer()
    {
        LaterAnswerButton();
    }

    public void OnTransmission()
    {
        string data = DataCreate();
        Debug.Log("Data--->" + data);
        // The coroutine is started by name, so renaming ITransmission breaks it; the built data is
        // only logged, and TransmissionEnd runs one frame later.
        StartCoroutine("ITransmission");
    }

    public void OnClose()
    {
        LaterAnswerButton();
    }

    IEnumerator ITransmission()
    {
        yield return null;
        TransmissionEnd();
    }
}
