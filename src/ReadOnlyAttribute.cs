/*
 * Marker property attribute with no members; any behaviour comes from code that checks for it.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
