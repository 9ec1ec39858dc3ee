// Written by hand in place of the listener bases Bolt generates from the game's Bolt asset: one OnEvent virtual per event.
namespace Bolt {
    /// <summary>
    /// Each of the 25 global event classes has exactly one empty virtual overload here. A subclass
    /// overrides only what it handles, and the rest do nothing. Overloads are chosen by the
    /// argument's declared type, not its runtime type.
    /// </summary>
    public abstract class GlobalEventListener : BoltInternal.GlobalEventListenerBase {
        public virtual void OnEvent(AttachBuffEvent evnt) { }
        public virtual void OnEvent(ChangeSpawnLocationEvent evnt) { }
        public virtual void OnEvent(ChangeTeamEvent evnt) { }
        public virtual void OnEvent(ChangeTempCharacterSelectionID evnt) { }
        public virtual void OnEvent(ChatMessage evnt) { }
        public virtual void OnEvent(ChatTeamMessage evnt) { }
        public virtual void OnEvent(ChooseCharacterEvent evnt) { }
        public virtual void OnEvent(DissonanceEvents evnt) { }
        public virtual void OnEvent(GameModeMessage evnt) { }
        public virtual void OnEvent(GameVictoryEvent evnt) { }
        public virtual void OnEvent(HitConfirmEvent evnt) { }
        public virtual void OnEvent(IsTalkingEvent evnt) { }
        public virtual void OnEvent(KillEvent evnt) { }
        public virtual void OnEvent(MultikillMessageEvent evnt) { }
        public virtual void OnEvent(ObjectOwnerChangedEvent evnt) { }
        public virtual void OnEvent(OpenChangeCharacterMenuEvent evnt) { }
        public virtual void OnEvent(RemoveBuffEvent evnt) { }
        public virtual void OnEvent(RemoveProjectileEvent evnt) { }
        public virtual void OnEvent(RoundWinnerEvent evnt) { }
        public virtual void OnEvent(SelectTeamEvent evnt) { }
        public virtual void OnEvent(SetPlayerStateEvent evnt) { }
        public virtual void OnEvent(SkillCustomEventReliable evnt) { }
        public virtual void OnEvent(SlowMotionTestEvent evnt) { }
        public virtual void OnEvent(SystemMessage evnt) { }
        public virtual void OnEvent(UpdatePointsEvent evnt) { }
    }

    /// <summary>
    /// Holds the four entity events. TState must satisfy IState, the same bound that is passed on
    /// to EntityBehaviour&lt;TState&gt;.
    /// </summary>
    public abstract class EntityEventListener<TState> : EntityBehaviour<TState> where TState : IState {
        /// <summary>
        /// Empty virtuals, like the global ones. An entity event with no overload here cannot be
        /// received by a subclass override.
        /// </summary>
        public virtual void OnEvent(CreateProjectileTargetEntityEvent evnt) { }
        public virtual void OnEvent(CreateProjectileTargetPositionEvent evnt) { }
        public virtual void OnEvent(CreateSkillEffectPosition evnt) { }
        public virtual void OnEvent(PlayCustomSoundsEvent evnt) { }
    }
}
