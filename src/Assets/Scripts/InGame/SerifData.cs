/*
 * Serialized text tree of one shared SerifText plus one SerifText per stage, both read through
 * read-only properties.
 */
namespace GameTextData
{
    using UnityEngine;

    [System.Serializable]
    public class SerifData
    {
        [SerializeField]
        private SerifText 共通台詞;
        public SerifText p_commomSerif
        { get { return 共通台詞; } }

        [SerializeField]
        private SerifText[] ステージ別台詞;
        public SerifText[] p_stageSerif
        {
            get { return ステージ別台詞; }
        }
    }
}
