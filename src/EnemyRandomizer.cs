/*
 * Replaces each AI_Brain enemy found in the scene with a prefab drawn by weight from
 * enemyPrefabList, once in Awake. Randomize collects the enemies and KillKey objects, then turns
 * the weights into running totals. Each pick spawns under the old enemy's parent at its pose, and
 * KillKey entries are pointed at the new enemy before the originals are destroyed.
 */
using UnityEngine;

public class EnemyRandomizer : MonoBehaviour
{
    public RandomEnemy[] enemyPrefabList;

    [System.Serializable]
    public struct RandomEnemy
    {
        public GameObject prefab;
        public float weight;
    }

    /// <summary>
    /// Sum of all weights, the upper end of the random draw.
    /// </summary>
    private float maxWeight;
    private AI_Brain[] sceneEnemies;
    private KillKey[] killKeys;

    private void Awake()
    {
        Randomize();
    }

    private void grabEnemies()
    {
        sceneEnemies = FindObjectsOfType<AI_Brain>();
        killKeys = FindObjectsOfType<KillKey>();
    }

    /// <summary>
    /// Only the first matching KillKey entry across all keys is replaced, because the method
    /// returns right after it.
    /// </summary>
    private void checkKillKeys(AI_Brain original, AI_Brain replaceWith)
    {
        if (original != null && replaceWith != null)
        {
            for (int ik = 0; ik < killKeys.Length; ik++)
            {
                for (int i = 0; i < killKeys[ik].enemies.Length; i++)
                {
                    if (killKeys[ik].enemies[i] == original)
                    {
                        killKeys[ik].enemies[i] = replaceWith;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rewrites the weights in place as cumulative totals, e.g. 1, 3, 2 becomes 1, 4, 6 with
    /// maxWeight 6.
    /// </summary>
    private void setupWeights()
    {
        maxWeight = 0;
        // Find max weight.
        for (int i = 0; i < enemyPrefabList.Length; i++)
        {
            maxWeight += enemyPrefabList[i].weight;
        }

        for (int i = 1; i < enemyPrefabList.Length; i++)
        {
            enemyPrefabList[i].weight += enemyPrefabList[i - 1].weight;
        }
    }

    public void Randomize()
    {
        grabEnemies();
        setupWeights();

        for (int i = 0; i < sceneEnemies.Length; i++)
        {
            GameObject prefab = pickRandomEnemyPrefab();
            if (prefab != null)
            {
                Debug.Log("Spawn: " + prefab.name);
                GameObject spawn = Instantiate(prefab, sceneEnemies[i].transform.parent);
                spawn.transform.position = sceneEnemies[i].transform.position;
                spawn.transform.rotation = sceneEnemies[i].transform.rotation;

                checkKillKeys(sceneEnemies[i], spawn.GetComponent<AI_Brain>());
            }
        }

        // Originals are destroyed in a second pass, after every replacement has copied their pose.
        for (int i = 0; i < sceneEnemies.Length; i++)
        {
            Destroy(sceneEnemies[i].gameObject);
        }
    }

    /// <summary>
    /// Returns the first prefab whose cumulative weight reaches the draw, so with totals 1, 4, 6 a
    /// draw of 2.5 picks the second. An empty list returns null.
    /// </summary>
    private GameObject pickRandomEnemyPrefab()
    {
        float t = UnityEngine.Random.Range(0, maxWeight);
        for (int i = 0; i < enemyPrefabList.Length; i++)
        {
            if (enemyPrefabList[i].weight >= t)
            {
                return enemyPrefabList[i].prefab;
            }
        }

        return null;
    }
}
