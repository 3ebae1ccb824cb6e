/*
 * Floating text popup on a tk2dTextMesh. Each setter places the text, commits it and plays a
 * scale-down pop with iTween. printf and scalePrintf arm a timer, so Update squashes the text
 * after 0.5 s and destroys it after 1 s. printfStage turns the timer off, and setHealDamage leaves
 * it unchanged.
 */
using UnityEngine;

public class HP_Text_control : MonoBehaviour {
	tk2dTextMesh textMesh;
	bool timeCheck;
	bool fadeOut;
	public float lastTime;
	
	void Start () {
	}

	/// <summary>
	/// The mesh is fetched in Awake, which runs at instantiation, so the setters can be called
	/// immediately after Instantiate.
	/// </summary>
	void Awake() {
		textMesh = GetComponent<tk2dTextMesh>();
	}

	public void setHealDamage(float number)
	{
		Vector3 unit_scale;
	    unit_scale.x = 1;
	    unit_scale.y = 1;
        unit_scale.z = 1;
		
		gameObject.transform.localScale = unit_scale;
		
		// The cast truncates toward zero: 12.7 shows "12" and -3.9 shows "-3".
		textMesh.text = ((int)number).ToString();
		textMesh.Commit();
		
		gameObject.transform.localScale = new Vector3( 1.0f,1.0f,1f );	
		iTween.ScaleFrom(gameObject, new Vector3( 1.2f,1.2f,1 ), 0.5f);
	}
	

	public void printfStage(float x,float y,string text)
	{
		Vector3 pos;
		pos.x = x;
		pos.y = y;
		pos.z = -1.0f;
		
		gameObject.transform.position = pos;
		
		textMesh.text = text;
		
		textMesh.Commit();
		
		gameObject.transform.localScale = new Vector3( 1.0f,1.0f,1f );
		iTween.ScaleFrom(gameObject, new Vector3( 1.2f,1.2f,1 ), 0.5f);
		
		lastTime = Time.time;
		timeCheck = false;
		fadeOut = false;
	}
	
	public void printf(GameObject combo_bonus,float x,float y,int sameAction,string text)
	{
		float scale = 1.0f;;
		Vector3 pos;
		pos.x = x;
		pos.y = y;
		pos.z = -3.0f;
		
		gameObject.transform.position = pos;
		
		textMesh.text = text;
		
		Vector3 unit_scale;
		unit_scale.x = 1.0f;
		unit_scale.y = 1.0f;
		unit_scale.z = 1.0f;
		
		gameObject.transform.localScale = unit_scale;
		
		textMesh.Commit();
		
		// A sameAction of -1 gives scale 3 (size 1.3) with no combo logo. Values from 0 to 9 give
		// 1 + 0.1n, so 4 gives 1.4. Values of 10 or more are capped at 10 (size 2.0), and the logo
		// moves from x 3.7 to 4.7.
		if(sameAction == -1) {
			scale = 3;
		}

		else {
			if(sameAction >= 10)
			{
				scale = 10;
			}
			else
			{
				scale = sameAction;
			}
			
			Vector3 logo_pos = Vector3.zero;
			logo_pos.y = 0.5f;
			
			if(sameAction >= 10)
			{
				logo_pos.x = 4.7f;
			}
			else
			{
				logo_pos.x = 3.7f;
			}
			
			
			GameObject combo_ = (GameObject)GameObject.Instantiate(combo_bonus);
			
			// The logo is parented to the text, so it scales and is destroyed along with it.
			combo_.transform.parent = gameObject.transform;
			combo_.transform.localPosition = logo_pos;
		}
		
		float newSSize = 1f + scale * (float)0.1;
							
		Vector3 score_scale = new Vector3(newSSize,newSSize,newSSize);
		gameObject.transform.localScale = score_scale;
		// ScaleFrom jumps to 1.2 times the target size and shrinks back to it over 0.35 seconds.
		iTween.ScaleFrom(gameObject, new Vector3(newSSize*(float)1.2,newSSize*(float)1.2,newSSize*1), 0.35f);
		lastTime = Time.time;
		timeCheck = true;
		fadeOut = false;
	}
	
	public void scalePrintf(float x,float y,string text,float scale)
	{
		Vector3 pos;
		pos.x = x;
		pos.y = y;
		pos.z = 1;
		
		gameObject.transform.position = pos;
		
		pos.x = scale;
		pos.y = scale;
		
		gameObject.transform.localScale = pos;
		
		
		textMesh.text = text;
		textMesh.Commit();
		
		gameObject.transform.localScale = new Vector3( 1.0f,1.0f,1f );
		iTween.ScaleFrom(gameObject, new Vector3( 1.2f,1.2f,1 ), 0.5f);
		
		lastTime = Time.time;
		timeCheck = true;
		fadeOut = false;
	}
	
	void Update () {
		if(timeCheck){
			// fadeOut makes the squash start only once. For example, with lastTime 10, the squash
			// begins after 10.5 and the object is destroyed after 11.
			if(lastTime+0.5 < Time.time && fadeOut == false)
			{
				fadeOut = true;
				iTween.ScaleTo( gameObject, new Vector3( 1.0f,0.0f,1f ), 0.15f );
			}
			else if(lastTime+1 < Time.time)
			{	
				Destroy(gameObject);
			}
		}
	}
}
