/*
 * Directions in clockwise order from North at 0; Length is 4.
 */
using UnityEngine;

public enum FourDirection {
	North,
	East,
	South,
	West,

	Length
}
