/*
 * Callback that takes a GameEntity and returns a bool verdict on it.
 */
using UnityEngine;

public delegate bool GameEntityEvaluatorDelegate( GameEntity Entity );
