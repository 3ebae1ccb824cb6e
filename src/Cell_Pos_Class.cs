/*
 * Plain holder for a cell's start corner, size and center coordinates.
 */
using UnityEngine;
using CookingTaskForce;

public class Cell_Pos_Class
{
	public float sx;
	public float sy;
	public float width;
	public float height;
	public float center_x;
	public float center_y;
}
