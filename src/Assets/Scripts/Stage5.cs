/*
 * Runs a stage that opens with an announcement panel, and closing the panel starts the opening
 * conversation. The pickaxe, once collected and used on the cracked rock, exposes the
 * colour-button box. The box records four taps in order and compares them with the serialized
 * answer. A match disables the buttons and enables the box cover. Opening the cover reveals the
 * key, and using the key on the door clears the stage. isBrokenRock and isMatch also pick which
 * line the rock and box show later.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Stage5 : GameManager {

  [SerializeField]
  tk2dSprite[] shine;
  [SerializeField]
  tk2dSprite[] announce;
  [SerializeField]
  tk2dSprite zoomPickel;
  [SerializeField]
  tk2dSprite zoomColorBtnBox;
  [SerializeField]
  tk2dSprite[] colorBtn;
  [SerializeField]
  tk2dSprite boxCover;
  [SerializeField]
  tk2dSprite zoomKey;
  [SerializeField]
  tk2dSprite bgRockCrack;

  bool isGetPickel;
  bool isBrokenRock;
  int tapCount;
  [SerializeField]
  int[] answer;
  /// <summary>
  /// Records the button number of each of the four taps, indexed by tapCount.
  /// </summary>
  int[] playerAnswer = new int[4];
  bool isMatch;
  bool isGetKey;
  bool isMirrorShine;
  string[] startSerif;

  protected override void StartPerStage () {

    ConverSation = SetStartSerif;

    // The conversation is not started here; HideAnnounce starts it once the player closes the
    // panel.
    StartCoroutine("ShowAnnounce");


  }

  IEnumerator ShowAnnounce () {
    yield return new WaitForSeconds (0.3f);
    // announce[0] becomes tappable right away, while announce[2] gets its collider only after the
    // further 0.7 second wait.
    announce[0].VailCollider();
    for (int i = 1; i < announce.Length; i++) {
      StartCoroutine (MyEffect.AlphaFade(announce[i], 0.5f, 255f, null));
    }
    // The first two btnManager buttons are deactivated while the panel is up.
    for (int i = 0; i < 2; i++) {
      btnManager.btn[i].SetActive(false);
    }
    yield return new WaitForSeconds (0.7f);
    announce[2].VailCollider();
  }

  IEnumerator HideAnnounce () {

    // announce[2] loses its collider before the fade, so the close cannot be triggered twice.
    announce[2].InVailCollider();
    for (int i = 0; i < announce.Length; i++) {
      StartCoroutine (MyEffect.AlphaFade(announce[i], 0.5f, 0f, null));
    }
    yield return new WaitForSeconds (0.7f);
    announce[0].InVailCollider();

    StartCoroutine("LateSetSerif");
  }

  IEnumerator LateSetSerif () {
    // Waits a single frame rather than a fixed delay.
    yield return null;
    if (ConverSation != null) {
      ConverSation ();
    }
  }

  protected override void TouchAction(Transform _hit) {

    if (_hit.name == "CloseAnnounce") {
      StartCoroutine("HideAnnounce");

    } else if (_hit.name == "ZoomPickel") {
      ZoomPickel();

    } else if (_hit.name == "ItemPickel") {
      GetPickel();

    } else if (_hit.name == "RockCrack"){
      BreakRock(_hit);

    } else if (_hit.name == "ZoomBtnBox") {
      ZoomBtnBox();

    } else if (_hit.name.Contains("ColorBtn")) {
      OperateColorBtn(_hit);

    } else if (_hit.name == "DesertBoxCover") {
      OpenDesertBox(_hit);

    } else if (_hit.name == "ZoomKey") {
      ZoomKey();

    } else if (_hit.name == "ItemKey") {
      GetKey();

    } else if (_hit.name == "DoorKey0") {
      UseKey(_hit);

    } else if (_hit.name == "GoToPrincessRoom") {
      PlayMirrorShine();

    }
  }

  protected override void TouchAction2D (Transform _hit) {
    
  }

  void ZoomPickel () {
    btnManager.GimmicItemAction("up_ice_ax", GameTextData.SoundSwitch.ON);
  }

  void GetPickel () {
    if (isGetPickel) {
      return;
    }
    itemManager.ItemGetAction (0, zoomPickel, GameTextData.SoundSwitch.ON, true);
    isGetPickel = true;
  }

  void BreakRock(Transform _hit) {
    // Needs the pickaxe selected; on success both rock sprites are removed and the colour-button
    // box gets its collider.
    if (itemManager.UseItemCheck ("up_ice_ax", false)) {
      AudioController.Play("st_1_5_石が砕ける");
      _hit.SetActive (false);
      bgRockCrack.SetActive (false);
      itemManager.UseItemViewDisable ("up_ice_ax");
      zoomColorBtnBox.VailCollider ();
      serifManager.SetText (LoadStageSerif (3));
      isBrokenRock = true;
    }
  }

  void ZoomBtnBox () {
    btnManager.GimmicAction ("UpDesertBox", GameTextData.SoundSwitch.ON);
  }

  void OperateColorBtn (Transform _hit) {
    // ColorBtn is eight characters, so ColorBtn3 gives 3. Buttons stay tappable between taps, so a
    // sequence such as 2, 2, 1, 3 is possible.
    int _btnNo = int.Parse (_hit.name.Substring(8));
    playerAnswer [tapCount] = _btnNo;
    // Taps 1 to 3 advance tapCount to 3; the fourth tap writes index 3 and runs the check.
    if (tapCount == 3) {
      AnswerChecker ();
    } else {
      tapCount++;
    }

  }

  void AnswerChecker () {
    // Both arrays must match in order and length, so answer needs four entries.
    if (answer.SequenceEqual(playerAnswer)) {
      Match();

    } else {
      StartCoroutine ("UnMatch");

    }
  }

  void Match () {
    AudioController.Play("正解音");
    serifManager.SetText (LoadCommomSerif (23));
    for (int i = 0; i < colorBtn.Length; i++) {
      colorBtn [i].InVailCollider ();
    }
    boxCover.VailCollider ();
    isMatch = true;
  }

  IEnumerator UnMatch () {
    string preText = serifManager.wordsText.text;
    AudioController.Play("キーエラー");
    btnManager.EnableDefence ();
    serifManager.SetText (LoadCommomSerif (24));
    yield return new WaitForSeconds (1f);
    // After the one-second message, the taps are zeroed and tapCount is reset, so the next four
    // taps form a new attempt.
    for (int i = 0; i < playerAnswer.Length; i++) {
      playerAnswer [i] = 0;
    }
    tapCount = 0;
    serifManager.SetText (preText);
    btnManager.DisableDefece ();
  }

  void OpenDesertBox (Transform _hit) {
    // The cover loses its collider and the buttons are deactivated before the key zoom is enabled.
    _hit.InVailCollider ();
    boxCover.SetSprite ("up_5_box_03");
    for (int i = 0; i < colorBtn.Length; i++) {
      colorBtn [i].SetActive (false);
    }
    zoomKey.Enable ();
  }

  void ZoomKey () {
    btnManager.GimmicItemAction ("up_st_5_key", GameTextData.SoundSwitch.ON);
  }

  void GetKey () {
    if (isGetKey) {
      return;
    }
    itemManager.ItemGetAction (1, zoomKey, GameTextData.SoundSwitch.ON, true);
    isGetKey = true;
  }

  void UseKey (Transform _hit) {
    // Only a selected key clears the stage; a failed check leaves the door as it is.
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

  protected override void SetStartSerif () {
    // Each call shows line startSerifCount of conversation 0, then advances the counter.
    serifManager.SetText (LoadStageConversation (0, startSerifCount));
    serifManager.SetCharacter (GetConversationCharaInfo (0, startSerifCount));
    // The first call sets up the overlay and advance button. The call where startSerifCount equals
    // GetSerifLength(0) shows that line, closes the sequence and clears ConverSation. If
    // GetSerifLength(0) returned 2, the third call would be the last.
    if (startSerifCount == 0) {
      setModeForGimmic = OnUpSerif.OFF;
      serifManager.EnableUpSerif (string.Empty, GameTextData.CharaName.Aladdin);
      serifManager.EnabledAdbanceBtn ();
    } else if (startSerifCount == GetSerifLength(0)) {
      btnManager.GimmicAction ("UpRing", GameTextData.SoundSwitch.OFF);
      setModeForGimmic = OnUpSerif.On;
      serifManager.DisabledAdbanceBtn ();
      ConverSation = null;
    }
    startSerifCount++;
  }

  protected override void DesertRockSerif () {
    serifManager.SetAladdin ();
    if (isBrokenRock) {
      serifManager.SetText (LoadStageSerif(3));
    } else {
      serifManager.SetText (LoadStageSerif(2));
    }
  }

  protected override void St5DesertBoxSerif () {
    // SetAladdin runs before the branch, so the base text is also shown as Aladdin.
    serifManager.SetAladdin ();
    if (isMatch) {
      serifManager.SetText (LoadStageSerif(5));
    } else {
      base.St5DesertBoxSerif ();
    }
  }

}
