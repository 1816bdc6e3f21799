using UnityEngine;
using MadLevelManager;

public class HideIfLevelCompleted : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Runs once at start, so finishing the level during play does not hide the object.
        if (MadLevelProfile.IsCompleted(MadLevel.currentLevelName))
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
