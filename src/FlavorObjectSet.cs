/*
 * Named object sets; Length equals the seven sets before it.
 */
using UnityEngine;

public enum FlavorObjectSet
{
	Junk,
	Mainframes,
	TrainingGround,
	TestTubes,
	ScienceLab,
	Armory,
	RobotConstruction,

    Length

}
