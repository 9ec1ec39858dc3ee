using UnityEngine;

public class MapInfo : MonoBehaviour
{
    public static MapInfo singleton;
    /// <summary>
    /// The static reference points at whichever instance was constructed last.
    /// </summary>
    public MapInfo()
    {
        singleton = this;
    }

    public const int ignoreLayerID = 29;
    public const int oneWayPlatformLayerID = 14;
    public const int uncrossableWallLayerID = 11;
    public const int floorLayerID = 8;
    public const int playerLayerID = 9;
    public const int specialEffectsLayerID = 10;

    //Layer Mask
    public const int oneWayPlatformLayerMask = 1 << oneWayPlatformLayerID;
    public const int uncrossableWallLayerMask = 1 << uncrossableWallLayerID;
    public const int floorLayerMask = 1 << floorLayerID;
    public const int playerLayerMask = 1 << playerLayerID;
    public const int specialEffectsLayerMask = 1 << specialEffectsLayerID;

    [Header("Info")]
    [ReadOnly]
    public Vector2[] defaultSpawnPoints;
    [Space(20)]
    [ReadOnly]
    public Vector2 maxBounds;
    [ReadOnly]
    public Vector2 minBounds;
    [ReadOnly]
    public Vector2 center;
    [ReadOnly]
    public Vector2 size;
    [ReadOnly]
    public BuildingArea[] buildingGameAreas;
    [ReadOnly]
    public PowerUpSpawner[] powerUpSpawners;

    [Header("Config")]
    public Transform unstuckPosition;
    [SerializeField]
    Transform mapLimitsMax;
    [SerializeField]
    Transform mapLimitsMin;
    [SerializeField]
    Transform defaultSpawnList;
    public TeamSpawnArea[] teamSpawnAreas;
    [ReadOnly]
    public Vector2[][] TeamsSpawnPoints = new Vector2[2][];
    [SerializeField]
    Transform[] TeamsSpawnList = new Transform[2];


    [Header("Sudden Death Config")]
    [Range(-200, 0)]
    [SerializeField]
    float _SuddenDeathPhase1LeftOffset = -1;
    [Range(0, 200)]
    [SerializeField]
    float _SuddenDeathPhase1RightOffset = 1;
    /// <summary>
    /// This is not serialized, so it stays 0 until Awake or OnValidate computes it. Example: with
    /// center.x 10 and offsets -30 and 10, the lines sit at -20 and 20, and the center is 0.
    /// </summary>
    float _SuddenDeathPhase1Center;


    public float SuddenDeathPhase1LeftPosition
    {
        get
        {
            return center.x + _SuddenDeathPhase1LeftOffset;
        }
    }
    public float SuddenDeathPhase1RightPosition
    {
        get
        {
            return center.x + _SuddenDeathPhase1RightOffset;
        }
    }
    public float SuddenDeathPhase1Center
    {
        get
        {
            return _SuddenDeathPhase1Center;
        }
    }

    void Awake()
    {
        // This relies on the serialized center value, because SetMapBounds is not run at runtime.
        _SuddenDeathPhase1Center = (SuddenDeathPhase1LeftPosition + SuddenDeathPhase1RightPosition) / 2;
        GetSpawnPoints();
    }

	public static int[] teamOnlyCollisionLayerID = new int[2]
	{ 
        12, 
        13 
    };
	/// <summary>
	/// Each team's own collision layer, selected by the player's team index (0 or 1). A team index
	/// outside that range throws.
	/// </summary>
	public static int[] teamOnlyCollisionLayerMask = new int[2]
	{ 
        1 << 12, 
        1 << 13 
    };
    public void SetCollisionMaskCharacter(CharacterBase character)
    {
        character.characterController.oneWayPlatformCollisionMask = oneWayPlatformLayerMask;
        if (GameModeBase.singleton.hasTeams)
        {
			// The character collides with floor and walls plus the layer reserved for its own
			// team.
			character.characterController.layerCollisionMask = 
                (floorLayerMask | uncrossableWallLayerMask) | 
                teamOnlyCollisionLayerMask[character.playerManager.state.playerTeam];
        }
        else
        {
            character.characterController.layerCollisionMask = (floorLayerMask | uncrossableWallLayerMask);
        }
    }
		
