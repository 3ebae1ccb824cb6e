/*
 * Holds one character's player state: level, five skill levels, an equip flag and a rental expiry,
 * with level and skills kept as ObscuredInt. The fixed stats come from the CharacterData.data row
 * picked by charId, and row 0 is used when the id is out of range. The speed and service getters
 * add level-based bonuses to that row's base values. Parse resets the object with Clear, fills it
 * from a JSON node, and clamps level and skill levels to the row's maxima. status uses level,
 * expire and GameManager's current time to decide whether the character is bought, rented or
 * unusable.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

public class CharInfo {
	stCharacterData data;
	public ObscuredInt level = 0;              // 레벨: 0 미보유(view 전용) 1 ~ max_level
	public ObscuredInt[] skill_levels = { 0, 0, 0, 0, 0 };      // 스킬 레벨
	public int equip;                    // 장착 여부
	public System.DateTime expire = System.DateTime.MaxValue;
	
	public int charId { get; private set; }
	public CharInfo(int cid) {
		// charId must be set before Clear runs, because Clear checks it to decide whether to give
		// the default skill level.
		SetCharId(cid);
		Clear();
	}

	// Each row: up to five skill foods of a character, as _Food_Type dish numbers (food{NN} icons, GetHelpTime).
	static int[,] CharacterSkills = new int[,] {
	    {(int)_Food_Type.PPOKI, 19,0,0,0},
	    {(int)_Food_Type.PPOKI, (int)_Food_Type.FISH_CAKE, 19,0,0},
	    {(int)_Food_Type.PPOKI, (int)_Food_Type.FRY_COM_1, (int)_Food_Type.FRY_COM_2, (int)_Food_Type.FRY_COM_3,0},
	    {(int)_Food_Type.PPOKI, (int)_Food_Type.NOODLE_COM_1, (int)_Food_Type.NOODLE_COM_2, (int)_Food_Type.NOODLE_COM_3,0},
	    {(int)_Food_Type.HOTDOG_COM, (int)_Food_Type.SKEWER_COM, 24, (int)_Food_Type.RICE, (int)_Food_Type.ICECREAM},
	    {(int)_Food_Type.PPOKI, (int)_Food_Type.FRUIT_COM_1, 18,0,0},
        {24, (int)_Food_Type.FRUIT_COM_2, 18, (int)_Food_Type.FRUIT_COM_1, (int)_Food_Type.ICECREAM}

	};

	public void Clear() {
		equip = 0;
		level = 0;
		for (int i = 0; i < skill_levels.Length; ++i) {
			skill_levels[i] = 0;
		}
		// Only charId 6 starts with skill slot 0 at level 10; every other character starts with
		// all skills at 0.
		if (charId == 6) { // 솔라롱의 기본 스킬
			skill_levels[0] = 10;
		}
		expire = System.DateTime.MaxValue;
	}

	public void SetCharId(int charId_) {
		charId = charId_;
		if (charId >= 0 && charId < CharacterData.Count) {
			data = CharacterData.data[charId];
		} else {
			data = CharacterData.data[0];
		}
    }
    
    public enum Status {
        kNotUsable = 0,
        kBorrow = 1,
        kBuy = 2,
        // Names the popups read for a character that is not usable: not bought yet, or its rent ran out.
        kCanBuy = kNotUsable,
        kExpired = kNotUsable,
        kOutOfDate = kNotUsable
    }

    public Status status {
        get {
            // MaxValue means there is no rental period, so the character counts as bought only
            // once its level is above 0.
            if (expire == System.DateTime.MaxValue) { // 영구 대여
                if ((int)level > 0)
                    return Status.kBuy;

            } else {
                // A rented character stays usable while GameManager's Now is before expire. If
                // TryParse fails in Parse, it sets expire to DateTime.MinValue, so the character
                // falls through to kNotUsable.
                var now = Singleton<GameManager>.Instance.Now();
                if(now < expire) { // 아직 기간이 남음
                    return Status.kBorrow;
                }
            }

            return Status.kNotUsable;
        }
    }

	public int max_skill_level {
		get {
			return data.max_skill_level;
		}
	}


	// 이동 속도
	public int moving_speed {
		get {
			// A per-level divisor of 0 or less turns the bonus off. Otherwise integer division
			// truncates: with divisor 5, offset 1 and level 11, the bonus is (11-1)/5 = 2.
			int add_speed = data.moving_speed_lv > 0 ? ((int)level - data.moving_speed_lv_offset) / data.moving_speed_lv : 0;
			return data.moving_speed + add_speed;
		}
	}

	// 요리 속도
	public int cooking_speed {
		get {
			int add_speed = data.cooking_speed_lv > 0 ? ((int)level-data.cooking_speed_lv_offset) / data.cooking_speed_lv : 0;
			return data.cooking_speed + add_speed;
		}
	}

	// 서비스 증가량
	public int service_food {
		get {
			int add_speed = data.service_food_lv > 0 ? ((int)level - data.service_food_lv_offset) / data.service_food_lv : 0;
			return data.service_food + add_speed;
		}
	}

	// 마법 소스 확률
	public int magic_sause_chance {
		get {
			return data.magic_sause_chance;
		}
	}

	//힘 보조 확률
	public int enery_up_chance {
		get {
			return data.energy_up_chance;
		}
	}

	//힘 연장 확률
	public int enery_freeze_chance {
		get {
			return data.energy_freeze_chance;
		}
	}

	// 보너스 골드 증가량
	public int bonus_gold {
		get {
			return data.bonus_gold;
		}
	}

	public int max_level {
		get {
			return data.max_level;
		}
	}

	public int GetSkillInfo(int index) {
		if (charId >= 0 && charId < CharacterData.Count) {
			// Returns the food type number stored in that slot of CharacterSkills; 0 fills the
			// unused slots.
			return CharacterSkills[charId, index];
		}
		return 0;
	}

	// 만레벨 달성 여부
	public bool is_max_level {
		get {
			// This is true once level reaches max_level or goes past it.
			return (int)level < max_level ? false : true;
		}
	}

	// 업그레이드 비용
	public int upgrade_costs {
		get {
			// The cost table is indexed by level minus 1, so level 1 reads 200 and level 10 reads
			// 5800.
			return Constants.kCharacterUpgradeCosts [(int)level - 1];
		}
	}

	// 파싱
	public bool Parse(JSONNode node) {
        // Parse sets charId directly and repeats SetCharId's row lookup before calling Clear, so
        // the charId 6 default skill still applies.
        charId = node["char_id"].AsInt;
		if (charId >= 0 && charId < CharacterData.Count) {
			data = CharacterData.data [charId];
		} else {
			data = CharacterData.data [0];
		}
		Clear();

		equip = node ["equip"].AsInt;
		level = node ["level"].AsInt;
		// A level above the row's maximum is clamped down to it; for example, 35 with max_level 30
		// becomes 30.
		if ((int)level > data.max_level) {
			level = data.max_level;
		}
		for (int i = 0; i < node ["skill_levels"].Count; ++i) {
			skill_levels[i] = node ["skill_levels"] [i].AsInt;
			
			int max_skill_level = data.max_skill_level;
			if ((int)skill_levels[i] > max_skill_level) {
				skill_levels[i] = max_skill_level;
			}
		}

		// When the expire key is absent, the character is treated as permanent.
		if (node ["expire"] != null) {
			System.DateTime.TryParse (node ["expire"].Value, out expire);
		} else {
			expire = System.DateTime.MaxValue;
		}
		
		return true;
	}

	// 스킬 레벨 얻기
	public int GetSkillLevel(_Food_Type f) {
		if (charId >= 0 && charId < CharacterData.Count) {
			int ft = (int)f;
			for (int i = 0; i < Constants.kMaxSkill; ++i) {
				// Returns the level of the first slot whose food matches. A food that is not among
				// this character's skills gives 0.
				if (CharacterSkills [charId, i] == ft)
					return skill_levels [i];
			}
		}
		return 0;
	}

	public string icon_sprite_name {
		get {
			// Two-digit padding, so charId 3 gives "char03".
			return string.Format ("char{0:00}", charId);
		}
	}
	
	public string myIconName {
		get {
			// An unusable character gets the gray variant of its icon.
			if(status == Status.kNotUsable)
				return string.Format ("my_char{0:00}_gray", charId);
			return string.Format ("my_char{0:00}", charId);
		}
	}
}
