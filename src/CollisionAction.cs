using Tordara.Grids;
using UnityEngine;

/// <summary>
/// What a star does to the cell it hits: its own colour fills the cell, any other colour damages it.
/// </summary>
public class CollisionAction : MonoBehaviour, IEnemyAction
{
    public string actionType;
    public int actionPower = 1;

    public string ActionType
    {
        get { return actionType; }
        set { actionType = value; }
    }

    public int ActionPower
    {
        get { return actionPower; }
        set { actionPower = value; }
    }

    public void OnCollision(Collider2D other)
    {
        GameCell cell = other.GetComponent<GameCell>();
        if (cell == null)
            return;

        if (GetComponent<SpriteRenderer>().color == cell.Color)
            cell.healDamage(actionPower);
        else
            cell.takeDamage(actionPower);
    }
}
