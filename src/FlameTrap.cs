/*
 * Runs a flame trap in timed phases. When the server activates it, a coroutine sets the replicated
 * trapState to a 2-second warning, then 5 seconds of flame, then -1. During the flame phase
 * SimulateOwner damages overlapping characters on a fixed tick. OnTrapStateChanged turns each
 * state value into the warning marker, sounds and particles, and TrapDesactivated clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bolt;

public class FlameTrap : TrapsBase {

    /// <summary>
    /// Cast to int and stored in trapState, so warningZone is 0 and flame is 1; -1 means idle.
    /// </summary>
    private enum flameTrapStates
    {
        warningZone,
        flame
    }

    public ParticleSystem[] flames;
    public GameObject warningPrefab;

    public AudioSource flameTrapAudio;
    public AudioClip[] flameTrapSounds;


    [System.NonSerialized]
    public BoxCollider2D colliderBox;

    public float damageTickDelay = 0.5f;
    [System.NonSerialized]
    public float nextTickTime;

    Coroutine trapCoroutine;

    protected override void Awake()
    {
        base.Awake();

        colliderBox = GetComponent<BoxCollider2D>();
    }

    public override void SimulateOwner()
    {
        if(trapState == (int)flameTrapStates.flame) {

            // With the default 0.5-second delay, the 5-second flame deals 15 damage about ten
            // times, roughly 150 to a character that stays inside.
            if(BoltNetwork.serverTime >= nextTickTime)
            {
                CheckFlameHits();
                nextTickTime = BoltNetwork.serverTime + damageTickDelay;
            }
        }
    }

    public void CheckFlameHits()
    {
        for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
        {
            CharacterBase currentCharacter = Manager.singleton.AliveCharacters[i];
            // Characters that are untouchable, invulnerable or holding the shield buff are
            // skipped.
            if (!currentCharacter.isUntouchable && !currentCharacter.isInvulnerable && currentCharacter.FindBuff<B_Shield_Shield>() == false)
            {
                if (AuxiliarMethods.OverlapedBoxesColliders2D(currentCharacter.characterCollider, colliderBox))
                    currentCharacter.DealDamage(15, GenericKillers.Killers.Trap);
            }
        }
    }

    public override void ServerActivateTrap(CharacterBase activator)
    {
        base.ServerActivateTrap(activator);

        trapCoroutine = StartCoroutine(TrapCoroutine());
    }

    IEnumerator TrapCoroutine() {

        state.trapState = (int)flameTrapStates.warningZone;

        yield return new WaitForSeconds(2);

        state.trapState = (int)flameTrapStates.flame;

        yield return new WaitForSeconds(5);

        state.trapState = -1;
    }

    public override void ServerForceDesactivateTrap()
    {
            // The coroutine is stopped first so it cannot write a later trapState after the base
            // deactivation.
            if (trapCoroutine != null)
            {
                StopCoroutine(trapCoroutine);
                trapCoroutine = null;
            }
        base.ServerForceDesactivateTrap();
    }

    protected override void OnTrapStateChanged() //0 = warning box, 1 = flame, -1 = default
    {
        base.OnTrapStateChanged();

        if (trapState == (int)flameTrapStates.warningZone) {
            ShowDangerZone();
        }
        else if(trapState == (int)flameTrapStates.flame)
        {
            warningPrefab.SetActive(false);
            // flameTrapSounds needs at least two clips: index 0 for the warning and index 1 for
            // the flame.
            flameTrapAudio.clip = flameTrapSounds[1];
            flameTrapAudio.Play();
            foreach (ParticleSystem x in flames)
            {
                x.Play();
            }
        }
    }

    protected override void TrapDesactivated()
    {
        base.TrapDesactivated();
        warningPrefab.SetActive(false);
        flameTrapAudio.Stop();
        foreach (ParticleSystem x in flames)
        {
           x.Stop();
        }

    }

    public void ShowDangerZone()
    {
        flameTrapAudio.clip = flameTrapSounds[0];
        flameTrapAudio.Play();
        warningPrefab.SetActive(true);
    }

}
