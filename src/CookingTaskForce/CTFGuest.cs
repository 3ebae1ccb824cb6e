using UnityEngine;
using CookingTaskForce;

namespace CookingTaskForce {
		/// <summary>
		/// 손님 클래스
		/// </summary>
		public class CTFGuest {
				/// <summary>
				/// 손님 ID
				/// </summary>
				public enum ID {
						/// <summary>
						/// Values are cast to int and matched in SetGuestId. Ids run consecutively
						/// from 1, so 18 is baby and MaxId (22) is one past thief.
						/// </summary>
						NONE		= -1,
						/* ID */
						m_univ = 1,				// * 대학생 남자 *
						w_univ,					// * 대학생 여자 *
						prin,					// * 교장 *
						h_musician,				// * 하이틴 음악가 *
						sports,					// * 하이틴 체육가 *
						police,					// * 경찰 출신 탐정 *
						diet,					// * 파워다이어터 *
						m_rectal,				// * 아재... *
						rich_girl,				// * 천연덕스러운 부유한 아가씨 *
						fellow,					// * 짭새 *
						iron_bag,				// * 안습 쇠주머니? *
						bear,					// * 곰돌이를 비트한 로보트 *
						fellow_prin,			// * 교도관 출신 교장 *
						rich_girl_musician,		// * 뮤지션 출신 부유한 아가씨 *
						drunken_man,			// * 술 취하면 손님 *
						bear_2,					// * 유혈 곰돌이를 비트한 로보트 *
						t1000,					// * TErminator *
						baby,					// * 아이 *
						flower,					// * 플라워 건 밀매자 *
						math,					// * 수학자 *
						thief,					// * 도적 *
						MaxId					// * MaxID *
				};
		
				/// <summary>
				/// 손님의 상태
				/// </summary>
				public enum States {			// 손님의 상태
						IN_LINE = 0,			// * 쪼루루...
						SIT,					// * 앉었다
						WALK,					// * 암 위킹
						THINK_ORDER,			// * 먼가 혼날때
						READY_TO_ORDER,			// * *<(;-.-)oO(Ya~~)			
						CHECK_PLEASE,			// * 손님 부릅니다 (기다린다 모드. ㅋㅋ ㅡㅡ)
						EATING_MEAL,			// * 먹는다..?/
						FAST_EATING_MEAL,		// * 빨리 먹는다.. 미친자식 아냐?
						HAPPY,					// * HAPPY~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ 기분이 좋아
				};

				/*
		 * 멤버 변수
		 */
				public int						guestId		{ get; private set; }		// 손님형태

				public States					state;										// 손님상태

				public float					stateTime;									// 현재 상태 유지 시간

				public bool						transformer	{ get; private set; }		// 변신 여부

				public float					max_health	{ get; private set; }		// 최대 체력

				public float					health;										// 현재 체력

				public float					eating_time { get; private set; }		// 먹는 시간

				public float					thinking_time { get; private set; }		// 주문 고민 시간

				public float					specialActionTimer = 0f;	// 스페셜액션용 타이머

				public bool						change_order { get; private set; }		// 주문을 바꾸나

				public bool						take_out { get; private set; }			// 영혼을 훔쳐감

				public bool						make_smell { get; private set; }		// Extra_Trash 냄새 가짐

				public bool						make_fear { get; private set; }			// 예비 우주인 유발

				public float					make_noise { get; private set; }		// 소음 발생

				public bool						immun_noise { get; private set; }		// 소음 방해 무시

				public int						make_wave { get;  private set; }		// 음파 발생

				public bool						immun_wave { get; private set;}			// 음파 방해 무시

				public bool						make_freesia { get; private set; }		// 프리지아 균 전파

				public GameObject				gameObject;									// 이놈의 게임오브젝트

				public static float				freesiaCooldown = 1f;						//유즈넷의 프리지아 패널티 쿨타임

				private string					currentAnimationName = string.Empty;		//현재 진행중인 애니메이션
			
			
				/// <summary>
				/// 화났다. 뚜두두두
				/// </summary>
				public bool angry {
						get {
								// Angry once health falls to 80% of max for guestId 18 (baby), or
								// 40% for everyone else. For example, baby's max of 120 turns
								// angry at 96.
								float remain = max_health * (guestId == 18 ? 0.8f : 0.4f);	// 80% or 40%
								return health <= remain;
						}
				}
			
				/*
		 * 함수
		 */
        /// <summary>
        /// 손님초기화
        /// </summary>
				public virtual void Init() {
						// Clears timers only. State, health and per-type stats are kept.
						specialActionTimer	= 0f;
						stateTime			= 0f;
				}
				
