using UnityEngine;

//Do not change ordering of these enums, as the game code requires that things appear in a certain
//order on the panel
public enum InputVisibleContext
{
    /// <summary>
    /// The panel lists contexts in enum order, so reordering changes the on-screen layout.
    /// </summary>
    UtilityAnytime, //these are things that you can always do, regardless of whether you're in a mission
    InGameBasics, //this is about general navigation, confirms, and the like
    InGameSwitching, //this is about switching between different things we have in our inventory and loadouts
    InGameAbilities, //this is about using things

    /// <summary>
    /// CurrentlyHidden sits after the visible groups so that it is not drawn among them.
    /// </summary>
    CurrentlyHidden, //this is a special context we use when we are doing something that normally would show, but we want to hide it temporarily.

    Length
}
