/*
 * Shows a roulette board that grants one free spin after a stage. Start fills each board slot from
 * stage_gamble_items. The winning slot is already fixed in stage_gamble_result, and the spin only
 * animates the board so it stops on that slot. touch_enabled_ blocks input during the spin and the
 * reward request, and ticket_ allows a single spin. When the spin tween completes, OnSpinComplete
 * reveals the prize and the Get button. Get waits briefly and then sends ExitGacha to the object
 * given through SetControl, so SetControl must arrive before Get is pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopUpGachaScript : MonoBehaviour {
  public GameObject m_oControl;

  private bool touch_enabled_;
  private bool ticket_;
  private GameObject pin_;
  private GameObject board_;
  private GameObject item_back_;
  private UISprite item_;
  private GameObject button_get_;
  private UISprite button_gamble_;
  private UILabel label_;

  private static Dictionary<string, int> ll;
  
  void Awake () {
    pin_ = transform.FindChild("Pin").gameObject;
    board_ = transform.FindChild("GambleBoard").gameObject;
    board_.transform.GetComponent<UISprite>().spriteName = "board_point";
    item_back_ = transform.FindChild("ItemBack").gameObject;
    item_ = transform.FindChild("Item").GetComponent<UISprite>();
    button_get_ = transform.FindChild("Get").gameObject;
    button_gamble_ = transform.FindChild("Gamble").GetComponent<UISprite>();
    label_ = transform.FindChild("Label").GetComponent<UILabel>();
    
    // iTween's RotateBy amounts are in full turns, so the glow behind the prize turns 10 times
    // backwards over 30 seconds and loops.
    Hashtable h2 = new Hashtable();
    h2["position"] = Vector3.zero;
    h2["z"] = -10;
    h2["time"] = 30f;
    h2["islocal"] = true;
    h2["loopType"] = "loop";
    h2["easetype"] = iTween.EaseType.linear;
    iTween.RotateBy(item_back_, h2);
  }

	void Start () {
    touch_enabled_ = true;
    ticket_ = true;
    item_back_.SetActive(false);
    item_.gameObject.SetActive(false);
    button_get_.SetActive(false);
    label_.text = "Great Job!\nA free Spin has arrived.\nSpin and claim your reward!";
    
    GiftItem[] all_items = Singleton<GameManager>.Instance.stage_gamble_items;
    for ( int i = 0; i < all_items.Length; ++i ) {
      // The board needs one child SlotN for each item; a missing slot makes FindChild return null
      // and Start throws.
      GameObject slot = board_.transform.FindChild(string.Format("Slot{0}", i)).gameObject;
      slot.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = all_items[i].GetSpriteIconName();
      
      // Amount-type rewards show their value with no quantity. Counted rewards show "X n" only
      // when value is above 1, for example 3 gives "X 3" and 1 shows nothing. Items use quantity
      // instead of value.
      switch (all_items[i].type) {
      case "gold":
      case "point":
      case "exp":
        slot.transform.FindChild("Value").GetComponent<UILabel>().text = CTF.ToCommaString(all_items[i].value);
        slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = string.Empty;
        break;
      case "magic_capsule":
      case "cash":
      case "chocolate":
      case "heart":
      case "cash_gamble_ticket":
      case "point_gamble_ticket":
        slot.transform.FindChild("Value").GetComponent<UILabel>().text = string.Empty;
        if (all_items[i].value > 1) {
          slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = "X "+CTF.ToCommaString(all_items[i].value);
        } else {
          slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = string.Empty;
        }
        break;
      case "item":
        slot.transform.FindChild("Value").GetComponent<UILabel>().text = string.Empty;
        if (all_items[i].quantity > 1) {
          slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = "X "+CTF.ToCommaString(all_items[i].quantity);
        } else {
          slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = string.Empty;
        }
        break;
      default:
        slot.transform.FindChild("Value").GetComponent<UILabel>().text = string.Empty;
        slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = string.Empty;
        break;
      }
    }
	}
  public void ButtonGet() {
    if (!touch_enabled_) return;
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundButton, false);
    touch_enabled_ = false;
    StartCoroutine(GetRewardRequest_());
  }
  public void ButtonGamble() {
    if (!touch_enabled_) return;
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundButton, false);
    // ticket_ is cleared before spinning, so later presses do nothing even after touch is
    // re-enabled.
    if (ticket_) {
      ticket_ = false;
      Spin(Singleton<GameManager>.Instance.stage_gamble_result);
    }
  }
	
  private void Spin(int slot) {
    touch_enabled_ = false;
    pin_.transform.localPosition = new Vector3(-198f, 178f, 0f);
    
    // The pin bobs 0.01 units up and down until iTween.Stop in OnSpinComplete ends it.
    Hashtable h = new Hashtable();
    h["position"] = pin_.transform.position;
    h["y"] = 0.01f;
    h["time"] = 0.2f;
    h["loopType"] = "pingPong";
    h["easetype"] = iTween.EaseType.linear;
    
    iTween.MoveBy(pin_, h);
    
    // Each slot spans 1/8 of a turn, and z is measured in turns. Example: 7 loops, slot 3, offset
    // 0.05 and a current angle of 90° (0.25) give 7 + 0.375 + 0.05 - 0.25 = 7.175 turns. The board
    // ends at 0.425 of a turn, which lies inside slot 3's range of 0.375 to 0.5.
    float inc = 0.125f;
    int loop_count = Random.Range(5, 10);
    float slot_range = Random.Range(0.001f, inc);
    // Subtracting the current angle makes the stop position absolute, whatever rotation the board
    // starts from.
    float cur = board_.transform.localEulerAngles.z/360f;
    float z = (loop_count) + ( inc*slot ) + slot_range - cur; 
    
    Hashtable h2 = new Hashtable();
    h2["position"] = Vector3.zero;
    h2["z"] = z;
    h2["time"] = 3f;
    h2["islocal"] = true;
    h2["easetype"] = iTween.EaseType.easeInOutQuad;
    // OnSpinComplete runs when the 3-second rotation finishes, so prize display and re-enabling
    // touch wait for the animation.
    h2["oncomplete"] = "OnSpinComplete";
    h2["oncompletetarget"] = gameObject;
    
    iTween.RotateBy(board_, h2);
    StartCoroutine(PlaySound_());
  }
    
    
  private IEnumerator PlaySound_() {
    // The looping tick sound plays for the first 1.5 seconds of the 3-second spin, then the
    // slow-down sound takes over.
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kRoulettePoint, true);
    yield return new WaitForSeconds(1.5f);
    Singleton<SoundManager>.Instance.StopSound(SoundData.ID.kRoulettePoint);
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kRouletteSlow, false);
  }
  
	private void OnSpinComplete() {
		iTween.Stop(pin_);
    
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kRouletteGift, false);
    
    touch_enabled_ = true;
		item_back_.SetActive (true);
    item_.gameObject.SetActive(true);
    
    // The prize is read from the same stage_gamble_result index the spin aimed at, so the shown
    // item matches the landing slot.
    GiftItem target_item = Singleton<GameManager>.Instance.stage_gamble_items[Singleton<GameManager>.Instance.stage_gamble_result];
    item_.spriteName = target_item.GetSpriteIconName();
    item_.transform.GetComponent<TweenScale>().PlayForward();
		button_get_.SetActive(true);
    label_.text = target_item.ToLabelString() + "\nCongratulations!";
		button_gamble_.gameObject.SetActive(false);
	}
  
  /// <summary>
  /// Receives the success popup through SendMessage from StartGacha; m_oControl is the object sent
  /// ExitGacha.
  /// </summary>
  void SetControl( GameObject oControl ) {
    m_oControl = oControl;
  }
  /// <summary>
  /// Touch stays disabled from ButtonGet on, so the request cannot start twice.
  /// </summary>
  private IEnumerator GetRewardRequest_() {
    SpriteManager.loading.SetActive (true);
    
    yield return new WaitForSeconds(0.2f);
    
    SpriteManager.loading.SetActive (false);
    
    m_oControl.SendMessage("ExitGacha");
  }
}
