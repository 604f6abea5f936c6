using System.Collections.Generic;
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    [SerializeField] private List<Obstacle> prefabs;
    [SerializeField] private float poolSize = 10;
    [SerializeField] private List<Obstacle> pool;
    [SerializeField] private Vector3 startPosition;
    [SerializeField] private Vector3 endPosition;

    /// <summary>
    /// Starts the obstacle spawner by setting its initial position, enabling spawning, and spawning an initial object.
    /// </summary>
    public void StartSpawner()
    {
        transform.position = new Vector3(0, GameController.Instance.TopWallPos.y, transform.position.z);
        canSpawn = true;
        SpawnObject();
    }

    /// <summary>
    /// Stops the spawning of obstacles.
    /// </summary>
    /// <remarks>
    /// This method sets the `canSpawn` flag to false, ensuring that no new obstacles are instantiated.
    /// </remarks>
    public void StopSpawner()
    {
        canSpawn = false;
    }

    private bool canSpawn;

    /// <summary>
    /// Spawns an object in the game world.
    /// </summary>
    private void SpawnObject()
    {
        if (!canSpawn)
        {
            return;
        }

        if (pool.Count < poolSize)
        {
            int index = Random.Range(0, prefabs.Count);

            var ob = Instantiate(prefabs[index], transform);
            ob.SetWallRowXposition(GameController.Instance.LeftWallPos.x, GameController.Instance.RightWallPos.x);
            pool.Add(ob);

            ob.Init(startPosition, endPosition);
        }
        else
        {
            int index = Random.Range(0, pool.Count);

            if (pool[index].IsDone)
            {
                pool[index].Init(startPosition, endPosition);
            }
            else
            {
                SpawnObject();
            }
        }
    }

    /// <summary>
    /// Spawns an object when the specified collider exits the trigger area.
    /// </summary>
    /// <param name="other">The collider that exits the trigger area.</param>
    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag != "ObstacleParent")
        {
            return;
        }

        SpawnObject();
    }
}
