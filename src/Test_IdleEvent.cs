/*
 * An empty MonoBehaviour whose public Event_Idle method does nothing.
 */
using UnityEngine;

public class Test_IdleEvent : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Event_Idle()
    {
    }
}
