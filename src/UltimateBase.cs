using UnityEngine;

public abstract class UltimateBase : SkillBase {

    Color disabledColor = Color.gray;

    /// <summary>
    /// Ready only when local points reach the maximum. The fill shown is points over max, so 30 of
    /// 120 gives 0.25.
    /// </summary>
    public bool ultimateReady {
        get {
            return characterBase.localUltimatePoints >= characterBase.ultimateMaxPoints;
        }
    }

    protected UltimateBase()
    {

    }

    /// <summary>
    /// Left empty so the base per-frame logic does not run for ultimates.
    /// </summary>
    public override void Update()
    {
        //Just disable the other costant logic during cooldown, only useable on full ulti bar so we dont need this, it also causes a bug
    }
    
    public override void Configure()
    {
        base.Configure();
        // No timed cooldown. Availability depends on points only.
        cooldownTime = 0;
    }

    protected override void SkillHudSetted()
    {
        base.SkillHudSetted();
        skillHud.SetCooldownFill(0);
    }

    public override void SkillButtonPressed()
    {
        // The press is ignored unless the meter is full and a round is running.
        if (ultimateReady && GameModeBase.singleton.roundPlaying)
        {
            //This is here to show the cooldown effect
            base.SkillButtonPressed();
        }
    }

    public virtual void UltimatePointsUpdated()
    {
        SetCooldownFill((float)characterBase.localUltimatePoints / characterBase.ultimateMaxPoints);
        if (characterBase.localUltimatePoints >= characterBase.ultimateMaxPoints && skillHud != null)
        {
            skillHud.SkillRefreshedEffect();
            GameHUD.singleton.gameHudAudio.PlayOneShot(GameHUD.singleton.ultSkillRefreshed, 0.3f);
        }
    }

    /// <summary>
    /// Using the ultimate empties the meter instead of starting a timer.
    /// </summary>
    public override void ApplyCooldown()
    {
        RessetUltimatePoints();
        if(skillHud != null)
        {
            skillHud.SkillUsedEffect();
        }
    }

    //Reset the ultimate meter
    void RessetUltimatePoints()
    {
        characterBase.localUltimatePoints = 0;
        // Only the server writes the networked state. Other peers reset just their local copy.
        if(BoltNetwork.isServer)
        {
            characterBase.state.ultimatePoints = 0; 
        }
        if (characterBase.isMine)
        {
            skillHud.skillImage.color = disabledColor;
            SetCooldownFill(0);
        }
    }

    //Ultimates dont likw being reseted
    public override void RessetSkill()
    {
    }

}
