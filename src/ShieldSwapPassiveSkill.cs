/*
 * On each HexSwap event, marks both swapped cells as Protected and starts a coroutine that clears
 * both flags after shieldTime real seconds.
 */
using UnityEngine;
using System.Collections;
using Tordara.Grids;

public class ShieldSwapPassiveSkill : MonoBehaviour
{
    public float shieldTime = 0.5f;

    // Called after awake, before update.
    private void Start()
    {
        Messenger.AddListener<GameCell, GameCell>(GameEvents.HexSwap, shieldSwap);
    }

    // Called once per frame.
    private void Update()
    {
        
    }

    private void shieldSwap(GameCell hex1, GameCell hex2)
    {
        // The swap is ignored if either cell is null or already protected, so a second swap cannot
        // restart a shield that is still running.
        if (hex1 != null && hex2 != null && !hex1.Protected && !hex2.Protected)
        {
            hex1.Protected = true;
            hex2.Protected = true;

            StartCoroutine(shieldsDown(shieldTime, hex1, hex2));
        }
    }

    private IEnumerator shieldsDown(float shieldTime, GameCell hex1, GameCell hex2)
    {
        yield return Timer.WaitForRealSeconds(shieldTime);

        hex1.Protected = false;
        hex2.Protected = false;

        yield return null;
    }
}
