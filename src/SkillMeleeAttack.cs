/*
 * Melee attack built on SkillSelfCast. SkillStartCast sets facing and picks one of four attack
 * types from the command's movement input and whether the character is landed. Each later frame
 * moves the character, and on frames a subclass selects through MeleeCheckHitThisFrame, the server
 * checks that type's lag-compensated collider using latencyAtStartCast. Each character returned
 * takes damage and knockback and grants ultimate points; the collider is cleared on finish or
 * cancel.
 */
using UnityEngine;
using System;

public abstract class SkillMeleeAttack : SkillSelfCast
{

    [SerializeField]
    [Header("MeleeProperties")]
    private GameObject landedAttackColliderObject;
    [SerializeField]
    private GameObject airAttackColliderObject;
    [SerializeField]
    private GameObject upAttackColliderObject;
    [SerializeField]
    private GameObject airDownAttackColliderObject;

    protected bool allowUpAttack = false;
    protected bool allowAirDownAttack = false;

    [Space(10)]
    protected float attackHorizontalSpeed = 3f;
    protected float airAttackHorizontalSpeed = 6f;

    protected float upAttackVerticalSpeed = 5f;
    protected float downAttackVerticalSpeed = 4f;


    private const bool _forceMeleeAttackTypeToCursorDirection = true;
    /// <summary>
    /// Because the constant is true, this is true exactly when the character has no AIController.
    /// </summary>
    public bool forceMeleeAttackTypeToCursorDirection { get { return (_forceMeleeAttackTypeToCursorDirection && characterBase.AIController == null); } }

    /// <summary>
    /// One slot per AttackType name, four in all, indexed by the enum's numeric value.
    /// </summary>
    protected LagCompensatedHitColliders[] hitCollider = new LagCompensatedHitColliders[Enum.GetNames(typeof(AttackType)).Length];

    protected float meleeKnockbackDistance = 1.5f;
    protected int hitUltimatePointsReward = 4;


    protected int dir;
    protected AttackType attackType = AttackType.landedAttack;
    public enum AttackType
    {
        landedAttack = 0,
        upAttack = 1,
        airAttack = 2,
        airDownAttack = 3
    }

    protected abstract void MeleeSkillStartCast(CharacterCommands cmd, AttackType aType);
    protected abstract bool MeleeCheckHitThisFrame(CharacterCommands cmd);

    public override void Configure()
    {
        base.Configure();
        isMeleeAttack = true;
        skillType = SkillType.selfCast;
        skillCastType = SkillCastType.click;
        canWalkAndCast = false;
    }

    public override void SkillAttached()
    {
        base.SkillAttached();

        if (BoltNetwork.isServer)
        {
            hitCollider[(int)AttackType.landedAttack] = landedAttackColliderObject.AddComponent<LagCompensatedMeleeHit>().Configure(characterBase);
            hitCollider[(int)AttackType.airAttack] = airAttackColliderObject.AddComponent<LagCompensatedMeleeHit>().Configure(characterBase);

            // Up and air-down colliders are created only when their flags are set here;
            // SkillStartCast picks those types only under the same flags.
            if (allowUpAttack)
            {
                hitCollider[(int)AttackType.upAttack] = upAttackColliderObject.AddComponent<LagCompensatedMeleeHit>().Configure(characterBase);
            }
            if (allowAirDownAttack)
            {
                hitCollider[(int)AttackType.airDownAttack] = airDownAttackColliderObject.AddComponent<LagCompensatedMeleeHit>().Configure(characterBase);
            }
        }
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);

        if (forceMeleeAttackTypeToCursorDirection)
        {
            // PollSkillInputStart sends the cursor side as MovementX, so 1 faces right and
            // anything else faces left.
            characterBase.SetFacingDirection(cmd.Input.MovementX == 1);
        }

        if (characterBase.state.facingRight)
        {
            dir = 1;
        }
        else
        {
            dir = -1;
        }

        // Up takes priority over air state: an airborne character holding up with allowUpAttack
        // gets upAttack. In the air, down input gives airDownAttack if allowed and airAttack
        // otherwise; a landed character gets landedAttack.
        if (allowUpAttack && cmd.Input.MovementY == 1)
        {
            attackType = AttackType.upAttack;
        }
        else if (!characterBase.characterController.isLanded)
        {
            if (allowAirDownAttack && cmd.Input.MovementY == -1)
            {
                attackType = AttackType.airDownAttack;
            }
            else
            {
                attackType = AttackType.airAttack;
            }
        }
        else
        {
            attackType = AttackType.landedAttack;
        }

