/*
 * The flags occupy bits 24, 25 and 26, can be combined with OR, and leave the low 24 bits clear.
 */
using System;
using UnityEngine;

[Flags]
public enum tk2dTileFlags
{
	None = 0x0,
	FlipX = 0x1000000,
	FlipY = 0x2000000,
	Rot90 = 0x4000000
}
