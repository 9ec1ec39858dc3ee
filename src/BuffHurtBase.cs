/*
 * Adds nothing to BuffBase; it gives hurt buffs their own type.
 */
using UnityEngine;

public class BuffHurtBase : BuffBase 
{
}
