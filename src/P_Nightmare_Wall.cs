/*
 * Controls a wall projectile whose life is split into a start phase, an extension phase and a stay
 * phase, timed by livingTime from the network frame delta. On Awake it moves overlapping
 * characters to the closest fitting position; during the start phase it can root enemies touching
 * a separate collider; after that it turns its collider on and holds still; once all three phases
 * have passed it leaves a wallGoneObject and is destroyed. Cards read from the owner's
 * S_Nightmare_CreateWall in SetProjectile shorten the timing and enable the root.
 */
using UnityEngine;
using Bolt;
using BoltInternal;

public class P_Nightmare_Wall : ProjectileController
{
    public GameObject wallGoneObject;
    public BoxCollider2D colliderBox;

    [System.NonSerialized]
    private S_Nightmare_CreateWall wallSkill;

    public float maxBeamLenght = 4;
    public float beamStartDuration = 0.4f;
    public float beamExtentDuration = 0.25f;
    public float beamStayDuration = 8f;
    public float beamKnockbackDistance = 0.65f;
    [ReadOnly]
    private float livingTime;

    [ReadOnly]
    public float maxScale;
    [ReadOnly]
    public float scaleVariationCoef;
    [ReadOnly]
    public float defaultScale;

    public BoxCollider2D cardRootColliderBox;
    private bool generateRoot = false;

    public P_Nightmare_Wall()
    {
        // Collision flags are off; characters are handled instead by the explicit box tests in
        // removeOverlap and checkToApplyRoot.
        collideWithScenario = false;
        collideWithPlayers = false;
    }

    public override void SetProjectile(float latency, CharacterBase projOwner, int uniqueID)
    {
        base.SetProjectile(latency, projOwner, uniqueID);

        C_Nightmare nightmareCharacter = projectileOwner as C_Nightmare;
        // The owner is cast to C_Nightmare without a check, so this wall expects a nightmare
        // owner.
        wallSkill = nightmareCharacter.FindSkill<S_Nightmare_CreateWall>();

        // With the card and the field defaults, the phases become 0.1 + 0.25 + 6.5 = 6.85 seconds
        // instead of 0.4 + 0.25 + 8 = 8.65.
        if (wallSkill.card_LowerWallStartTime)
        {
            this.beamStartDuration = 0.1f;
            beamStayDuration -= 1.5f;
        }
        
        if (wallSkill.card_WallAppliesRoot)
        {
            generateRoot = true;
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Runs as the wall appears: the server fits every alive character out of the collider,
        // while a client only fits its own controlled character.
        removeOverlap();
    }

    public override void ProjectileBehaviour()
    {
        base.ProjectileBehaviour();

        livingTime += BoltNetwork.frameDeltaTime;

        // The root is only checked during the start phase, once per call, before the collider is
        // enabled.
        if (generateRoot && livingTime < beamStartDuration)
        {
            checkToApplyRoot();
        }

        if (livingTime > beamStartDuration + beamExtentDuration + beamStayDuration)
        {
            // livingTime is pulled back to the end of the extension phase, which is still past
            // beamStartDuration, so the block below also runs in this frame.
            livingTime = beamStartDuration + beamExtentDuration;
            DestroyProjectile();
        }

        if (livingTime > beamStartDuration)
        {
           // The collider stays off until the start phase ends and then stays on; zero delta
           // movement keeps the wall in place.
           if(!colliderBox.enabled)
            {
                colliderBox.enabled = true;
            }
            ProjectileDeltaMovement(Vector2.zero);
        }
    }

    public override void DestroyProjectile()
    {
        // The leftover object copies this wall's position and rotation, so it is spawned before
        // the base call.
        GameObject destroyObject = Instantiate(wallGoneObject, transform.position, transform.rotation) as GameObject;
        destroyObject.transform.rotation = gameObject.transform.rotation;
        base.DestroyProjectile();
    }

    public void removeOverlap()
    {
        if (BoltNetwork.isServer)
        {
            for (int i = 0; i < Manager.singleton.AliveCharacters.Count;i ++)
            {
                CharacterBase character = Manager.singleton.AliveCharacters[i];
                if(AuxiliarMethods.OverlapedBoxesColliders2D(colliderBox, character.characterCollider))
                {
                  character.characterController.FitToClosestPosition();   
                }
            }
        }
        else
        {
            if (PlayerManager.my.playerCharacter != null)
            {
                CharacterBase character = PlayerManager.my.playerCharacter;
                if (character.entity.hasControl)
                {
                    if (AuxiliarMethods.OverlapedBoxesColliders2D(colliderBox, character.characterCollider))
                    {
                        character.characterController.FitToClosestPosition();
                    }
                }
            }
        }
    }

    public void checkToApplyRoot()
    {
        if (BoltNetwork.isServer)
        {
            for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
            {
                CharacterBase character = Manager.singleton.AliveCharacters[i];
                if (AuxiliarMethods.OverlapedBoxesColliders2D(cardRootColliderBox, character.characterCollider))
                {
                    // Server only: enemies touching the root collider get one B_NightmareWallRoot;
                    // characters already carrying it and allies of the owner are skipped.
                    if(character.FindBuff<B_NightmareWallRoot>() == null)
                    {
                        if (!character.isAllyTo(projectileOwner))
                        {
                            character.AddBuff<B_NightmareWallRoot>(projectileOwner);
                        }
                    }
                }
            }
        }
    }

    void OnValidate()
    {
        // Editor-time values: with maxBeamLenght 4, a local y scale of 1 and beamExtentDuration
        // 0.25, scaleVariationCoef is (4 - 1) / 0.25 = 12; maxScale divides 4 by the sprite's
        // current world height.
        defaultScale = transform.localScale.y;
        maxScale = maxBeamLenght / gameObject.GetComponent<SpriteRenderer>().bounds.size.y;
        scaleVariationCoef = (maxBeamLenght - transform.localScale.y) / beamExtentDuration;
    }
}
