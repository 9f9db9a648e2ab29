/*
 * Game result: None, Win or Loss, with None as 0.
 */
using UnityEngine;

public enum GameEndType {
	None,
	Win,
	Loss
}
