/*
 * Runs one networked brawler character on top of Bolt entity state. Attached wires the character
 * up, and local input is polled into commands. ExecuteCommand then replays those commands to move,
 * jump and run skills under server authority with client prediction. The server decides damage,
 * healing, death, stun and unspawn, and writes the shared state. State callbacks then update
 * sprites, HUD, sounds and the Manager's alive and dead lists on every peer. Skills are addressed
 * by their index in the combined skill array built in OnValidate, and buffs by a per-character
 * unique ID; those numbers are what commands, state and events carry.
 */
using UnityEngine;
using Bolt;
using System.Collections.Generic;
using System;
using System.Collections;
using TeleportBrawlData;

/// <summary>
/// Implements IKiller so a character can be reported as the source of a kill, and receives events
/// on its ICharacterBase entity. Subclasses change behaviour through the virtual hooks, most of
/// which are empty here.
/// </summary>
public class CharacterBase : EntityEventListener<ICharacterBase>, IKiller
{
    #region Settings
    [Header("Mats and Texturess")]
    public Sprite characterDefaultSprite;
    public GameObject hurtEffect;
    public GameObject killEffect;
    public GameObject ultimatePrefab;
    public GameObject dustParticles;

    [Header("Configuration")]
    [Range(0f, 3f)] public float stopJumpSpeedScale = 1.2f;
    [Range(0f, 5f)] public float gravityScale = 2.5f;
    [Range(0f, 20f)] public float movementVel = 5f;
    [Range(0f, 20f)] public float jumpVel = 11.75f;
    public bool enableHoldJump = false;
    /// <summary>
    /// Number of air jumps granted; extraJumpsLeft is refilled to this value in every command where
    /// the controller is landed.
    /// </summary>
    [Range(0, 5)] public int extraJumps;
    /// <summary>
    /// Starting and maximum health: Heal caps at it, resetHealth restores it, and the HUDs divide
    /// health by it to get a fill fraction.
    /// </summary>
    [Range(0, 127)] public int maxHealth = 30;
    [Range(0f, 2f)] public float knockBackScale = 1f;
    [Range(0f, 20f)] public float projVelocityScale = 1f;
    [Range(50, 255)] [Space(10)] public int ultimateMaxPoints = 100;
    /// <summary>
    /// Seconds the automatic charge alone takes to fill the ultimate from zero, given
    /// ultimateMaxPoints and ultimateAutoChargerSteps.
    /// </summary>
    [Range(0, 900)] public int ultimateAutoChargerTime = 300;
    /// <summary>
    /// Points added per automatic charge step.
    /// </summary>
    [Range(1, 6)] public int ultimateAutoChargerSteps = 2;
    /// <summary>
    /// Seconds between automatic charge steps, recomputed by UpdateUltimateAutoChargeStepDelay from
    /// OnValidate.
    /// </summary>
    [ReadOnly] public float ultimateChargerStepDelay;

    [Header("Sound")]
    [Space(10)]
    public AudioClip spawnSound;
    public AudioClip jump1Sound;
    public AudioClip jump2Sound;
    public AudioClip landedSound;
    public AudioClip deadSound;
    public AudioClip stunnedSound;
    public AudioClip hurtSound;
    public AudioClip[] customSounds;

    [SerializeField]
    [Header("Skills")]
    [Space(10)]
    UltimateBase _skillUltimate;
    [SerializeField]
    SkillBase[] _mainSkills;
    [SerializeField]
    SkillBase[] _hiddenSkills;
    /// <summary>
    /// Built by ValidateSkillSetup as main skills, then hidden skills, then the ultimate, with
    /// nulls dropped; a skill's position here is the skillID used by commands, state and network
    /// events.
    /// </summary>
    [ReadOnly] [SerializeField] SkillBase[] _characterSkills;
    #endregion settings

    #region internal variables
    //public
    [NonSerialized] public List<BuffBase> buffList = new List<BuffBase>();
    /// <summary>
    /// Next buff unique ID handed out by GetBuffUniqueID on the server; starts at 0 and only grows.
    /// </summary>
    [NonSerialized] public int buffUniqueIDCurrent = 0;
    [NonSerialized] public int buffStunCount = 0;
    [NonSerialized] public int buffHurtCount = 0;
    [NonSerialized] public int localUltimatePoints; //the local ultimate points of the character, the real server ultimate points are in "state.ultimatePoints"
    [NonSerialized] public float ultimateAutoChargerCounter; //counter from 0 to ultimateChargerStepDelay, where in the charge is really activated
    [NonSerialized] public bool isMine = false;
    [NonSerialized] public bool isUntargetable = false;
    /// <summary>
    /// Starts true so no input is read until something clears it; Attached clears it when the mode
    /// respawns and the token marks a character replacement.
    /// </summary>
    [NonSerialized] public bool isPaused = true;
    [NonSerialized] public bool isStunned = false;
    [NonSerialized] public bool deathAnimation = false;
    [NonSerialized] public bool dontChargeUlt = false;
    [NonSerialized] public bool canBeNightmareStunned = false;
    /// <summary>
    /// Air jumps still available; ProcessInputs decrements it per air jump with a floor of zero.
    /// </summary>
    [NonSerialized] public int extraJumpsLeft;
    /// <summary>
    /// Skill currently executing in this peer's simulation, or null; while set, ableToUseSkill is
    /// false and ProcessSkillInputs drives each command.
    /// </summary>
    [NonSerialized] public SkillBase skillBeingCast = null;
    [NonSerialized] public CharacterController2D characterController;
    [NonSerialized] public Animator characterAnimator;
    [NonSerialized] public SpriteRenderer spriteRenderer;
    [NonSerialized] public PlayerManager playerManager;
    [NonSerialized] public LagCompensationStates lagCompensationStates;
    [NonSerialized] public BoxCollider2D characterCollider;
    [NonSerialized] public CharacterWorldHUD characterWorldHUD;
    [NonSerialized] public AudioSource effectsAudioSource;
    [NonSerialized] public AudioSource loopAudioSource;
    [NonSerialized] public EntityLocationIndicator locationIndicator;
    [NonSerialized] public ObjectiveLocationIndicator objIndicator;
    [NonSerialized] public KillStreakManager killStreakManager;
    [NonSerialized] public CharacterAttachedToken attachedToken;
    
    //multipliers
    [NonSerialized] public float movementVelScale = 1f;
    /// <summary>
    /// Multiplies gravityScale in the hold-jump cutoff and in SetControllerGravityScale.
    /// </summary>
    [NonSerialized] public float gravityScaleModifier = 1f;
    /// <summary>
    /// Applied to damage this character deals in DealDamage, and optionally to heals it gives.
    /// </summary>
    [NonSerialized] public float damageScaleModifier = 1f;

    private bool _isInvulnerable = false;
    private bool _localHidePlayerNameHud = false;
    private bool _isHideInsideBuilding = false;
    /// <summary>
    /// Only set through SetAIController; null for characters driven by a human.
    /// </summary>
    CharacterAIController _AIController;

    //Private
    [NonSerialized] public int characterID;
    protected float _movX;
    protected float _movY;
    /// <summary>
    /// Latched by JumpInputPolling and cleared by SetInput once it has been packed into a command.
    /// </summary>
    protected JumpInput _jump;
    /// <summary>
    /// When true at SetInput time, the pending skill is sent as forceInitialization, which cancels
    /// any skill already being cast when the command executes.
    /// </summary>
    [NonSerialized] public bool _forceSkillInitialization = false;
    [NonSerialized] public Vector2 _skillTargetPosition;
    [NonSerialized] public BoltEntity _skillTargetEntity;
    /// <summary>
    /// Skill ID last seen in state.skillBeingCast, so SkillBeingCastChanged can stop the previous
    /// skill before starting the next.
    /// </summary>
    [NonSerialized] public int lastSkillBeingCastID = -1;
    /// <summary>
    /// Pending skill to start in the next command, or -1; SetInput resets it after every command.
    /// </summary>
    [NonSerialized] public int _skillInputID = -1;
    #endregion objects

    #region events
#pragma warning disable 67, 414
    /// <summary>
    /// Raised by HasKilled and KilledBy on whichever peer those are called.
    /// </summary>
    public event Action<CharacterBase> hasKilledEvent;
    public event Action<IKiller> killedByEvent;
    #pragma warning restore 67, 414
    #endregion events

    #region structures
    /// <summary>
    /// Server-side hook run when this character is about to take damage. Lower priority values run
    /// first, and one with ignoreDeath set stops the damage itself from being applied. Removal
    /// matches by value, so the same priority, flag and delegate must be passed to
    /// RemoveReceivedDamageCallback.
    /// </summary>
    public struct ReceivedDamageCallBack
    {
        public int priority;
        public bool ignoreDeath;
        public Action<CharacterBase> callback;

        public ReceivedDamageCallBack(int _priority, bool _ignoreDeath, Action<CharacterBase> _callback)
        {
            priority = _priority;
            ignoreDeath = _ignoreDeath;
            callback = _callback;
        }
    }
    #endregion structures

    #region IKiller Properties
    public bool isCharacter { get { return true; } }

    public string killFeedName
    {
        get
        {
            if (playerManager != null)
                return playerManager.playerName;
            else
                return string.Empty;
        }
    }

    public Color killFeedColor
    {
        get
        {
            // The local character and any character in a team mode use the team colour; other
            // characters in modes without teams are shown green.
            if (isMine)
                return AuxiliarMethods.GetTeamColor(playerManager.playerTeam);

            if (GameModeBase.singleton.hasTeams)
                return AuxiliarMethods.GetTeamColor(playerManager.playerTeam);

            return Color.green;
        }
    }

