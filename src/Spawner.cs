using UnityEngine;
using Gamelogic.Grids;

/// <summary>
/// Spawns enemies at a spawner
/// </summary>
public class Spawner : MonoBehaviour 
{
    // Constants
    private const int INFINITY = -1;

    #region Variables
    /// <summary>
    /// enemies to be spawned
    /// </summary>
    public GameObject[] enemies;

    public enum SpawnType 
    {
        Normal,
        AlternatingColor,
        Random,
        ReverseAlternatingColor
    };
    public SpawnType spawnType;

    public float initialSpawnDelay = 1.0f;  // time the spawner is delayed from starting to spawn

    public float spawnDelay = 1.0f;         // delay between each spawn in a wave 

    public float waveSpawnDelay;            // delay period in between waves
    
    public float spawnDistance = 25.0f;     // radius in which enemies are spawned, relevant with SpawnType.Random
                                            // note: spawn are randomly generated within a certain range of the spawn distance 
    
    public GameObject target;               // target destination of the object

    public int numberOfEnemySpawns = INFINITY;			// number of enemies to be spawned. if infinity, spawns indefinitely
    
    public int numberOfEnemiesInWave = INFINITY;		// number of enemies per wave

    public int numberOfWaves = INFINITY;                // number of waves

    public int numColors = 1;               // number of colors to be cycled through, for Alternating Colors
    
    
    // Private
    private float _timeTillSpawn;			// reference to mark time until next spawn
    
    private float _currentEnemiesInWave;	// reference to mark when the wave has finished spawning

    private int _currentColor;				// which color it should be spawning

    private int _reverseColor;            // reverse color counter so reverse is possible

	private int _enemyPtr = 0;				// pointer to the index of enemies obj array
	private GameObject enemy;				// reference to the enemy prefab to be spawned

    private bool _stopSpawner;              // used for victory and defeat conditions
    #endregion
    #region Init/Update

    /// <summary>
    /// Initialize spawner based on supplied parameters and valid arguments
    /// </summary>
    private void Start() 
    {
        // [1]: Check if we have all three values in the wave, we must be careful about the total spawns!
		if (numberOfEnemiesInWave != INFINITY && numberOfEnemySpawns != INFINITY && numberOfWaves != INFINITY)
        {
            // All three set: they must agree exactly or Start throws and the spawner never
            // registers its listeners.
            Assert(numberOfEnemySpawns == numberOfEnemiesInWave * numberOfWaves);
        }
        // [2]: Check if we only have the number of enemies in wave and a number of waves to be spawned (do what value 1 requires)
        else if (numberOfEnemiesInWave != INFINITY && numberOfWaves != INFINITY)
        {
            // Waves given but total open: the total becomes enemies per wave times waves, e.g. 5
            // per wave over 3 waves gives 15 spawns.
            numberOfEnemySpawns = numberOfEnemiesInWave * numberOfWaves;
        }
        // [3]: Check if we only have the number of total enemySpawns and we wish to spawn then in separate waves
        else if (numberOfWaves != INFINITY && numberOfEnemySpawns != INFINITY)
        {
            // Rounded up so every spawn fits in the waves, e.g. 10 spawns over 3 waves gives 4 per
            // wave (4, 4, 2), and the total stays 10.
            numberOfEnemiesInWave = (numberOfEnemySpawns + numberOfWaves - 1) / numberOfWaves;
        }
        // [4]: Check if we only have the number of enemiesInWave and numberOfSpawns for when we don't know how many waves 
        else if (numberOfEnemiesInWave != INFINITY && numberOfEnemySpawns != INFINITY)
        {
            // Rounded up again, e.g. 10 spawns at 4 per wave gives 3 waves (4, 4, 2).
            numberOfWaves = (numberOfEnemySpawns + numberOfEnemiesInWave - 1) / numberOfEnemiesInWave;
        }

        // Setting up spawning
        _timeTillSpawn = initialSpawnDelay;
        _currentEnemiesInWave = numberOfEnemiesInWave;
        _currentColor = 0;

        // The reverse counter starts at the last color and steps down once per finished wave,
        // mirroring _currentColor.
        _reverseColor = numColors - 1;

        // Victory or defeat only sets the flag; Update then skips all spawning, including the
        // self-destroy check.
        Messenger.AddListener(GameEvents.Victory, () => { _stopSpawner = true; });
        Messenger.AddListener(GameEvents.Defeat, () => { _stopSpawner = true; });
    }

    /// <summary>
    /// throws an exeption if assert statement is false
    /// </summary>
    /// <param name="condition"></param>
    private static void Assert(bool condition)
    {
        if (!condition)
        {
            throw new UnityException("Number of Enemy Spawns must be equal to the # of enemies in a wave  * # of waves!");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!_stopSpawner)
            spawnEnemies();
    }
    #endregion

    #region Spawning
    
