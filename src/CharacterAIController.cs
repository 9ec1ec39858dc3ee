/*
 * Base AI controller: Set stores a character in targetCharacter for subclasses, and the virtual
 * PollInputs is empty here.
 */
using UnityEngine;
public class CharacterAIController
{
    protected CharacterBase targetCharacter;
    public CharacterAIController() { }

    public virtual void Set(CharacterBase character)
    {
        targetCharacter = character;
    }

    public virtual void PollInputs() { }
}
