/*
 * A plain class that declares no members or behaviour.
 */
using UnityEngine;


public class PrefabExtensionMenu
{

}
