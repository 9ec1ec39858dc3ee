/*
 * The base class for the archer's special arrows: a zero-frame self-cast toggle whose button arms
 * or disarms this arrow in the shared S_Archer_SpecialArrowManager. When a projectile creation for
 * it is received, it spawns arrowPrefab aimed from origin toward target, plays the arrow's sound
 * through the manager and calls the ProjectileCreated hook for subclasses. SetActive and
 * SetUnactive only change the owner's skill HUD.
 */
using UnityEngine;
using Bolt;

public class SpecialArrowSkill : SkillSelfCast
{
    [HideInInspector]
    public S_Archer_SpecialArrowManager manager;
    [HideInInspector]
    public int arrowID;

    public GameObject arrowPrefab;

    /// <summary>
    /// This is true when the manager's armed index equals this arrow's array index, which
    /// OnValidate in the manager assigns.
    /// </summary>
    public bool isArrowActive { get { return manager.arrowActive == arrowID; } }

    public override void Configure()
    {
        base.Configure();

        skillCastDurationFrames = 0;
        canWalkAndCast = true;
        applyCooldownAtStartCast = false;
    }

    public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
    {       
        float angle = AuxiliarMethods.AngleBetweenPointsDegrees(origin, target);

        GameObject spawn = GameObject.Instantiate(arrowPrefab, origin, Quaternion.Euler(new Vector3(0, 0, angle)));
        ProjectileControllerArrows arrow = spawn.GetComponent<ProjectileControllerArrows>();

        // Timing uses latencyAtStartCast from the archer's shoot-arrow skill, not this skill's.
        // The direction is normalized.
        arrow.SetDirectionalProjectile(manager.shootArrowSkill.latencyAtStartCast, characterBase, uniqueID, (target - origin).normalized);
        manager.spArrowMusic(arrowID);
        ProjectileCreated(arrow);
    }

    protected virtual void ProjectileCreated(ProjectileController projectile)
    {

    }

    public override void Update()
    {
        base.Update();

        // Pressing the armed arrow's button reverts to the normal arrow. Pressing another arrow's
        // button switches to it, and SetArrow turns off the previous arrow.
        if (characterBase.entity.hasControl && !isInCooldown && GameInputManager.GetButtonDown(GetSkillInputButton()))
        {
            if (isArrowActive)
                manager.ResetOriginalArrow();
            else
                manager.SetArrow(arrowID);
        }
    }

    public void SetActive()
    {
        if (characterBase.isMine)
        { 
            skillHud.SkillToggleEffect();
        }

     
    }

    public virtual void SetUnactive()
    {
        if (characterBase.isMine)
        {
            skillHud.StopEffects();
        }
    }

    void OnValidate()
    {
        // The manager is found through BoltUtils.FindComponent starting from this object.
        manager = BoltUtils.FindComponent<S_Archer_SpecialArrowManager>(this.gameObject);
    }
}
