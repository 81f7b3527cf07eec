/*
 * Enums for in-game text: whether a sound effect plays, and which character speaks a line.
 */
namespace GameTextData
{
    //効果音を鳴らすか
    public enum SoundSwitch
    {
        ON,
        OFF,
    }

    //台詞を話すキャラクター
    public enum CharaName
    {
        Aladdin,
        Jasmine,
        Gini,
        Jaffer,
        ThiefA,
        ThiefB,
        Unknown,
    }
}
