using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mine-laying skill. The charge overlay shows maxSkillCharge minus placedGravityMines, so each
/// mine on the field holds one charge until MineRemoved is called.
/// </summary>
public class S_Sniper_GravityMine : SkillTargetPosition
{
    [ReadOnly]
    public int placedGravityMines;
    public List<P_Sniper_GravityMine> minesList;
    public GameObject gravityMinePrefab;

    public override void Configure()
    {
        base.Configure();
        cooldownTime = 7f;
        skillCastDurationFrames = 30;
        canWalkAndCast = false;
        applyCooldownAtStartCast = true;
        maxSkillCharge = 3; //Always 1 higher than the max so skill charge restore animation works
        skillName = "Gravity Mine";
        skillDescription = "Place a gravity mine at the target position.";
    }

    public override void Update()
    {
        // Below maxSkillCharge + 1 placed mines the base cooldown runs. Otherwise
        // lastTimeSkillUsed is pinned to now and the overlay stays full, so no charge comes back.
        if (placedGravityMines < maxSkillCharge + 1)//We do this so if skill is in max charge we still verify if we should be letting the player cast the skill
            base.Update();
        else
        {
            lastTimeSkillUsed = Time.time;
            SetCooldownOverlay(1f);
        }
    }

    public override void RessetSkill()
    {
        base.RessetSkill();
        SetChargesOverlay(maxSkillCharge - placedGravityMines);
    }

    #region Mine Methods
    /// <summary>
    /// Call MineCreated and MineRemoved exactly once per mine. The counter is not clamped, so an
    /// unmatched call shifts the overlay.
    /// </summary>
    public void MineCreated()
    {
        placedGravityMines++;
        SetChargesOverlay(maxSkillCharge - placedGravityMines);
    }

    public void MineRemoved()
    {
        placedGravityMines--;
        SetChargesOverlay(maxSkillCharge - placedGravityMines);
    }
    #endregion
    #region Cast Methods
    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        characterBase.state.S3();
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        //Destroy a mine that was already placed when placing a new mine at max charge
        if (placedGravityMines + 1 > maxSkillCharge && minesList[0] != null)
        {
            //Destroy the oldest trap with a special effect
            minesList[0].DestroyProjectile();
        }

        // The server alone requests the projectile. The mine object itself is instantiated in
        // Received_CreateProjectileTargetPosition.
        if (BoltNetwork.isServer)
        {
            PlaceMine(cmd.Input.SkillTargetPosition);
        }
    }

    void PlaceMine(Vector2 tPosition)
    {
        // Target is passed as both origin and target, so the mine appears exactly at the clicked
        // point.
        characterBase.CreateProjectileTargetDirection(tPosition, tPosition, skillID);
    }

    public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
    {
        base.Received_CreateProjectileTargetPosition(origin, target, uniqueID);
        GameObject projInstance = GameObject.Instantiate(gravityMinePrefab);
        projInstance.transform.position = target;

        P_Sniper_GravityMine spawnedMine = projInstance.GetComponent<P_Sniper_GravityMine>();
        spawnedMine.gravityMineSkill = this;
        spawnedMine.SetProjectile(-1f, characterBase, uniqueID);
    }
    #endregion
}
