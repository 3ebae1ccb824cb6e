/*
 * Drives the tk2dSprite colour of up to 30 objects at a time from a fixed slot table.
 * SetTweenColor restarts the slot already tracking an object or claims a free one, recursing into
 * direct children that have a tk2dSprite so each gets its own slot, and returns the parent's slot
 * or -1. Each frame Update samples Time.time and UpdateTweenColor computes and writes every active
 * slot's colour, freeing slots whose tween ended or whose object is gone. Start fills the table,
 * so tweens can only be set after it runs.
 */
using UnityEngine;
public class Tween_Color : MonoBehaviour {
	private class Color_Class{
		public bool exist;
		/// <summary>
		/// Direction of a COLOR_PINGPONG half-cycle: true ramps from fromColor toward white, false
		/// back.
		/// </summary>
		public bool ping;
		public Color fromColor;
		public _Tween_Color_Type tweenType;
		/// <summary>
		/// Time the tween, or its current ping-pong half, began; compared with currentTime.
		/// </summary>
		public float startMakingTime;
		/// <summary>
		/// Length of the tween, or of each ping-pong half, in seconds.
		/// </summary>
		public float delayTime;
		public GameObject addressGameObject;
	}
	private Color_Class[]	colorTween = new Color_Class[MAX_COLOR_TWEEN];
	/// <summary>
	/// Static initializers run before instance ones, so colorTween is created with 30 entries.
	/// </summary>
	private static int MAX_COLOR_TWEEN = 30;
	private float 	currentTime;
	public void StopTweenColor( int index){
		// No range check: the -1 returned when the table is full would throw here.
		if( colorTween[index].exist){
			colorTween[index].exist = false;
			colorTween[index].addressGameObject.GetComponent<tk2dSprite>().color = Color.white;
		}
	}
	public int SetTweenColor( GameObject colorObject, Color fromColor, _Tween_Color_Type tweenType, float delayTime ){

		//memory finded ... so update colorTween
		for( int i = 0; i < MAX_COLOR_TWEEN; ++i){
			// An object already tweening keeps its slot and restarts from now with the new
			// settings.
			if( colorTween[i].exist && 
				colorObject == colorTween[i].addressGameObject){
				colorTween[i].fromColor = fromColor;
				colorTween[i].tweenType = tweenType;
				if( colorTween[i].tweenType == _Tween_Color_Type.COLOR_PINGPONG){
					colorTween[i].ping = true;
				}
				else{
					colorTween[i].ping = false;
				}

				colorTween[i].startMakingTime = currentTime;
				colorTween[i].delayTime = delayTime;


				// Only children with their own tk2dSprite are followed, so deeper descendants are
				// reached through them; their slot indices are not returned.
				if( colorObject.transform.childCount > 0 ){
					for( int j = 0; j < colorObject.transform.childCount ; ++j ){
						GameObject addressChildGameObject = colorObject.transform.GetChild(j).gameObject;
						if( addressChildGameObject.GetComponent<tk2dSprite>()){
							SetTweenColor( addressChildGameObject, fromColor,
							               tweenType, delayTime );
						}
					}
				}

				return i;

			}
		}

		//find default slot
		for( int i = 0; i < MAX_COLOR_TWEEN; ++i){
			if( !colorTween[i].exist ){
				colorTween[i].exist = true;
				colorTween[i].fromColor = fromColor;
				colorTween[i].tweenType = tweenType;

				if( colorTween[i].tweenType == _Tween_Color_Type.COLOR_PINGPONG){
					colorTween[i].ping = true;
				}
				else{
					colorTween[i].ping = false;
				}

				colorTween[i].startMakingTime = currentTime;
				colorTween[i].delayTime = delayTime;
				colorTween[i].addressGameObject = colorObject;


				if( colorObject.transform.childCount > 0 ){
					for( int j = 0; j < colorObject.transform.childCount ; ++j ){
						GameObject addressChildGameObject = colorObject.transform.GetChild(j).gameObject;
						if( addressChildGameObject.GetComponent<tk2dSprite>()){
							SetTweenColor( addressChildGameObject, fromColor,
							               tweenType, delayTime );
						}
					}
				}
				return i;
			}
		}	

		//no space
		Debug.Log( "Overflow Max Tween Color Size : " + MAX_COLOR_TWEEN );
		return -1;
	}
	public void UpdateTweenColor(){
		//main update loop
		for( int i = 0; i < MAX_COLOR_TWEEN; ++i){
			if( colorTween[i].exist){
				Color newColor = Color.white;
				// A destroyed object tests false in Unity, which frees the slot.
				if( colorTween[i].addressGameObject){
				}
				else{
					colorTween[i].exist = false;
					continue;
				}
				switch( colorTween[i].tweenType ){
				// COLOR_SET writes fromColor once and frees the slot the same frame.
				case _Tween_Color_Type.COLOR_SET:
					newColor = colorTween[i].fromColor;
					colorTween[i].exist = false;
					break;
				case _Tween_Color_Type.COLOR_LINEAR:
					// Each channel below 1 ramps linearly to 1 over delayTime; channels already at
					// 1 keep white's 1. E.g. r 0.2, delay 2, 1 s in: 0.2 + 0.8/2*1 = 0.6. On
					// expiry the slot is freed without another write.
					if( colorTween[i].startMakingTime + colorTween[i].delayTime < currentTime ){
						colorTween[i].exist = false;
						continue;
					}
					if( colorTween[i].fromColor.a != 1.0f ){
						newColor.a = colorTween[i].fromColor.a + (1.0f - colorTween[i].fromColor.a) 
							/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
					}
					if( colorTween[i].fromColor.r != 1.0f ){
						newColor.r = colorTween[i].fromColor.r + (1.0f - colorTween[i].fromColor.r) 
							/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
					}
					if( colorTween[i].fromColor.g != 1.0f ){
						newColor.g = colorTween[i].fromColor.g + (1.0f - colorTween[i].fromColor.g) 
							/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
					}
					if( colorTween[i].fromColor.b != 1.0f ){
						newColor.b = colorTween[i].fromColor.b + (1.0f - colorTween[i].fromColor.b) 
							/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
					}
					break;
				case _Tween_Color_Type.COLOR_FADEOUT:
					// Channels start at 1 and fall by fromColor/delayTime per second: 1 s in, with
					// from.a 1 and delay 2, alpha is 0.5. At the end alpha 0 is written over
					// white.
					if( colorTween[i].startMakingTime + colorTween[i].delayTime < currentTime ){
						newColor.a = 0.0f;
						colorTween[i].addressGameObject.GetComponent<tk2dSprite>().color = newColor;
						colorTween[i].exist = false;
						continue;
					}
					newColor.a = 1.0f - colorTween[i].fromColor.a/colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
					newColor.r = 1.0f - colorTween[i].fromColor.r/colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
					newColor.g = 1.0f - colorTween[i].fromColor.g/colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
					newColor.b = 1.0f - colorTween[i].fromColor.b/colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
					break;	
				case _Tween_Color_Type.COLOR_FADEIN:
					// Only alpha ramps from fromColor.a to 1; r, g and b stay white.
					if( colorTween[i].startMakingTime + colorTween[i].delayTime < currentTime ){
						newColor.a = 1.0f;
						colorTween[i].addressGameObject.GetComponent<tk2dSprite>().color = newColor;
						colorTween[i].exist = false;
						continue;
					}
					newColor.a = colorTween[i].fromColor.a + (1.0f - colorTween[i].fromColor.a) 
						/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
					break;	
				case _Tween_Color_Type.COLOR_PINGPONG:
					// Each expired half-cycle advances the start by one delayTime and flips
					// direction, so the colour bounces between fromColor and white. E.g. from.a
					// 0.4, delay 1: 0.5 s into ping gives 0.7, and 0.5 s into pong gives 1 -
					// 0.6*0.5 = 0.7.
					if( colorTween[i].startMakingTime + colorTween[i].delayTime < currentTime ){
						colorTween[i].startMakingTime += colorTween[i].delayTime;
						colorTween[i].ping = !colorTween[i].ping;
					}
					if( colorTween[i].ping){
						if( colorTween[i].fromColor.a != 1.0f ){
						newColor.a = colorTween[i].fromColor.a + (1.0f - colorTween[i].fromColor.a) 
							/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
						}
						if( colorTween[i].fromColor.r != 1.0f ){
							newColor.r = colorTween[i].fromColor.r + (1.0f - colorTween[i].fromColor.r) 
								/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
						}
						if( colorTween[i].fromColor.g != 1.0f ){
							newColor.g = colorTween[i].fromColor.g + (1.0f - colorTween[i].fromColor.g) 
								/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
						}
						if( colorTween[i].fromColor.b != 1.0f ){
							newColor.b = colorTween[i].fromColor.b + (1.0f - colorTween[i].fromColor.b) 
								/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
						}
					}else{
						if( colorTween[i].fromColor.a != 1.0f ){
							newColor.a = 1.0f - (1.0f - colorTween[i].fromColor.a) 
								/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
						}
						if( colorTween[i].fromColor.r != 1.0f ){
							newColor.r = 1.0f - (1.0f - colorTween[i].fromColor.r) 
								/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
						}
						if( colorTween[i].fromColor.g != 1.0f ){
							newColor.g = 1.0f - (1.0f - colorTween[i].fromColor.g) 
								/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
						}
						if( colorTween[i].fromColor.b != 1.0f ){
							newColor.b = 1.0f - (1.0f - colorTween[i].fromColor.b) 
								/ colorTween[i].delayTime * (currentTime - colorTween[i].startMakingTime);
						}
					}

					break;
				}
				colorTween[i].addressGameObject.GetComponent<tk2dSprite>().color = newColor;
			}

		}		
	}
	// Use this for initialization
	void Start () {
		// Fills every slot; SetTweenColor or StopTweenColor before this would dereference a null
		// slot.
		for( int i = 0; i < MAX_COLOR_TWEEN; ++i){
			colorTween[i] = new Color_Class();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Sampled once per frame so all slots step with the same time.
		currentTime = Time.time;
		UpdateTweenColor();
	}
}
