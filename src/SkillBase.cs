/*
 * Abstract per-character skill component that tracks either a single cooldown or a pool of charges
 * and mirrors them to an optional SkillHud. It also runs a frame-counted cast driven by networked
 * CharacterCommands. Awake finds the CharacterBase and calls Configure before filling charges, so
 * subclass settings take effect. A cast begins with InitializeSkill, then ExecuteSkillFrame is
 * called per command: it fires SkillStartCast on frame 0, calls ProcessSkillFrame every time, and
 * advances the frame until skillCastDurationFrames, where it fires SkillFinishCast.
 * characterBase.skillBeingCast marks the active cast; it is set on init or resync and cleared on
 * finish or cancel.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Bolt;

public abstract class SkillBase : MonoBehaviour
{
    private SkillHud _skillHud;
    public SkillHud skillHud { get { return _skillHud; } }

    [System.NonSerialized]
    public int maxSkillCharge = 1;
    [System.NonSerialized]
    public bool hasCharges = false;
    [System.NonSerialized]
    public int chargesLeft;
    [System.NonSerialized]
    public float chargeRefresher;
    [System.NonSerialized]
    public float cooldownTime = 10f;

    [System.NonSerialized]
    public bool dontPlayRefreshSound = false;

    [System.NonSerialized]
    public float walkAndCastMovementSpeedScale = 1f;

    [System.NonSerialized]
    public bool isInCooldown = false;
    [System.NonSerialized]
    public float lastTimeSkillUsed;

    [System.NonSerialized]
    public int skillDamage = 0;
    [System.NonSerialized]
    public bool applyCooldownAtStartCast = true;
    private float _cooldownAmount = 0f;
    public float cooldownAmount { get { return _cooldownAmount; } }

    [System.NonSerialized]
    [System.Obsolete("This is an obsolete method")]
    public int deprecated_skillFrameLocal;

    private float _skillLocalFrame;
    /// <summary>
    /// Truncated view of the fractional frame counter: with timeScale 0.5 the counter runs 0, 0.5,
    /// 1.0 and this reads 0, 0, 1, while trueSkillLocalFrame keeps the fraction.
    /// </summary>
    public int skillLocalFrame { get { return (int)_skillLocalFrame; } }
    public float trueSkillLocalFrame { get { return _skillLocalFrame; } }

    /// <summary>
    /// Highest whole frame already run on a command's first execution; InitializeSkill sets it to
    /// -1 so frame 0 counts as new. Comparing against it keeps re-runs of earlier frames from
    /// repeating start or finish logic.
    /// </summary>
    private int _skillLastestFrame = 0;
    public int skillLastestFrame
    {
        get { return _skillLastestFrame; }
    }
    private CharacterCommands currentCmd = null;
    private CharacterCommands skillInitializationCmd = null;
    [System.NonSerialized]
    public float latencyAtStartCast = 0f;
    /// <summary>
    /// True only the first time a given whole frame is reached at or after the initializing
    /// command; once _skillLastestFrame is 2, running frame 2 again yields false.
    /// </summary>
    public bool IsFirstFrameExecution
    {
        get { return (currentCmd.ServerFrame >= skillInitializationCmd.ServerFrame && skillLocalFrame > skillLastestFrame); }
    }

    [System.NonSerialized]
    public int skillCastDurationFrames = 0;

    [System.NonSerialized]
    public SkillType skillType = SkillType.selfCast;
    public enum SkillType {
        selfCast = 0,
        targetPosition = 1,
        targetEntity = 2,
        targetEnemy = 3,
        targetAlly = 4,
        block = 5,
        passive = 6
    }

    [System.NonSerialized]
    public SkillCastType skillCastType = SkillCastType.none;
    public enum SkillCastType
    {
        none = 0,
        click = 1,
        hold = 2,
        toggle = 3
    }

    // Same value as CharacterBase.SkillInputType.hold.
    public enum SkillStartType
    {
        hold = 2
    }

    [System.NonSerialized]
    public bool canWalkAndCast = false;

    [System.NonSerialized]
    public string skillName;
    [System.NonSerialized]
    public string skillDescription;

    [ReadOnly]
    public bool isDisabled = false;

    public Sprite skillIcon = null;

    [System.NonSerialized]
    public bool isMeleeAttack = false;

    [System.NonSerialized]
    public bool isMovementAbility = false;

    [System.NonSerialized]
    public bool isAttackAbility = false;

    [System.NonSerialized]
    public CharacterBase characterBase;

    [System.NonSerialized]
    public int skillID;


    void Awake()
    {
        characterBase = this.gameObject.GetComponent<CharacterBase>();

        Configure();
        // Charges and refresher are filled after Configure so they use the subclass's
        // maxSkillCharge and cooldownTime.
        chargesLeft = maxSkillCharge;
        chargeRefresher = cooldownTime;
    }

    public virtual void Start() { }

    protected virtual void OnDestroy() { }


    /// <summary>
    /// Detaches any current HUD first, firing SkillHudUnsetted after the field is cleared, then
    /// attaches the new one; passing null only detaches.
    /// </summary>
    public void SetSkillHud(SkillHud sHud)
    {
        if(skillHud != null)
        {
            _skillHud = null;
            SkillHudUnsetted();
        }

        if(sHud != null)
        {
            _skillHud = sHud;
            SkillHudSetted();
        }
    }
    protected virtual void SkillHudSetted() { }
    protected virtual void SkillHudUnsetted() { }



    /// <summary>
    /// Skills with zero or negative cooldownTime never refresh here. With charges, the refresher
    /// counts down only while below max: cooldownTime 10 and 4 seconds elapsed leaves 6, shown as
    /// overlay 0.6. Without charges, the overlay is the remaining fraction since lastTimeSkillUsed:
    /// 7 seconds after use with cooldownTime 10 gives 0.3, and reaching zero calls
    /// CooldownRefreshed.
    /// </summary>
    public virtual void Update()
    {
        if (cooldownTime > 0f)
        {
            if (hasCharges)
            {
                if (chargesLeft < maxSkillCharge)
                {
                    chargeRefresher -= Time.deltaTime;
                    if (chargeRefresher <= 0 )
                    {
                        ChargeRefreshed();
                    }
                    else
                    {
                        SetCooldownOverlay(chargeRefresher / cooldownTime);
                    }
                }
            }
            else
            {
                if (isInCooldown)
                {
                    var amount = (cooldownTime - (Time.time - lastTimeSkillUsed)) / cooldownTime;

                    if (amount > 0)
                    {
                        SetCooldownOverlay(amount);
                    }
                    else
                    {
                        CooldownRefreshed();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds one charge and restarts the refresher for the next one. isInCooldown is cleared because
    /// at least one charge is now available; the overlay empties when charges are full and shows 1
    /// while another charge is still pending.
    /// </summary>
    protected virtual void ChargeRefreshed()
    {
        if (characterBase.isMine && !dontPlayRefreshSound)
        {
            GameHUD.singleton.gameHudAudio.PlayOneShot(GameHUD.singleton.soundSkillRefreshed, 0.4f);
        }

        chargeRefresher = cooldownTime;
        chargesLeft++;
        SetChargesOverlay(chargesLeft);
        isInCooldown = false;

        if (skillHud != null)
        {
            skillHud.SkillRefreshedEffect();
        }
        if (chargesLeft >= maxSkillCharge)
        {
            SetCooldownOverlay(0f);
        }
        else
        {
            SetCooldownOverlay(1f);
        }
    }

    protected virtual void CooldownRefreshed()
    {
        if (characterBase.isMine && !dontPlayRefreshSound)
        {
            GameHUD.singleton.gameHudAudio.PlayOneShot(GameHUD.singleton.soundSkillRefreshed, 0.4f);
        }

        SetCooldownOverlay(0f);
        if (skillHud != null)
        {
            skillHud.SkillRefreshedEffect();
        }
        isInCooldown = false;
    }


    /// <summary>
    /// cooldownAmount is stored for every character, but only the local owner's HUD is updated.
    /// </summary>
    public void SetCooldownOverlay(float amount)
    {
        _cooldownAmount = amount;
        if (characterBase.isMine && skillHud != null)
        {
            skillHud.SetCooldownOverlay(amount);
        }
    }

    public void SetCooldownFill(float amount)
    {
        if (characterBase.isMine && skillHud != null)
        {
            skillHud.SetCooldownFill(amount);
        }
    }

    public void SetChargesOverlay(int charges)
    {
        if (characterBase.isMine && skillHud != null)
        {
            skillHud.SetChargesAmount(charges);
        }
    }


    /// <summary>
    /// Restarts the local frame at 0 and marks this skill as being cast. Only a command's first
    /// execution resets _skillLastestFrame and records the initializing command, so re-runs keep
    /// the progress already made.
    /// </summary>
    public virtual void InitializeSkill(CharacterCommands cmd)
    {
        _skillLocalFrame = 0;
        characterBase.skillBeingCast = this;

        //First execution of all executions -> Initialization frame for skill frame
        if (cmd.IsFirstExecution)
        {
            _skillLastestFrame = -1;
            skillInitializationCmd = cmd;
        }
    }

    public virtual void SkillStartCast(CharacterCommands cmd)
    {
        if (applyCooldownAtStartCast)
        {
            ApplyCooldown();
        }
        
        // On the server, a remotely controlled character stores its controller's ping, which
        // SkillMeleeAttack later passes to lag-compensated hit checks; a character the server
        // controls itself stores -1.
        if (BoltNetwork.isServer)
        {
            if (!this.characterBase.entity.hasControl)
            {
                latencyAtStartCast = characterBase.entity.controller.PingAliased;
            }
            else
            {
                latencyAtStartCast = -1;
            }
        }
    }


    /// <summary>
    /// Charge skills enter cooldown only when the last charge is spent and leave the overlay to
    /// Update's refresher; non-charge skills start the cooldown and fill the overlay at once.
    /// </summary>
    public virtual void ApplyCooldown()
    {
        lastTimeSkillUsed = Time.time;

        if (hasCharges)
        {
            chargesLeft -= 1;
            SetChargesOverlay(chargesLeft);
            if(chargesLeft <= 0)
            {
                isInCooldown = true;
            }
        }
        else
        {
            isInCooldown = true;
            SetCooldownOverlay(1f);
        }

        if (skillHud != null)
        {
            skillHud.SkillUsedEffect();
        }
    }

    public virtual void RessetSkillFrame(CharacterCommands cmd)
    {
        _skillLocalFrame = cmd.Result.SkillFrame;
        characterBase.skillBeingCast = this;
    }

    /// <summary>
    /// currentCmd is stored first because IsFirstFrameExecution reads it. The first-execution
    /// checks read _skillLastestFrame before it is raised, and the frame advances only after
    /// ProcessSkillFrame. With skillCastDurationFrames 3 and timeScale 1, calls see frames 0, 1, 2
    /// and then 3, where the cast finishes and the counter stops advancing; later calls stay on
    /// frame 3 and skip SkillFinishCast.
    /// </summary>
    public void ExecuteSkillFrame(CharacterCommands cmd)
    {
        currentCmd = cmd;

        //Skill frame starts when skillFrame == 0
        if (skillLocalFrame == 0 && IsFirstFrameExecution)
        {
            SkillStartCast(cmd);
        }

        ProcessSkillFrame(cmd);

        if (skillLocalFrame == skillCastDurationFrames)
        {
            if (characterBase.skillBeingCast == this)
            {
                characterBase.skillBeingCast = null;
            }
            if (IsFirstFrameExecution)
            {
                SkillFinishCast(cmd);
            }
            if (cmd.IsFirstExecution && skillLocalFrame > skillLastestFrame)
            {
                _skillLastestFrame = skillLocalFrame;
            }
        }
        else
        {
            if (cmd.IsFirstExecution && skillLocalFrame > skillLastestFrame)
            {
               _skillLastestFrame = skillLocalFrame;
            }

            UpdateSkillFrame(cmd, ref _skillLocalFrame);
            // Rounding to two decimals removes float drift from repeated additions, so a counter
            // that would sit at 2.9999 becomes 3 and the int truncation reaches the end frame.
            _skillLocalFrame = (float)Math.Round(_skillLocalFrame, 2);
        }
        PostExecuteSkillFrame(cmd);
    }

    protected virtual void PostExecuteSkillFrame(CharacterCommands cmd)
    {

    }

    protected virtual void ProcessSkillFrame(CharacterCommands cmd)
    {

    }

    /// <summary>
    /// The default step is one frame scaled by Time.timeScale.
    /// </summary>
    protected virtual void UpdateSkillFrame(CharacterCommands cmd, ref float skillFrame)
    {
        skillFrame += (Time.timeScale);
    }

    public void ForceSkillFrame(int frame)
    {
        _skillLocalFrame = frame;
    }

    public virtual void SkillFinishCast(CharacterCommands cmd)
    {

    }

    public virtual void SkillCancel(CharacterCommands cmd)
    {
        characterBase.skillBeingCast = null;
    }

    public virtual void SkillCanceled()
    {
        characterBase.skillBeingCast = null;
    }

    public virtual void SkillCanceled_ClientLostControl()
    {
        characterBase.skillBeingCast = null;
    }

    /// <summary>
    /// On cooldown the local owner hears an unavailable sound; a disabled skill only logs;
    /// otherwise PollSkillInitialization runs.
    /// </summary>
    public virtual void SkillButtonPressed()
    {
        if (!isInCooldown)
        {
            if (!isDisabled)
            {
                PollSkillInitialization();
            }
            else
            {
                Debug.Log("Skill has been disabled");
            }
        }
        else
        {
            if (characterBase.isMine)
            {
                GameHUD.singleton.gameHudAudio.PlayOneShot(GameHUD.singleton.soundSkillUnavaiableCooldown, 0.4f);
            }
        }
    }

    /// <summary>
    /// Writing skillID into characterBase._skillInputID is how this skill is requested.
    /// </summary>
    public virtual void PollSkillInitialization()
    {
        characterBase._skillInputID = skillID;
    }

    public virtual void PollSkillInputStart(ICharacterCommandsInput input)
    {
        DefaultPollSkillInput(input);
    }

    public virtual void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        DefaultPollSkillInput(input);
    }

    public virtual void DefaultPollSkillInput(ICharacterCommandsInput input)
    {
    }

    public virtual GameInputManager.Button GetSkillInputButton()
    {
        if(skillHud != null)
        {
            return skillHud.skillInputButton;
        }

        Debug.LogWarning("Skill Not on the HUD! No Available input.");
        return GameInputManager.nullButton;
    }

    public virtual Vector2 GetMouseWorldPosition()
    {
        return DynamicCamera.singleton.GetMouseWorldPosition();
    }
    public void SetCursorCastBarAmount(float amount)
    {
        CursorManager.singleton.SetCastBarAmount(amount);
    }
    public void SetCharacterHUDCastBarAmount(float amount)
    {
        characterBase.characterWorldHUD.SetCastBarAmount(amount);
    }

    public virtual void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID) { }
    public virtual void Received_CreateProjectileTargetEntity(Vector2 origin, CharacterBase target, int uniqueID) { }
    public virtual void Received_SkillCustomReliableCall() { }
    public virtual void Received_SkillEffectTargetPosition(Vector2 targetPos) { }


    public virtual void EveryoneSkillStart()
    {
    }
    public virtual void EveryoneSkillStop()
    {
    }

    public virtual void SkillAttached()
    {

    }

    public virtual void Configure()
    {
        
    }

    /// <summary>
    /// Cooldown is cleared, charges are filled and the overlay is emptied; the charge display is
    /// refreshed only for charge skills.
    /// </summary>
    public virtual void RessetSkill()
    {
        isInCooldown = false;
        lastTimeSkillUsed = 0;
        chargesLeft = maxSkillCharge;
        chargeRefresher = cooldownTime;
        SetCooldownOverlay(0f);
        if (hasCharges)
        {
            SetChargesOverlay(chargesLeft);
        }
    }

    /// <summary>
    /// Grants one charge through the same path as a natural refresh, including the sound and HUD
    /// effect.
    /// </summary>
    public virtual void RessetOneCharge()
    {
        ChargeRefreshed();
    }

    public virtual void SkillActiveToggle()
    {
        if (characterBase.isMine)
        {
            isDisabled = false;
            skillHud.SetEnabled();
        }
    }

    public virtual void SkillInactiveToggle()
    {
        if (characterBase.isMine)
        {
            isDisabled = true;
            skillHud.SetUnabled();
        }
    }


    /// <summary>
    /// The unit direction from caster to target gets ±1 added on x and is then rescaled to
    /// distance, which biases the push sideways. With distance 1.5 and direction (0.6, 0.8), the
    /// sum (1.6, 0.8) becomes about (1.34, 0.67); a target straight above has x 0 and is pushed up
    /// and to the left.
    /// </summary>
    protected virtual void MeleeKnockbackTarget(float distance, CharacterBase targetCharacter)
    {
        Vector2 dir = (targetCharacter.characterCenter - characterBase.characterCenter).normalized;
        dir = dir + new Vector2((dir.x > 0) ? 1 : -1, 0);
        dir = dir.normalized * distance;
        targetCharacter.AddKnockbackDistance(dir);
    }

    protected virtual void InstantMovement(Vector2 current, Vector2 target, float maxDelta)
    {
        InstantMovement(Vector2.MoveTowards(current, target, maxDelta));
    }
    /// <summary>
    /// A linecast from the collider center finds the first uncrossable surface. On a hit, the
    /// collider center is placed one extent off the hit point along the normal: the x extent when
    /// the normal has any horizontal part, the y extent otherwise. FitToClosestPosition runs in
    /// every case.
    /// </summary>
    protected virtual void InstantMovement(Vector2 target)
    {
        RaycastHit2D hit = Physics2D.Linecast(characterBase.characterCollider.bounds.center, target, MapInfo.singleton.GetUncrossableLayer(characterBase));
        if (hit.collider == null)
        {
            transform.position = CharacterPositionWithColliderCenterAt(target);
        }
        else
        {
            //Find out which position is free
            if (hit.normal.x != 0)
            {
                transform.position = CharacterPositionWithColliderCenterAt(new Vector2(hit.point.x + (hit.normal.x * characterBase.characterCollider.bounds.extents.x), hit.point.y));
            }
            else
            {
                transform.position = CharacterPositionWithColliderCenterAt(new Vector2(hit.point.x, hit.point.y + (hit.normal.y * characterBase.characterCollider.bounds.extents.y)));
            }

        }

        characterBase.characterController.FitToClosestPosition();
    }

    /// <summary>
    /// Subtracts the collider's vertical offset so the collider center ends up at target;
    /// horizontal offset is not applied.
    /// </summary>
    protected Vector2 CharacterPositionWithColliderCenterAt(Vector2 target)
    {
        return new Vector2(target.x, target.y - characterBase.characterCollider.offset.y);
    }
}