        if (BoltNetwork.isServer)
        {
            // Selects the caster's enemies as the characters this collider checks.
            hitCollider[(int)attackType].SetCharacterListToCheck_Enemies(characterBase);
        }

        MeleeSkillStartCast(cmd, attackType);

    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);

        // Frame 0 only re-applies facing; movement and hit checks start at frame 1.
        if (skillLocalFrame == 0)
        {
            if (forceMeleeAttackTypeToCursorDirection)
            {
                characterBase.SetFacingDirection(dir == 1);
            }
        }
        else
        {
            MeleeAttackMovementBehaviour(cmd);
            if (BoltNetwork.isServer && MeleeCheckHitThisFrame(cmd))
            {
                // The latency stored at cast start, -1 for a caster the server controls, is handed
                // to the lag-compensated check.
                var hits = hitCollider[(int)attackType].CheckForLagCompensatedHits(latencyAtStartCast);

                if (hits != null)
                {
                    for (int i = 0; i < hits.Length; i++) {
                        MeleeCharacterHit(hits[i]);
                    }
                }
            }
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        if (BoltNetwork.isServer)
        {
            hitCollider[(int)attackType].Clear();
        }
    }

    public override void SkillCanceled()
    {
        base.SkillCanceled();
        if (BoltNetwork.isServer)
        {
            hitCollider[(int)attackType].Clear();
        }
    }

    public override void PollSkillInputStart(ICharacterCommandsInput input)
    {
        base.PollSkillInputStart(input);
        if (forceMeleeAttackTypeToCursorDirection)
        {
            Vector2 dir = GetMouseWorldPosition() - characterBase.characterCenter;
            // Only the cursor's side is sent, as ±1; a cursor directly above or below counts as
            // left because x is not greater than 0.
            input.MovementX = (dir.x > 0) ? 1 : -1;
        }
    }

    /// <summary>
    /// The vertical impulse applies once, on frame 1, and the horizontal drift applies every frame
    /// from 1 on. For an up attack, a falling or still character gets velY 5 by default, while an
    /// already rising one gains half that, so velY 3 becomes 5.5. For an air-down attack, velY of 0
    /// or more drops by 4 and an already falling one drops by 2. Air attacks drift 6 per call along
    /// dir and others drift 3.
    /// </summary>
    protected virtual void MeleeAttackMovementBehaviour(CharacterCommands cmd)
    {
        if (skillLocalFrame == 1)
        {
            if (attackType == AttackType.upAttack)
            {
                if(characterBase.characterController.velY <= 0)
                {
                    characterBase.characterController.velY = upAttackVerticalSpeed;
                }
                else
                {
                    characterBase.characterController.velY += upAttackVerticalSpeed / 2;
                }
            }
            else if (attackType == AttackType.airDownAttack)
            {
                if (characterBase.characterController.velY >= 0)
                {
                    characterBase.characterController.velY -= downAttackVerticalSpeed;
                }
                else
                {
                    characterBase.characterController.velY -= (downAttackVerticalSpeed / 2);
                }
            }
        }

        if (attackType == AttackType.airAttack)
        {
            characterBase.characterController.DeltaMovement(new Vector2(dir * airAttackHorizontalSpeed, 0));
        }
        else
        {
            characterBase.characterController.DeltaMovement(new Vector2(dir * attackHorizontalSpeed, 0));
        }
    }


    /// <summary>
    /// Knockback is skipped when meleeKnockbackDistance is 0, and the reward is added once per
    /// character hit, so hitting two characters gives 8 points by default.
    /// </summary>
    protected virtual void MeleeCharacterHit(CharacterBase charHit)
    {
        charHit.DealDamage(characterBase, skillDamage, true, true);

        if (meleeKnockbackDistance != 0)
        {
            MeleeKnockbackTarget(meleeKnockbackDistance, charHit);
        }

        characterBase.AddUltimatePoints(hitUltimatePointsReward);
    }


}
