using MadLevelManager;
using UnityEngine;

/// <summary>
/// Level flow: a full board wins, an empty board loses, and Pause/Unpause stop and restart game time.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// A level ends once, lost or won, so the grid's repeated HexGridFull gives a single Victory.
    /// </summary>
    private bool _levelEnded;

    private void Start()
    {
        Messenger.AddListener(GameEvents.HexGridFull, () =>
        {
            if (!_levelEnded)
            {
                _levelEnded = true;
                MadLevelProfile.SetCompleted(MadLevel.currentLevelName, true);
                Messenger.Broadcast(GameEvents.Victory);
            }
        });
        Messenger.AddListener(GameEvents.HexGridEmpty, () =>
        {
            if (!_levelEnded)
            {
                _levelEnded = true;
                Messenger.Broadcast(GameEvents.Defeat);
            }
        });
        Messenger.AddListener(GameEvents.Defeat, () => { _levelEnded = true; });
        Messenger.AddListener(GameEvents.Pause, () => { Time.timeScale = 0; });
        Messenger.AddListener(GameEvents.Unpause, () => { Time.timeScale = 1; });
    }
}
