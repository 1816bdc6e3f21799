/*
 * Contract for enemy actions: a type label, a power value and a 2D collision callback.
 */
using UnityEngine;

interface IEnemyAction {

    string ActionType { get; set; }
    int ActionPower { get; set; }

    void OnCollision(Collider2D other);
}
