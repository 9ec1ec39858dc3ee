/*
 * A 72-frame self-cast ultimate. Starting the cast sets state S0, and on the server it adds
 * B_UltimateEffect to the caster. On the first execution of each frame, the owner's cast bar shows
 * the fraction of the cast done. When the cast finishes, the server roots each living enemy that
 * is neither untouchable nor untargetable and that overlaps a 12-unit circle around the caster's
 * center at lag-compensated positions.
 */
using UnityEngine;

public class S_Nightmare_Ultimate : UltimateSelfCast
{
    [System.NonSerialized]
    public bool card_RootUltimate;

    public override void Configure()
    {
        base.Configure();

        skillCastDurationFrames = 72;
        canWalkAndCast = false;
        applyCooldownAtStartCast = true;
        skillCastType = SkillCastType.click; 

        skillName = Localization.nightmare.ultName;
        skillDescription = Localization.nightmare.ultDescription;
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        characterBase.state.S0();

        if (BoltNetwork.isServer)
        {
            characterBase.AddBuff<B_UltimateEffect>(characterBase);
        }
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);

        if (characterBase.isMine && cmd.IsFirstExecution)
        {
            // For example, frame 36 of 72 shows 0.5. From frame 72 on, the bar is reset to 0.
            if (this.skillLocalFrame < this.skillCastDurationFrames)
            {
                this.SetCursorCastBarAmount(skillLocalFrame / (float)skillCastDurationFrames);
            }
            else
            {
                SetCursorCastBarAmount(0);
            }
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);

        if (BoltNetwork.isServer)
        {
            for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
            {
                CharacterBase character = Manager.singleton.AliveCharacters[i];

                // The overlap test uses the latency recorded at cast start, so it checks where
                // targets were then as seen by the caster.
                if (!characterBase.isAllyTo(character) && !character.isDead && !character.isUntouchable && !character.isUntargetable && character.lagCompensationStates.CircleOverlapCharacterCollider(characterBase.characterCenter, 12f, latencyAtStartCast))
                {
                    // An existing root is left as it is; it is neither stacked nor refreshed.
                    if (character.FindBuff<B_NightmareUltRoot>() == null)
                    {
                        character.AddBuff<B_NightmareUltRoot>(this.characterBase);
                    }
                }
            }
        }
    }

    private void OnValidate()
    {
    }
}
