/*
 * Drives the sniper character's local presentation from shared networked state. state.ExtraState
 * works as a ring counter: the server sets it to 3 at spawn, S_Sniper_BasicAttack writes the
 * remaining charges into it, 4 marks the ultimate, and the controller or owner clears it to 0 on
 * death. Every change reaches RingsAvailableChanged through the state callback, which toggles the
 * ring objects and the animator's Ultimate value. The flying and ultimate flags switch looping
 * sounds and effects, and one projectile id outside the skill range is routed to the gravity
 * explode skill as a slow field.
 */
using UnityEngine;

public class C_Sniper : FlyingCharacter 
{
    [Space(30)]
    public S_Sniper_BasicAttack sniperBasicAttack;
    public S_Sniper_EagleVision sniperEagleVision;

    public GameObject airEffect;
    public GameObject eaglevisionEffect;

    public Animator[] ringAnims;

    [Space(20)]
    public GameObject BoltTravelPrefab;
    public Transform BoltReleasePosition;

    public AudioClip flyingSound;
    public AudioClip UltimateSound;
    private AudioSource flyingLoopableSource;
    private AudioSource ultimateLoopableSource;

    [System.NonSerialized]
    private bool _ultimateActive = false;
    public bool ultimateActive
    {
        get { return _ultimateActive; }
        set
        {
            // Only a real change calls UltimateStateChanged, so assigning the same value again
            // does not restart the ultimate loop.
            if (_ultimateActive != value)
            {
                _ultimateActive = value;
                UltimateStateChanged();
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        eaglevisionEffect.SetActive(false);
        airEffect.SetActive(false);

        // Both looping sources are created once here and stopped at once, so they stay silent
        // until FlyingStateChanged or UltimateStateChanged starts them.
        flyingLoopableSource = SoundManager.CreateLoopableAudioSourceAtObject(gameObject, flyingSound, 0.5f, SoundManager.MixerGroups.Player);
        ultimateLoopableSource = SoundManager.CreateLoopableAudioSourceAtObject(gameObject, UltimateSound, 0.5f, SoundManager.MixerGroups.Player);
        flyingLoopableSource.Stop();
        ultimateLoopableSource.Stop();
    }

    public override void CharacterDied()
    {
        if (entity.isControllerOrOwner)
        {
            state.ExtraState = 0;
        }

        // Called directly as well as through the ExtraState callback, so the rings are refreshed
        // on every machine at death, including those that did not write ExtraState.
        RingsAvailableChanged();

        base.CharacterDied();
    }

    public override void Server_SpawnStart()
    {
        base.Server_SpawnStart();

        state.ExtraState = 3;
    }

    public override void CharacterSpawned()
    {
        base.CharacterSpawned();

        if (isMine && DynamicCamera.singleton != null)
        {
            // Only for the local player's own character: pending invokes on the basic attack are
            // dropped, camera speed is restored and the mouse offset returns to the default
            // S_Sniper_EagleVision recorded when it was attached.
            sniperBasicAttack.CancelInvoke();
            sniperBasicAttack.returnCameraSpeed();

            DynamicCamera.singleton.runTimeMaxMouseOffsetChange(sniperEagleVision.defaultCameraMaxOffset);
        }
    }

    public override void SetStateCallbacks()
    {
        base.SetStateCallbacks();

        state.AddCallback("ExtraState", RingsAvailableChanged);
    }

    protected override void JumpInputPolling()
    {
        // Jump input is ignored while the ultimate is active.
        if (!ultimateActive)
        {
            base.JumpInputPolling();
        }
    }

    protected override void ReceivedProjectileTargetPosition(Vector2 origin, Vector2 target, int idSkill, int projectileUniqueID)
    {
        // Ids below the skill count are ordinary skills; id 7 is turned into a slow field by the
        // skill in slot 2, and the 'as' cast yields null if that slot holds another skill type.
        if (idSkill < characterSkills.Length)
        {
            base.ReceivedProjectileTargetPosition(origin, target, idSkill, projectileUniqueID);
        }
        else if (idSkill == 7)
        {
            (characterSkills[2] as S_Sniper_GravityExplode).createSlowField(origin, target ,projectileUniqueID);
        }
    }

    private void UltimateStateChanged()
    {
        if (ultimateActive)
        {
            ultimateLoopableSource.Play();
        }
        else
        {
            ultimateLoopableSource.Stop();
        }
    }

    protected override void FlyingStateChanged()
    {
        base.FlyingStateChanged();

        if (isFlying)
        {
            airEffect.SetActive(true);
            flyingLoopableSource.Play();
        }
        else
        {
            airEffect.SetActive(false);
            flyingLoopableSource.Stop();
        }
    }

    public override void HitConfirm()
    {
        // The base is not called; a confirmed hit only updates the cursor.
        CursorManager.singleton.CursorHitConfirm();
    }

    void RingsAvailableChanged()
    {
        // Example: ExtraState 2 shows rings 0 and 1 and hides the rest; 3 shows three rings and
        // also sets the animator's Ultimate to 0; 4 shows every ring and sets it to 1. Other
        // values leave the animator as it is.
        if (state.ExtraState == 4)
        {
            characterAnimator.SetFloat("Ultimate", 1);
            for (int i = 0; i < ringAnims.Length; i++)
            {
                ringAnims[i].gameObject.SetActive(true);
            }
        }
        else if (state.ExtraState == 3)
        {
            characterAnimator.SetFloat("Ultimate",0);
            for (int i = 0; i < ringAnims.Length; i++)
            {
                ringAnims[i].gameObject.SetActive(i < state.ExtraState);
            }
        }
        else
        {
            for (int i = 0; i < ringAnims.Length; i++)
            {
                if (i < state.ExtraState)
                {
                    ringAnims[i].gameObject.SetActive(true);
                }
                else
                {
                    ringAnims[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
