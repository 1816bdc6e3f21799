// Stand-in for the grid library's gizmo helper. It sits in Gamelogic.Grids because its only caller
// (Spawner) imports that namespace alone. Editor drawing only: nothing happens at run time.
using UnityEngine;

namespace Gamelogic.Grids
{
    public static class GLGizmos
    {
        public static void Label(Vector3 position, string text)
        {
        }
    }
}
