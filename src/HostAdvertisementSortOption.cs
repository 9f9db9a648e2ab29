/*
 * Keys for sorting advertised hosts; None is 0 and Length is 8.
 */
using UnityEngine;

public enum HostAdvertisementSortOption
{
    None,
    ServerName,
    NumberOfConnectedPlayers,
    NumberOfPlayerAccounts,
    WorldLevel,
    TurnNumber,
	GameVersion,
    ActionDifficulty,

    Length

}
