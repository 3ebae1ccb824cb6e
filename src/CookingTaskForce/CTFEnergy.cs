using UnityEngine;
using System;
using CookingTaskForce;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CookingTaskForce {
		/// <summary>
		/// 에너지
		/// </summary>
		public class CTFEnergy {
				/*
		 * 멤버 변수
		 */
				public ObscuredInt			value;

				/// <summary>
				/// Start of the current refill period in UTC DateTime ticks. 0 means no refill is
				/// pending.
				/// </summary>
				protected ObscuredLong		ticks;
				private string				prefs_key;		// 에너지 영구저장 키
				private string				ticks_prefs_key;// 에너지 갱신시간 영구저장 키
				/*
		 * 함수
		 */
				/// <summary>
				/// 로컬저장된 에너지 값을 불러온다. 초기화로 호출됨
				/// </summary>
				public CTFEnergy(string id, int max_value, int regen_interval) {
						this.id					= id;
						this.max_value			= max_value;
						this.regen_interval	= regen_interval;
						prefs_key				= "energy_" + id;
						ticks_prefs_key			= "energy_ticks_" + id;

						Load ();
				}

				/// <summary>
				/// 에너지 종류의 ID
				/// </summary>
				public string id {get; private set;}
				
				// 기본 최대값
				public int max_value {get; private set;}

				// regen이 +1 되는 시간
				public int regen_interval {get; private set;}

				/// <summary>
				/// 다음 회복에 걸리는 시간
				/// </summary>
				public TimeSpan left_time {
						get {
								if (ticks > 0) {
										// Due regen_interval seconds after ticks. The result is
										// negative while Update has not yet caught up.
										return new DateTime(ticks).AddSeconds(regen_interval) - DateTime.UtcNow;
								}

								return TimeSpan.Zero;
						}
				}

				/// <summary>
				/// 에너지 최대치로 충전
				/// </summary>
				public void Full () {
						if (value < max_value) {
								value = max_value;
								ticks = 0;
								Save ();
						}
				}
	
				/// <summary>
				/// 기본 에너지 양을 증감시킨다.
				/// </summary>
				public virtual void Add (int val) {
						value += val;
						if (value >= max_value) {
								// At or above max the clock stops. Add can push value past
								// max_value.
								ticks = 0;
						} else if (ticks == 0) {
								// The clock starts only if none is running, so spending more never
								// delays the next point.
								ticks = DateTime.UtcNow.Ticks;
						}
						Save ();
				}

				/// <summary>
				/// 에너지 회복 시간 체크(Update에서 반복 체크할 것)
				/// </summary>
				public virtual bool Update () {
						if (value < max_value) {
								DateTime due = new DateTime(ticks).AddSeconds(regen_interval);
								if (DateTime.UtcNow >= due) {
										value++;
										if (value >= max_value) {
												ticks = 0;
										} else {
												// The next period counts from the previous due time,
												// not from now, so missed periods are caught up one
												// point per Update call. For example, with a 300 s
												// interval, 900 s away gives three points over three
												// calls.
												ticks = due.Ticks;
										}
										Save ();
										return true;
								}
						}
						return false;
				}

				/// <summary>
				/// 로컬 에너지 불러오기
				/// </summary>
				protected virtual void Load () {						
						value = ObscuredPrefs.GetInt(prefs_key, 0);
						ticks = ObscuredPrefs.GetLong(ticks_prefs_key, 0);
				}

				/// <summary>
				/// 로컬 에너지 저장
				/// </summary>
				protected virtual void Save () {
						ObscuredPrefs.SetInt(prefs_key, value);
						ObscuredPrefs.SetLong(ticks_prefs_key, ticks);
				}
		}
}
