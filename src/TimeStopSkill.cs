using UnityEngine;

/// <summary>
/// Script that's attached to GameObject that freezes all enemy movement
/// </summary>
public class TimeStopSkill : MonoBehaviour 
{
    public TimeStopSkill() { }
    // Use this for initialization
	void Start () 
    {
        // Pauses play on creation; destroying this object resumes it, so it must be destroyed to
        // end the pause.
        Messenger.Broadcast(GameEvents.Pause);
    }
	
	// Update is called once per frame
	void Update () 
    {
	}

    void OnDestroy()
    {
        Messenger.Broadcast(GameEvents.Unpause);
    }
}
