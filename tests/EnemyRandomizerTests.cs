/*
 * Tests that the enemy randomizer swaps every scene enemy for a prefab picked by weight, keeping
 * its place in the hierarchy and the kill keys that point at it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyRandomizerTests : GameTest
{
    static GameObject enemy(string name, bool prefab)
    {
        // Prefabs are the candidates; plain objects play the scene's enemies.
        GameObject e = prefab ? Host.Prefab(name) : new GameObject(name);
        e.AddComponent<AI_Brain>();
        e.AddComponent<DamageableCharacter>();
        return e;
    }

    // The scene wakes the randomizer once its enemies and keys are loaded.
    static AI_Brain[] randomize(params (string name, float weight)[] list)
    {
        GameObject go = new GameObject("Randomizer");
        // Kept inactive until its list is filled, so the randomizer runs on activation with the
        // prefabs in place.
        go.SetActive(false);
        go.AddComponent<EnemyRandomizer>().enemyPrefabList = list.Select(p => new EnemyRandomizer.RandomEnemy { prefab = enemy(p.name, true), weight = p.weight }).ToArray();
        go.SetActive(true);
        return Object.FindObjectsOfType<AI_Brain>();
    }

    [Fact]
    public void ReplacesEnemiesInPlaceAndKillKeyFollows()
    {
        GameObject[] old = { enemy("Wolf", false), enemy("Wolf", false) };
        Transform room = new GameObject("Room").transform, t = old[1].transform;
        t.SetParent(room);
        t.position = new Vector3(3, 0, 4);
        t.rotation = Quaternion.Euler(0, 90, 0);
        KillKey key = new GameObject("Door").AddComponent<KillKey>();
        key.id = "door";
        key.enemies = new[] { old[1].GetComponent<AI_Brain>() };
        // A weight of 0 is never picked, so both wolves become Yetis.
        AI_Brain[] now = randomize(("Never", 0), ("Yeti", 1));
        Assert.True(old[0] == null && old[1] == null);
        Assert.Equal(new[] { "Yeti(Clone)", "Yeti(Clone)" }, now.Select(e => e.name));
        // The key's enemy list is expected to point at the replacement.
        AI_Brain yeti = key.enemies[0];
        Assert.Contains(yeti, now);
        // Parent, position and rotation are copied from the enemy that was replaced.
        Assert.Equal(room, yeti.transform.parent);
        Assert.Equal(new Vector3(3, 0, 4), yeti.transform.position);
        Assert.Equal(90, yeti.transform.eulerAngles.y, 3);
        Host.Frames(2, 0.02f);
        Assert.True(key.IsLocked());
        // Killing the replacement unlocks the key after a couple of frames.
        yeti.GetComponent<DamageableCharacter>().ReceiveDamage(10, 0, Vector3.zero, Vector3.zero);
        Host.Frames(2, 0.02f);
        Assert.False(key.IsLocked());
    }

    [Fact]
    public void PicksPrefabsInProportionToWeight()
    {
        // A fixed seed keeps the count stable: B weighs three times A, so about 100 of the 400
        // should be A.
        Random.InitState(8);
        for (int i = 0; i < 400; i++) enemy("Wolf", false);
        AI_Brain[] now = randomize(("A", 1), ("B", 3));
        Assert.Equal(400, now.Length);
        Assert.InRange(now.Count(e => e.name == "A(Clone)"), 75, 125);
    }
}
