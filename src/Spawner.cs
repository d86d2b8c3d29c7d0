/*
 * Spawns small red obstacles ahead of the player as it advances along z and destroys them once
 * they are far behind. Obstacles are kept in a list in spawn order, so the oldest is at the front.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public Transform playerTransform;
    public float xDistance = 20f;
    public float minSpread = 10f;
    public float maxSpread = 20f;
    public GameObject[] obstacles;
    private List<GameObject> activeTiles;
    private float zSpread = 0;
    private float lastZPos;
    public GameObject cylinder;
    private float animationDuration = 7.0f;
    private float startTime;
    private float spawnRate = 2.0f;
    private GameObject cyl;

    private int x_cyl = 15;
    private bool created = false;
    private bool stopped = false;
    private float nextSpawn = 0f;
    private int toSpawn = 0;
    // Start is called before the first frame update
    void Start()
    {
        startTime = 0;
        activeTiles = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        // Counts at five times real time, so the 7.0 threshold is passed after 1.4 seconds.
        startTime += Time.deltaTime * 5;

        if (startTime > animationDuration)
        {
            // zSpread starts at 0, so the first obstacle spawns at once. After that, each one
            // waits until the player has covered a new random distance of 10 to 20 units.
            if (playerTransform.position.z - lastZPos >= zSpread)
            {
                float rndz = Random.Range(0, 3);
                rndz = (rndz - 1f) * 1.5f;
                // Placed xDistance ahead of the player at a random x between -1.8 and 1.8, with a
                // random yaw.
                GameObject clone = Instantiate(obstacles[Random.Range(0, obstacles.Length)], new Vector3(Random.Range(-1.8f, 1.8f), -0.5f, playerTransform.position.z + xDistance), Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up));
                clone.GetComponent<Renderer>().material.color = Color.red;
                clone.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                activeTiles.Add(clone);
                lastZPos = playerTransform.position.z;
                zSpread = Random.Range(minSpread, maxSpread);
                nextSpawn = 0f;
            }
            // The oldest obstacle goes once the player is 30 units past it.
            if (activeTiles.Count > 0 && playerTransform.position.z > activeTiles[0].transform.position.z + 30)
            {
                DeleteTile();
            }
        }
    }

    private void DeleteTile()
    {
        Destroy(activeTiles[0]);
        activeTiles.RemoveAt(0);
    }

    public void IncreaseDistance(int dist)
    {
        // Only later spawns use the larger distance.
        xDistance += dist;
    }

}
