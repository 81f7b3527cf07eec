/*
 * One serialized short line: a title, the character shown with it and its multi-line text, each
 * read-only.
 */
using UnityEngine;
using GameTextData;

[System.Serializable]
public class ShortTextData
{
    [SerializeField]
    private string 名称;
    public string p_textTitle
    { get { return 名称; } }

    [SerializeField]
    private CharaName キャラクター;
    public CharaName p_showChara
    { get { return キャラクター; } }

    [Multiline]
    [SerializeField]
    private string 短文;
    public string p_shortSerif
    { get { return 短文; } }
}
