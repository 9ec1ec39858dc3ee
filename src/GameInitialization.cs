/*
 * Runs once before the first scene loads. It starts sound and localization, then card data,
 * preferences and player data, and finally creates the debugger object, a cursor manager prefab
 * loaded from Resources, and the input manager.
 */
using UnityEngine;
using TeleportBrawlData;

public class GameInitialization 
{
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void OnBeforeSceneLoadRuntimeMethod() {
		SoundManager.Initialize();
		LocalizationManager.Initialize();

		GenericKillers.Initialize();
		CardsData.InitializeCardsData();

		GamePreferences.Load();
		PlayerData.LoadPlayerData();
		PlayerData.SavePlayerData();

		GameObject gameDebugger = new GameObject("GameDebugger");
		gameDebugger.AddComponent<GameDebugger>();

		GameObject.Instantiate(Resources.Load<GameObject>("CursorManager") );
		GameInputManager.Initialize();
	}
}
