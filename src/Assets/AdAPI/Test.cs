/*
 * Button handler that activates the questionnaire and hides its own GameObject.
 */
using UnityEngine;

public class Test : MonoBehaviour
{

    public AppliQuestionnaire answer;

    // Use this for initialization
    void Start()
    {

    }

    public void OnAnswer()
    {
        answer.IsActive = true;
        this.gameObject.SetActive(false);
    }
}
