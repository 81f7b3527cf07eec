/*
 * Marks a serialized field with a PropertyAttribute that carries no data.
 */
using UnityEngine;

public class EnumFlags : PropertyAttribute
{

}
