/*
 * Configures a click-cast skill that drops a gravity explosion at the chosen point and builds the
 * slow field that the explosion later requests. The character is held still on every cast frame,
 * the cooldown starts only when the cast finishes, and creation arrives through the received
 * handlers, which spawn P_Sniper_GravityExplode or SniperSlowField with the latency recorded at
 * cast start.
 */
using UnityEngine;

public class S_Sniper_GravityExplode : SkillTargetPosition 
{
    public GameObject sniperExplodePrefab;
    public GameObject slowFieldPrefab;

    [System.NonSerialized]
    public bool card_MineDurationIncrease;
    [System.NonSerialized]
    public bool card_MineAddSilence;

    [System.NonSerialized]
    public C_Sniper sniperCharacter;

    public override void Configure()
    {
        base.Configure();

        //DEFAULT SKILL SPECIFIC ATRIBUTES - CHANGE NOT MANDATORY
        cooldownTime = 10;
        skillCastDurationFrames = 5;
        canWalkAndCast = false;
        lockTargetAtStart = false;
        applyCooldownAtStartCast = false;
        skillCastType = SkillCastType.click;
        skillName = Localization.sniper.s2Name;
        skillDescription = Localization.sniper.s2Description;
    }

    public override void SkillAttached()
    {
        base.SkillAttached();
        sniperCharacter = characterBase as C_Sniper;
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);

        characterBase.state.S3();
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        // The cooldown is applied here because applyCooldownAtStartCast is false.
        ApplyCooldown();

        ShootProjectile(cmd.Input.SkillTargetPosition);
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);
        characterBase.characterController.DeltaMovement(Vector2.zero);
    }

    public void ShootProjectile(Vector2 targetPos)
    {
        // Origin and target are both the clicked point, so the explosion spawns there rather than
        // at the character.
        characterBase.CreateProjectileTargetDirectionControllerPredicted(targetPos, targetPos, skillID);
    }

    public void createSlowField(Vector2 origin, Vector2 target, int uniqueID)
    {
        // Called by C_Sniper for the slow-field id; it still runs the base received handler before
        // spawning the field at origin.
        base.Received_CreateProjectileTargetPosition(origin, target, uniqueID);

        GameObject field = (GameObject)Instantiate(slowFieldPrefab, origin, Quaternion.identity);
        SniperSlowField projController = field.GetComponent<SniperSlowField>();

        projController.SetProjectile(latencyAtStartCast, characterBase, uniqueID);
    }

    public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
    {
        base.Received_CreateProjectileTargetPosition(origin, target, uniqueID);
        
        GameObject explodeInstantiated = (GameObject)Instantiate(sniperExplodePrefab, origin, Quaternion.identity);
        
        P_Sniper_GravityExplode explode = explodeInstantiated.GetComponent<P_Sniper_GravityExplode>();
        explode.SetProjectile(latencyAtStartCast, characterBase, uniqueID);
    }
}