    public Sprite killFeedPortraitImage
    {
        get
        {
            // Reads CharactersData through characterID, so it is only valid after Attached has
            // copied the ID from the token.
            return characterData.characterPortrait;
        }
    }

    public UltimateBase skillUltimate { get { return _skillUltimate; } }
    public SkillBase[] mainSkills { get { return _mainSkills; } }
    public SkillBase[] characterSkills { get { return _characterSkills; } }
    #endregion IKiller Properties

    #region public
    #region public_getSetFuncs
    /// <summary>
    /// The game mode's global flag is ORed in, so setting this to false has no effect while global
    /// invulnerability is on.
    /// </summary>
    public bool isInvulnerable { get { return GameModeBase.singleton.globalInvulnerable || _isInvulnerable; } set { _isInvulnerable = value; } }
    public int healthRemaining { get { return state.HealthRemaining; } }
    public bool isDead { get { return state.Dead; } }
    /// <summary>
    /// Writes go through SetUntouchableState, which ignores them on peers that are neither server
    /// nor controller.
    /// </summary>
    public bool isUntouchable { get { return state.Untouchable; } set { SetUntouchableState(value); } }
    public bool localHidePlayerNameHUD { get { return _localHidePlayerNameHud; } set { SetLocalHidePlayerName(value); } }
    public bool ishideInsideBuilding { get { return _isHideInsideBuilding; } set { SetHideInsideBuilding(value); } }
    public bool isInsideSpawnArea
    {
        get
        {
            // Needs a team mode and exactly two spawn areas, indexed by the player's team number 0
            // or 1.
            return GameModeBase.singleton.hasTeams
                && MapInfo.singleton.teamSpawnAreas != null
                && MapInfo.singleton.teamSpawnAreas.Length == 2
                && MapInfo.singleton.teamSpawnAreas[playerManager.state.playerTeam].isCharacterInside(this);
        }
    }
    public Vector2 characterCenter { get { return characterCollider.bounds.center; } }
    /// <summary>
    /// Returns -1 when the mode has no teams.
    /// </summary>
    public int characterTeam { get { return GameModeBase.singleton.hasTeams ? playerManager.state.playerTeam : -1; } }
    public int enemyTeam
    {
        get
        {
            // Assumes two teams: team 0 maps to 1, and any other team number maps to 0.
            if (playerManager.state.playerTeam == 0)
                return 1;
            else
                return 0;
        }
    }
    public CharacterAIController AIController { get { return _AIController; } }
    public CharactersData.CharData characterData { get { return CharactersData.characters[characterID]; } }
    #endregion public_getSetFuncs
    #endregion public

