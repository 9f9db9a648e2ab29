/*
 * Lists expansions, with None first, plus their install status; Expansion.Length is 2.
 */
using UnityEngine;

public enum Expansion
{
	None,
    ExtracurricularDestruction,
	
	Length
	
}
public enum ExpansionsStatus
{
	Missing,
	Installed	
}
