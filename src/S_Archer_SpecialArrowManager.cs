/*
 * Tracks which of the archer's special arrows is armed, as an index into arrows where -1 means the
 * normal arrow. SetArrow and ResetOriginalArrow swap the armed arrow, update the arrows' HUD
 * toggles, play a switch sound and drive the animator's isActive, Arrow and Charged parameters.
 * SendShootArrow clears the selection on the owning client, starts the fired arrow's cooldown and
 * spawns a predicted projectile under that arrow's skill ID. OnValidate wires the component
 * references and numbers each arrow by its array position.
 */
using UnityEngine;

public class S_Archer_SpecialArrowManager : MonoBehaviour {

    public SpecialArrowSkill[] arrows;
    public Animator specialArrowAnimator;

    private enum arrowTypesID
    {
        ghostArrow = 0,
        scatterArrow = 1,
        voidArrow = 2,
    }

    [HideInInspector]
    public CharacterBase characterBase;
    [HideInInspector]
    public S_ArcherShootArrow shootArrowSkill;

    private int _arrowActive = -1;
    public int arrowActive { get { return _arrowActive; } }
    public bool isActive { get { return _arrowActive >= 0; } }

    public void SetArrow(int id)
    {
        // The previously armed arrow is turned off first, so at most one arrow shows its toggle
        // effect.
        if (isActive)
            arrows[arrowActive].SetUnactive();
        _arrowActive = id;
        arrows[id].SetActive();
        // The switch sound is chosen by the new id: 0, 1 and 2 play effects 7, 8 and 9.
        spArrowSwitchSound(arrowActive);
        specialArrowAnimator.SetBool("isActive", true);
        specialArrowAnimator.SetInteger("Arrow", arrowActive);
        specialArrowAnimator.SetTrigger("Charged");
    }

    public void ResetOriginalArrow()
    {
        if (isActive)
            arrows[arrowActive].SetUnactive();
        _arrowActive = -1;
        // The id is already -1 here and isActive is false, so spArrowSwitchSound plays nothing.
        // Returning to the normal arrow is silent.
        spArrowSwitchSound(arrowActive);
        specialArrowAnimator.SetBool("isActive", false);
    }

    public void SendShootArrow(Vector2 origin, Vector2 target, int arrowType)
    {
        // Only the owning client clears its selection. The cooldown and projectile below run on
        // every caller.
        if(characterBase.isMine)
            ResetOriginalArrow();

        arrows[arrowType].ApplyCooldown();

        characterBase.CreateProjectileTargetDirectionControllerPredicted(origin, target, arrows[arrowType].skillID);
    }

    public void spArrowSwitchSound(int toggleID)
    {
       
            // Nothing plays unless an arrow is armed, and ids outside 0–2 also play nothing.
            if (isActive)
            {
                if (toggleID == 0)
                    characterBase.PlaySoundEffect(7);
                else if (toggleID == 1)
                    characterBase.PlaySoundEffect(8);
                else if (toggleID == 2)
                    characterBase.PlaySoundEffect(9);
            }
        
        
    }

    public void spArrowMusic(int toggleID)
    {
        // This is called by SpecialArrowSkill when an arrow projectile is received. Ids 0, 1 and 2
        // play effects 3, 4 and 5.
        if (toggleID == 0)
            characterBase.PlaySoundEffect(3);
        else if (toggleID == 1)
            characterBase.PlaySoundEffect(4);
        else if (toggleID == 2)
            characterBase.PlaySoundEffect(5);


    }
    private void OnValidate()
    {
        characterBase = this.gameObject.GetComponent<CharacterBase>();
        shootArrowSkill = this.gameObject.GetComponent<S_ArcherShootArrow>();

        // Each arrow's arrowID equals its array index, which SpecialArrowSkill.isArrowActive
        // compares against arrowActive.
        for (int i = 0; i < arrows.Length; i++)
            arrows[i].arrowID = i;
    }
}
