// The start: the part of Unity that loads a scene and calls the scripts. Registers the game's scenes in build
// order (only st1 is built here), loads st1, runs its start, then taps one object named per line of standard
// input and prints what the game shows: the dialogue line and speaker, the room, the items held (and any
// error the game logged).
using System;
using System.Linq;
using UnityEngine;

static class Program
{
    static void Main()
    {
        var scenes = new[] { "Title", "OP", "StageSelect" }.Concat(Enumerable.Range(1, 25).Select(n => "st" + n)).Concat(new[] { "ED" });
        foreach (string name in scenes)
            Engine.AddScene(name, name == "st1" ? SceneBuilder.Stage<Stage1>(1, SceneBuilder.Stage1Objects)
                : () => Console.WriteLine("(scene " + name + " is not built by this example)"));
        Application.LoadLevel("st1");
        Engine.Run(2f);
        Console.WriteLine("start: " + State());

        string line;
        int logged = Engine.Log.Count;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            GameObject go = GameObject.Find(line);
            string seen;
            if (go == null) seen = SceneBuilder.Scene.Find(line) ? "inactive, can't be tapped" : "no such object";
            else if (!Engine.Tap(go)) seen = "off screen, can't be tapped";
            else { Engine.Run(1f); seen = State(); }
            Console.WriteLine(line + ": " + seen);
            foreach (string log in Engine.Log.Skip(logged).Where(l => l.StartsWith("Error") || l.StartsWith("Exception"))) Console.WriteLine("  " + log);
            logged = Engine.Log.Count;
        }
        Console.WriteLine("ClearStage1: " + (PlayerPrefs.GetString("ClearStage1") == "Clear" ? "Clear" : "not saved"));
    }

    // "「line」 speaker | room N | items a* b - -" (* = the selected item)
    static string State()
    {
        StageScene s = SceneBuilder.Scene;
        if (!s.Serif) return "scene " + Application.loadedLevelName;
        string words = "(no words)";
        if (s.Serif.words.activeInHierarchy)
        {
            string chara = s.Serif.character.spriteName ?? "";
            int no;
            words = "「" + s.Serif.wordsText.text + "」 "
                + (int.TryParse(chara.Replace("serif_chara_", ""), out no) ? ((GameTextData.CharaName)no).ToString() : "-");
        }
        var items = Enumerable.Range(1, 4).Select(i =>
        {
            var item = s.Find("UseItem" + i).GetComponent<tk2dSprite>();
            var box = s.Find("UseItemBox" + i).GetComponent<tk2dSprite>();
            if (!item.GetComponent<Renderer>().enabled) return "-";
            return item.GetCurrentSpriteDef().name + (box.GetCurrentSpriteDef().name == "item_box_on" ? "*" : "");
        });
        return words + " | room " + s.Btn.p_stageState + " | items " + string.Join(" ", items) + (s.Joint.activeSelf ? " | clear screen" : "");
    }
}
