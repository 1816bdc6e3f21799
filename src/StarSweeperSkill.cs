/*
 * On start, finds each collider on the SpawnerEnemy layer inside the visible camera area. It sets
 * that object's movement target, and its parent's if it has one, to where it already is.
 */
using UnityEngine;

public class StarSweeperSkill : MonoBehaviour 
{
    public StarSweeperSkill()
    {

    }
	
	// Use this for initialization
	void Start () {
        destroyStarsOnScreen();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void destroyStarsOnScreen()
    {
        // Turns the layer index into a bitmask for the overlap query.
        int spawnerEnemyLayerMask = 1 << LayerMask.NameToLayer("SpawnerEnemy");

        var hit = Physics2D.OverlapAreaAll(Camera.main.ScreenToWorldPoint(Vector3.zero),
            Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)), spawnerEnemyLayerMask);

        for (int i = 0; i < hit.Length; i++)
        {
            hit[i].gameObject.GetComponent<IEnemyMovable>().TargetPosition = hit[i].transform.position;
            if (hit[i].transform.parent)
            {
                hit[i].transform.parent.GetComponent<IEnemyMovable>().TargetPosition = hit[i].transform.parent.position; ;
            }
        }
    }
}
