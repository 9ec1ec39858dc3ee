/*
 * Spawns entitiesNumber background entities from random prefabs once the space initializes, using
 * a generator that gets a seed from the server frame when networked.
 */
using UnityEngine;

public class BasicBackgroundEntitySpace : BackgroungEntitySpace 
{
    public GameObject[] entitiesPrefabs;
    [Space(20)]
    public int entitiesNumber = 5;

    protected override void InitializeRandomGenerator()
    {
        // Example: server frame 4500 gives seed round(4500/300) = 15, so peers whose frames fall
        // in the same rounding window get the same seed.
        if (BoltNetwork.isRunning)
            _random = new CustomRandom(Mathf.RoundToInt(BoltNetwork.serverFrame / 300f));
        else
            _random = new CustomRandom(Random.Range(-10000, 10000));
    }

    protected override void Initialized()
    {
        base.Initialized();

        for (int i = 0; i < entitiesNumber; i++)
        {
            SpawnEntity(false);
        }
    }

    public override void SpawnEntity(bool reset)
    {
        BackgroundEntity newEntity = ((GameObject)Instantiate(entitiesPrefabs[random.Range(0, entitiesPrefabs.Length)])).GetComponent<BackgroundEntity>();
        newEntity.SetEntity(this);

        // A reset spawn enters at an x edge; an initial spawn can appear anywhere in the box.
        if (reset)
        {
            newEntity.ResetState();
        }
        else
        {
            newEntity.SetInitialState();
        }
    }
}
