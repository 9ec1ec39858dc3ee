/*
 * The scatter special arrow. Its fired projectile is an ArcherScatterArrow that is given a
 * reference to this skill. ScatteredArrows spawns a fan of directional arrows from a point, each
 * with its own projectile id.
 */
using UnityEngine;

public class S_Archer_Special_ScatterArrow : SpecialArrowSkill
{

    public GameObject scatteringArrows;
    public bool card_BlotTheSun;
    public bool card_ScatterHeal;

    [System.NonSerialized]
    public int scatteredArrowsCount = 5;
    [System.NonSerialized]
    public float firstArrowWallAngle = 18f;

    public override void Configure()
    {
        base.Configure();

        skillCastDurationFrames = 0;
        canWalkAndCast = true;
        applyCooldownAtStartCast = false;

        cooldownTime = 8;

        skillCastType = SkillCastType.toggle;

        skillName = Localization.archer.s4Name;
        skillDescription = Localization.archer.s4Description;
    }

    /// <summary>
    /// After the base hook runs, the projectile is cast to ArcherScatterArrow and given this skill.
    /// </summary>
    protected override void ProjectileCreated(ProjectileController projectile)
    {
        base.ProjectileCreated(projectile);

        (projectile as ArcherScatterArrow).scatterArrowSkill = this;

    }

    public void ScatteredArrows(int projectileID, Vector2 origin, Vector2 target)
    {
        // The angle is taken from the world origin to target, so target is used here as a
        // direction, not a point.
        float angle = AuxiliarMethods.AngleBetweenPointsDegrees(Vector2.zero, target);

        // The fan starts 90 - 18 = 72 degrees before the aim direction. The 180 - 36 = 144 degrees
        // left are split into 4 equal steps of 36. With an aim of 90, arrows go out at 18, 54, 90,
        // 126 and 162 degrees.
        angle -= (90 - firstArrowWallAngle);
        float angleBetweenArrows = (180 - firstArrowWallAngle * 2) / (scatteredArrowsCount - 1);

        for(int i = 0; i < scatteredArrowsCount; i++)
        {
            // Each arrow is rotated to its own fan angle and moves in that angle's unit direction.
            GameObject spawn = GameObject.Instantiate(scatteringArrows, origin, Quaternion.Euler(new Vector3(0, 0, angle)));
            ProjectileControllerArrows arrow = spawn.GetComponent<ProjectileControllerArrows>();

            // Arrows on the server and on remote peers get consecutive ids starting at
            // projectileID. The controlling client's local predicted copies use the local id.
            arrow.SetDirectionalProjectile(latencyAtStartCast, characterBase, (!characterBase.isMine) || BoltNetwork.isServer ? projectileID + i : ProjectileController.localProjectile, AuxiliarMethods.AngleDegreesToNormalizedVector(angle));

            angle += angleBetweenArrows;
        }
    }
}
