using UnityEngine;

public class load_stage : MonoBehaviour {
 
		private static int MAX_FOOD = 40;

		/// <summary>
		/// Maps a food name to its _Food_Type index by comparing enum names. An empty string gives
		/// 0 and an unknown name gives -1.
		/// </summary>
		public int GetFoodType( string str ){
			for( int i = 0; i < (int)_Food_Type.MAX_FOOD_TYPE; ++i){
				_Food_Type TempFoodType = (_Food_Type)i;
				if( str == string.Empty){
					return 0;
				}
				if( str == TempFoodType.ToString()){
					return i;
				}
			}
			Debug.Log("food BUG "+ str);
			return -1;
		}

		private int[]				foodPrice = new int[MAX_FOOD];
		private int[]				foodEatingTime = new int[MAX_FOOD];
		private int[]				foodMakingTime = new int[MAX_FOOD];


		public void loadSystemFood(){

			//read food data
			TextAsset txtText = (TextAsset) Resources.Load ("Stages/System_Food" );
			if( !txtText){

				Debug.Log( "System_Food.txt file not found");
				return;
			}
			// One food per line as "name,eatingTime,makingTime,price". The empty element after a
			// trailing newline is dropped.
			string[] base_str = txtText.text.Split ("\n"[0]);
			int base_len = base_str.Length;
			if( base_str[base_str.Length - 1] == string.Empty ) base_len--;
			for (int i = 0; i < base_len; ++i) {
				
				string[] split_str = base_str[i].Split (","[0]);
				
				int temp_int = GetFoodType( split_str[0] );
				// Unknown names and blank lines are skipped, but an index of MAX_FOOD or more stops
				// loading the rest of the file.
				if( temp_int <= 0 ) continue;
				if( temp_int >= MAX_FOOD){
					Debug.Log("MAX_FOOD overflow... check please");
					return;
				}
				
				// int.Parse throws on a non-numeric field, and a line with fewer than four fields
				// throws on the index.
				foodEatingTime[temp_int] = int.Parse( split_str[1] );
				foodMakingTime[temp_int] = int.Parse( split_str[2] );
				foodPrice[temp_int] = int.Parse( split_str[3] );

			}
		}
		/// <summary>
		/// All values read 0 until loadSystemFood has run.
		/// </summary>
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