	public int GetCollisionMaskMeleeAttacks(CharacterBase character)
	{
		// Melee attacks share the projectile mask, so any change to one applies to both.
		return GetCollisionsMaskProjectile (character);
	}
		
	public int GetCollisionsMaskProjectile(CharacterBase character)
	{
		if (GameModeBase.singleton.hasTeams) {
            return (floorLayerMask | uncrossableWallLayerMask) | 
                teamOnlyCollisionLayerMask[character.playerManager.state.playerTeam];
		} 
		return (floorLayerMask | uncrossableWallLayerMask);
	}

    public int GetUncrossableLayer(CharacterBase character)
    {
        if (GameModeBase.singleton.hasTeams)
        {
            // Walls and the character's team layer count as uncrossable; the floor is left out.
            return uncrossableWallLayerMask | 
                teamOnlyCollisionLayerMask[character.playerManager.state.playerTeam];
        }
        return uncrossableWallLayerMask;
    }

    void OnValidate()
    {
        GetSpawnPoints();
        SetMapBounds();
        GetBuildingGameAreas();
        GetPowerUpSpawners();
        _SuddenDeathPhase1Center = (SuddenDeathPhase1LeftPosition + SuddenDeathPhase1RightPosition) / 2;
    }

    void OnDrawGizmos()
    {
        GetSpawnPoints();
        SetMapBounds();
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(center, size);
        Gizmos.color = Color.blue;
        // Each sudden death x position is drawn as a vertical line spanning the full map height.
        Gizmos.DrawLine(new Vector2(SuddenDeathPhase1LeftPosition, maxBounds.y), new Vector2(SuddenDeathPhase1LeftPosition, minBounds.y));
        Gizmos.DrawLine(new Vector2(SuddenDeathPhase1RightPosition, maxBounds.y), new Vector2(SuddenDeathPhase1RightPosition, minBounds.y));
    }

    void SetMapBounds()
    {
        maxBounds = mapLimitsMax.transform.position;
        minBounds = mapLimitsMin.transform.position;
        // Example: max (20, 10) and min (-20, -10) give center (0, 0) and size (40, 20).
        center = new Vector2((maxBounds.x + minBounds.x) / 2, (maxBounds.y + minBounds.y) / 2);
        size = new Vector2(maxBounds.x - minBounds.x, maxBounds.y - minBounds.y);
    }

    void GetBuildingGameAreas()
    {
        buildingGameAreas = GameObject.FindObjectsOfType<BuildingArea>();
    }
    void GetPowerUpSpawners()
    {
        powerUpSpawners = GameObject.FindObjectsOfType<PowerUpSpawner>();
    }

    public void GetSpawnPoints()
    {
        // When the default list has no children, the previous array is kept unchanged.
        if (defaultSpawnList.childCount > 0)
        {
            defaultSpawnPoints = new Vector2[defaultSpawnList.childCount];
            for (int p = 0; p < defaultSpawnList.childCount; p++)
            {
                defaultSpawnPoints[p] = defaultSpawnList.GetChild(p).position;
            }
        }

        for (int i = 0; i < TeamsSpawnPoints.Length; i++)
        {
            // A missing or empty team list leaves that team's entry as it was, which may still be
            // null.
            if (TeamsSpawnList[i] != null)
                if (TeamsSpawnList[i].childCount > 0)
                {
                    TeamsSpawnPoints[i] = new Vector2[TeamsSpawnList[i].childCount];
                    for (int p = 0; p < TeamsSpawnList[i].childCount; p++)
                    {
                        TeamsSpawnPoints[i][p] = TeamsSpawnList[i].GetChild(p).position;
                    }
                }
        }
    } 
}