    /// <summary>
    /// spawns enemies based the values of the member variables
    /// </summary>
    private void spawnEnemies()
    {
        // GameSpeed.speed is subtracted on top of frame time, so a speed above 0.06 shortens the
        // gap between spawns and one below it lengthens it.
        _timeTillSpawn -= Time.deltaTime + (GameSpeed.speed - 0.06f);
        // The initial delay is consumed in plain frame time, unaffected by GameSpeed, and keeps
        // falling below zero afterwards.
        initialSpawnDelay -= Time.deltaTime;

        if (_timeTillSpawn < 0 && initialSpawnDelay < 0)
        {
            Vector3 position;
            switch (spawnType)
            {
                case SpawnType.Random:
                    float[] xs = { 0, 1, -1, 0.5f, -0.5f };

                    // An x of 0 or ±0.5 forces y to ±1, so every random point lies on the edge of
                    // a square of half-width spawnDistance, never inside it.
                    float randomX = xs[UnityEngine.Random.Range(0, xs.Length)];

                    if (randomX == 0 || randomX == 0.5f || randomX == -0.5f)
                        xs = new float[2] { 1, -1 };

                    float randomY = xs[UnityEngine.Random.Range(0, xs.Length)];

                    // Each axis is scaled by 0.8 to 1.3, e.g. spawnDistance 25 with x = 1 gives x
                    // between 20 and 32.5.
                    float xProp = UnityEngine.Random.Range(0.8f, 1.3f);
                    float yProp = UnityEngine.Random.Range(0.8f, 1.3f);

                    position = new Vector3(spawnDistance * randomX * xProp, spawnDistance * randomY * yProp, 0);
                    break;
                default:
                    position = this.transform.position;
                    break;
            }

            if (numberOfWaves != 0)
            {
                // A wave has ended once its count reaches zero; the next tick restarts it, and
                // that tick spawns nothing.
                if (_currentEnemiesInWave != 0)
                {
                    // With INFINITY (-1) the total never reaches zero by decrementing, so spawning
                    // continues until waves run out or play stops.
                    if (numberOfEnemySpawns != 0)
                    {
                        spawnEnemy(position);
                        numberOfEnemySpawns--;
                        _currentEnemiesInWave--;
                    }
                    _timeTillSpawn = spawnDelay;
                }
                else
                {
                    numberOfWaves--;
                    _currentEnemiesInWave = numberOfEnemiesInWave;
                    // The gap before the next wave is the normal spawn delay plus the wave delay.
                    _timeTillSpawn = spawnDelay + waveSpawnDelay;

                    // Colors wrap through 0 to numColors - 1, advancing once per wave rather than
                    // per enemy.
                    if (_currentColor < numColors - 1)
                    {
                        _currentColor++;
                    }
                    else
                    {
                        _currentColor = 0;
                    }

                    if (_reverseColor == 0)
                    {
                        _reverseColor = numColors - 1;
                    }
                    else
                    {
                        _reverseColor--;
                    }
                }
            }
        }

        // Runs on every frame, so a total of zero removes the spawner at once, including a spawner
        // whose waves are exhausted first.
        if (numberOfEnemySpawns == 0) 
        {
            Destroy(this.gameObject);
        }
    }    
    
    /// <summary>
    /// Spawns an enemy at a position in 2DSpace
    /// </summary>
    public void spawnEnemy(Vector3 position) 
    {
		
		// With an empty array nothing is spawned, yet the caller still counts the spawn.
		if (enemies.Length >= 1) {				// determine if its an array
			enemy = enemies[_enemyPtr];
			_enemyPtr++;
			// Prefabs are used in order and wrap back to the first.
			if (_enemyPtr >= enemies.Length) {
				_enemyPtr = 0;
			}
			GameObject e = Instantiate(enemy, position, Quaternion.identity);
			if (target != null)
			{
				var targetPosition = target.transform.position;
				// The target is flattened to z = 0 to match spawn positions.
				targetPosition.z = 0;
				e.GetComponent<IEnemyMovable>().TargetPosition = targetPosition; 
			}
			switch (spawnType)
			{
				case SpawnType.AlternatingColor:
					// The root sprite and every child sprite take the wave's color index, which
					// must be within GameUtils.Colors.
					e.GetComponent<SpriteRenderer>().color = GameUtils.Colors[_currentColor];

                    foreach (SpriteRenderer s in e.GetComponentsInChildren<SpriteRenderer>())
                    {
                        s.color = GameUtils.Colors[_currentColor];
                    }
					break;
				case SpawnType.ReverseAlternatingColor:
					e.GetComponent<SpriteRenderer>().color = GameUtils.Colors[_reverseColor];

                    foreach (SpriteRenderer s in e.GetComponentsInChildren<SpriteRenderer>())
                    {
                        s.color = GameUtils.Colors[_reverseColor];
                    }
                    break;
				default:
					break;		// normal, no colors here !
            
		    }
		}
    }



    /// <summary>
    /// spawns enemies at random positions from many predefined positions outside the screen
    /// </summary>
    public void spawnThreeEnemiesToCenter()
    {
        Vector3[] position = 
        { 
            new Vector3(1000, 1000, 0), new Vector3(-1000, 1000, 0),
            new Vector3(1000, -1000, 0), new Vector3(-1000, -1000, 0),
            new Vector3(0, 1000, 0), new Vector3(1000, 0, 0),
            new Vector3(0, -1000, 0), new Vector3(-1000, 0, 0),
            new Vector3(1000, 500, 0), new Vector3(500, 1000, 0)
        };

        // The same corner can be picked twice.
        for (int i = 0; i < 3; i++)
        {
            spawnEnemy(position[Random.Range(0, position.Length)]);
        }
    }
    #endregion
    #region Gizmos
    
    /// <summary>
    /// Draw gizmos for debugging
    /// </summary>
    public virtual void OnDrawGizmos()
    {
        GLGizmos.Label(transform.position, gameObject.name
                                          + "\n Delay: " + initialSpawnDelay
                                          + "\t # in Wave: " + numberOfEnemiesInWave
                                          + "\n Wave Delay: " + waveSpawnDelay
                                          + "\t # of Waves: " + numberOfWaves
                                          + "\n Max Enemy Spawns: " + numberOfEnemySpawns);
        Gizmos.color = GameUtils.Colors[0];
        if (target != null)
        {
            Gizmos.DrawLine(transform.position, target.transform.position);
        }
        else
        {
            Gizmos.DrawLine(transform.position, Vector3.zero);
        }
    }
    #endregion
}
