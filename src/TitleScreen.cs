/*
 * Picks the first scene to load. A stored profile flag sends a first-time player to the training
 * level and anyone else to world select, and the level loads when the button-sound coroutine calls
 * back.
 */
using UnityEngine;
using System;

public class TitleScreen : MonoBehaviour
{
    public SoundEffectsController soundEffectsController;

    private string _levelName;

    private string _firstPlayKey = "firstplay";

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    public void startGame()
    {
        bool isFirstPlay = MadLevelManager.MadLevelProfile.GetProfileBoolean(_firstPlayKey, true);
        if (isFirstPlay)
        {
            _levelName = "Moon Training 1";
            // Cleared here so only the very first start goes to training.
            MadLevelManager.MadLevelProfile.SetProfileBoolean(_firstPlayKey, false);
        }
        else
        {
            _levelName = "World Select";
        }

        StartCoroutine(soundEffectsController.playButtonPressEffect(new Action(loadLevel)));
    }

    void loadLevel()
    {
        MadLevelManager.MadLevel.LoadLevelByName(_levelName);
    }
}
