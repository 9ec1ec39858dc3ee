/*
 * Self-cast sniper ultimate with a 45 frame cast. Starting it stops ultimate charging, sets
 * ExtraState to 4, fires S2 and has the server add B_UltimateEffect; the owner's cursor cast bar
 * fills frame by frame, and finishing applies the cooldown and has the server add
 * B_HellfireBlizzard.
 */
using UnityEngine;

public class S_Sniper_Ultimate : UltimateSelfCast
{
    public bool card_unstoppableUltimate;

    public override void Configure()
    {
        base.Configure();
        skillCastDurationFrames = 45;
        canWalkAndCast = false;
        // The cooldown isn't applied at start, so SkillFinishCast calls ApplyCooldown itself.
        applyCooldownAtStartCast = false;
        skillCastType = SkillBase.SkillCastType.click;
        skillName = Localization.sniper.ultName;
        skillDescription = Localization.sniper.ultDescription;
    }

    public override void SkillButtonPressed()
    {
        base.SkillButtonPressed();
    }

    #region Callbacks
    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        characterBase.dontChargeUlt = true;
        characterBase.state.ExtraState = 4;
        characterBase.state.S2();
        if (BoltNetwork.isServer)
            characterBase.AddBuff<B_UltimateEffect>(characterBase);
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);
        //Cast Bar Update
        if (characterBase.isMine && cmd.IsFirstExecution)
        {
            // Frame 9 of 45 fills the bar to 0.2; from frame 45 on it is cleared.
            if (skillLocalFrame < skillCastDurationFrames)
                SetCursorCastBarAmount((float)skillLocalFrame / skillCastDurationFrames);
            else
                SetCursorCastBarAmount(0f);
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        ApplyCooldown();
        if (BoltNetwork.isServer)
            characterBase.AddBuff<B_HellfireBlizzard>(characterBase);
    }
    #endregion
}
