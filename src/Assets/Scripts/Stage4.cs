/*
 * Runs a stage as a chain of puzzles driven by TouchAction. The three jewels are picked up and
 * placed into three slots, and once all three are in, the placed names are compared in order with
 * the serialized answer. A match enables the box cover. Opening the cover reveals the knife, the
 * knife cuts the chain away, and the freed carpet clears the stage when tapped. Flags such as
 * isGetRedJewel and isCutChain make each pickup or action happen once, and TouchAction2D plays
 * one-off shine hints when the view changes to particular states.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Stage4 : GameManager {

  [SerializeField]
  tk2dSprite[] shine;
  [SerializeField]
  tk2dSprite[] setJewel;
  [SerializeField]
  tk2dSprite boxCoverCollider;
  [SerializeField]
  tk2dSprite[] jewelHole;
  [SerializeField]
  tk2dSprite[] zoomJewel;
  [SerializeField]
  tk2dSprite zoomKinfe;
  [SerializeField]
  tk2dSprite[] chain;
  [SerializeField]
  tk2dSprite carpet;

  /// <summary>
  /// The three pickup flags stop ItemGetAction from running again on repeat taps; isGetPurple also
  /// suppresses the rock shine hint.
  /// </summary>
  bool isGetRedJewel;
  bool isGetYellowJewel;
  bool isGetPurple;
  /// <summary>
  /// Number of jewels placed since the last reset; it reaches 2 before the third placement, which
  /// runs the check instead of incrementing.
  /// </summary>
  int setCount;
  [SerializeField]
  string[] answer;
  /// <summary>
  /// Holds the item name put in each slot, indexed by slot number; it is compared element by
  /// element with answer, so answer needs three entries in slot order.
  /// </summary>
  string[] playerAnswer = new string[3];
  bool isMatch;
  bool isGetKinfe;
  bool isCutChain;
  bool isShinejewelStore;
  bool isShineRock;
  string[] startSerif;

  protected override void StartPerStage () {

    // SetStartSerif is stored as the pending conversation step and run by LateSetSerif after a
    // short delay.
    ConverSation = SetStartSerif;

    StartCoroutine("LateSetSerif");
  }

  IEnumerator LateSetSerif () {
    yield return new WaitForSeconds (0.2f);
    // SetStartSerif clears ConverSation, so this null check keeps the opening line from running
    // twice.
    if (ConverSation != null) {
      ConverSation ();
    }
  }

  protected override void TouchAction(Transform _hit) {
    // Dispatches on the touched object's name; the substring tests catch every numbered or
    // coloured variant, e.g. SetJewel0 to SetJewel2 and any object whose name contains Chain.
    if (_hit.name.Contains("ZoomJewel")) {
      ZoomJewel(_hit);

    } else if (_hit.name == "ItemJewelRed") {
      GetRedJewel();

    } else if (_hit.name == "ItemJewelYellow") {
      GetYellowJewel();

    } else if (_hit.name == "ItemJewelPurple") {
      GetPurpleJewel();

    } else if (_hit.name.Contains("SetJewel")) {
      SetJewel(_hit);

    } else if (_hit.name == ("BoxCover")) {
      OpenBoxCover(_hit);

    } else if (_hit.name == "ZoomKinfe") {
      ZoomKinfe();

    } else if (_hit.name == "ItemKinfe") {
      GetKinfe();

    } else if (_hit.name.Contains("Chain")) {
      CutChain();

    } else if (_hit.name == "Carpet") {
      GetCarpet(_hit);

    }
  }

  protected override void TouchAction2D (Transform _hit) {
    // Both hints re-check btnManager.p_stateNo after each navigation press.
    if (_hit.name == "BtnLeft" || _hit.name == "BtnRight" || _hit.name == "BtnReturn") {
      PlayBoneShine ();
      PlayJewelStoreShine ();
    }
  }

  void ZoomJewel(Transform _hit) {
    // ZoomJewel is nine characters, so ZoomJewelRed leaves Red for the colour checks below.
    string _gemName = _hit.name.Substring(9);
    if (_gemName.Contains("Red")) {
      ZoomRed();

    } else if (_gemName.Contains("Yellow")) {
      ZoomYellow();

    } else if (_gemName.Contains("Purple")) {
      ZoomPurple();

    }
  }

  void ZoomRed() {
    btnManager.GimmicItemAction("up_st_4_gem_1", GameTextData.SoundSwitch.ON);
  }

  void ZoomYellow() {
    btnManager.GimmicItemAction("up_st_4_gem_2", GameTextData.SoundSwitch.ON);
  }

  void ZoomPurple() {
    btnManager.GimmicItemAction("up_st_4_gem_3", GameTextData.SoundSwitch.ON);
  }

  void GetRedJewel() {
    if (isGetRedJewel) {
      return;
    }
    // Index 0 here, 1 for yellow and 2 for purple are the item numbers that UnMatch later hands
    // back with ItemGet.
    itemManager.ItemGetAction(0, zoomJewel[0], GameTextData.SoundSwitch.ON, true);
    isGetRedJewel = true;
  }

  void GetYellowJewel () {
    if (isGetYellowJewel) {
      return;
    }
    itemManager.ItemGetAction(1, zoomJewel[1], GameTextData.SoundSwitch.ON, true);
    isGetYellowJewel = true;
  }

  void GetPurpleJewel () {
    if (isGetPurple) {
      return;
    }
    itemManager.ItemGetAction(2, zoomJewel[2], GameTextData.SoundSwitch.ON, true);
    isGetPurple = true;
  }

  void SetJewel(Transform _hit) {
    // SetJewel is eight characters, so SetJewel2 gives slot 2, which indexes both setJewel and
    // playerAnswer.
    int _setNo = int.Parse(_hit.name.Substring(8));
    string _gemName = itemManager.GetUsingItemName();
    // Acts only when the selected item passes UseItemCheck; the slot then loses its collider so it
    // cannot be filled twice before a reset.
    if (itemManager.UseItemCheck(_gemName, false)) {
      AudioController.Play("アイテムをくぼみにハメる。");
      _hit.InVailCollider();
      _hit.Show();
      itemManager.UseItemViewDisable(_gemName);
      setJewel[_setNo].SetSprite(_gemName);
      playerAnswer[_setNo] = _gemName;
      // Placements 1 and 2 raise setCount to 1 and 2; the third sees 2 and checks the answer
      // without incrementing.
      if (setCount == 2) {
        JewelAnswerChecker();
      } else {
        setCount++;
      }
    }
  }

  void JewelAnswerChecker () {
    // SequenceEqual is order-sensitive: the right three jewels in the wrong slots still fail.
    if (answer.SequenceEqual(playerAnswer)) {
      Match ();

    } else {
      StartCoroutine ("UnMatch");

    }
  }

  void Match () {
    AudioController.Play("正解音");
    boxCoverCollider.VailCollider ();
    serifManager.SetText(LoadStageSerif(2));
    isMatch = true;
  }

  IEnumerator UnMatch () {
    // The current line is saved so it can be put back after the error message.
    string preText = serifManager.wordsText.text;
    AudioController.Play("キーエラー");
    btnManager.EnableDefence ();
    serifManager.SetText("違うみたいだ…");
    yield return new WaitForSeconds (0.8f);
    // Empties every slot and makes each one tappable again, then silently returns all three jewels
    // and resets setCount so the puzzle can be retried.
    for (int i = 0; i < setJewel.Length; i++) {
      setJewel[i].Hide();
      setJewel[i].VailCollider ();     
    }
    itemManager.ItemGet (1, GameTextData.SoundSwitch.OFF);
    itemManager.ItemGet (2, GameTextData.SoundSwitch.OFF);
    itemManager.ItemGet (0, GameTextData.SoundSwitch.OFF);
    serifManager.SetText(preText);
    btnManager.DisableDefece ();
    setCount = 0;
  }

  void OpenBoxCover(Transform _hit) {
    // The cover loses its collider, the jewel holes are hidden and the open sprite is swapped in
    // before the knife zoom becomes usable.
    _hit.InVailCollider();
    for (int i = 0; i < jewelHole.Length; i++) {
      jewelHole[i].SetActive(false);
    }
    boxCoverCollider.SetSprite("up_5_box_03");
    OpenBgCaveLeftBox ();
    zoomKinfe.Enable ();
  }

  void ZoomKinfe () {
    btnManager.GimmicItemAction("up_knife", GameTextData.SoundSwitch.ON);
  }

  void GetKinfe () {
    if (isGetKinfe) {
      return;
    }
    itemManager.ItemGetAction(3, zoomKinfe, GameTextData.SoundSwitch.ON, true);
    isGetKinfe = true;
  }

  void CutChain () {
    if (isCutChain) {
      return;
    }
    // The knife must be the selected item; isCutChain is set only on success, so failed taps can
    // be repeated.
    if (itemManager.UseItemCheck("up_knife", false)) {
      AudioController.Play("st_4_13_14_15_17_18_切る");
      itemManager.UseItemViewDisable("up_knife");
      StartCoroutine ("FadeOutChain");
      // The carpet becomes tappable at once, while the chain is still fading out.
      carpet.VailCollider ();
      isCutChain = true;
    }
  }

  void GetCarpet (Transform _hit) {
    _hit.SetActive (false);
    StageClear();
  }

  IEnumerator FadeOutChain () {
    btnManager.EnableDefence ();
    // Each link fades over 0.8 seconds in parallel; the one-second wait covers the fades before
    // the links are deactivated.
    for (int i = 0; i < chain.Length; i++) {
      StartCoroutine (MyEffect.AlphaFade(chain[i], 0.8f, 0f, null));
    }
    yield return new WaitForSeconds(1f);
    for (int i = 0; i < chain.Length; i++) {
      chain[i].SetActive (false);
    }
    btnManager.DisableDefece ();
  }

  void PlayJewelStoreShine () {
    if (isShinejewelStore) {
      return;
    }
    // Shows once, and only on view state 6.
    if (btnManager.p_stateNo!=6) {
      return;
    }
    StartCoroutine (ShineEffect (shine[0]));
    isShinejewelStore = true;
  }

  void PlayBoneShine () {
    // The rock hint is skipped once the purple jewel is taken; otherwise it shows once, on view
    // state 1.
    if (isGetPurple) {
      return;
    }
    if (isShineRock) {
      return;
    }
    if (btnManager.p_stateNo!=1) {
      return;
    }
    StartCoroutine (ShineEffect (shine[1]));
    isShineRock = true;
  }

  protected override void SetStartSerif () {
    serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.Aladdin);
    serifManager.SetText (stageSerif.p_conversation [0].p_longSerif [startSerifCount]);
    serifManager.SetCharacter (stageSerif.p_conversation [0].p_showChara [startSerifCount]);
    // setModeForGimmic is OFF only around the UpRing gimmick call and is restored right after it.
    setModeForGimmic = OnUpSerif.OFF;
    btnManager.GimmicAction ("UpRing", GameTextData.SoundSwitch.OFF);
    setModeForGimmic = OnUpSerif.On;
    // Clearing ConverSation makes this single line the whole opening conversation.
    ConverSation = null;
    startSerifCount++;
  }

  protected override void GoldLeftBoxSerif () {
    // After the match the box repeats the line Match showed instead of the base text.
    if (isMatch) {
      serifManager.SetAladdin ();
      serifManager.SetText (LoadStageSerif (2));
    } else {
      base.GoldLeftBoxSerif ();
    }
  }

}
