using UnityEngine;

//Do not change ordering of the basic contexts at index 0 and so on down, as we fall back to them and just increment
//the number we feed in from outside...also, see: InputDataHelper.DetermineKeyBindsRelatedToContextsAndRelationship
public enum InputContext
{
	/// <summary>
	/// Contexts are numbered in order from 0. Lookups fall back to a base context and increment the
	/// index, so reordering these changes which contexts are reached.
	/// </summary>
	UtilityAnytime, //incidental stuff that's always running, like the turn timer or our favorite message log
	InGame, //the main game is running
    InGameEvenWhileOnKeyboardNavigableMenu, //things like the message log that you want to toggle no matter what your focus is
	OnKeyboardNavigableMenu, //there's one of those pop-up things we can use the keyboard with
    InGameOrOnMultiplayerServer, //the main game is running, or we're on a host server waiting for everyone to be ready

	/// <summary>
	/// Length is 5. It is one past the last valid context and must never be used as a context.
	/// </summary>
	Length //this is an invalid state, so this is really the max index
}
