/*
 * Asset holding the game's whole SerifData, exposed read-only through p_serifData.
 */
using UnityEngine;
using GameTextData;

public class GameData : ScriptableObject
{
    [SerializeField]
    private SerifData 文庫;
    public SerifData p_serifData
    {
        get{ return 文庫; }
    }
}
