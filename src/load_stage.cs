/*
 * Reads per-food eating time, making time and price from the Resources text asset
 * Stages/System_Food into arrays indexed by _Food_Type ordinal, one comma-separated line per food
 * starting with its name; the getters read those arrays by index.
 */
using UnityEngine;

public class load_stage : MonoBehaviour {
 
		private static int MAX_FOOD = 40;

		public int GetFoodType( string food_name ){
			for( int i = 0; i < (int)_Food_Type.MAX_FOOD_TYPE; ++i){
				_Food_Type food_type = (_Food_Type)i;
				// An empty name returns 0, the same as the first enum member, so blank lines are
				// skipped along with it; names matching nothing return -1.
				if( food_name == string.Empty){
					return 0;
				}
				if( food_name == food_type.ToString()){
					return i;
				}
			}
			Debug.Log("food BUG "+ food_name);
			return -1;
		}

		private int[]				foodPrice = new int[MAX_FOOD];
		private int[]				foodEatingTime = new int[MAX_FOOD];
		private int[]				foodMakingTime = new int[MAX_FOOD];


		public void loadSystemFood(){

			//read food data
			TextAsset food_asset = (TextAsset) Resources.Load ("Stages/System_Food" );
			if( !food_asset){

				Debug.Log( "System_Food.txt file not found");
				return;
			}
			string[] lines = food_asset.text.Split ("\n"[0]);
			int line_count = lines.Length;
			// A trailing newline leaves an empty last element, which is left out of the count.
			if( lines[lines.Length - 1] == string.Empty ) line_count--;
			for (int i = 0; i < line_count; ++i) {
				
				string[] fields = lines[i].Split (","[0]);
				
				int food_type = GetFoodType( fields[0] );
				// Unknown names and blank lines are skipped, but an index of MAX_FOOD or more stops
				// loading the rest of the file.
				if( food_type <= 0 ) continue;
				if( food_type >= MAX_FOOD){
					Debug.Log("MAX_FOOD overflow... check please");
					return;
				}
				
				// int.Parse throws on a missing or non-numeric field, ending the load.
				foodEatingTime[food_type] = int.Parse( fields[1] );
				foodMakingTime[food_type] = int.Parse( fields[2] );
				foodPrice[food_type] = int.Parse( fields[3] );

			}
		}
		public int GetFoodPrice(_Food_Type type){
			return foodPrice[(int)type];
		}
		public int GetFoodEatingTime(int type){
			return foodEatingTime[type];
		}
		public int GetFoodMakingTime(int type){
			return foodMakingTime[type];
		}

}
