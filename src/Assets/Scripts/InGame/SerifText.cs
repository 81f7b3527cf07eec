/*
 * Named text set grouping single short lines and longer conversations, both arrays exposed through
 * read-only properties.
 */
using UnityEngine;

[System.Serializable]
public class SerifText
{
    [SerializeField]
    private string 名称;
    public string p_serifTitle
    { get { return 名称; } }

    [SerializeField]
    private ShortTextData[] 短文;
    public ShortTextData[] p_shortTextData
    { get { return 短文; } }


    [SerializeField]
    private LongTextData[] 会話;
    public LongTextData[] p_conversation
    { get { return 会話; } }
}
