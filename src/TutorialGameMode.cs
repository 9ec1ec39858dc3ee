/*
 * Single-player tutorial game mode, without rounds but with respawn. After loading, the local
 * player gets a Swordsman with its ultimate max points divided by three and one-second block and
 * teleport cooldowns. An AI player manager spawns three Assassins: an invulnerable, untouchable
 * one with a blocking AI controller, and two dummies. Each frame the dummies are refilled when
 * below half health and the local character is kept at full health. Ultimate charging unlocks past
 * a marker, and reaching the exit portal quits once. Instruction texts show the current key
 * bindings.
 */
using Bolt;
using UnityEngine;
using UnityEngine.UI;
using TeleportBrawlData;
public class TutorialGameMode : GameModeBase 
{
	public Transform blockTutorialSpawnPos;
	public Transform dummySpawnPos;
	public Transform attackDummyPos;

	public Transform tutorialEnableUltimateChargePosition;

	public GameObject exitPortal;

	private CharacterBase dummyCharacterFirst;
	private CharacterBase dummyCharacter;

	[System.NonSerialized]
	public PlayerManager AIPlayerManager;

	private bool quitingTutorial = false;

	#region Localization
	[Header("Localization")]
	public Text tutorialWalkText;
	public Text tutorialJumpText;
	public Text tutorialDoubleJumpText;
	public Text tutorialPlatformText;
	public Text tutorialTeleportText;
	public Text tutorialBlockText;
	public Text basicAttackText;
	public Text tutorialUltimateText;
	public Text exitText;
	#endregion
	public TutorialGameMode() : base() {
		hasRounds = false;
		hasRespawn = true;
	}

	protected override void Start(){
		base.Start();
		SetLocalization();
	}

	void Update(){
		if(dummyCharacter!=null){
			if(dummyCharacter.entity && dummyCharacter.entity.isAttached){
				// With maxHealth 100, a dummy knocked down to 40 is refilled to 100. Repeated hits
				// keep it alive unless a single hit removes more than half its health.
				if(dummyCharacter.healthRemaining<dummyCharacter.maxHealth/2){
					dummyCharacter.state.HealthRemaining = dummyCharacter.maxHealth;
				}
			}
		}
		if(dummyCharacterFirst != null){
			if(dummyCharacterFirst.entity && dummyCharacterFirst.entity.isAttached){
				if(dummyCharacterFirst.healthRemaining<dummyCharacterFirst.maxHealth/2){
					dummyCharacterFirst.state.HealthRemaining = dummyCharacterFirst.maxHealth;
				}
			}
		}

		if(PlayerManager.my.playerCharacter != null){
			if(PlayerManager.my.playerCharacter.entity && PlayerManager.my.playerCharacter.entity.isAttached){
				// The local character is refilled whenever it is below max, checked every frame.
				if(PlayerManager.my.playerCharacter.healthRemaining<PlayerManager.my.playerCharacter.maxHealth){
					PlayerManager.my.playerCharacter.state.HealthRemaining = PlayerManager.my.playerCharacter.maxHealth;
				}

				if(PlayerManager.my.playerCharacter.dontChargeUlt){
					// Ultimate charging, blocked in OnCharacterAttached, unlocks once the
					// character's x passes the marker's x.
					if(PlayerManager.my.playerCharacter.transform.position.x>tutorialEnableUltimateChargePosition.position.x){
						PlayerManager.my.playerCharacter.dontChargeUlt = false;
					}
				}

				if(!quitingTutorial)
				if((PlayerManager.my.playerCharacter.characterCenter-(Vector2)exitPortal.transform.position).magnitude<=1f){
					quitingTutorial = true;
					GameHUD.singleton.Quit();
				}
			}
		}
	}
	 
