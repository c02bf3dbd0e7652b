/*
 * Holds a signal's state and rebroadcasts it on a timer. Start takes the TrackItem from the same
 * object, sets the state to Red and starts the broadcast loop. The state changes only through
 * changeSignalState, which also records non-empty names when isLog is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;
using UnityEngine.Events;


public class SignalController : MonoBehaviour
{

    public delegate void SingalStateChangedDelegate ( SignalState _state );

    public event SingalStateChangedDelegate signalStateChangedEvent;
    public SignalState actualState ;
    /// <summary>
    /// The setter ignores the assigned value and only logs a message, so callers must use
    /// changeSignalState.
    /// </summary>
    public SignalState state
    {
        get
        {
            return actualState;
        }
        set
        {
            Debug.Log("CANT SET SIGNAL THIS WAY");
        }
    }

    public bool isLog;
    public Direction direction;

    public TrackItem track_item;
    /// <summary>
    /// Names passed to changeSignalState while isLog is true, kept in call order.
    /// </summary>
    public List<string> trains = new List<string>();

    void Start()
    {
        track_item = GetComponent<TrackItem>();
        changeSignalState ( SignalState.Red, string.Empty );
        StartCoroutine(changeState());
    }

    void Update(){}

    IEnumerator checkIfActive()
    {
        while(true)
        {
            yield return new WaitForSeconds(3);

            if(track_item.getSubscribedNumber() == 0)
            {
                changeSignalState(SignalState.Red, string.Empty);
            }

        }
    }

    /// <summary>
    /// The train argument is not read, and only an empty subscriber list on this track item turns
    /// the signal Red.
    /// </summary>
    public void crossedSignal ( TrackItem train )
    {
        if(track_item.subscribed.Count == 0)
        {
            changeSignalState(SignalState.Red, string.Empty);
        }
    }


    public void changeSignalState ( SignalState _state, string _name = "" )
    {
        if (isLog && _name != string.Empty)
        {
            trains.Add ( _name );
        }
        actualState = _state;
    }

    /// <summary>
    /// Waits one frame, then invokes the event every 1.5 to 3.2 seconds, even when the state has
    /// not changed.
    /// </summary>
    IEnumerator changeState()
    {
        while (true)
        {
            yield return null;
            if (signalStateChangedEvent != null)
            {
                signalStateChangedEvent.Invoke(actualState);
            }
            yield return new WaitForSeconds ( Random.Range  (1.5f, 3.2f) );
        }
    }

     void OnDestroy()
    {
        StopCoroutine(changeState());
    }
}
