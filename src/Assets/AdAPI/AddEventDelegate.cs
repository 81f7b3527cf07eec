/*
 * Holds a list of EventDelegate entries set in the Inspector and runs them all whenever StartEvent
 * is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddEventDelegate : MonoBehaviour
{

    public List<EventDelegate> _event = new List<EventDelegate>();

    void Start()
    {
    }

    public void StartEvent()
    {
        EventDelegate.Execute(_event);
    }
}