	public override void RPC_PlayersFinishedLoading(){
		Destroy(CanvasCreator.singleton.loadingCanvas);
		PlayerManager.my.SetCharacterSelection(new PlayerData.LoadoutData(CharactersData.Characters.Swordsman));
		_roundPlaying = true;

		// Dividing the maximum by three shortens charging; for example, 300 becomes 100.
		PlayerManager.my.playerCharacter.ultimateMaxPoints/=3;

		PlayerManager.my.playerCharacter.FindSkill<S_Swordsman_Block>().cooldownTime = 1f;
		PlayerManager.my.playerCharacter.FindSkill<S_Teleport>().cooldownTime = 1f;

		AIPlayerManager = Manager.CreateAIPlayerManager();

		var character = SpawnTutorialAICharacter(blockTutorialSpawnPos);
		character.SetAIController<TutorialBlockAiController>();
		// The blocking demonstrator can't be damaged or touched, unlike the two dummies that
		// Update heals.
		character.isInvulnerable = true;
		character.isUntouchable = true;

		dummyCharacterFirst = SpawnTutorialAICharacter(attackDummyPos);

		dummyCharacter = SpawnTutorialAICharacter(dummySpawnPos);
	}


	CharacterBase SpawnTutorialAICharacter(Transform spawnPos){
		var tokenCharacter = new CharacterSelectionToken();
		tokenCharacter.SetToken(new PlayerData.LoadoutData(CharactersData.Characters.Assassin));

   		// Spawns an Assassin owned by the AI player manager and resets its health before placing
   		// it.
   		var character = SpawnCharacter(AIPlayerManager,tokenCharacter, false);
		
		character.resetHealth ();
		
   		character.state.Position = spawnPos.transform.position;
   		// Copies the replicated position onto the transform so both agree right away.
   		character.transform.position = character.state.Position;
   		
   		character.state.unhide = true;
   		
   		// The character is registered as alive and taken off the dead list, with no duplicate
   		// entries.
   		if(!Manager.singleton.AliveCharacters.Contains(character)){
   		    Manager.singleton.AliveCharacters.Add(character);
   		}
   		
   		if(Manager.singleton.DeadCharacters.Contains(character)){
   		    Manager.singleton.DeadCharacters.Remove(character);
   		}

   		CharacterGainControlToken token = new CharacterGainControlToken();
   		token.respawn = true;
   		
   		// Characters owned locally or by AI are controlled from here; any other character's
   		// control goes to its owner's connection.
   		if(character.playerManager.isMine || character.playerManager.isAI){
   		    character.entity.TakeControl(token);
   		}else{
   		    character.entity.AssignControl(character.playerManager.playerConnection, token);
   		}
   		        
   		character.Server_SpawnEnd();

   		character.state.facingRight = false;
		// The negative x scale mirrors the character to match facingRight being false.
		character.transform.localScale = new Vector3(-1,1,1);
		return character;
	}


    public override void OnCharacterChangedServer(PlayerManager player){
		base.OnCharacterChangedServer(player);
    	// With no current character, a new one is spawned and passed to PlayerRespawnCoroutine;
    	// otherwise the existing character is passed.
    	if(player.playerCharacter == null) {
			StartCoroutine(PlayerRespawnCoroutine(SpawnCharacter(player, false),0));
			return;
		}

        StartCoroutine(PlayerRespawnCoroutine(player.playerCharacter,0));

    }

	public override void OnCharacterAttached(CharacterBase character){
		base.OnCharacterAttached(character);
		character.isPaused = false;
		// Every attached character starts unpaused and unable to charge its ultimate, until Update
		// lifts that for the local player.
		character.dontChargeUlt = true;
	}
	
	
	private void SetLocalization(){
		tutorialWalkText.text = string.Format(Localization.game.tutorialWalk,GameInputManager.controls.left.keyName,GameInputManager.controls.right.keyName);
		tutorialJumpText.text = string.Format(Localization.game.tutorialJump,GameInputManager.controls.jump.keyName);
		tutorialDoubleJumpText.text = Localization.game.tutorialDoubleJump;
		tutorialPlatformText.text = string.Format(Localization.game.tutorialPlatform,GameInputManager.controls.down.keyName,GameInputManager.controls.jump.keyName);
		// Skill key slots 1, 3 and 5 supply the teleport, block and ultimate instruction texts.
		tutorialTeleportText.text = string.Format(Localization.game.tutorialTeleport,GameInputManager.controls.skills[1].keyName);
		tutorialBlockText.text = string.Format(Localization.game.tutorialBlock,GameInputManager.controls.skills[3].keyName);
		tutorialUltimateText.text = string.Format(Localization.game.tutorialUltimate,GameInputManager.controls.skills[5].keyName);
	}
}
