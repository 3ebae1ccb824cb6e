/// <summary>
/// Static depth values for field layers, plus a per-instance table x.
/// </summary>
public class Map_Info {
	public static float field_character_z = 15.0f;
	public static float field_base_z = 30.0f;
	public static float field_sprite_z = 19.0f;
	public static float field_front_z = 5.0f;
	
	public float table_x;
}
