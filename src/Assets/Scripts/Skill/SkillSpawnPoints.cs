/*
 * Scene singleton that returns the position of a random entry in SpawnPoints, or Vector3.zero when
 * no instance exists.
 */
using UnityEngine;

public class SkillSpawnPoints : MonoBehaviour
{
    private static SkillSpawnPoints instance;

    public Transform[] SpawnPoints;

    public static SkillSpawnPoints Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    public static Vector3 GetSpawnPosition()
    {
        if (instance == null)
            return Vector3.zero;

        // The integer form of Random.Range excludes the upper bound, so the index falls within 0
        // to Length-1.
        int index = Random.Range(0, instance.SpawnPoints.Length);
        return instance.SpawnPoints[index].position;
    }
}
