using UnityEngine;

namespace Tordara.Grids
{
    /// <summary>
    /// Component with no members or behaviour of its own.
    /// </summary>
    public class CoreCell : MonoBehaviour
    {

    }
}
