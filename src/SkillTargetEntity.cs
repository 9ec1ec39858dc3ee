using UnityEngine;

//Base scrip for all skills with an specific target
public abstract class SkillTargetEntity :  SkillBase
{
    [System.NonSerialized]
    public Color colorSkillTargetEffect;
    [System.NonSerialized]
    public Vector2 mousePositionAtSkillPress;

    //Skill target at start of the skill, used to remember the target at skill press
    [System.NonSerialized]
    public CharacterBase skillTarget;

    //Distance from the player to the target that the player can target
    [System.NonSerialized]
    public float maxSkillRange = 10f;

    //Distance from cursor that the player can select
    [System.NonSerialized]
    public float mouseRangeRadius = 2f;

    /// <summary>
    /// Only the owning client draws the target cursor. It is destroyed while dead, on cooldown,
    /// casting another skill or paused.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if(characterBase.isMine)
        {
            if (!characterBase.state.Dead && !isInCooldown && characterBase.skillBeingCast == null && !characterBase.isPaused)
            {
                showInRangeCursor();
            }
            else if (EffectSkillTarget.singleton != null)
            {
                Destroy(EffectSkillTarget.singleton.gameObject);
            }
        }

    }


    /// <summary>
    /// The cursor effect is a shared singleton outside this object, so it is destroyed here to keep
    /// it from outliving the skill.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(EffectSkillTarget.singleton != null)
        {
            Destroy(EffectSkillTarget.singleton.gameObject);
        }
    }

    public override void Configure()
    {
        skillType = SkillBase.SkillType.targetEntity; 
    }

    /// <summary>
    /// The cursor is sampled at press time, so CheckForTarget measures from where the player
    /// pressed. The chosen entity is kept on the character until PollSkillInputStart copies it into
    /// the input.
    /// </summary>
    public override void SkillButtonPressed()
    {
        mousePositionAtSkillPress = GetMouseWorldPosition();
        CharacterBase possibleTarget = CheckForTarget();

        if (possibleTarget != null && CheckValidTarget(possibleTarget))
        {
            base.SkillButtonPressed();
            characterBase._skillTargetEntity = possibleTarget.entity;
        }
        else
        {
            // Pressing with no valid target does not start the skill.
            NoValidTarget();
        }
        
    }

    //What does the skill do if pressed without a valid target
    public virtual void NoValidTarget()
    {
        ShowSkillMaxRange();
    }
    
    //This is called every time you press the skill and is used to check every character to see if they are valid targets, to know if you target a specific character you should change this,
    public virtual bool CheckValidTarget(CharacterBase target)
    {
        if (!target.isUntargetable)
        {
            return true;
        }

        return false;
    }

    public override void PollSkillInputStart(ICharacterCommandsInput input)
    {
        base.PollSkillInputStart(input);

        // Cleared after copying so a later cast without a new press does not reuse the old target.
        input.SkillTargetEntity = characterBase._skillTargetEntity;

        //Reset skillTarget so we dont target who we were targeting before
        characterBase._skillTargetEntity = null;
    }

    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        base.PollSkillInputDuration(input);
    }


    /// <summary>
    /// Reads the entity carried by the command, so every cast of this skill needs one in its input.
    /// </summary>
    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        //We pass on the skillTarget we got during the skillPress
        skillTarget = cmd.Input.SkillTargetEntity.gameObject.GetComponent<CharacterBase>();
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
    }

    public virtual CharacterBase CheckForTarget()
    {
        return null;
    }

    public virtual void TargetEffect(CharacterBase target)
    {
        GameObject targetCursor = GameObject.Instantiate(GameHUD.singleton.playerSkillTargetWarningPrefab);
        EffectSkillTarget effect =  targetCursor.GetComponent<EffectSkillTarget>();
        effect.transform.position = target.characterCollider.bounds.center;
        effect.target = target;
        effect.user = characterBase;
        effect.spriteRend.color = colorSkillTargetEffect;
    }

    public virtual void ShowSkillMaxRange()
    {
        GameObject targetCursor = GameObject.Instantiate(GameHUD.singleton.skillMaxRangeEffectPrefab);
        EffectWarningTarget effect = targetCursor.GetComponent<EffectWarningTarget>();

        // Scales the sprite so its half-width equals maxSkillRange. For example, extents.x 0.5 and
        // range 10 give scale 20.
        float scale = maxSkillRange / effect.spriteRend.sprite.bounds.extents.x;
        effect.transform.localScale = new Vector3(scale, scale, 1);

        effect.transform.position = characterBase.characterCollider.bounds.center;
        effect.target = characterBase;
    }
        

    //What should the skill do if it has somthing in range and is showing it
    public virtual void showInRangeCursor()
    {
        // An existing cursor is retargeted, possibly to null, instead of spawning a second one.
        if (EffectSkillTarget.singleton == null)
        {
            mousePositionAtSkillPress = GetMouseWorldPosition();
            CharacterBase bestTarget = CheckForTarget();
            if (bestTarget != null && !bestTarget.isUntargetable)
            {
                TargetEffect(bestTarget);
            }
        }
        else
        {
            mousePositionAtSkillPress = GetMouseWorldPosition();
            CharacterBase bestTarget = CheckForTarget();
            EffectSkillTarget.singleton.ChangeTarget(bestTarget != null && !bestTarget.isUntargetable ? bestTarget : null);
        }
    }

    public virtual bool isTargetInRange(CharacterBase target)
    {
        // Compares collider centres in 3D. A distance exactly equal to maxSkillRange counts as in
        // range.
        if ((target.characterCollider.bounds.center - characterBase.characterCollider.bounds.center).magnitude <= maxSkillRange)
        {
            return true;
        }
        return false;
    }

    public virtual bool isTargetInCursorRadius(CharacterBase target)
    {
        if (TargetDistanceFromCursor(target) <= mouseRangeRadius)
        {
            return true;
        }
        return false;
    }

    public virtual float TargetDistanceFromCursor(CharacterBase target)
    {
        // Converted to Vector2, so z is ignored when measuring from the cursor.
        Vector2 location = target.characterCollider.bounds.center;
        return (location - mousePositionAtSkillPress).magnitude;
    }

}
