/*
 * Whether a line is continuous or discrete; Continuous is 0.
 */
using UnityEngine;

public enum LineType
{
	Continuous,
	Discrete
}
