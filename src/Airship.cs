/*
 * Runs a timed arrival and departure cycle for a networked ship entity. On the server, once the
 * game has started and areaActive is set, a 45-second countdown ends by lowering the ship to
 * shipInScene. The ship then stays there for a 30-second countdown before rising back to
 * shipOutScene. The server writes position, timer, fader state and the parked flag into the Bolt
 * state. Clients copy those values each frame into the transform, the fader object and the
 * arriving and leaving banners. The shipPresent and parkedBottom flags together choose which
 * countdown runs, and the two coroutines flip them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CollidableObjectsMovement))]
public class Airship : Bolt.EntityBehaviour<IAirshipBase>
{
    /// <summary>
    /// Must be true for either countdown in SimulateOwner to advance.
    /// </summary>
    [NonSerialized] public bool areaActive;
    /// <summary>
    /// Set true when the descent begins and false when the ascent begins, so during a move this
    /// flag and parkedBottom disagree with both countdown branches and no second coroutine starts.
    /// </summary>
    [NonSerialized] public bool shipPresent;
    /// <summary>
    /// Flips only when a move finishes: true after arriving at shipInScene, false after reaching
    /// shipOutScene.
    /// </summary>
    [NonSerialized] public bool parkedBottom;
    [NonSerialized] public GameObject theShip;
    [NonSerialized] public CollidableObjectsMovement movementController;
    
    public Transform shipInScene;
    public Transform shipOutScene;
    
    public GameObject FaderObject;

    public GameObject shipArriving;
    [NonSerialized] public Text shipArrivingText;
    public GameObject shipLeaving;
    [NonSerialized] public Text shipLeavingText;
    /// <summary>
    /// The coroutines restore the same 45 and 30 second values when each move ends.
    /// </summary>
    [NonSerialized] public float timeUntilNextShip = 45f;
    [NonSerialized] public float timeTilShipLeaves = 30f;
    
    #region BoltMethods
    public void Awake()
    {
        movementController = gameObject.GetComponent<CollidableObjectsMovement>();
        // The Text children are looked up before the banners are deactivated, because
        // GetComponentInChildren without includeInactive skips inactive objects.
        shipArrivingText = shipArriving.GetComponentInChildren<Text>();
        shipLeavingText = shipLeaving.GetComponentInChildren<Text>();
        shipArriving.SetActive(false);
        shipLeaving.SetActive(false);  
    }

    public override void Attached() {
        theShip = gameObject;
        // Only the server seeds the replicated state; clients read it in Update.
        if(BoltNetwork.isServer) {
            state.Position = theShip.transform.position;
            state.FaderStatus = false;
        }
    }
  
    public override void SimulateOwner()
    { 
        // The extra isServer check keeps the countdowns and the coroutine starts on the server.
        if (GameModeBase.singleton.gameStarted && BoltNetwork.isServer)
        {
            if (areaActive)
            {
                if (!shipPresent && timeUntilNextShip > 0 && !parkedBottom)
                {
                    timeUntilNextShip -= Time.deltaTime;
                    state.Timer = timeUntilNextShip;
                    // N0 shows whole seconds, so 44.6 remaining is displayed as 45.
                    shipArrivingText.text = timeUntilNextShip.ToString("N0"); 
                    // Once the timer reaches zero, the enclosing condition no longer holds, so
                    // summonShip starts only once per cycle.
                    if (timeUntilNextShip <= 0)
                    {
                        // The coroutine is started by its name string, so renaming summonShip or
                        // unSummonShip would stop it from being found.
                        StartCoroutine("summonShip");                        
                    }
                } else if (shipPresent && timeTilShipLeaves > 0 && parkedBottom) {
                    timeTilShipLeaves -= Time.deltaTime;
                    state.Timer = timeTilShipLeaves;
                    shipLeavingText.text = timeTilShipLeaves.ToString("N0");  
                    if (timeTilShipLeaves <= 0) {
                        StartCoroutine("unSummonShip");
                    }
                } 
            }
        }
    }
    
    public void Update() {
        if (GameModeBase.singleton != null && GameModeBase.singleton.gameStarted) { 
            if (BoltNetwork.isClient) {
                // Clients do not move the ship themselves; they snap to the replicated position
                // each frame.
                transform.position = state.Position;

                if (state.FaderStatus == true && !FaderObject.activeSelf) {
                    FaderObject.SetActive(true);
                } else if (state.FaderStatus == false && FaderObject.activeSelf) {
                    FaderObject.SetActive(false);
                }

                // A parked ship shows the leaving banner with the departure countdown; otherwise
                // the arriving banner shows the arrival countdown, both read from the shared
                // Timer.
                if (state.ParkedBottom) {
                    if (!shipLeaving.activeSelf) {
                        shipLeaving.SetActive(true);
                        shipArriving.SetActive(false);
                    }
                    shipLeavingText.text = state.Timer.ToString("N0");
                } else if (state.ParkedBottom == false) { 
                    if (!shipArriving.activeSelf) {
                        shipArriving.SetActive(true);
                        shipLeaving.SetActive(false);
                    }
                    shipArrivingText.text = state.Timer.ToString("N0"); 
                }
            }
        }
    }
    #endregion

    public IEnumerator summonShip()
    {
        if (!shipPresent) { shipPresent = true; }       
        // Each rendered frame applies the step that AuxiliarMethods returns for 0.03 toward
        // shipInScene and republishes the position, until the ship is within 0.01 above the target
        // height.
        while (theShip.transform.position.y > shipInScene.position.y + 0.01f)
        {            
            movementController.DeltaMovement(AuxiliarMethods.DeltaDistanceVectorMoveTowards(theShip.transform.position, shipInScene.position, 0.03f));
            state.Position = theShip.transform.position;
            yield return null;
        }
        // Only after arrival are the fader and banners switched and parkedBottom set, which lets
        // SimulateOwner start the 30-second departure countdown.
        state.FaderStatus = true;
        shipArriving.SetActive(false);
        shipLeaving.SetActive(true);
        FaderObject.SetActive(true);
        parkedBottom = true;
        state.ParkedBottom = parkedBottom;
        timeUntilNextShip = 45f;
    }

    public IEnumerator unSummonShip()
    {
        if (shipPresent) { shipPresent = false; }       
        // Moves until it is within 0.01 of the exit height, as a step can land a rounding error off it.
        while (theShip.transform.position.y < shipOutScene.position.y - 0.01f)
        {           
            movementController.DeltaMovement(AuxiliarMethods.DeltaDistanceVectorMoveTowards(theShip.transform.position, shipOutScene.position, 0.03f));
            state.Position = theShip.transform.position;
            yield return null;
        }
        // Reaching the exit height reverses the arrival changes, and clearing parkedBottom lets
        // the 45-second countdown run again.
        state.FaderStatus = false;
        shipArriving.SetActive(true);
        shipLeaving.SetActive(false);
        FaderObject.SetActive(false);
        parkedBottom = false;
        state.ParkedBottom = parkedBottom;
        timeTilShipLeaves = 30f;
    }   
}
