/*
 * A PropertyAttribute with no members, usable only as a tag on fields.
 */
using UnityEngine;

public class InspectorToDecimal : PropertyAttribute
{
}
