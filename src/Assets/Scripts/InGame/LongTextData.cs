/*
 * One serialized conversation: a title, the characters shown and multi-line dialogue entries, each
 * behind a read-only property.
 */
using UnityEngine;
using GameTextData;

[System.Serializable]
public class LongTextData
{
    [SerializeField]
    private string 名称;
    public string p_serifTitle
    { get { return 名称; }}

    [SerializeField]
    private CharaName[] キャラクター;
    public CharaName[] p_showChara
    {
        get { return キャラクター; }
    }

    [SerializeField]
    [Multiline]
    private string[] 会話;
    public string[] p_longSerif
    { get { return 会話; }}
}
