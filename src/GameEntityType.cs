using UnityEngine;

//If you add or remove from this enum, the list in GameEntity.GetSystemPrefab needs to be updated
public enum GameEntityType
{
	/// <summary>
	/// None must stay at 0 so that a zero value means no entity.
	/// </summary>
	None, //this must always be index 0

    //This next group are legacy, and on the historical 1.00 .. 8.9 era
    PlayerChassis_Science1,
    DumBot,
    BlunderBot,
    CannonBot,
    HunterBot,
    SentryBot,

    PlayerChassis_Siege1,
    PlayerChassis_Sniper1,
    PlayerChassis_Assault1,
    PlayerChassis_Brawler1,
    PlayerChassis_Tank1,

    FuelTank,

    PlayerChassis_Science2,
    PlayerChassis_Siege2,
    PlayerChassis_Sniper2,
    PlayerChassis_Assault2,
    PlayerChassis_Brawler2,
    PlayerChassis_Tank2,

    TeslaBot,
    ThunderBot,
    BlasterBot,
    BlasterMaster,
    SkyBot,
    GalaxyBot,
    DoomBot,
    DumBotInvigorated,
    MurderBot,
    RazorBot,
    PlayerTurret,

    //From here down are 9.x-era additions
    ViperBot,
    TethysBot,
    FuelTank2,
    ClawBot,
    BatBot,
    EagleBot,
    NinjaBot,
    TreadBot,
    PantherBot,
    TigerBot,
    ScorpionBot,

    LeaderBot,
    CommandBot,
    MastermindBot,
    WyvernBot,
    RaptorBot,

    DragonBot,
    BombBot,
    EMPBot,
    AvalancheBot,
    HideBot,
    StealthBot,
    SilenceBot,
    RadarBot,
    BodyBot,
    ShieldBot,
    DiamondBot,
    RecoilBot,
    MantaBot,
    ThiefBot,
    AmmoBot,

    GaffeBot,
    DeathBot,
    AbsentmindedLeaderBot,


	/// <summary>
	/// Length is the number of members above it, None included, and fixes the size of the prefab
	/// array.
	/// </summary>
	Length //This must always be the size of the array created for the prefabs
}
