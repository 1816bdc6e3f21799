/*
 * Subtracts damage arriving through the "takeDamage" message from health, and broadcasts Defeat on
 * every frame while health is zero or below.
 */
using UnityEngine;

public class Health : MonoBehaviour {

    public int health = 100;

    public void takeDamage (int damage) {
        health -= damage;
    }

    void Start() {
        Messenger.AddListener<int>("takeDamage", takeDamage);
    }

    void Update() {
        if (health <= 0) {
            Die();
        }
    }

    public void Die() {
		Messenger.Broadcast(GameEvents.Defeat);
    }
} // class
