/*
 * Networked spawner whose synced state holds the index of the current power-up (-1 for none) and a
 * spawning flag. The server enables it on game start, disables it on each new round, counts time
 * while the slot is empty and then picks a random prefab. Every peer reacts to currentPowerUp
 * changes by removing its local PowerUpObject and instantiating the new one. Pickup is checked in
 * SimulateOwner; a pickup adds the buff and sets the index back to -1, which removes the object
 * through the callback.
 */
using Bolt;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class PowerUpSpawner : EntityBehaviour<IPowerUpSpawner>
{
    /// <summary>
    /// Seconds since the slot last held a power-up. It drives the server's spawn decision and the
    /// fill of remainingTimeUI on every peer.
    /// </summary>
    protected float respawnCounter;

    public GameObject[] powerUpList;
    public Transform spawnPos;
    public bool spawning { get { return state.spawning; } }
    public Image remainingTimeUI;

    [Space(40)]
    [ReadOnly]
    public PowerUpObject powerUpObject;

    public float pickupRadius = 1f;
    public float respawnTime = 5f;

    public override void Attached()
    {
        base.Attached();
        if (BoltNetwork.isServer)
        {
            // Only the server writes the initial empty slot and listens for round events; the
            // callbacks below are registered on every peer.
            state.currentPowerUp = -1;
            GameModeBase.singleton.onNewRound += OnNewRound;
            GameModeBase.singleton.onStartGame += OnStartGame;
        }
        state.AddCallback("currentPowerUp", CurrentPowerUpChanged);
        state.AddCallback("spawning", SpawningChanged);
    }

    protected virtual void OnDestroy()
    {
        if (BoltNetwork.isServer && GameModeBase.singleton != null)
        {
            GameModeBase.singleton.onNewRound -= OnNewRound;
            GameModeBase.singleton.onStartGame -= OnStartGame;
        }
    }

    protected virtual void OnNewRound()
    {
        DisableSpawner();
    }

    protected virtual void OnStartGame()
    {
        EnableSpawner();
    }

    public override void SimulateOwner()
    {
        base.SimulateOwner();

        if (powerUpObject != null)
        {
            pickUpEffect();
        }
    }

    public virtual void EnableSpawner()
    {
        state.spawning = true;
        respawnCounter = 0;
    }

    public virtual void DisableSpawner()
    {
        state.currentPowerUp = -1;
        state.spawning = false;
        respawnCounter = 0;
        this.remainingTimeUI.enabled = false;
    }


    void Update()
    {
        // The respawnTime > 0 check also keeps the division in setRemainingRespawnTime from
        // dividing by zero.
        if (entity.isAttached && spawning && respawnTime > 0)
        {
            if (powerUpObject == null)
            {
                remainingTimeUI.enabled = true;
            }
            else
            {
                remainingTimeUI.enabled = false;
                respawnCounter = 0;
            }
            // Example with respawnTime 5: one second after pickup the counter is 1 and the fill is
            // 0.2. Once it passes 5 the server spawns, and the counter then stays at zero because
            // the new object resets it every frame.
            respawnCounter += Time.deltaTime;
            setRemainingRespawnTime(respawnCounter);

            if (BoltNetwork.isServer && (respawnCounter > respawnTime))
            {
                remainingTimeUI.enabled = false;
                SpawnPowerUp();
            }
        }
    }

    public virtual void pickUpEffect()
    {
        // The circle is centred 0.5 above the spawner and tests only the player layer.
        Collider2D[] objectsHit = Physics2D.OverlapCircleAll(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), pickupRadius, MapInfo.playerLayerMask);
        for (int i = 0; i < objectsHit.Length; i++)
        {
            CharacterBase hitCharacterBase = objectsHit[i].gameObject.GetComponent<CharacterBase>();

            if (!hitCharacterBase.state.Dead && !hitCharacterBase.isUntouchable)
            {
                // The first alive, touchable character in the circle gets the buff with itself as
                // source, and the loop stops after that one pickup.
                hitCharacterBase.AddBuff(hitCharacterBase, powerUpObject.buffTypeID);
                RemovePowerUp();
                break;
            }
        }
    }

    public void SpawnPowerUp()
    {
        // Integer Random.Range excludes the upper bound, so indices 0 to Length - 1 can be drawn.
        SpawnPowerUp(UnityEngine.Random.Range(0, powerUpList.Length));
    }

    public void SpawnPowerUp(int i)
    {
        if (BoltNetwork.isServer)
        {
            // Resetting here restarts the timer from the moment of spawning; an empty entry spawns
            // nothing this time.
            respawnCounter = 0;
            if (powerUpList[i] != null)
            {
                state.currentPowerUp = i;
            }
        }
    }

    public void RemovePowerUp()
    {
        if (BoltNetwork.isServer)
        {
            state.currentPowerUp = -1;
        }
    }

    void CurrentPowerUpChanged()
    {
        // Any existing local object is removed first, and a new one is created only when the index
        // is not -1.
        if (powerUpObject != null)
        {
            powerUpObject.Remove();
        }

        if (state.currentPowerUp != -1)
        {
            CreatePowerUpObject();
        }
    }

    void SpawningChanged()
    {
        // Clients reset their own counter when spawning flips, because only the server runs
        // Enable/DisableSpawner.
        if (!BoltNetwork.isServer)
        {
            respawnCounter = 0;
        }
    }

    void CreatePowerUpObject()
    {
        powerUpObject = Instantiate(powerUpList[state.currentPowerUp]).GetComponent<PowerUpObject>();
        powerUpObject.transform.position = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);
        powerUpObject.transform.parent = transform;
    }

    void OnValidate()
    {
        // Editor check that clears entries whose prefab lacks PowerUpObject; empty entries are
        // skipped.
        for (int i = 0; i < powerUpList.Length; i++)
        {
            if (powerUpList[i] != null && powerUpList[i].GetComponent<PowerUpObject>() == null)
            {
                powerUpList[i] = null;
            }
        }
    }

    void setRemainingRespawnTime(float counter)
    {
        // The fill grows from 0 toward 1 as the counter nears respawnTime.
        remainingTimeUI.fillAmount = counter / respawnTime;
    }
}
