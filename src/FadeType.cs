/*
 * Fade options: None, or Top as the only other choice.
 */
using UnityEngine;

public enum FadeType {
	None,
	Top,
}
