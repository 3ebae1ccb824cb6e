/*
 * Animates an HP bar. setHP stores a target value (negatives become 0) and a maximum, and Update
 * moves the displayed value toward the target by 2 each frame, setting the child "hp" x-scale to
 * displayed/max.
 */
using UnityEngine;

public class Hp_control : MonoBehaviour {
	float energy_end;
	float energy_start;
	float max_energy;
	
	void Start () {
		
	}
	
	public void setHP(float energy, float maxEnergy) {
		energy_start = energy;
		
		if(energy_start <= 0)
			energy_start = 0;
		
		max_energy = maxEnergy;
	}
	
	void Update () {
		if(energy_end > energy_start)
		{
			// For example, displayed 50 and target 45 with max 100 gives 48, 46, then 45, so the
			// x-scale goes 0.48, 0.46, 0.45.
			energy_end -= 2;

			if(energy_end < energy_start)
				energy_end = energy_start;

			Vector3 scale = transform.FindChild("hp").transform.localScale;
			scale.x = energy_end / max_energy * 1;
			if(scale.x < 0)
				scale.x = 0;
			transform.FindChild("hp").transform.localScale = scale;
		}
		else if(energy_end < energy_start)
		{
			energy_end += 2;
		
			if(energy_end > energy_start)
				energy_end = energy_start;

			Vector3 scale = transform.FindChild("hp").transform.localScale;
			scale.x = energy_end / max_energy * 1;
			
			if(scale.x < 0)
				scale.x = 0;

			transform.FindChild("hp").transform.localScale = scale;
		}
	}
}
