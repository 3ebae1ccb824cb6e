/*
 * Holds the game's stage data. A static index of per-stage settings is read from a CSV resource,
 * and single stage layouts are read from CSV text in two formats. Random guest waves are also
 * generated for the ranking modes. Every loader and generator first clears its target state (Clear
 * or guests.Clear), then appends GuestWave entries to guests in order; the random generators then
 * give each wave chair colours by its index. SplitCsvLine feeds both stage loaders. CTFVersion
 * reads a JSON resource once in its constructor, and SaveVersionFile writes version.json into the
 * project's Resources folder, the asset LoadVersionFile looks up as "version".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CookingTaskForce
{
	public class CTFStage
	{
		/// <summary>
		/// One row of the stage index: a mission, three star thresholds, a guest value, a tutorial
		/// flag and five help item slots, in that column order.
		/// </summary>
		public class StageIndex
		{
			public MissionType	mission;
			public int			star1;
			public int			star2;
			public int			star3;
			public int			guest;
			public bool			tutorial;
			/// <summary>
			/// Five slots, one per trailing index column; -1 stays only until LoadStageIndex
			/// overwrites every slot.
			/// </summary>
			public int[]		help_items = { -1, -1, -1, -1, -1 };
		}

		public class GuestWave
		{
			public string tutorial_type;
			/// <summary>
			/// One guest in a wave; guest_id -1 means the seat is empty, which is what guestCount
			/// skips.
			/// </summary>
			public class StageGuest
			{
				public ColorType chair;
				public int guest_id = -1;
				public string[] foods = new string[kMaxGuestFood];
			}
			public StageGuest guest1 = new StageGuest();
			public StageGuest guest2 = new StageGuest();

			/// <summary>
			/// The parse ignores case, and unknown text maps to NONE. A null tutorial_type also
			/// maps to NONE, because ArgumentNullException derives from ArgumentException and is
			/// caught.
			/// </summary>
			public TutorType GetTutorType() {
				try {
					return (TutorType) System.Enum.Parse(typeof(TutorType), tutorial_type, true);
				} catch (System.ArgumentException) {
					return TutorType.NONE;
				}
			}
		}
		
		public int version;
		public int mission;
		public int mission_time;
		public int guest;
		public bool fixed_color;
		/// <summary>
		/// Six tutorial text ids; LoadStageData fills them from the FIXED_COLOR line and leaves the
		/// rest at 0.
		/// </summary>
		public int[] tutor_text = new int[6];

		public List<string> chairs = new List<string>();
		public List<GuestWave> guests = new List<GuestWave>();
		public List<int> help_items		= new List<int>();

		public bool tutorial;
		/// <summary>
		/// Stage ids 1000 and 2000 are reserved for the two special modes, and GetStageType maps
		/// every other id to kNormal.
		/// </summary>
		public static int kRankingStageId = 1000;
		public static int kTimeLimitStageId = 2000;
		public static int kMaxGuestFood = 5;
		public static int kMaxHelpItem = 5;

		/// <summary>
		/// Shared by all instances and rebuilt by LoadStageIndex.
		/// </summary>
		public static List<StageIndex> kStageIndex = new List<StageIndex>();

		public static StageType GetStageType(int stage)
		{
			if (stage == kRankingStageId) {
				return StageType.kRanking;
			}
			if (stage == kTimeLimitStageId) {
				return StageType.kTimeLimit;
			}
			return StageType.kNormal;
		}

		public static ColorType ParseColorType(string str) {
			try {
				return (ColorType)System.Enum.Parse(typeof(ColorType), str, true);
			} catch (System.ArgumentException) {
				return ColorType.NONE;
			}
		}

		public static void MigrationV1()
		{
		}

		public static void LoadStageIndex()
		{
			// Each data row must have 11 integer columns: mission, star1, star2, star3, guest,
			// tutorial flag, then five help items. int.Parse throws on a short or non-numeric row.
			var resource = Resources.Load<TextAsset>("Stages/index");
			if (resource == null) {
				Debug.LogError("LoadStageIndex Failed");
				return;
			}

			var reader = new System.IO.StringReader(resource.text);
				
			// skip title
			reader.ReadLine();

			// The list is cleared only after the asset is found, so a missing index keeps the
			// previous contents.
			kStageIndex.Clear();

			string line;
			while ((line = reader.ReadLine()) != null)
			{
				int clm = 0;
				var data = line.Split(',');
				StageIndex index = new StageIndex();
				index.mission = (MissionType)int.Parse(data[clm++]);
				index.star1 = int.Parse(data[clm++]);
				index.star2 = int.Parse(data[clm++]);
				index.star3 = int.Parse(data[clm++]);
				index.guest = int.Parse(data[clm++]);
				// Any non-zero value counts as a tutorial stage.
				index.tutorial = int.Parse(data[clm++]) == 0 ? false : true;
				for (int i = 0; i < index.help_items.Length; i++) {
					index.help_items[i] = int.Parse(data[clm++]);
				}
				kStageIndex.Add(index);
			}
			reader.Close();
			Debug.Log("Load stage index " + kStageIndex.Count);
		}

		public static void BuildStageIndex()
		{
		}

		private int MAX_LEVEL_NUM=10;
		/// <summary>
		/// The number of waves MakeRandomGuestRanking makes for each clamped level 0 to 9; level 3
		/// gives 9 waves.
		/// </summary>
		private int[] levelGuestNum={3,5,7,9,9,9,9,11,13,13};
		/// <summary>
		/// Each randomGuest_N table lists candidate waves as {guest1, guest2} pairs. A NONE second
		/// column makes a single-guest wave, and the last row {NONE, NONE} is the end marker that
		/// MakeRandomGuestRanking counts up to.
		/// </summary>
		private CTFGuest.ID[,]	randomGuest_0={
												//被れっと置きに	
												{CTFGuest.ID.m_univ,		CTFGuest.ID.NONE},
												{CTFGuest.ID.w_univ,		CTFGuest.ID.NONE},
												{CTFGuest.ID.h_musician,	CTFGuest.ID.h_musician},
												{CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
											  };
		private CTFGuest.ID[,]	randomGuest_1={
												//フテ寝と机
												{CTFGuest.ID.prin,			CTFGuest.ID.prin},
												{CTFGuest.ID.police,		CTFGuest.ID.police},
												{CTFGuest.ID.h_musician,	CTFGuest.ID.h_musician},
												{CTFGuest.ID.m_rectal,		CTFGuest.ID.NONE},
		    									{CTFGuest.ID.rich_girl,	CTFGuest.ID.NONE},
												{CTFGuest.ID.sports,		CTFGuest.ID.sports},
												{CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
											  };
		private CTFGuest.ID[,]	randomGuest_2={
												//何でも　基本
												{CTFGuest.ID.diet,			CTFGuest.ID.NONE},
												{CTFGuest.ID.fellow,		CTFGuest.ID.NONE},
												{CTFGuest.ID.prin,			CTFGuest.ID.prin},
		    									{CTFGuest.ID.sports, 		CTFGuest.ID.sports},
												{CTFGuest.ID.rich_girl,	CTFGuest.ID.NONE},
												{CTFGuest.ID.m_rectal,		CTFGuest.ID.NONE},
												{CTFGuest.ID.bear,			CTFGuest.ID.NONE},
												{CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
											  };
		private CTFGuest.ID[,]	randomGuest_3={
												//基本に居眠り
												{CTFGuest.ID.bear,			CTFGuest.ID.NONE},
												{CTFGuest.ID.diet,			CTFGuest.ID.diet},
												{CTFGuest.ID.rich_girl,	CTFGuest.ID.rich_girl},
												{CTFGuest.ID.m_rectal,		CTFGuest.ID.NONE},
												{CTFGuest.ID.iron_bag,		CTFGuest.ID.iron_bag},
												{CTFGuest.ID.h_musician,	CTFGuest.ID.NONE},
												{CTFGuest.ID.fellow,    	CTFGuest.ID.NONE},
												{CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
											  };
		private CTFGuest.ID[,]	randomGuest_4={
												//被れっと置きにっと机
												{CTFGuest.ID.m_rectal,		CTFGuest.ID.NONE},
												{CTFGuest.ID.bear,			CTFGuest.ID.bear},
												{CTFGuest.ID.police,		CTFGuest.ID.police},
												{CTFGuest.ID.fellow,		CTFGuest.ID.fellow},
												{CTFGuest.ID.h_musician,	CTFGuest.ID.NONE},
												{CTFGuest.ID.rich_girl,	CTFGuest.ID.NONE},
												{CTFGuest.ID.iron_bag,		CTFGuest.ID.iron_bag},
												{CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
												};
		private CTFGuest.ID[,]	randomGuest_5={
												//居眠りに潰し
												{CTFGuest.ID.bear,			CTFGuest.ID.bear},
												{CTFGuest.ID.rich_girl,	CTFGuest.ID.rich_girl},
		    									{CTFGuest.ID.police, 		CTFGuest.ID.police},
												{CTFGuest.ID.h_musician,	CTFGuest.ID.NONE},
												{CTFGuest.ID.m_rectal,		CTFGuest.ID.NONE},
												{CTFGuest.ID.iron_bag,		CTFGuest.ID.NONE},
												{CTFGuest.ID.fellow,		CTFGuest.ID.NONE},
												{CTFGuest.ID.prin,			CTFGuest.ID.prin},
												{CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
											  };
		private CTFGuest.ID[,]	randomGuest_6={
												//居眠りに頑に被れっと
												{CTFGuest.ID.rich_girl,	CTFGuest.ID.NONE},
												{CTFGuest.ID.bear,			CTFGuest.ID.bear},
												{CTFGuest.ID.police,		CTFGuest.ID.police},
												{CTFGuest.ID.h_musician,	CTFGuest.ID.h_musician},
												{CTFGuest.ID.m_rectal,		CTFGuest.ID.NONE},
												{CTFGuest.ID.rich_girl,	CTFGuest.ID.NONE},
												{CTFGuest.ID.fellow,    	CTFGuest.ID.NONE},
												{CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
											  };
		private CTFGuest.ID[,]	randomGuest_7={
											    //居眠りに警察と机
											    {CTFGuest.ID.rich_girl,	CTFGuest.ID.rich_girl},
											    {CTFGuest.ID.bear,		CTFGuest.ID.bear},
											    {CTFGuest.ID.police,		CTFGuest.ID.police},
											    {CTFGuest.ID.fellow,		CTFGuest.ID.NONE},
											    {CTFGuest.ID.m_rectal,		CTFGuest.ID.m_rectal},
											    {CTFGuest.ID.rich_girl,	CTFGuest.ID.NONE},
											    {CTFGuest.ID.fellow,  	CTFGuest.ID.fellow},
											    {CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
											  };
		private CTFGuest.ID[,]	randomGuest_8={
											    //２倍頑も未出現に変更
											    {CTFGuest.ID.rich_girl_musician,	CTFGuest.ID.rich_girl_musician},
											    {CTFGuest.ID.bear_2,		CTFGuest.ID.bear_2},
											    {CTFGuest.ID.police,		CTFGuest.ID.police},
											    {CTFGuest.ID.fellow_prin,		CTFGuest.ID.NONE},
											    {CTFGuest.ID.m_rectal,		CTFGuest.ID.m_rectal},
												{CTFGuest.ID.rich_girl,	CTFGuest.ID.NONE},
											    {CTFGuest.ID.fellow,  	CTFGuest.ID.fellow},
											    {CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
											  };
		private CTFGuest.ID[,]	randomGuest_9={
											    //２倍頑も未出現に変更
											    {CTFGuest.ID.rich_girl,	CTFGuest.ID.rich_girl},
											    {CTFGuest.ID.bear_2,		CTFGuest.ID.bear_2},
											    {CTFGuest.ID.police,		CTFGuest.ID.police},
											    {CTFGuest.ID.drunken_man,		CTFGuest.ID.NONE},
											    {CTFGuest.ID.iron_bag,		CTFGuest.ID.iron_bag},
											    {CTFGuest.ID.rich_girl_musician,	CTFGuest.ID.NONE},
											    {CTFGuest.ID.fellow_prin,		CTFGuest.ID.NONE},
											    {CTFGuest.ID.t1000,		CTFGuest.ID.NONE},
											    {CTFGuest.ID.m_rectal,		CTFGuest.ID.NONE},
											    {CTFGuest.ID.NONE,    CTFGuest.ID.NONE},
											  };

		public void Clear()
		{
			version			= 0;
			mission			= mission_time = 0;
			// -1 marks that no GUEST line was read.
			guest			= -1;
			fixed_color		= false;
			for (int i = 0; i < tutor_text.Length; i++) {
				tutor_text[i] = 0;
			}
			chairs.Clear();
			guests.Clear();
			help_items.Clear();
			tutorial		= false;
		}

		public int guestCount {
			get {
				// Counts occupied seats across all waves. A wave of {5, -1} adds 1 and {5, 5} adds
				// 2.
				int count = 0;
				for (int i = 0; i < guests.Count; i++) {
					if (guests[i].guest1.guest_id != -1) count++;
					if (guests[i].guest2.guest_id != -1) count++;
				}
				return count;
			}
		}

		/// <summary>
		/// Runs one pass for every value from level up to 29, so a higher level skips the early
		/// fixed passes. Level 3 runs cases 3 and 4, then 25 default passes, and level 30 or more
		/// adds no waves.
		/// </summary>
		public void MakeRandomGuestTimeRanking(int level)
		{
			guests.Clear();

			for (int i=level; i<30; i++)
			{
				switch (i)
				{
				case 0://被れっと置きに
					// Each candidate in cases 0 to 4 is added with a 1 in 2 chance, so these
					// passes may add nothing.
					if(Random.Range(0,2)==1)AddGuestWave(1, -1);
					if(Random.Range(0,2)==1)AddGuestWave(2, -1);
					if(Random.Range(0,2)==1)AddGuestWave(4, 4);
					break;
				case 1://フテ寝と机
					if(Random.Range(0,2)==1)AddGuestWave(3, 3);
					if(Random.Range(0,2)==1)AddGuestWave(6, 6);
					if(Random.Range(0,2)==1)AddGuestWave(4, 4);
					if(Random.Range(0,2)==1)AddGuestWave(8, -1);
					if(Random.Range(0,2)==1)AddGuestWave(9, -1);
					if(Random.Range(0,2)==1)AddGuestWave(5, 5);
					break;
				case 2://基本に潰し
					if(Random.Range(0,2)==1)AddGuestWave(7, -1);
					if(Random.Range(0,2)==1)AddGuestWave(10, -1);
					if(Random.Range(0,2)==1)AddGuestWave(3, 3);
					if(Random.Range(0,2)==1)AddGuestWave(5, 5);
					if(Random.Range(0,2)==1)AddGuestWave(9, -1);
					if(Random.Range(0,2)==1)AddGuestWave(8, -1);
					if(Random.Range(0,2)==1)AddGuestWave(12, -1);
					break;
				case 3:
					if(Random.Range(0,2)==1)AddGuestWave(12, -1);
					if(Random.Range(0,2)==1)AddGuestWave(7, 7);
					if(Random.Range(0,2)==1)AddGuestWave(9, 9);
					if(Random.Range(0,2)==1)AddGuestWave(8, -1);
					if(Random.Range(0,2)==1)AddGuestWave(11, 11);
					if(Random.Range(0,2)==1)AddGuestWave(4, -1);
					if(Random.Range(0,2)==1)AddGuestWave(10, -1);
					break;
				case 4:
					if(Random.Range(0,2)==1)AddGuestWave(8, -1);
					if(Random.Range(0,2)==1)AddGuestWave(12, 12);
					if(Random.Range(0,2)==1)AddGuestWave(6, 6);
					if(Random.Range(0,2)==1)AddGuestWave(10, 10);
					if(Random.Range(0,2)==1)AddGuestWave(4, -1);
					if(Random.Range(0,2)==1)AddGuestWave(9, -1);
					if(Random.Range(0,2)==1)AddGuestWave(11, 11);
					break;
				default:
					// Default passes add 6 to 9 waves with guest ids 1 to 18. Each wave has a 1 in
					// 3 chance of a matching second guest.
					var waveCount = Random.Range(6, 10);
					for (int j = 0; j < waveCount; j++)
					{
						var id = Random.Range(1, 19);
						var isPair = Random.Range(0, 3) == 0 ? true : false;

							 if (isPair == true){AddGuestWave(id, id);}
						else 					{AddGuestWave(id, -1);}
					}
					break;
				}
			}

			for (int i=0; i<guests.Count; i++)
			{
				// Both seats of a wave share a chair colour, and colours repeat every 5 waves:
				// wave 7 gets colour 2.
				guests[i].guest1.chair		= (ColorType)(i%5);
				guests[i].guest2.chair		= (ColorType)(i%5);
			}
		}

		//==========================
		//新ランキングモード用ランダムステージ生成
		//==========================
		public void MakeRandomGuestRanking(int levelIndex)
		{
			// Indexing guests[i] below relies on this clear, so wave i sits at index i.
			guests.Clear();

			int i;
			int level = levelIndex;
			int cNum = 0;

			// Levels from 10 up reuse the level 9 table and count.
			if(level >= MAX_LEVEL_NUM)
			{
				level = MAX_LEVEL_NUM - 1;
			}

			int guestNum = 0;
			CTFGuest.ID[,] randomGuest = new CTFGuest.ID[15,2];
			if(level == 0)			  randomGuest = randomGuest_0;
			else if(level == 1)		  randomGuest = randomGuest_1;
			else if(level == 2)		  randomGuest = randomGuest_2;
			else if(level == 3)		  randomGuest = randomGuest_3;
			else if(level == 4)		  randomGuest = randomGuest_4;
			else if(level == 5)		  randomGuest = randomGuest_5;
			else if(level == 6)		  randomGuest = randomGuest_6;
			else if(level == 7)		  randomGuest = randomGuest_7;
			else if(level == 8)		  randomGuest = randomGuest_8;
			else						  randomGuest = randomGuest_9;

			// Counts the rows before the NONE end marker; a table without that row would make this
			// loop run past the array. randomGuest_0 gives guestNum 3.
			for(i=0;;i++)
			{
				if(randomGuest[i,0] == CTFGuest.ID.NONE)
				{
					guestNum = i;
					break;
				}
			}

			for(i=0;i<levelGuestNum[level];i++)
			{
				// The upper bound is exclusive, so the end marker row is never picked.
				int randomVal = Random.Range(0,guestNum);
				
				AddGuestWave((int)randomGuest[randomVal,0], (int)randomGuest[randomVal,1]);

				guests[i].guest1.chair = (ColorType)(i%5);
				// cNum equals i at this point, so guest2 gets colour (2*i)%5. Wave 3 gets colours
				// 3 and 1.
				guests[i].guest2.chair = (ColorType)((i+cNum)%5);
				cNum++;
			}
		}

		/// <summary>
		/// Adds a wave with empty food lists; passing -1 for g2 leaves the second seat empty.
		/// </summary>
		public void AddGuestWave(int g1, int g2 = -1)
		{	
			GuestWave wave = new GuestWave();
			wave.guest1.guest_id		= g1;
			wave.guest2.guest_id		= g2;
			guests.Add(wave);
		}
		
		public bool LoadStageDataV1(int id)
		{
			// Returns false without touching existing fields when the stage asset is absent.
			var resource = Resources.Load<TextAsset>("Stages/stage_" + id);
			if (resource == null) return false;

			Clear();
			
			var reader = new System.IO.StringReader(resource.text);
			
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				var cols = SplitCsvLine(line);
				// Column 0 is the line key, so values start at column 1; the default case restarts
				// at 0 because its key column is data.
				int clm = 1;
				switch (cols[0])
				{
				case "AUTHOR":
				case "COMMENT":
					break;
				case "VERSION":
					version = int.Parse(cols[clm++]);
					break;
				case "MISSION":
					mission = int.Parse(cols[clm++]);
					// A missing or non-numeric time leaves mission_time at 0, since TryParse
					// writes 0 on failure.
					int.TryParse(cols[clm++], out mission_time);
					break;
				case "STAR":
					break;
				case "GUEST":
					guest = int.Parse(cols[clm++]);
					break;
				case "FIXED_COLOR":
					fixed_color = int.Parse(cols[clm++]) == 0 ? false : true;
					// TUTOR_TEXT is optional here; up to six ids are read, and reading stops at
					// the first column that is missing or not an integer.
					if (clm < cols.Length)
					{
						if (cols[clm++] == "TUTOR_TEXT") {
							for (int i = 0; i < tutor_text.Length; i++) {
								if (clm >= cols.Length) break;
								if (!int.TryParse(cols[clm++], out tutor_text[i])) break;
							}
						}
					}
					break;
				case "CHAIR":
					// Each non-empty column from index 2 onward is added, in order. Column 1 is
					// only ever used as the current index, never stored.
					for (; clm < cols.Length; clm++) {
						int next = clm + 1;
						Debug.Log("CHAIR " + cols.Length + " " + next);
						if (next < cols.Length) {
							Debug.Log("IDX "+next);
							if (cols[next].Length > 0) {
								Debug.Log(cols[next]);
								chairs.Add(cols[next]);
							}
						}
					}
					break;
				case "HELP_ITEM":
					for (; clm < cols.Length; clm++) {
						int itemIndex = 0;
						if (int.TryParse(cols[clm], out itemIndex)) {
							// Duplicate and non-numeric item ids are dropped; "HELP_ITEM,3,x,3,1"
							// yields [3, 1].
							if (!help_items.Contains(itemIndex)) {
								help_items.Add(itemIndex);
							}
						}
					}
					break;
				default:
					// Any unrecognized key starts a guest line: key, guest1 id, then five foods in
					// columns 2 to 6. A key of "TUTOR" also marks the whole stage as a tutorial.
					GuestWave g = new GuestWave();
					clm = 0;
					g.tutorial_type = cols[clm++];
					if (g.tutorial_type == "TUTOR") {
						tutorial = true;
					}
					g.guest1.guest_id	= int.Parse(cols[clm++]);
					for (int i=0; i<kMaxGuestFood; i++)
					{
						g.guest1.foods[i]	=  cols[clm++];
					}
					// A second guest is read only when the line has more than 9 columns and column
					// 8 is an integer. Its id is at column 8 and its foods at 9 to 13, so column 7
					// is not read.
					if (9 < cols.Length)
					{
						int value;
						int n = 8;
						if (int.TryParse(cols[n], out value))
						{
							g.guest2.guest_id	= int.Parse(cols[n++]);
							for (int i=0; i<kMaxGuestFood; i++)
							{
								g.guest2.foods[i]	= cols[n++];
							}
						}
					}
					guests.Add(g);
					break;
				}
			}
			reader.Close();
			return true;
		}
		
		public bool LoadStageDataV0(int id)
		{
			// Older format: a different resource folder and file name, a counted CHAIR line, and
			// one-based guest ids.
			var resource = Resources.Load<TextAsset>("Stage/Stage_" + id);
			if (resource == null) return false;

			Clear();
			
			var reader = new System.IO.StringReader(resource.text);
			
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				var cols = SplitCsvLine(line);
				int clm = 1;
				switch (cols[0])
				{
				case "MISSION":
					mission = int.Parse(cols[clm++]);
					int.TryParse(cols[clm++], out mission_time);
					break;
				case "STAR":
					break;
				case "GUEST":
					guest = int.Parse(cols[clm++]);
					break;
				case "FIXED_COLOR":
					fixed_color = int.Parse(cols[clm++]) == 0 ? false : true;
					// In this format the FIXED_COLOR line must carry a third column, or indexing
					// it throws.
					if (cols[clm++] == "TUTOR_TEXT") {
						for (int i = 0; i < tutor_text.Length; i++) {
							if (clm >= cols.Length) break;
							if (!int.TryParse(cols[clm++], out tutor_text[i])) break;
						}
					}
					break;
				case "CHAIR":
					// The count column is parsed, but every remaining non-empty column is added
					// regardless of its value.
					int count = int.Parse(cols[clm++]);
					for (; clm < cols.Length; clm++) {
						if (cols[clm].Length > 0) {
							chairs.Add(cols[clm]);
						}
					}
					break;
				default:
					GuestWave g = new GuestWave();
					clm = 0;
					g.tutorial_type = cols[clm++];
					if (g.tutorial_type == "TUTOR") {
						tutorial = true;
					}
					// File ids are one-based here and stored zero-based, so 1 becomes 0.
					g.guest1.guest_id	= int.Parse(cols[clm++]) -1;
					for (int i=0; i<kMaxGuestFood; i++)
					{
						g.guest1.foods[i]	=  cols[clm++];
					}
					int value;
					// Guest2 follows guest1's foods directly at column 7, and is read only if that
					// column parses as an integer.
					if (int.TryParse(cols[clm], out value))
					{
						g.guest2.guest_id	= int.Parse(cols[clm++]) -1;
						for (int i=0; i<kMaxGuestFood; i++)
						{
							g.guest2.foods[i]	= cols[clm++];
						}
					}
					guests.Add(g);
					break;
				}
			}
			reader.Close();
			return true;
		}
		
		private string[] SplitCsvLine(string line)
		{
			// Each match yields one field. An empty field comes from the lookahead branch, and a
			// quoted field loses its outer quotes, though doubled quotes inside stay as two
			// characters. With ExplicitCapture only the named group captures, so Groups[1] is that
			// field.
			return (from Match m in Regex.Matches(line,
			                                      @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
			                                      RegexOptions.ExplicitCapture)
			        select m.Groups[1].Value).ToArray();
		}
	}

	/// <summary>
	/// Reads its values once when the singleton is built; without a readable file the name stays
	/// "unknown" and the code 0.
	/// </summary>
	public class CTFVersion : Singleton<CTFVersion>
	{
		private int version_code;
		private string version_name = "unknown";

		protected CTFVersion() {
			LoadVersionFile();
		}

		public string GetVersionString() {
			return string.Format("Version: {0} ({1})", version_name, version_code);
		}

		public string GetVersionName() { return this.version_name; }
		public int GetVersionCode() { return this.version_code; }

		public void SaveVersionFile(string version_name, int version_code)
		{
			// The file goes under Application.dataPath/Resources, the asset LoadVersionFile reads
			// by the name "version".
			string path = Application.dataPath + "/Resources/version.json";
			string json = string.Format("{{\"version_name\": \"{0}\", \"version_code\": {1}}}", version_name, version_code);

			/// 汎用データ：テキストファイル書き込み
			StreamWriter sw = new StreamWriter(path);
			sw.Write(json);
			sw.Close();

			Debug.Log(json);
		}

		private void LoadVersionFile()
		{
			/// 汎用データ：テキストファイル読み込み
			var resource = Resources.Load<TextAsset>("version");
			if (resource == null) {
				Debug.LogWarning("version.json file doesn't exists");
				return;
			}
			// If parsing yields null, both fields keep their defaults.
			SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(resource.text);
			if (jsonObject != null)
			{
				version_name = jsonObject["version_name"].Value;
				version_code = jsonObject["version_code"].AsInt;
			}
		}
	}
}