        /// <summary>
        /// 게스트ID를 정하고 각각의 초기데이터 셋팅
        /// </summary>
				public virtual void SetGuestId(int id) {
						this.guestId = id;
						// Every stat is reset to its default first, so a reused guest carries
						// nothing from its previous type, and each case overrides only what
						// differs.
						this.transformer = false;
						this.max_health = 80.0f;
						this.eating_time = 2.0f;
						this.thinking_time = 2.0f;
						this.change_order = false;
						this.take_out = false;
						this.make_smell = false;
						this.make_fear = false;
						this.make_noise = 0;
						this.immun_noise = false;
						this.make_wave = 0;
						this.immun_wave = false;
						this.make_freesia = false;
					
						// An id without its own case keeps the defaults: 80 health and 2 s each
						// for eating and thinking. bear and bear_2 change only transformer.
						switch(id) {
						case (int)ID.m_univ:
								this.max_health = 80;
								break;
						case (int)ID.w_univ:
								this.max_health = 70;
								break;
						case (int)ID.prin:
								this.max_health = 60;
								this.eating_time = 10;
								this.thinking_time = 5;
								this.immun_noise = true;
								break;
						case (int)ID.h_musician:
								this.max_health = 60;
								this.eating_time = 2.5f;
								this.thinking_time = 4;
								this.make_noise = 50;
								this.immun_noise = true;
								break;
						case (int)ID.sports:
								this.max_health = 60;
								this.eating_time = 1;
								this.thinking_time = 1;
								break;
						case (int)ID.police:
								this.max_health = 50;
								this.eating_time = 1.8f;
								this.thinking_time = 2;
								break;
						case (int)ID.diet:
								this.max_health = 90;
								this.eating_time = 3;
								this.thinking_time = 2;
								break;
						case (int)ID.m_rectal:
								this.max_health = 100;
								this.eating_time = 2;
								this.thinking_time = 1;
								this.make_smell = true;
								break;
						case (int)ID.rich_girl:
								this.max_health = 90;
								this.eating_time = 3;
								this.thinking_time = 3;
								this.change_order = true;
								break;
						case (int)ID.fellow:
								this.max_health = 100;
								this.eating_time = 3;
								this.thinking_time = 5;
								this.make_fear = true;
								break;
						case (int)ID.iron_bag:
								this.max_health = 70;
								this.eating_time = 0.5f;
								this.thinking_time = 1;
								this.take_out = true;
								break;
						case (int)ID.bear:
						case (int)ID.bear_2:
								this.transformer = true;
								break;
						case (int)ID.fellow_prin:
								this.max_health = 60;
								this.eating_time = 10;
								this.thinking_time = 4;
								this.make_fear = true;
								// fellow_prin does not get prin's noise immunity.
								this.immun_noise = false;
								break;
						case (int)ID.rich_girl_musician:
								this.max_health = 70;
								this.eating_time = 1.5f;
								this.thinking_time = 1;
								this.change_order = true;
								this.make_noise = 50;
								this.immun_noise = true;
								break;
						case (int)ID.drunken_man:
								this.max_health = 90;
								this.eating_time = 6;
								this.thinking_time = 4;
								this.make_wave = 25;
								this.immun_wave = true;
								break;
						case (int)ID.t1000:
								this.max_health = 100;
								this.eating_time = 1.0f;
								this.thinking_time = 60;
								this.immun_noise = true;
								this.immun_wave = true;
								break;
						case (int)ID.baby:
								this.max_health = 120;
								this.eating_time = 2;
								this.thinking_time = 3;
								break;
						case (int)ID.flower:
								this.max_health = 70;
								this.make_freesia = true;
								break;
						case (int)ID.math:
								this.max_health = 90;
								this.thinking_time = 10;
								this.immun_noise = true;
								this.immun_wave = true;
								break;
						case (int)ID.thief:
								this.max_health = 80;
								this.eating_time = 1.5f;
								this.thinking_time = 1;
								break;
						}
				}

				/// <summary>
				/// 손님 상태 세팅
				/// </summary>
				public virtual void SetState(States s) {
						state = s;
						// Setting the same state again still restarts its timer.
						stateTime = 0f;
				}
				
				/// <summary>
				/// 애니메이션 세팅
				/// </summary>
				protected void Setup() {
						// Must run before PlaySpecialAction is used, or the special clip will not
						// hand back to the current animation when it ends.
						gameObject.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = AnimationCompleted;
				}
			
				/// <summary>
				/// 애니메이션 명령 전달
				/// </summary>
				public void SetAnimation(string name) {
						// A request for the animation already playing is ignored, so it is not
						// restarted from frame 0.
						if (currentAnimationName != name) {
								gameObject.GetComponent<tk2dSpriteAnimator>().PlayFrom(name, 0f);
								currentAnimationName = name;
						}
				}
			
				/// <summary>
				/// 스페셜 애니메이션 실행
				/// </summary>
				public void PlaySpecialAction() {		
						// currentAnimationName is left unchanged, so while this clip plays,
						// SetAnimation with that same name is still skipped.
						gameObject.GetComponent<tk2dSpriteAnimator>().PlayFrom("special_action", 0f);
				}
			
				/// <summary>
				/// 애니메이션 종료시 처리
				/// </summary>
				private void AnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
						if (clip.name == "special_action") {
								// Restarts the remembered animation from its first frame once the
								// special clip finishes.
								gameObject.GetComponent<tk2dSpriteAnimator>().PlayFrom(currentAnimationName, 0f);
						}
				}
		}
}
