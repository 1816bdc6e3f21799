using UnityEngine;

namespace Tordara.Grids
{
    /// <summary>
    /// Cell whose takeDamage is empty, so it never loses Health. Its Update only redraws the
    /// sprite.
    /// </summary>
    public class ShieldCell : GameCell
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            updateSprite();
        }

        public override void takeDamage(int damage)
        { 
            //do nothing, prevent from taking damage
        }
    }
}
