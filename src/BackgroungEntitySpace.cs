/*
 * Defines a box around this object's transform that background entities move in, and holds the
 * random generator they share. Awake deactivates the object. It then runs Initialize at once when
 * offline, or waits for the event raised when all players have finished loading. Initialize
 * reactivates the object, lets subclasses create the generator and then calls the Initialized
 * hook.
 */
using UnityEngine;
using System;

public class BackgroungEntitySpace : MonoBehaviour 
{
    [SerializeField]
    [ReadOnly]
    private Vector3 _max;
    [ReadOnly]
    [SerializeField]
    private Vector3 _min;
    /// <summary>
    /// Half-size of the box on each axis, not its full size.
    /// </summary>
    public Vector3 length = Vector3.one * 10;
    public Vector3 max
    {
        get { return _max; }
    }
    public Vector3 min
    {
        get { return _min; }
    }
    public Vector3 center
    {
        get{ return transform.position; }
    }

    void OnValidate()
    {
        UpdateFields ();
    }

    public void UpdateFields()
    {
        // Example: center (0,0,0) and length (10,10,10) give min (-10,-10,-10) and max (10,10,10).
        // center follows the live transform, but _max and _min change only when UpdateFields runs,
        // which OnValidate does.
        _max = center + length;
        _min = center - length;
    }

    protected CustomRandom _random;

    public CustomRandom random
    {
        get{ return _random; }
    }

    protected virtual void Awake()
    {
        // The inactive state doubles as the "not initialized yet" flag that Initialize checks.
        gameObject.SetActive(false);

        if (!BoltNetwork.isRunning)
        {
            Initialize();
        }
        else
        {
            GameModeBase.singleton.allPlayersFinishedLoadEvent += Initialize;
        }
    }

    protected virtual void Start()
    {
    }

    public void Initialize()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            // The generator must exist before Initialized runs, because spawning reads random.
            InitializeRandomGenerator();
            Initialized();
        }
        else
        {
            Debug.LogWarning("Already Initialized");
        }
    }

    protected virtual void InitializeRandomGenerator()
    { 
    }

    protected virtual void Initialized()
    {
    }

    public virtual void SpawnEntity(bool reset)
    {
    }

    public virtual Vector3 RandomSpacePosition()
    {
        // Needs random, which stays null unless a subclass sets it in InitializeRandomGenerator.
        return new Vector3(random.Range(min.x, max.x), random.Range(min.y, max.y), random.Range(min.z, max.z));
    }

    protected virtual void OnDestroy ()
    {
    }
}
