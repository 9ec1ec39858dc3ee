/*
 * Moves two walls inward as closure goes from 0 to 2 and, on the server, damages alive characters
 * outside them. From 0 to 1 the walls slide from the map bounds to the phase-one positions; from 1
 * to 2 they slide from those positions to the phase-one centre. Every 0.5 seconds of network frame
 * time, each alive character that is neither invulnerable nor untouchable and whose collider
 * crosses a wall takes 4 damage.
 */
using UnityEngine;
using System.Collections.Generic;
public class SuddenDeathMapClosure : MonoBehaviour
{
    public Transform leftWall;
    public Transform rightWall;

    public float closure { get { return _closure; } }


    [SerializeField, Range(0, 2)]
    private float _closure;

    private float tickDelay = 0.5f;
    private float _tickCounter;
    private int tickDamage = 4;
    private List<CharacterBase> _damagedCharacters = new List<CharacterBase>();

    void Awake()
    {
        Set(0);
    }

    void FixedUpdate()
    {
        if (BoltNetwork.isServer)
        {
            _tickCounter += BoltNetwork.frameDeltaTime;
            if (_tickCounter >= tickDelay)
            {
                // The counter drops to zero rather than subtracting tickDelay, so time past the
                // 0.5 seconds is not carried into the next tick.
                _tickCounter = 0;

                for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
                {
                    CharacterBase AICB = Manager.singleton.AliveCharacters[i];
                    if (!AICB.isInvulnerable && !AICB.isUntouchable)
                    {
                        if (AICB.characterCollider.bounds.min.x < leftWall.position.x || AICB.characterCollider.bounds.max.x > rightWall.transform.position.x)
                        {
                            _damagedCharacters.Add(AICB);
                        }
                    }
                }

                // Damage is dealt in a second pass, after the scan of AliveCharacters has
                // finished.
                for (int i = 0; i < _damagedCharacters.Count; i++)
                {
                    _damagedCharacters[i].DealDamage(tickDamage, GenericKillers.Killers.SuddenDeath);
                }

                _damagedCharacters.Clear();
            }
        }
    }

    public void Set(float closureAmount)
    {
        // Values outside 0 to 2 are clamped, so Set(3) behaves like Set(2).
        closureAmount = Mathf.Clamp(closureAmount, 0.0f, 2.0f);
        _closure = closureAmount;
        UpdateClosure();
    }

    private void UpdateClosure()
    {
        if (closure <= 1f)
        {
            // Example: with minBounds.x at -20 and the phase-one left position at -10, closure 0.5
            // gives (-10 - -20) * 0.5 = 5, so the left wall sits at -15.
            float leftWallChangeAmount = (MapInfo.singleton.SuddenDeathPhase1LeftPosition - MapInfo.singleton.minBounds.x) * closure;
            float rightWallChangeAmount = (MapInfo.singleton.SuddenDeathPhase1RightPosition - MapInfo.singleton.maxBounds.x) * closure;
            leftWall.transform.position = new Vector3(MapInfo.singleton.minBounds.x + leftWallChangeAmount, MapInfo.singleton.center.y);
            rightWall.transform.position = new Vector3(MapInfo.singleton.maxBounds.x + rightWallChangeAmount, MapInfo.singleton.center.y);
        }
        else
        {
            // Example: with the phase-one left position at -10 and the centre at 0, closure 1.5
            // gives (0 - -10) * 0.5 = 5, so the left wall sits at -5. At 2 both walls reach the
            // centre.
            float leftWallChangeAmount = (MapInfo.singleton.SuddenDeathPhase1Center - MapInfo.singleton.SuddenDeathPhase1LeftPosition) * (closure - 1);
            float rightWallChangeAmount = (MapInfo.singleton.SuddenDeathPhase1Center - MapInfo.singleton.SuddenDeathPhase1RightPosition) * (closure - 1);
            leftWall.transform.position = new Vector3(MapInfo.singleton.SuddenDeathPhase1LeftPosition + leftWallChangeAmount, MapInfo.singleton.center.y);
            rightWall.transform.position = new Vector3(MapInfo.singleton.SuddenDeathPhase1RightPosition + rightWallChangeAmount, MapInfo.singleton.center.y);
        }
    }

    private void OnValidate()
    {
        // The editor slider moves the walls only when MapInfo is available.
        if (MapInfo.singleton != null)
        {
            UpdateClosure();
        }
    }

    private void OnEnable()
    {
        leftWall.gameObject.SetActive(true);
        rightWall.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        leftWall.gameObject.SetActive(false);
        rightWall.gameObject.SetActive(false);
    }
}
