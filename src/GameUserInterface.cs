/*
 * Shows the score, the guest counter and a three-star goal gauge with NGUI widgets. Awake looks up
 * the gauge, stars and tutorial guides, then hides them. AddScore and SetScore change the real
 * score and refresh the stars through UpdateScoreGoal. Update then counts the label up toward that
 * score. The gauge reacts only after SetScoreGoal has shown scoreGoal.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameUserInterface : MonoBehaviour {	

		public UILabel				labelScore;
		public UILabel				labelGuestNumber;
		public UISprite				plus1;

		public GameObject			scoreGoal;

		private Dictionary<string,GameObject>	tutorialGuide = new Dictionary<string, GameObject>();

		private UISprite			gauge;
		private UISpriteAnimation	flag_star1;
		private UISpriteAnimation	flag_star2;
		private UISpriteAnimation	flag_star3;

		private int					score = 0;
		private int					displayScore = 0;
		private int					scoreStep = 10;

		private int					goal1 = 1;
		private int					goal2 = 1;
		private int					goal3 = 1;

		private void Awake() {
				plus1.alpha = 0f;
				gauge			= scoreGoal.transform.FindChild("Gauge").GetComponent<UISprite>();
				flag_star1		= scoreGoal.transform.FindChild("Flag1/Star").GetComponent<UISpriteAnimation>();
				flag_star2		= scoreGoal.transform.FindChild("Flag2/Star").GetComponent<UISpriteAnimation>();
				flag_star3		= scoreGoal.transform.FindChild("Flag3/Star").GetComponent<UISpriteAnimation>();
				scoreGoal.SetActive(false);
				tutorialGuide["kukde"]	= transform.FindChild("TutorialKukde").gameObject;
				tutorialGuide["jessica"]= transform.FindChild("TutorialJessica").gameObject;
				foreach (var staff in tutorialGuide.Values) {
						staff.SetActive(false);
				}
		}

		private void Update() {
				if (displayScore != score) {
						// Example: score 250 with step 100 shows 100, 200, then 250 on later
						// frames. A lower score takes effect in one frame, because the sum passes
						// it and is clamped.
						displayScore += scoreStep;
						if (displayScore > score) {
								displayScore = score;
						}
						labelScore.text = CTF.ToCommaString(displayScore);
				}
		}

		/// <summary>
		/// 초기화 함수, 표시점수 증감단위를 받는다.
		/// </summary>
		public void Init(int step) {
				scoreStep = step;
				// SetScore also sets displayScore, so this reset takes effect at once with no
				// counting.
				SetScore(0);
		}

		/// <summary>
		/// 목표점수 게이지를 셋팅한다.
		/// </summary>
		public void SetScoreGoal(int star1, int star2, int star3) {
				goal1 = star1;
				goal2 = star2;
				goal3 = star3;
				scoreGoal.SetActive(true);
				gauge.fillAmount = 0f;
				flag_star1.gameObject.SetActive(false);
				flag_star2.gameObject.SetActive(false);
				flag_star3.gameObject.SetActive(false);
				GameObject flag = scoreGoal.transform.FindChild("Flag1").gameObject;
				Vector3 pos = flag.transform.localPosition;
				// Flags sit along a 122-unit bar in proportion to goal3. Example: goals 100, 200,
				// 400 put Flag1 at 30.5 and Flag2 at 61. Flag3 keeps its position.
				pos.x = 122f * goal1 / goal3;
				flag.transform.localPosition = pos;
				flag = scoreGoal.transform.FindChild("Flag2").gameObject;
				pos = flag.transform.localPosition;
				pos.x = 122f * goal2 / goal3;
				flag.transform.localPosition = pos;
		}

		/// <summary>
		/// 튜토리얼용 아이템 설명을 보여준다.
		/// </summary>
		public void ShowTutorialGuide(string staff) {
				if (tutorialGuide.ContainsKey(staff)) {
						tutorialGuide[staff].SetActive(true);
				}
		}

		/// <summary>
		/// 현재 점수에 가산한다.
		/// </summary>
		public void AddScore(int s) {
				score += s;
				// The score is clamped at zero, so a large penalty cannot make it negative.
				if (score < 0) {
						score = 0;
				}
				UpdateScoreGoal();
		}

		/// <summary>
		/// 현재 점수를 강제로 세팅한다.
		/// </summary>
		public void SetScore(int s) {
				score = s;
				displayScore = s;
				labelScore.text = CTF.ToCommaString(s);
				UpdateScoreGoal();
		}

		/// <summary>
		/// 현재 손님 수와 최대 손님 수를 세팅한다. 0 미만의 값은 표시하지 않는다.
		/// </summary>
		public void SetGuestNumber(int current, int max, bool inc=true) {
				// A negative value is hidden. For example, current 3 and max -1 shows "3". If both
				// are negative, max is shown.
				if (current >= 0 && max >= 0) {
						labelGuestNumber.text = current + "/" + max;
				} else if (current >= 0) {
						labelGuestNumber.text = current.ToString();
				} else {
						labelGuestNumber.text = max.ToString();
				}
				// The scale and alpha tweens restart from the beginning, so the +1 pops again even
				// when one is still playing.
				if (inc) {
						plus1.GetComponent<TweenScale>().ResetToBeginning();
						plus1.GetComponent<TweenScale>().PlayForward();
						plus1.GetComponent<TweenAlpha>().ResetToBeginning();
						plus1.GetComponent<TweenAlpha>().PlayForward();
				}
		}

		private void UpdateScoreGoal() {
				// While scoreGoal is inactive, the stars and gauge are not touched.
				if (scoreGoal.activeSelf) {
						// Example: score 300 with goal3 400 fills 0.75 of the gauge.
						gauge.fillAmount = (float)score / (float)goal3;
						if (score >= goal1) {
								flag_star1.gameObject.SetActive(true);
						} else {
								flag_star1.gameObject.SetActive(false);
								// When a star is hidden it is also rewound, so its animation plays
								// from the start the next time its goal is reached.
								flag_star1.ResetToBeginning();
						}
						if (score >= goal2) {
								flag_star2.gameObject.SetActive(true);
						} else {
								flag_star2.gameObject.SetActive(false);
								flag_star2.ResetToBeginning();
						}
						if (score >= goal3) {
								flag_star3.gameObject.SetActive(true);
						} else {
								flag_star3.gameObject.SetActive(false);
								flag_star3.ResetToBeginning();
						}
				}
		}
}
