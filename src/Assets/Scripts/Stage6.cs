/*
 * Runs a stage with a watering puzzle and a digit keypad. The jug, once collected and used on the
 * flower, changes both flower sprites and switches the princess table line. Each keypad tap cycles
 * one digit from 0 to 9 in tapTenkeyCount. After every change the whole array is compared with
 * tenkeyAnswer, so there is no submit step. A match locks the keypad, opens the box half a second
 * later and enables the key, which clears the stage when used on a DoorKey object.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Stage6 : GameManager {

  [SerializeField]
  tk2dSprite[] shine;
  [SerializeField]
  tk2dSprite zoomWatering;
  [SerializeField]
  tk2dSprite bgFlower;
  [SerializeField]
  tk2dSprite flower;
  [SerializeField]
  tk2dSprite boxCover;
  [SerializeField]
  GameObject tenkey;
  [SerializeField]
  tk2dSprite[] tenkyeBtn;
  [SerializeField]
  tk2dSprite zoomKey;
  bool isGetWatering;
  bool isSetWater;
  bool isMatch;
  bool isGetKey;
  bool isMirrorShine;
  bool isRightBoxShine;
  string[] startSerif;
  int[] playerAnswer = new int[4];

  protected override void StartPerStage () {

    ConverSation = SetStartSerif;
    // SetStartSerif runs once after a 0.2 second delay and clears ConverSation itself.
    StartCoroutine ("LateSetSerif");
  }

  IEnumerator LateSetSerif () {
    yield return new WaitForSeconds (0.2f);
    if (ConverSation != null) {
      ConverSation ();
    }
  }

  protected override void TouchAction(Transform _hit) {

    if (_hit.name == "CloseAnnounce") {
      StartCoroutine("HideAnnounce");

    } else if (_hit.name == "ZoomWatering") {
      ZoomWatering();

    } else if (_hit.name == "ItemWatering") {
      GetWatering();

    } else if (_hit.name.Contains("TenkeyBtn")) {

    } else if (_hit.name == "Flower") {
      SetWater();

    } else if (_hit.name == "ZoomKey") {
      ZoomKey();

    } else if (_hit.name == "ItemKey") {
      GetKey();

    } else if (_hit.name.Contains ("DoorKey")) {
      UseKey(_hit);

    } else if (_hit.name == "GoToPrincessRoom") {
      PlayMirrorShine();

    }
  }

  protected override void TouchAction2D (Transform _hit) {
    // Only left and right presses re-check the box hint.
    if (_hit.name == "BtnLeft" || _hit.name == "BtnRight") {
      PlayRightBoxShine ();
    }
  }

  void ZoomWatering () {
    btnManager.GimmicItemAction("up_jug", GameTextData.SoundSwitch.ON);
  }

  void GetWatering () {
    if (isGetWatering) {
      return;
    }
    itemManager.ItemGetAction(0, zoomWatering, GameTextData.SoundSwitch.ON, true);
    isGetWatering = true;
  }

  void ZoomBtnBox () {
    btnManager.GimmicAction ("UpDesertBox", GameTextData.SoundSwitch.ON);
  }

  void SetWater () {
    if (itemManager.UseItemCheck ("up_jug", false)) {
      AudioController.Play("st_6_8_21_水が流れる");
      itemManager.UseItemViewDisable ("up_jug");
      flower.SetSprite ("up_st_7_flower_02");
      bgFlower.SetSprite ("up_st_7_flower_02");
      serifManager.SetText (LoadStageSerif(6));
      isSetWater = true;
    }


  }

  void OperateTenkey (Transform _hit) {
    int _btnNo = int.Parse (_hit.name.Substring(9));
    AudioController.Play("入力ボタン_テンキー");
    tapTenkeyCount[_btnNo]++;
    if (tapTenkeyCount[_btnNo] == 10) {
      tapTenkeyCount[_btnNo] = 0;
    }
    tenkeyNumber[_btnNo].SetSprite("menu_number_" + tapTenkeyCount[_btnNo]);
    AnswerChecker();
  }

  protected override void ChangeTenkeyNumber (Transform _hit) {
    // Reads the digit slot from the touched object with MyEffect.GetObjectNo and hands it to
    // UpTenkeyNumber.
    int _no = MyEffect.GetObjectNo(_hit, 9);
    UpTenkeyNumber(_no);
  }

  protected override void UpTenkeyNumber (int _no) {
    AudioController.Play("入力ボタン_テンキー");
    // Digits wrap: a slot showing 9 becomes 10 and is reset to 0, so its sprite becomes
    // menu_number_0.
    tapTenkeyCount[_no]++;
    if (tapTenkeyCount[_no] == 10) {
      tapTenkeyCount[_no] = 0;
    }
    tenkeyNumber[_no].SetSprite("menu_number_" + tapTenkeyCount[_no]);
    AnswerChecker();
  }

  void AnswerChecker () {
    // Checked after every change; a mismatch does nothing, so digits can keep cycling until every
    // one lines up.
    if (tenkeyAnswer.SequenceEqual (tapTenkeyCount)) {
      Match();
    }
  }

  void Match () {
    AudioController.Play("正解音");
    // Input stays blocked until OpenBox calls DisableDefece, and every keypad button loses its
    // collider so the code cannot change after a match.
    btnManager.EnableDefence();
    for (int i = 0; i < tenkyeBtn.Length; i++) {
      tenkyeBtn[i].InVailCollider();
    }
    serifManager.SetText (LoadStageSerif(0));
    StartCoroutine ("OpenBox");
    isMatch = true;
  }

  IEnumerator OpenBox () {
    // The box opens half a second after the match, then the keypad is hidden and the key zoom
    // enabled.
    yield return new WaitForSeconds (0.5f);
    boxCover.SetSprite ("up_5_box_03");
    OpenBgCaveRightBox ();
    tenkey.SetActive (false);
    zoomKey.Enable ();
    btnManager.DisableDefece ();
  }

  void ZoomKey() {
    btnManager.GimmicItemAction ("up_st_5_key", GameTextData.SoundSwitch.ON);
  }

  void GetKey () {
    // The flag keeps repeat taps on ItemKey from running ItemGetAction again.
    if (isGetKey) {
      return;
    }
    itemManager.ItemGetAction (1, zoomKey, GameTextData.SoundSwitch.ON, true);
    isGetKey = true;
  }

  void UseKey (Transform _hit) {
    // Any object whose name contains DoorKey accepts the key; without it selected nothing happens.
    if (itemManager.UseItemCheck ("up_st_5_key", false)) {
      itemManager.UseItemViewDisable ("up_st_5_key");
      _hit.SetActive (false);
      StageClear ();
    }
  }

  void PlayMirrorShine () {
    if (isMirrorShine) {
      return;
    }
    if (btnManager.p_stateNo!=7) {
      return;
    }
    StartCoroutine (ShineEffect (shine[0]));
    isMirrorShine = true;
  }

  void PlayRightBoxShine () {
    if (isRightBoxShine) {
      return;
    }
    // Shows once, and only on view state 4.
    if (btnManager.p_stateNo!=4) {
      return;
    }
    StartCoroutine (ShineEffect (shine[1]));
    isRightBoxShine = true;
  }

  protected override void SetStartSerif () {
    serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.Aladdin);
    serifManager.SetText (stageSerif.p_conversation [0].p_longSerif [startSerifCount]);
    serifManager.SetCharacter (stageSerif.p_conversation [0].p_showChara [startSerifCount]);
    // Single-line opening: setModeForGimmic is OFF only around the UpRing call, then ConverSation
    // is cleared.
    setModeForGimmic = OnUpSerif.OFF;
    btnManager.GimmicAction ("UpRing", GameTextData.SoundSwitch.OFF);
    setModeForGimmic = OnUpSerif.On;
    ConverSation = null;
    startSerifCount++;
  }

  protected override void GoldRightBoxSerif () {
    serifManager.SetAladdin ();
    if (isMatch) {
      serifManager.SetText (LoadStageSerif(0));
    } else {
      serifManager.SetText (LoadStageSerif(1));
    }
  }

  protected override void MirrorSerif () {
    serifManager.SetAladdin ();
    serifManager.SetText (LoadStageSerif(4));
  }

  protected override void PrincessTableSerif () {
    serifManager.SetAladdin ();
    if (isSetWater) {
      serifManager.SetText (LoadStageSerif(6));
    } else {
      serifManager.SetText (LoadStageSerif(5));
    }
  }

}
