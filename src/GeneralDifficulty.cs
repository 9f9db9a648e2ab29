using UnityEngine;

//When adding to this enum, make sure to give the enum an explicit constant value!
//Otherwise, there's a risk that adding a value on the client versus the server, for instance, would be treated differently for network purposes
public enum GeneralDifficulty
{
	/// <summary>
	/// Explicit values keep each member's number fixed across separately built client and server.
	/// </summary>
	Easy = 0,
	Medium = 1,
	Hard = 2,
	Expert = 3,
    Casual = 4,
    Misery = 5,

	/// <summary>
	/// Length is 6. It takes its value implicitly after Misery = 5.
	/// </summary>
	Length
}
