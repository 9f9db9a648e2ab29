/*
 * Callback that takes a GameEntity to act on and returns nothing.
 */
using UnityEngine;

public delegate void GameEntityProcessorDelegate( GameEntity Entity );
