/*
 * Destroys its own game object once more than timeOut seconds have passed since Awake; the default
 * is 2, and Life can replace it.
 */
using UnityEngine;

public class Timer_Destroy : MonoBehaviour
{
	public float lastTime;
	private float timeOut = 2.0f;
	
	void Awake()
	{
		lastTime = Time.time;
	}
	
	public void Life(float life)
	{
		timeOut = life;
	}
	
	void Update()
	{
		if(Time.time > timeOut + lastTime)
		{
			DestroyObject(this.gameObject);
		}
	}
}
