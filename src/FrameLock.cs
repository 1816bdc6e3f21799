using UnityEngine;

public class FrameLock : MonoBehaviour
{
    private void Awake()
    {
        // Unity ignores targetFrameRate while vSync is on, so vSync has to be turned off first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