    #region configure
    #region configureFuncs
    /// <summary>
    /// Looks up sibling components and sets the sprite alpha to 0; the sprite stays invisible until
    /// state.unhide makes UnhideChanged set alpha back to 1. It also gives every skill its owner
    /// and its index in characterSkills as skillID, which commands and events rely on.
    /// </summary>
    protected virtual void Awake()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        characterCollider = gameObject.GetComponent<BoxCollider2D>();
        effectsAudioSource = gameObject.GetComponent<AudioSource>();
        characterAnimator = gameObject.GetComponent<Animator>();
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0);

        // Reads the serialized array built by ValidateSkillSetup rather than rebuilding it at
        // runtime.
        for (int i = 0; i < characterSkills.Length; i++)
        {
            characterSkills[i].characterBase = this;
            characterSkills[i].skillID = i;
        }
    }

    /// <summary>
    /// Destroys the world HUD, which is a separate object, and takes the character out of both
    /// Manager lists; the Manager check lets this run when the singleton is already gone.
    /// </summary>
    private void OnDestroy()
    {
        if (characterWorldHUD != null)
            Destroy(characterWorldHUD.gameObject);

        if (Manager.singleton != null)
        {
            if (Manager.singleton.AliveCharacters.Contains(this))
                Manager.singleton.AliveCharacters.Remove(this);

            if (Manager.singleton.DeadCharacters.Contains(this))
                Manager.singleton.DeadCharacters.Remove(this);
        }
    }

    /// <summary>
    /// Forwards collision events from the controller to the virtual handlers; called wherever a
    /// CharacterController2D is added, on the server in Attached and for the local character in
    /// Control_Spawned.
    /// </summary>
    void SetCollisionCallbacks()
    {
        //Collision Register
        characterController.OnVerticalCollisionEnter += VerticalCollisionEnter;
        characterController.OnVerticalCollisionStay += VerticalCollisionStay;
        characterController.OnVerticalCollisionExit += VerticalCollisionExit;
        characterController.OnHorizontalCollisionEnter += HorizontalCollisionEnter;
        characterController.OnHorizontalCollisionStay += HorizontalCollisionStay;
        characterController.OnHorizontalCollisionExit += HorizontalCollisionExit;
    }

    /// <summary>
    /// Bolt calls this once the entity exists on this peer. It reads character and owner from the
    /// attach token, links the character to its PlayerManager and creates the world HUD. Only the
    /// server also adds the physics controller, the damage callback list, kill streak tracking and
    /// lag compensation. The closing calls run in a fixed order: state callbacks, the subclass
    /// hook, skills, loadout cards, and last the game mode notification.
    /// </summary>
    public override void Attached()
    {
        attachedToken = (CharacterAttachedToken)entity.attachToken;
        characterID = attachedToken.characterID;
        Manager.singleton.AliveCharacters.Add(this);

        Debug.LogWarning("CharacterBase attaching-- owner ID = " + attachedToken.playerOwnerID);
        playerManager = Manager.singleton.FindPlayerManagerByPlayerID(attachedToken.playerOwnerID);
        playerManager.playerCharacter = this;

        //instantiate the worldHUD
        characterWorldHUD = Instantiate(GameHUD.singleton.characterWorldHUD).GetComponent<CharacterWorldHUD>();
        characterWorldHUD.characterBase = this;

        // receivedDamageCallbacksList is only created here, so damage callbacks exist on the
        // server alone.
        if (BoltNetwork.isServer)
        {
            killStreakManager = KillStreakManager.CreateKillStreakManager(this);

            receivedDamageCallbacksList = new List<ReceivedDamageCallBack>();
            characterController = gameObject.AddComponent<CharacterController2D>();
            characterController.gravityScale = gravityScale;
            MapInfo.singleton.SetCollisionMaskCharacter(this);
            SetCollisionCallbacks();
            lagCompensationStates = gameObject.AddComponent<LagCompensationStates>();
        }

        // The local player's own character gets controller, HUD and camera setup; other allied
        // characters get a location indicator in their team colour.
        if (playerManager == PlayerManager.my)
            Control_Spawned();
        else
        {
            if (playerManager.isAllyToMe())
                locationIndicator = EntityLocationIndicator.CreateNewIndicator(this, AuxiliarMethods.GetTeamColor(playerManager.state.playerTeam));
        }

        // A character that replaces another in a respawn mode starts unpaused, so it can take
        // input at once.
        if (GameModeBase.singleton.hasRespawn && attachedToken.characterReplace)
            isPaused = false;

        if (playerManager.scoreboardPlayer != null)
            playerManager.scoreboardPlayer.SetCharacter(this);

        SetStateCallbacks();
        V_AfterAttached();
        InitializeSkills();
        InitializeLoadoutCards();
        GameModeBase.singleton.OnCharacterAttached(this);
    }

    /// <summary>
    /// Hooks Bolt state triggers and property callbacks to the reaction methods; these fire on
    /// every peer when the matching property or trigger changes.
    /// </summary>
    public virtual void SetStateCallbacks()
    {
        state.OnForceRemoveAllBuffs += ForceRemoveAllBuffs;

        state.SetAnimator(GetComponent<Animator>());

        state.OnSpawnAnim += CharacterSpawned;

        state.OnJumped += CharacterJumped1;
        state.OnJumped2 += CharacterJumped2;
        state.OnDieAir += CharacterDiedAir;
        state.OnDieLand += CharacterDiedLand;
        state.OnHurt += CharacterHurt;

        state.AddCallback("HealthRemaining", HealthChanged);
        state.AddCallback("Falling", FallingChanged);
        state.AddCallback("unhide", UnhideChanged);
        state.AddCallback("showName", ShowNameChanged);
        state.AddCallback("Dead", DeadChanged);
        state.AddCallback("skillBeingCast", SkillBeingCastChanged);
        state.AddCallback("ultimatePoints", UltimatePointsChanged);
    }

    protected virtual void InitializeSkills()
    {
        for (int i = 0; i < characterSkills.Length; i ++)
        {
            characterSkills[i].SkillAttached();
        }
    }

    /// <summary>
    /// Applies each selected loadout card's modifier to this character; negative card IDs are
    /// skipped.
    /// </summary>
    protected virtual void InitializeLoadoutCards()
    {
        for (int i = 0; i < attachedToken.selectedCardsID.Length; i++)
        {
            int cardID = attachedToken.selectedCardsID[i];
            if (cardID >= 0)
                CardsData.cards[cardID].ApplyModifier(this);
        }
    }

    /// <summary>
    /// Dispatches on the flags of the token that came with control; more than one flag may be set,
    /// and each matching handler runs in turn before the subclass hook.
    /// </summary>
    public override void ControlGained()
    {
        CharacterGainControlToken gainedTok = (CharacterGainControlToken)entity.controlGainedToken;

        if (gainedTok.respawn)
            ControlGained_Respawned();

        if (gainedTok.stunEnd)
            ControlGained_StunEnd();

        if (gainedTok.hurtEnd)
            ControlGained_HurtEnd();

        V_AfterControlGained();
    }

    /// <summary>
    /// Runs when this peer stops controlling the character. Platform parenting is undone first. If
    /// a token came with the loss, the cast skill is cancelled, fully on the server and through the
    /// client variant elsewhere. Buffered input is then cleared so no stale movement, jump or skill
    /// goes out after control returns.
    /// </summary>
    public override void ControlLost()
    {
        RemoveParenting();

        if (entity.controlLostToken != null)
        {
            CharacterLostControlToken lostTok = (CharacterLostControlToken)entity.controlLostToken;

            if (skillBeingCast != null)
            {
                if (BoltNetwork.isServer)
                    skillBeingCast.SkillCanceled();
                else
                    skillBeingCast.SkillCanceled_ClientLostControl();
            }
            skillBeingCast = null;

            _skillInputID = -1;
            _movX = 0f;
            _movY = 0f;
            _jump = JumpInput.none;


            if (lostTok.dead)
                ControlLost_Dead();

            if (lostTok.stunned)
                ControlLost_Stunned();

            if (lostTok.Unspawn)
                ControlLost_Unspawned();

            if (lostTok.hurt)
                ControlLost_Hurt();
        }
    }

    /// <summary>
    /// Sets up the locally owned character. On a client no controller exists yet, because Attached
    /// only adds one on the server, so one is created here. It then subscribes to the spawn
    /// animation, links HUD and camera and marks isMine.
    /// </summary>
    public virtual void Control_Spawned()
    {
        if (characterController == null)
        {
            characterController = gameObject.AddComponent<CharacterController2D>();
            characterController.gravityScale = gravityScale;
            MapInfo.singleton.SetCollisionMaskCharacter(this);
            SetCollisionCallbacks();
        }

        //SPAWN
        state.OnSpawnAnim += CharacterSpawnedAnimation_Controller;

        // Retrieve the local hud and link to it
        GameCharacterHUD.singleton.SetCharacterHUD(this);

        // Set so we know who we own
        isMine = true;

        // Notify the camera we are here
        DynamicCamera.singleton.targetCharacter = this;

        if (BoltNetwork.isServer)
            state.StopAnimations();
    }

    /// <summary>
    /// Clears buffs, faces the character toward the map centre (right when left of centre, left
    /// otherwise), restores the base gravity scale and resets all skills.
    /// </summary>
    public virtual void ControlGained_Respawned()
    {
        ForceRemoveAllBuffs();

        if (transform.position.x < MapInfo.singleton.center.x)
            transform.localScale = Vector3.one;
        else
            transform.localScale = new Vector3(-1, 1, 1);

        state.StopAnimations();
        characterController.gravityScale = gravityScale;

        RessetSkills();
    }

    public virtual void ControlGained_StunEnd()
    {
        state.StopAnimations();

        if (skillBeingCast != null)
            skillBeingCast.SkillCanceled();
    }

    public virtual void ControlGained_HurtEnd()
    {
        state.StopAnimations();
    }

    public virtual void ControlLost_Dead()
    {
    }

    public virtual void ControlLost_Hurt()
    {
    }

    public virtual void ControlLost_Stunned()
    {
    }

    public virtual void ControlLost_Unspawned()
    {
    }

    /// <summary>
    /// Runs for the local player on each spawn animation: leaves spectator mode, shows the HUD,
    /// retargets the camera and spawns the warning effect at the collider centre.
    /// </summary>
    public virtual void CharacterSpawnedAnimation_Controller()
    {
        if (SpectatorController.singleton.activated)
            SpectatorController.singleton.DisactivateSpectator();

        GameCharacterHUD.singleton.Hide(false);

        DynamicCamera.singleton.targetCharacter = this;

        Instantiate(GameHUD.singleton.playerSpawnWarningPrefab, characterCollider.bounds.center, Quaternion.identity);
    }
    #endregion configureFuncs
    #endregion configure

    #region update
    /// <summary>
    /// Proxies, which neither own nor control the entity, follow the network state. A controlling
    /// human peer polls input, while AI input is gathered in SimulateController. The server also
    /// advances the ultimate auto charge each frame unless charging is blocked.
    /// </summary>
    void Update()
    {
        if (!entity.isOwner && !entity.hasControl)
        {
            ProxyUpdate();
        }
        else if (entity.hasControl && !playerManager.isAI)
        {
            PollInputs();
        }

        if (BoltNetwork.isServer && !dontChargeUlt)
            UltimateAutoChargeUpdate();

        V_Update();
    }

    /// <summary>
    /// Time accumulates only while below the maximum; once the counter passes the step delay it
    /// resets to zero and one step is added. With a 6 second delay and 2-point steps, a character
    /// at 96 points reaches 98 after 6 seconds and 100 after 12.
    /// </summary>
    protected virtual void UltimateAutoChargeUpdate()
    {
        if (state.ultimatePoints < ultimateMaxPoints)
        {
            ultimateAutoChargerCounter += Time.deltaTime;
            if (ultimateAutoChargerCounter > ultimateChargerStepDelay)
            {
                ultimateAutoChargerCounter = 0;
                AddUltimatePoints(ultimateAutoChargerSteps);
            }
        }
    }

    /// <summary>
    /// Derives vertical speed from the gap between the networked position and the current transform
    /// before snapping to it, so the animator's air state follows the motion; after the snap the
    /// gap would be zero.
    /// </summary>
    public virtual void ProxyUpdate()
    {
        SetAirState((state.Position.y - transform.position.y) / BoltNetwork.frameDeltaTime);

        if (state.facingRight)
            transform.localScale = Vector3.one;
        else
            transform.localScale = new Vector3(-1, 1, 1);

        transform.position = state.Position;
    }

    /// <summary>
    /// Bolt calls this on the controlling peer each simulation frame. An AI first fills the
    /// buffered input fields, then SetInput packs them into a new command that is queued for
    /// execution.
    /// </summary>
    public override void SimulateController()
    {
        if (playerManager.isAI)
        {
            if (AIController != null)
                AIController.PollInputs();
        }

        ICharacterCommandsInput input = CharacterCommands.Create();

        SetInput(input);

        entity.QueueInput(input);
    }

    /// <summary>
    /// While dead or stunned, control has been released or revoked (see Die and ApplyStun), so the
    /// owner moves the body here instead. Airborne characters keep their horizontal velocity,
    /// landed ones stop, and the position is published to state.
    /// </summary>
    public override void SimulateOwner()
    {
        if (state.Dead)
        {
            if(deathAnimation)
            {
                characterController.DeltaMovement(new Vector2((characterController.isLanded) ? 0 : characterController.velX, 0));

                state.Position = transform.position;
            }
            else
                state.Position = transform.position;    
        }
        else
        {
            if(isStunned)
            {
                characterController.DeltaMovement(new Vector2((characterController.isLanded) ? 0 : characterController.velX, 0));

                state.Position = transform.position;
            }
        }
    }

    /// <summary>
    /// Only for characters that are not allies of the local player. Their name HUD is hidden while
    /// they stand strictly inside a building whose overlay alpha is above 0.7. The result goes
    /// through ishideInsideBuilding, which refreshes the HUD only when the value changes.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (!playerManager.isAllyToMe())
        {
            bool insideBuilding = false;
            for (int i = 0; i < MapInfo.singleton.buildingGameAreas.Length; i++)
            {
                BuildingArea ba = MapInfo.singleton.buildingGameAreas[i];
                if (ba.buildingOverlayRender.color.a > 0.7f)
                {
                    if (ba.isCharacterStrictlyInside(this))
                    {
                        insideBuilding = true;
                        break;
                    }
                }
            }
            ishideInsideBuilding = insideBuilding;
        }
    }
    #endregion update

    #region loop
    /// <summary>
    /// Bolt runs this for each command, both on first execution and when replaying after a
    /// correction. With resetState it restores position, vertical speed, knockback, extra jumps and
    /// skill frame from the command result. Otherwise it starts or forces skills and moves the
    /// character. It then writes the same fields back into the result so a later correction can
    /// restore them.
    /// </summary>
    public override void ExecuteCommand(Command command, bool resetState)
    {
        CharacterCommands cmd = (CharacterCommands)command;
        ICharacterCommandsInput cmdInput = cmd.Input;
        ICharacterCommandsResult cmdResult = cmd.Result;

        if (resetState)
        {
            transform.position = cmdResult.Position;
            characterController.velY = cmdResult.VelY;
            characterController.SetKnockBackSpeed(cmdResult.KnockbackSpeed);
            extraJumpsLeft = cmdResult.ExtraJumpsLeft;

            // Recomputes the landed flag for the restored position, since ableToJump and
            // ProcessInputs read it.
            characterController.CheckLanded();

            // A skill ID in the result means a skill was mid-cast at that command, so its frame is
            // rewound; -1 means nothing was casting.
            if (cmdResult.SkillID >= 0)
                characterSkills[cmdResult.SkillID].RessetSkillFrame(cmd);
            else
                skillBeingCast = null; 
        }
        else
        {
            // Collision callbacks fire only on first execution, so replays do not repeat platform
            // parenting or other collision reactions.
            characterController.callCollisions = cmd.IsFirstExecution;

            // forceInitialization cancels whatever is casting and starts the requested skill;
            // plain initialization is honoured only when no skill is active. Both require a skill
            // ID inside characterSkills.
            if (cmdInput.SkillInputType == (int)SkillInputType.forceInitialization)
            {
                if (IsValidSkillID(cmdInput.SkillInputID))
                {
                    if(skillBeingCast != null)
                    {
                        skillBeingCast.SkillCanceled();
                    }

                    characterSkills[cmdInput.SkillInputID].InitializeSkill(cmd);
                }
            }
            else if (skillBeingCast == null && cmdInput.SkillInputType == (int)SkillInputType.initialization && IsValidSkillID(cmdInput.SkillInputID))
                characterSkills[cmdInput.SkillInputID].InitializeSkill(cmd);

            if (skillBeingCast != null)
            {
                // Walk-and-cast skills move at reduced speed: with movementVelScale 1 and a skill
                // scale of 0.5, this command moves at 0.5, then 1 is put back.
                if (skillBeingCast.canWalkAndCast)
                {
                    float tempMovementScale = movementVelScale;
                    movementVelScale *= skillBeingCast.walkAndCastMovementSpeedScale;

                    ProcessInputs(cmd);

                    movementVelScale = tempMovementScale;
                }

                ProcessSkillInputs(cmd);
            }
            else
                ProcessInputs(cmd);

            // Writing the shared skill ID only on first execution keeps replays from changing it
            // again.
            if (cmd.IsFirstExecution)
                state.skillBeingCast = (skillBeingCast != null) ? skillBeingCast.skillID : -1;

            // The server publishes the position and records a new lag compensation snapshot for
            // every executed command.
            if (BoltNetwork.isServer)
            {
                state.Position = transform.position;

                lagCompensationStates.NewState();
            }

            if (skillBeingCast != null)
            {
                cmdResult.SkillID = skillBeingCast.skillID;
                cmdResult.SkillFrame = skillBeingCast.trueSkillLocalFrame;
            }
            else
                cmdResult.SkillID = -1;

            cmdResult.Position = transform.position;
            cmdResult.VelY = characterController.velY;
            cmdResult.KnockbackSpeed = characterController.knockBackSpeed;
            cmdResult.ExtraJumpsLeft = extraJumpsLeft;
        }
    }
    #endregion loop

    #region inputs
    /// <summary>
    /// Reads axes, at most one skill button and jump, but only while the HUD allows input and the
    /// character is unpaused; otherwise buffered input is cleared. Skill buttons are checked only
    /// while no skill is casting, and only HUD slots active in the hierarchy count. The loop stops
    /// at the first pressed button.
    /// </summary>
    void PollInputs()
    {
        if (GameHUD.singleton.AbleProcessInputs() && ableToProcessInput())
        {
            _movX = GameInputManager.GetHorizontalAxis();
            _movY = GameInputManager.GetVerticalAxis();

            if (ableToUseSkill())
            {
                for (int i = 0; i < GameCharacterHUD.singleton.skillsHuds.Length; i++)
                {
                    if (!GameCharacterHUD.singleton.skillsHuds[i].gameObject.activeInHierarchy)
                        continue;

                    if (GameInputManager.GetButtonDown(GameCharacterHUD.singleton.skillsHuds[i].skillInputButton))
                    {
                        GameCharacterHUD.singleton.skillsHuds[i].skillBase.SkillButtonPressed();

                        break;
                    }
                }
            }

            JumpInputPolling();

            ExtraInputPolling();
        }
        else
            RessetInputPolling();
    }

    /// <summary>
    /// A fresh press always sets jump; with hold jumping enabled, holding the button sets hold only
    /// when no press is pending. The value stays latched until SetInput consumes it, so a press
    /// between two commands is kept.
    /// </summary>
    protected virtual void JumpInputPolling()
    {
        if (GameInputManager.GetButtonDown(GameInputManager.controls.jump))
            _jump = JumpInput.jump;

        if (enableHoldJump)
        {
            if (_jump == JumpInput.none)
            {
                if (GameInputManager.GetButton(GameInputManager.controls.jump))
                    _jump = JumpInput.hold;
            }
        }
    }

    protected virtual void ExtraInputPolling()
    {

    }

    protected virtual void RessetInputPolling()
    {
        _jump = JumpInput.none;
        _movX = 0f;
        _movY = 0f;
    }

    /// <summary>
    /// Packs buffered input into a command. Axis values are cast to int, which truncates, so 0.7
    /// becomes 0 and only a full ±1 axis moves. While a skill is casting and no forced start is
    /// pending, that skill adds its duration input. Otherwise a pending skill ID adds start input.
    /// Skill input is skipped while the game mode disables skills.
    /// </summary>
    protected virtual void SetInput(ICharacterCommandsInput input)
    {
        input.Jump = (int)_jump;
        input.MovementX = (int)_movX;
        input.MovementY = (int)_movY;
        input.SkillInputID = _skillInputID;

        if (!GameModeBase.singleton.globalDisableSkills)
        {
            if (skillBeingCast && !_forceSkillInitialization)
            {
                //skills that take a hold can be cancelled or released
                //cancel if its static
                skillBeingCast.PollSkillInputDuration(input);
            }
            else if (_skillInputID >= 0)
            {
                characterSkills[_skillInputID].PollSkillInputStart(input);

                if (_forceSkillInitialization)
                    input.SkillInputType = (int)SkillInputType.forceInitialization;
                else
                    input.SkillInputType = (int)SkillInputType.initialization;
            }
        }
        
        // Skill and jump input are one-shot, cleared after every command so a single press is
        // executed once; the movement axes are kept until the next poll.
        _forceSkillInitialization = false;
        _skillInputID = -1;
        _jump = JumpInput.none;
    }

    /// <summary>
    /// Applies a command's movement and jump. Jump with down input on a one-way platform drops
    /// through it by shifting down twice the controller tolerance instead of jumping. A normal jump
    /// sets velY to jumpVel and, in the air, spends one extra jump. Triggers and Falling are
    /// written only on first execution, so replays do not repeat them.
    /// </summary>
    protected virtual void ProcessInputs(CharacterCommands cmd)
    {
        JumpInput jumpInput = (JumpInput)cmd.Input.Jump;
        int movementX = cmd.Input.MovementX;

        if (jumpInput == JumpInput.jump)
        {
            if(cmd.Input.MovementY < 0)
            {
                if(characterController.isLanded && characterController.landedCollider.gameObject.layer == MapInfo.oneWayPlatformLayerID)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y - (characterController.toleranceWidht * 2));
                }
            }
            else if (ableToJump())
            {
                characterController.velY = jumpVel;

                if (cmd.IsFirstExecution)
                {
                    if (characterController.isLanded)
                        state.Jumped();
                    else
                        state.Jumped2();
                }

                if (!characterController.isLanded)
                {
                    extraJumpsLeft--;
                    if (extraJumpsLeft < 0)
                        extraJumpsLeft = 0;
                }
            }
        }
        else if (enableHoldJump && jumpInput != JumpInput.hold && characterController.velY > 0)
        {
            // With hold jumping on, releasing the button while rising applies gravity again,
            // scaled by stopJumpSpeedScale and clamped at zero. With gravity -9.81, gravityScale
            // 2.5, modifier 1, stopJumpSpeedScale 1.2 and a 1/60 s frame, velY drops by about 0.49
            // per command.
            characterController.velY += Physics2D.gravity.y * gravityScale * gravityScaleModifier * stopJumpSpeedScale * BoltNetwork.frameDeltaTime;
            if (characterController.velY < 0)
                characterController.velY = 0;
        }

        // Horizontal speed is movementVel × movementVelScale × the integer axis, for example 5 × 1
        // × -1 = -5, which also turns the character left and sets Running.
        Vector2 movement = new Vector2(movementVel * movementVelScale * movementX, 0);
        characterController.DeltaMovement(movement);
        if (movement.x > 0)
        {
            state.Running = true;
            SetFacingDirection(true);
        }
        else if (movement.x < 0)
        {
            state.Running = true;
            SetFacingDirection(false);
        }
        else
            state.Running = false;

        // Being landed refills extraJumpsLeft every command; in the air the animator's air state
        // follows velY.
        if (characterController.isLanded)
        {
            extraJumpsLeft = extraJumps;

            if (cmd.IsFirstExecution)
                state.Falling = false;
        }
        else
        {
            if (cmd.IsFirstExecution)
                state.Falling = true;

            SetAirState(characterController.velY);
        }
    }

    private void ProcessSkillInputs(CharacterCommands cmd)
    {
        skillBeingCast.ExecuteSkillFrame(cmd);
    }

    /// <summary>
    /// Guards skill indices that come from commands or events, rejecting negatives and values past
    /// the end of characterSkills.
    /// </summary>
    private bool IsValidSkillID(int skillID)
    {
        return characterSkills != null && skillID >= 0 && skillID < characterSkills.Length;
    }

    /// <summary>
    /// Mirrors the X scale to flip the sprite and stores the direction in state so proxies copy it
    /// in ProxyUpdate.
    /// </summary>
    public void SetFacingDirection(bool facingRight)
    {
        if (facingRight)
        {
            transform.localScale = Vector3.one;
            state.facingRight = true;
        }
        else
        {
            transform.localScale = new Vector3(-1, 1, 1);
            state.facingRight = false;
        }
    }
    #endregion inputs

    #region damages
    #region damagesFuncs
    /// <summary>
    /// Created on the server in Attached and kept sorted by ascending priority.
    /// </summary>
    public List<ReceivedDamageCallBack> receivedDamageCallbacksList;
    /// <summary>
    /// Inserts before the first entry with a strictly higher priority, so equal priorities keep
    /// insertion order. Adding priority 2 to [1, 2, 5] gives [1, 2, 2, 5], with the new entry
    /// third. Only the server keeps this list.
    /// </summary>
    public void AddReceivedDamageCallback(ReceivedDamageCallBack rDamageCallback)
    {
        if(BoltNetwork.isServer)
        {
            if(receivedDamageCallbacksList.Count == 0)
                receivedDamageCallbacksList.Add(rDamageCallback);
            else
            {
                for(int i = 0; i < receivedDamageCallbacksList.Count; i ++)
                {
                    if(rDamageCallback.priority < receivedDamageCallbacksList[i].priority)
                    {
                        receivedDamageCallbacksList.Insert(i, rDamageCallback);
                        return;
                    }
                }

                receivedDamageCallbacksList.Add(rDamageCallback);
            }
        }
        else
            Debug.LogWarning("Ignoring, only able to AddReceivedDamageCallback on the server");
    }

    /// <summary>
    /// Removes the first entry equal by value to the one passed.
    /// </summary>
    public void RemoveReceivedDamageCallback(ReceivedDamageCallBack rDamageCallback)
    {
        if (receivedDamageCallbacksList.Contains(rDamageCallback))
            receivedDamageCallbacksList.Remove(rDamageCallback);
    }

    /// <summary>
    /// Applies damage to the networked health. If damage reaches the remaining health, health
    /// becomes 0 and Die runs; otherwise the hurt trigger fires and health drops. With 10 health,
    /// 10 damage kills and 4 damage leaves 6. Dead characters are ignored.
    /// </summary>
    protected virtual void ReceivedDamage(IKiller dmgSource, int dmgAmt)
    {
        if (isDead)
            return;

        if (dmgAmt >= healthRemaining)
        {
            state.HealthRemaining = 0;
            Die(dmgSource);
        }
        else
        {
            state.Hurt();

            state.HealthRemaining -= dmgAmt;
        }
    }

    /// <summary>
    /// Damage from a source that is not a character, resolved to a generic killer; it skips hit
    /// confirm, scaling, the invulnerability checks and damage callbacks.
    /// </summary>
    public virtual void DealDamage(int dmgAmt, GenericKillers.Killers dmgSource)
    {
        ReceivedDamage(GenericKillers.GetGenericKiller(dmgSource), dmgAmt);
    }

    /// <summary>
    /// Damage from a character. Zero or negative amounts are dropped. The hit confirm goes out
    /// before the invulnerability checks, so it is sent even when the target takes nothing. Damage
    /// is then scaled by the dealer's modifier, so 7 × 1.2 = 8.4 rounds to 8.
    /// </summary>
    public virtual void DealDamage(CharacterBase damageDealer, int dmgAmt, bool applyDamageScaleModifier = true, bool sendHitConfirm = true)
    {
        if (dmgAmt <= 0)
            return;

        #region hitConfirm
        if(sendHitConfirm)
        {
            if (damageDealer.isMine)
                damageDealer.HitConfirm();
            else
            {
                // A dealer controlled elsewhere gets an unreliable event on its player connection
                // instead of a direct call.
                HitConfirmEvent hitCEv = HitConfirmEvent.Create(damageDealer.playerManager.playerConnection, ReliabilityModes.Unreliable);
                hitCEv.Send();
            }
        }
        #endregion hitConfirm

        if (applyDamageScaleModifier)
            dmgAmt = Mathf.RoundToInt(dmgAmt * damageDealer.damageScaleModifier);

        // Invulnerable, dead or untouchable targets take nothing and trigger no callbacks.
        if (!isInvulnerable && !state.Dead && !isUntouchable)
        {
            if (receivedDamageCallbacksList.Count == 0)
                ReceivedDamage(damageDealer, dmgAmt);
            else
            {
                // Pending callbacks are consumed in priority order up to and including the first
                // one with ignoreDeath. With [1, 2 ignoreDeath, 3], i ends at 2: the first two are
                // removed and called, the damage is cancelled, and the third stays for the next
                // hit. Without any ignoreDeath flag all are consumed and the damage applies.
                int i = 0;
                bool ignoreDeath = false;
                for (; i < receivedDamageCallbacksList.Count && !ignoreDeath; i++)
                {
                    if (receivedDamageCallbacksList[i].ignoreDeath)
                        ignoreDeath = true;
                }

                // The slice is copied and removed before invoking, so callbacks can add or remove
                // entries without disturbing this loop.
                ReceivedDamageCallBack[] callbacksToCall = new ReceivedDamageCallBack[i];
                receivedDamageCallbacksList.CopyTo(0, callbacksToCall, 0, i);
                receivedDamageCallbacksList.RemoveRange(0, i);

                for (int j = 0; j < callbacksToCall.Length; j++)
                    callbacksToCall[j].callback(damageDealer);

                if (!ignoreDeath)
                    ReceivedDamage(damageDealer, dmgAmt);
            }
        }
    }

    /// <summary>
    /// Dead characters cannot be healed; the result is capped at maxHealth, so 25 + 10 with a
    /// maximum of 30 gives 30.
    /// </summary>
    public virtual void Heal(CharacterBase healer, int healAmt, bool applyDamageScaleModifier = false)
    {
        if (isDead)
            return;

        if (applyDamageScaleModifier)
            healAmt = Mathf.RoundToInt(healAmt * healer.damageScaleModifier);

        if (healAmt + healthRemaining >= maxHealth)
            state.HealthRemaining = maxHealth;
        else
            state.HealthRemaining += healAmt;
    }
    #endregion damagesFuncs
    #endregion damages

    #region character_logic

    #region charac_logic_mainFuncs
    /// <summary>
    /// Death as decided on the server. Control is released if this peer holds it, or revoked from
    /// the remote controller, with a dead token so ControlLost takes the dead path. The character
    /// moves to the dead list, its state is reset, and the land or air death starts. Only then does
    /// the game mode record the kill.
    /// </summary>
    public virtual void Die(IKiller killer)
    {
        CharacterLostControlToken charLostControlToken = new CharacterLostControlToken();
        charLostControlToken.dead = true;
        if (entity.hasControl)
            entity.ReleaseControl(charLostControlToken);
        else
            entity.RevokeControl(charLostControlToken);

        if (skillBeingCast != null)
            skillBeingCast.SkillCanceled();

        Manager.singleton.AliveCharacters.Remove(this);
        Manager.singleton.DeadCharacters.Add(this);

        state.Running = false;
        state.Falling = false;
        state.Dead = true;
        state.showName = false;
        state.skillBeingCast = -1;
        state.ExtraState = 0;

        if (characterController.isLanded)
            LandDeath();
        else
            AirDeath();

        GameModeBase.singleton.CharacterKilled(killer, this);
    }

    public virtual void AirDeath()
    {
        state.DieAir();

        StartCoroutine(AirDeathCoroutine());
    }

    /// <summary>
    /// For one second the controller's collision masks are zeroed while SimulateOwner keeps the
    /// horizontal drift; afterwards the map's masks and base gravity scale are restored.
    /// </summary>
    IEnumerator AirDeathCoroutine()
    {
        characterController.layerCollisionMask = 0;
        characterController.oneWayPlatformCollisionMask = 0;

        deathAnimation = true;

        yield return new WaitForSeconds(1f);
        deathAnimation = false;

        MapInfo.singleton.SetCollisionMaskCharacter(this);
        characterController.gravityScale = gravityScale;
    }

    public virtual void LandDeath()
    {
        state.DieLand();
    }

    /// <summary>
    /// Takes control away with an Unspawn token when anyone controls the entity, cancels any skill,
    /// clears buffs through the state trigger, and hides the sprite and name.
    /// </summary>
    public virtual void Unspawn()
    {
        //forceControlExists
        if(entity.isControlled)
        {
            if (entity.hasControl)
            {
                CharacterLostControlToken charLostControlToken = new CharacterLostControlToken();
                charLostControlToken.Unspawn = true;
                entity.ReleaseControl(charLostControlToken);
            }
            else
            {
                CharacterLostControlToken charLostControlToken = new CharacterLostControlToken();
                charLostControlToken.Unspawn = true;
                entity.RevokeControl(charLostControlToken);
            }
        }
        
        if (skillBeingCast != null)
            skillBeingCast.SkillCanceled();

        state.ForceRemoveAllBuffs();
        state.unhide = false;
        state.showName = false;
        state.skillBeingCast = -1;

        UnhideChanged(); //cause the callback doesn't get called

        state.ExtraState = 0;
    }

    /// <summary>
    /// Marks the character of a leaving player as dead and invulnerable and hides it. It leaves
    /// whichever Manager list holds it before Dead is set, then the component is disabled so Update
    /// and FixedUpdate stop.
    /// </summary>
    public virtual void PlayerDisconnected()
    {
        if (locationIndicator != null)
            Destroy(locationIndicator);

        isInvulnerable = true;
        state.showName = false;

        if (state.Dead)
            Manager.singleton.DeadCharacters.Remove(this);
        else
            Manager.singleton.AliveCharacters.Remove(this);

        state.Dead = true;
        state.unhide = false;

        enabled = false;
    }

    public bool ableToProcessInput()
    {
        if (!isPaused)
            return true;

        return false;
    }

    public bool ableToUseSkill()
    {
        if (skillBeingCast == null)
            return true;

        return false;
    }

    /// <summary>
    /// Landed characters can always jump; in the air at least one extra jump must remain.
    /// </summary>
    public bool ableToJump()
    {
        if (characterController.isLanded || extraJumpsLeft > 0)
            return true;

        return false;
    }

    /// <summary>
    /// A character is always its own ally; in modes without teams no other character is, and
    /// otherwise allies share a team number.
    /// </summary>
    public bool isAllyTo(CharacterBase targetToCheck)
    {
        if (targetToCheck == this)
            return true;

        if (!GameModeBase.singleton.hasTeams)
            return false;

        if (targetToCheck.playerManager.state.playerTeam == playerManager.state.playerTeam)
            return true;

        return false;
    }

    /// <summary>
    /// Creates the AI controller and binds it to this character; SimulateController then polls it
    /// instead of reading player input.
    /// </summary>
    public virtual CharacterAIController SetAIController<TAIController>() where TAIController : CharacterAIController, new()
    {
        _AIController = new TAIController();
        if (AIController != null)
            AIController.Set(this);

        return AIController;
    }

    /// <summary>
    /// Maps vertical speed to one of five AirState values by fractions of jumpVel. With jumpVel
    /// 11.75 the bounds are 7.05, 1.175, -4.7 and -10.575. So velY 8 gives 2, 3 gives 1, 0 gives 0,
    /// -6 gives -1 and -12 gives -2.
    /// </summary>
    public virtual void SetAirState(float velY)
    {
        if (velY > jumpVel * 0.6f)
            characterAnimator.SetFloat("AirState", 2);
        else if (velY > jumpVel * 0.1f)
            characterAnimator.SetFloat("AirState", 1);
        else if (velY > jumpVel * -0.4f)
            characterAnimator.SetFloat("AirState", 0);
        else if (velY > jumpVel * -0.9f)
            characterAnimator.SetFloat("AirState", -1);
        else
            characterAnimator.SetFloat("AirState", -2);
    }

    /// <summary>
    /// Pushes the combined gravity scale into the controller; other paths here set only the base
    /// gravityScale.
    /// </summary>
    public virtual void SetControllerGravityScale()
    {
        characterController.gravityScale = gravityScale * gravityScaleModifier;
    }

    /// <summary>
    /// Seconds per step are the total charge time divided by the number of steps needed to fill:
    /// 300 / (100 / 2) = 6. The float cast keeps fractional step counts, so 255 points at 2 per
    /// step gives 127.5 steps.
    /// </summary>
    public void UpdateUltimateAutoChargeStepDelay()
    {
        ultimateChargerStepDelay = ultimateAutoChargerTime / ((float)ultimateMaxPoints / ultimateAutoChargerSteps);
    }

    /// <summary>
    /// Server only, and ignored while charging is blocked. The result is capped at
    /// ultimateMaxPoints, so 95 + 10 with a maximum of 100 gives 100. Clients see the new value
    /// through the ultimatePoints callback.
    /// </summary>
    public virtual void AddUltimatePoints(int amt)
    {
        if (BoltNetwork.isServer)
        {
            if (!dontChargeUlt)
            {
                int newUltimatePoints = state.ultimatePoints + amt;

                if (newUltimatePoints >= ultimateMaxPoints)
                    newUltimatePoints = ultimateMaxPoints;

                state.ultimatePoints = newUltimatePoints;
            }
        }
        else
            Debug.LogWarning("Only server can add ultimate points, ignoring call");
    }

    /// <summary>
    /// Scales the knockback by knockBackScale before passing it on, so 0.5 halves the distance.
    /// </summary>
    public virtual void AddKnockbackDistance(Vector2 kDistance)
    {
        characterController.AddKnockbackDistance(kDistance * knockBackScale);
    }

    /// <summary>
    /// Parents the character under a new empty child of the target rather than the target itself,
    /// so RemoveParenting destroys that wrapper and not the platform.
    /// </summary>
    public void ApplyParenting(Transform target)
    {
        GameObject temp = new GameObject();
        temp.transform.SetParent(target, true);

        this.transform.SetParent(temp.transform, true);
    }

    /// <summary>
    /// Detaches from and destroys the immediate parent, so that parent must be the wrapper made by
    /// ApplyParenting.
    /// </summary>
    public void RemoveParenting()
    {
        if (transform.parent != null)
        {
            GameObject parentGO = transform.parent.gameObject;
            transform.SetParent(null);

            Destroy(parentGO);
        }
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass of T is not returned.
    /// </summary>
    public T FindSkill<T>() where T : SkillBase
    {
        for (int i = 0; i < characterSkills.Length; i ++)
        {
            if (characterSkills[i].GetType() == typeof(T))
                return characterSkills[i] as T;
        }

        return null;
    }

    /// <summary>
    /// Same exact-type rule; returns the first match or null.
    /// </summary>
    public T FindBuff<T>() where T : BuffBase
    {
        return buffList.Find(x => x.GetType() == typeof(T)) as T;
    }

    public int GetKillerID()
    {
        return playerManager.playerID;
    }

    public void RessetSkills()
    {
        for (int i = 0; i < characterSkills.Length; i++)
            characterSkills[i].RessetSkill();
    }
    #endregion charac_logic_mainFuncs

    #region charac_logic_callbacks
    /// <summary>
    /// Only the sprite's alpha changes: 1 when unhidden, 0 otherwise.
    /// </summary>
    public virtual void UnhideChanged()
    {
        if (state.unhide)
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1f);
        else
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f);
    }

    public virtual void ShowNameChanged()
    {
        SetPlayerWorldHudState();
    }

    /// <summary>
    /// The local player sees health on the screen overlay and others on the world HUD, both as
    /// health / maxHealth, so 12 / 30 gives 0.4.
    /// </summary>
    public virtual void HealthChanged()
    {
        if (isMine)
        {
            GameCharacterHUD.singleton.SetCharacterHealthOverlay((float)healthRemaining / maxHealth);
        }
        else if (!isMine)
        {
            changeWorldHealthUI();
        }
    }

    /// <summary>
    /// Clients move the character between Manager lists here, while the server already did it in
    /// Die. Team counts are then refreshed, buffs are cleared on death, and on revival the local
    /// camera retargets the character.
    /// </summary>
    public virtual void DeadChanged()
    {
        if (!BoltNetwork.isServer)
        {
            if (state.Dead)
            {
                Manager.singleton.AliveCharacters.Remove(this);
                Manager.singleton.DeadCharacters.Add(this);
            }
            else
            {
                Manager.singleton.AliveCharacters.Add(this);
                Manager.singleton.DeadCharacters.Remove(this);
            }
        }

        if (GameModeBase.singleton.hasTeams)
            GameModeBase.singleton.SetAliveCharactersInEachTeam();

        if (state.Dead)
            ForceRemoveAllBuffs();
        else
        {
            if (isMine)
                DynamicCamera.singleton.targetCharacter = this;
        }

        //update the scoreboard
        if (playerManager.scoreboardPlayer != null)
            playerManager.scoreboardPlayer.SetDead(state.Dead);
    }

    /// <summary>
    /// Falling turning false on a living character means it has just landed.
    /// </summary>
    public virtual void FallingChanged()
    {
        if (!state.Falling && !state.Dead)
        {
            CharacterLanded();
        }
    }

    /// <summary>
    /// On every peer, stops the previous skill's shared effects before starting the new one, using
    /// the remembered ID.
    /// </summary>
    public virtual void SkillBeingCastChanged()
    {
        //this happens every time a skill is cast because the serverSkillID doesn't reset to -1
        //is worth it tho
        if(lastSkillBeingCastID != -1)
            characterSkills[lastSkillBeingCastID].EveryoneSkillStop();

        if(state.skillBeingCast != -1)
            characterSkills[state.skillBeingCast].EveryoneSkillStart();

        lastSkillBeingCastID = state.skillBeingCast;
    }

    /// <summary>
    /// Mirrors the server value locally and, for the local player, notifies the ultimate.
    /// </summary>
    public virtual void UltimatePointsChanged()
    {
        localUltimatePoints = state.ultimatePoints;

        if (isMine && skillUltimate != null)
            skillUltimate.UltimatePointsUpdated();
    }
    #endregion charac_logic_callbacks

    #region charac_logic_sharedLogicFunc
    //--IKiller
    public virtual void KilledBy(IKiller killer)
    {
        // A local victim switches to spectating its killer when the killer is a character.
        if (killedByEvent != null)
            killedByEvent(killer);

        if (isMine && killer.isCharacter)
            SpectatorController.singleton.ActivateSpectator(killer as CharacterBase);
    }

    public virtual void HasKilled(CharacterBase victim)
    {
        if (isMine)
            CursorManager.singleton.CursorKillConfirm();

        if (hasKilledEvent != null)
            hasKilledEvent(victim);
    }

	/// <summary>
	/// Picks the kill feed message in a fixed order: multi-kill first, then the victim's view
	/// (killed, or killed yourself), then the killer's view. Allied victims come next, then allied
	/// killers, and finally any other kill.
	/// </summary>
	public virtual string GetKillMessage(CharacterBase victim, int multiKillStreak, int killStreak)
    {
        if (multiKillStreak > 1)
            return GetMultiKillMessage(victim, multiKillStreak);

        if (victim.isMine)
        {
            if (victim != this)
                return "You have been killed!";
            else
                return "Killed Yourself";
        }
        else if (isMine)
            return "You have slain!";
        else if (victim.playerManager.isAllyToMe())
            return "An ally has been slain!";
        else if (playerManager.isAllyToMe())
            return "An ally has slain!";
        return "An enemy has fallen!";
    }

    /// <summary>
    /// Reached only for streaks above 1: 2 gives the double kill text, 3 the triple, and 4 or more
    /// the general multi-kill text.
    /// </summary>
    protected virtual string GetMultiKillMessage(CharacterBase victim, int multiKillStreak)
    {
        switch (multiKillStreak)
        {
            case 2:
                return Localization.game.doubleKill;
            case 3:
                return Localization.game.tripleKill;
            default:
                return Localization.game.multiKill;
        }
    }

    //--Other
    public virtual void HitConfirm()
    {
        DynamicCamera.singleton.Shake(.25f, 0.1f);
        CursorManager.singleton.CursorHitConfirm();
    }
    #endregion charac_logic_sharedLogicFunc

    #region charac_logic_controllerLogic
    public virtual void resetHealth()
    {
        state.HealthRemaining = maxHealth;
    }

    public virtual void changeWorldHealthUI()
    {
        characterWorldHUD.SetLifeAmount((float)healthRemaining / maxHealth);
    }

    public virtual void Server_SpawnStart()
    {
        // Clears any leftover knockback speed as the spawn starts.
        characterController.SetKnockBackSpeed(Vector2.zero);
    }

    public virtual void Server_SpawnEnd()
    {
        ForceRemoveAllBuffs();
    }
    #endregion charac_logic_controllerLogic
    #endregion character_logic

    #region eventReceiverFuncs
    public override void OnEvent(PlayCustomSoundsEvent evnt)
    {
        PlaySoundEffect(evnt.soundID);
    }

    public override void OnEvent(CreateSkillEffectPosition evnt)
    {
        // Out-of-range skill IDs from the network are dropped before any array lookup.
        if (!IsValidSkillID(evnt.skillID))
            return;

        ReceivedSkillEffectPosition(evnt.targetPosition, evnt.skillID);
    }

    public override void OnEvent(CreateProjectileTargetPositionEvent evnt)
    {
        // Negative skill IDs are dropped before ReceivedProjectileTargetPosition indexes
        // characterSkills.
        if (evnt.skillID < 0)
            return;

        ReceivedProjectileTargetPosition(evnt.origin, evnt.target, evnt.skillID, evnt.projectileUniqueID);
    }

    public override void OnEvent(CreateProjectileTargetEntityEvent evnt)
    {
        if (!IsValidSkillID(evnt.skillID))
            return;

        characterSkills[evnt.skillID].Received_CreateProjectileTargetEntity(evnt.origin, evnt.target.GetComponent<CharacterBase>(), evnt.projectileUniqueID);
    }
    #endregion eventReceiverFuncs

    #region network
    /// <summary>
    /// Server only. For another player's character with sendToController false, that controller is
    /// skipped, since SendSkillEffectpositionPredicted already ran the effect there.
    /// </summary>
    public void SendSkillEffectPosition(Vector2 targetPosition, int skillID, bool sendToController)
    {
        if (BoltNetwork.isServer)
        {
            CreateSkillEffectPosition ev;
            if (!isMine && !sendToController)
                ev = CreateSkillEffectPosition.Create(entity, EntityTargets.EveryoneExceptController);
            else
                ev = CreateSkillEffectPosition.Create(entity, EntityTargets.Everyone);

            ev.skillID = skillID;
            ev.targetPosition = targetPosition;
            ev.Send();
        }
    }

    /// <summary>
    /// A client shows the effect at once, and the server sends it to everyone except the
    /// controller.
    /// </summary>
    public void SendSkillEffectpositionPredicted(Vector2 targetPosition, int skillID)
    {
        if (BoltNetwork.isServer)
        {
            SendSkillEffectPosition(targetPosition, skillID, false);
        }
        else
        {
            ReceivedSkillEffectPosition(targetPosition, skillID);
        }
    }

    protected virtual void ReceivedSkillEffectPosition(Vector2 targetPosition, int skillID)
    {
        characterSkills[skillID].Received_SkillEffectTargetPosition(targetPosition);
    }

    protected virtual void ReceivedProjectileTargetPosition(Vector2 origin, Vector2 target, int idSkill, int projectileUniqueID)
    {
        characterSkills[idSkill].Received_CreateProjectileTargetPosition(origin, target, projectileUniqueID);
    }

    public virtual void CreateProjectileTargetDirection(Vector2 origin, Vector2 target, int idSkill)
    {
        if (BoltNetwork.isServer)
        {
            SendCreateProjectileTargetDirection(origin, target, idSkill, true);
        }
    }

    /// <summary>
    /// The server assigns a fresh projectile ID and skips a remote controller; the local client
    /// spawns its own copy at once under ProjectileController.localProjectile.
    /// </summary>
    public virtual void CreateProjectileTargetDirectionControllerPredicted(Vector2 origin, Vector2 target, int idSkill)
    {
        if (BoltNetwork.isServer)
        {
            SendCreateProjectileTargetDirection(origin, target, idSkill, false);
        }
        else
        {
            if(isMine)
                ReceivedProjectileTargetPosition(origin, target, idSkill, ProjectileController.localProjectile);
        }
    }

    public virtual void CreateProjectileTargetDirectionControllerPredictedWithDelayedHit(Vector2 origin, Vector2 target, int idSkill)
    {

    }

    protected virtual void SendCreateProjectileTargetDirection(Vector2 origin, Vector2 target, int idSkill, bool sendToController)
    {
        if (BoltNetwork.isServer)
        {
            CreateProjectileTargetPositionEvent ev;
            if (!isMine && !sendToController)
                ev = CreateProjectileTargetPositionEvent.Create(entity, EntityTargets.EveryoneExceptController);
            else
                ev = CreateProjectileTargetPositionEvent.Create(entity, EntityTargets.Everyone);

            // Each send takes a new ID from the Manager, giving every peer the same identifier for
            // this projectile.
            ev.projectileUniqueID = Manager.singleton.ServerGetCurrentProjectileID();
            ev.target = target;
            ev.origin = origin;
            ev.skillID = idSkill;
            ev.Send();
        }
        else
            Debug.LogError("CreateProjectile Only can be called at the server");
    }

    public virtual void CreateProjectileTargetEntity(Vector2 origin, CharacterBase target, int idSkill, bool sendToController)
    {
        if (BoltNetwork.isServer)
        {
            CreateProjectileTargetEntityEvent ev;
            if (!isMine && !sendToController)
                ev = CreateProjectileTargetEntityEvent.Create(entity, EntityTargets.EveryoneExceptController);
            else
                ev = CreateProjectileTargetEntityEvent.Create(entity, EntityTargets.Everyone);

            ev.projectileUniqueID = Manager.singleton.ServerGetCurrentProjectileID();
            ev.target = target.entity;
            ev.origin = origin;
            ev.skillID = idSkill;
            ev.Send();
        }
        else
            Debug.LogError("CreateProjectile Only can be called at the server");
    }
    #endregion network

    #region buffs
    /// <summary>
    /// Post-increment: the first buff gets 0, the next 1, and so on.
    /// </summary>
    int GetBuffUniqueID()
    {
        int temp = buffUniqueIDCurrent;
        buffUniqueIDCurrent++;

        return temp;
    }

    /// <summary>
    /// Searches all buffs attached to this player for the buffUniqueID
    /// </summary>
    public BuffBase FindBuffByUniqueID(int buffUID)
    {
        return buffList.Find(x => x.buffUniqueID == buffUID);
    }

    public void AddBuff<Buff>(CharacterBase buffOwner) where Buff : BuffBase
    {
        AddBuff(buffOwner, BuffData.GetBuffID<Buff>());
    }

    /// <summary>
    /// On the server the buff is announced to every peer in an AttachBuffEvent with a new unique
    /// ID. A client may only apply buffs marked self-appliable, and attaches them at once under the
    /// shared local ID.
    /// </summary>
    public void AddBuff(CharacterBase buffOwner, int buffTypeID)
    {
        if (!state.Dead)
        {
            if (BoltNetwork.isServer)
            {
                AttachBuffEvent attBuffEvent = AttachBuffEvent.Create(GlobalTargets.Everyone);
                attBuffEvent.buffTarget = entity;
                attBuffEvent.buffOwner = buffOwner.entity;
                attBuffEvent.buffTypeID = buffTypeID;
                attBuffEvent.buffUniqueID = GetBuffUniqueID();
                attBuffEvent.Send();
            }
            else
            {
                if(BuffData.buffType[buffTypeID].selfAppliable)
                    Received_AddBuff(buffOwner, buffTypeID, BuffBase.localBuffID);
                else
                    Debug.LogError("Client Not able to Apply buff to Himself");
            }
        }
        else
            Debug.LogWarning("Can't add buff, target is already Dead");
    }

    /// <summary>
    /// Adds the buff as a component and records it. For a self-appliable buff owned by the local
    /// player, a client accepts only the local ID. A copy arriving with any other ID is skipped, so
    /// the buff is not attached twice.
    /// </summary>
    public void Received_AddBuff(CharacterBase buffOwner, int buffTypeID, int buffUniqueID)
    {
        if (BuffData.buffType[buffTypeID].selfAppliable && buffOwner.isMine)
            if (!BoltNetwork.isServer)
                if(buffUniqueID != BuffBase.localBuffID)
                    return;

        BuffBase newBuff = gameObject.AddComponent(BuffData.buffType[buffTypeID].buffType) as BuffBase;
        newBuff.InitiateBuff(buffOwner, this, buffUniqueID);

        buffList.Add(newBuff);
    }

    public void Received_RemoveBuff(int buffUID, int reason)
    {
        BuffBase chosenBuff = FindBuffByUniqueID(buffUID);
        if (chosenBuff != null)
        {
            chosenBuff.Received_CallToDetach(reason);
        }
    }

    /// <summary>
    /// Removes every effect before reapplying any, so effects are rebuilt from a base with none
    /// applied.
    /// </summary>
    public void ReapplyBuffs()
    {
        for (int i = 0; i < buffList.Count; i ++)
        {
            buffList[i].RemoveEffect();
        }

        for (int i = 0; i < buffList.Count; i++)
        {
            buffList[i].ApplyEffect();
        }
    }

    /// <summary>
    /// Detaches every buff by force, then resets stun tracking and empties the list.
    /// </summary>
    public void ForceRemoveAllBuffs()
    {
        for (int i = 0; i < buffList.Count; i++)
        {
            BuffBase buff = buffList[i];

            buff.ForcedDetach();
        }

        buffStunCount = 0;
        isStunned = false;

        buffList.Clear();
    }

    //might be moved into a buff in the future
    public void ApplyStun()
    {
        // Server only, and only while someone controls the entity. Control is taken with a stunned
        // token and any cast is cancelled. The stun trigger then fires, and falling, running and
        // skill state are cleared.
        if (BoltNetwork.isServer && entity.isControlled)
        {
            CharacterLostControlToken charLostControlToken = new CharacterLostControlToken();
            charLostControlToken.stunned = true;
            if (entity.hasControl)
                entity.ReleaseControl(charLostControlToken);
            else
                entity.RevokeControl(charLostControlToken);

            if (skillBeingCast != null)
                skillBeingCast.SkillCanceled();

            state.Stunned();
            state.Falling = false;
            state.Running = false;
            state.skillBeingCast = -1;

            AppliedStun_Server();
        }
    }

    protected virtual void AppliedStun_Server()
    {
    }

    //may be moved into a buff in the future
    public void RemoveStun()
    {
        // Reverses ApplyStun once control is free. The server takes control for its own player or
        // an AI, and otherwise hands it back to the player's connection. Either way a stunEnd
        // token goes with it, leading to ControlGained_StunEnd.
        if (BoltNetwork.isServer && !entity.isControlled)
        {
            state.StopAnimations();

            CharacterGainControlToken charGainControlToken = new CharacterGainControlToken();
            charGainControlToken.stunEnd = true;

            if (PlayerManager.my == playerManager || playerManager.isAI)
                entity.TakeControl(charGainControlToken);
            else
                entity.AssignControl(playerManager.playerConnection, charGainControlToken);
        }
    }
    #endregion buffs

    #region soundStuff
    public void PlaySoundEffect(AudioClip soundClip)
    {
        effectsAudioSource.PlayOneShot(soundClip);
    }

    public void PlaySoundEffect(int customSoundID)
    {
        // Indexes customSounds with the ID carried by PlayCustomSoundsEvent.
        PlaySoundEffect(customSounds[customSoundID]);
    }

    public void StopSoundEffects()
    {
        effectsAudioSource.Stop();
    }

    public virtual void HitConfirmSoundPlayback(int soundID)
    {
        // On the server, sends the sound only to the controlling peer.
        if (BoltNetwork.isServer)
        {
            PlayCustomSoundsEvent playCustomSoundEvent = PlayCustomSoundsEvent.Create(entity, EntityTargets.OnlyController);
            playCustomSoundEvent.soundID = soundID;
            playCustomSoundEvent.Send();
        }
    }

    public virtual void SendPlayCustomSoundExceptController(int soundID)
    {
        // Reaches every peer except the controller.
        PlayCustomSoundsEvent playCustomSoundEvent = PlayCustomSoundsEvent.Create(entity, EntityTargets.EveryoneExceptController);
        playCustomSoundEvent.soundID = soundID;
        playCustomSoundEvent.Send();
    }
    #endregion soundStuff

    #region virtualFunctions
    public virtual void V_Update()
    {
    }

    public virtual void V_AfterAttached()
    {
    }

    public virtual void V_AfterControlGained()
    {
    }

    public virtual void CharacterSpawned()
    {
        if (isMine)
        {
            PlaySoundEffect(spawnSound);
        }
    }

    public virtual void CharacterJumped1()
    {
        if (isMine)
        {
            PlaySoundEffect(jump1Sound);
        }
    }

    public virtual void CharacterJumped2()
    {
        if (isMine)
        {
            PlaySoundEffect(jump2Sound);
        }
    }

    public virtual void CharacterLanded()
    {
        // The dust is spawned as a child for its position, then detached so it stays where the
        // character landed.
        GameObject dust = Instantiate(dustParticles, this.transform);
        dust.transform.SetParent(null);
        dust.transform.position = this.transform.position;

        PlaySoundEffect(landedSound);
    }

    public virtual void CharacterDiedLand()
    {
        CharacterDied();
    }
    public virtual void CharacterDiedAir()
    {
        CharacterDied();
    }

    public virtual void CharacterDied()
    {
        SoundManager.PlayOneShotAudioAtObject(gameObject, deadSound, 1, SoundManager.MixerGroups.Player_Unscaled);
        // Effects spawn at the child named TrueCenter, which the character object must have.
        Instantiate(killEffect, transform.Find("TrueCenter").transform.position, Quaternion.identity);

        if (isMine)
        {
            //this is the local player
            PlaySoundEffect(hurtSound);
            GameHUD.singleton.CreateCharacterDamagedScreenOverlayEffect(this);

            DynamicCamera.singleton.Shake(.28f, 0.2f);
        }
    }

    public virtual void CharacterHurt()
    {
        Instantiate(hurtEffect, transform.Find("TrueCenter").transform.position, Quaternion.identity);

        if (isMine)
        {
            //this is the local player
            PlaySoundEffect(hurtSound);
            GameHUD.singleton.CreateCharacterDamagedScreenOverlayEffect(this);

            DynamicCamera.singleton.Shake(.28f, 0.2f);
        }
    }

    protected virtual void VerticalCollisionEnter(Coll2D coll)
    {
        // Landing on a moving platform (downward speed) parents the character to it. Hitting an
        // uncrossable wall while carrying an inactive knockback stun check marks the character as
        // stunnable.
        if (coll.speed < 0 && coll.raycastHit.collider.gameObject.tag == "MovingPlatform")
        {
            ApplyParenting(coll.raycastHit.collider.gameObject.transform);
        }

        if (coll.raycastHit.collider.gameObject.layer == LayerMask.NameToLayer("UncrossableWall") && GetComponent<B_Nightmare_KnockbackStunCheck>() != null)
        {
            if(!GetComponent<B_Nightmare_KnockbackStunCheck>().activated)
                    canBeNightmareStunned = true;
        }
    }

    protected virtual void VerticalCollisionExit(Coll2D coll)
    {
        // Leaving any moving platform undoes the parenting.
        if (coll.raycastHit.collider.gameObject.tag == "MovingPlatform")
        {
            RemoveParenting();
        }
    }

    protected virtual void VerticalCollisionStay(Coll2D coll)
    {
    }

    protected virtual void HorizontalCollisionEnter(Coll2D coll)
    {
        if (coll.raycastHit.collider.gameObject.layer == LayerMask.NameToLayer("UncrossableWall") && GetComponent<B_Nightmare_KnockbackStunCheck>() != null)
        {
            if (!GetComponent<B_Nightmare_KnockbackStunCheck>().activated)
                canBeNightmareStunned = true;
        }
    }

    protected virtual void HorizontalCollisionExit(Coll2D coll)
    {
    }

    protected virtual void HorizontalCollisionStay(Coll2D coll)
    {
    }
    #endregion virtualFunctions

    #region privateMethods
    void SetUntouchableState(bool untouchable)
    {
        // Only the server or the controlling peer writes Untouchable; a set elsewhere is ignored.
        if (BoltNetwork.isServer || entity.hasControl)
            state.Untouchable = untouchable;
    }

    void SetLocalHidePlayerName(bool hide)
    {
        // Refreshes the HUD only when the value changes.
        if (hide != _localHidePlayerNameHud)
        {
            _localHidePlayerNameHud = hide;
            SetPlayerWorldHudState();
        }
    }

    void SetHideInsideBuilding(bool hide)
    {
        if (hide != _isHideInsideBuilding)
        {
            _isHideInsideBuilding = hide;
            SetPlayerWorldHudState();
        }
    }

    void SetPlayerWorldHudState()
    {
        // The name HUD is hidden if any of these holds: inside an opaque building, name turned off
        // in state, or hidden locally.
        if (ishideInsideBuilding || !state.showName || localHidePlayerNameHUD)
        {
            //hide
            characterWorldHUD.Hide(true);
        }
        else
        {
            //dont hide
            characterWorldHUD.Hide(false);
        }
    }
    #endregion privateMethods

    #region validate
    /// <summary>
    /// Editor hook: rebuilds the skill array, recomputes the charge step delay, and makes sure an
    /// audio source exists and is routed to the player mixer group.
    /// </summary>
    protected virtual void OnValidate()
    {
        ValidateSkillSetup();
        UpdateUltimateAutoChargeStepDelay();

        effectsAudioSource = gameObject.GetComponent<AudioSource>();
        if (effectsAudioSource == null)
            effectsAudioSource = gameObject.AddComponent<AudioSource>();
        SoundManager.ConfigureAudioSource(effectsAudioSource, SoundManager.MixerGroups.Player);
    }

    /// <summary>
    /// Ultimates placed in main or hidden slots are cleared with an error, while main skills beyond
    /// the HUD slot count are only reported. The resulting order sets each skill's ID, so
    /// reordering the inspector arrays renumbers skills.
    /// </summary>
    protected virtual void ValidateSkillSetup()
    {
        List<SkillBase> allSkillsList = new List<SkillBase>();

        if (_mainSkills != null)
        {
            if (_mainSkills.Length > GameCharacterHUD.maxSkillsSlots)
                Debug.LogError("More skills than skill Slots");
            for (int i = 0; i < _mainSkills.Length; i++)
            {
                if (_mainSkills[i] is UltimateBase)
                {
                    _mainSkills[i] = null;
                    Debug.LogError("Can't Insert Ultimate Here");
                }

                if (_mainSkills[i] != null)
                    allSkillsList.Add(_mainSkills[i]);
            }
        }

        if (_hiddenSkills != null)
        {
            for (int i = 0; i < _hiddenSkills.Length; i++)
            {
                if (_hiddenSkills[i] is UltimateBase)
                {
                    _hiddenSkills[i] = null;
                    Debug.LogError("Can't Insert Ultimate Here");
                }

                if (_hiddenSkills[i] != null)
                    allSkillsList.Add(_hiddenSkills[i]);
            }
        }

        if (_skillUltimate != null)
            allSkillsList.Add(_skillUltimate);

        _characterSkills = allSkillsList.ToArray();
    }
    #endregion validate

    #region enums
    /// <summary>
    /// Sent as an int in the command's Jump input.
    /// </summary>
    public enum JumpInput
    {
        none = 0,
        jump = 1,
        hold = 2
    };

    /// <summary>
    /// Sent as an int in the command's SkillInputType; ExecuteCommand acts directly on
    /// initialization and forceInitialization.
    /// </summary>
    public enum SkillInputType
    {
        none = 0,
        initialization = 1,
        hold = 2,
        release = 3,
        custom = 4,
        extra = 5,
        forceInitialization = 6
    };
    #endregion enums
}
