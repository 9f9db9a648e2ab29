/*
 * Lists the systems an entity can carry: standalone weapons and core components, then robot
 * loadouts that pair a weapon with a named bot, then graded computer, propulsion, shield and
 * reactor variants. No member has an explicit value, so each takes its position index. Length
 * therefore equals the member count, 95. Inserting anywhere above Length shifts the number of
 * every member after it.
 */
using UnityEngine;

//If you add or remove from this enum, the list in GameEntity.GetSystemPrefab needs to be updated
public enum EntitySystemType
{
	None,  //this must always be index 0
	LaserRifle,
	MachineGun,
	RocketLauncher,
    PlasmaRifle,
    PlasmaCannon,
    GammaRayLaser,
    DefaultPropulsion,
    SelfDestructDevice,
    DefaultShields,
    DefaultComputer,
    DefaultReactor,
    Dissolver,
    GrenadeLauncher,
    ShadowTorpedoLauncher,
    KineticBurstWeapon,
    Pistol,
    Railgun,
    ChainGun,
    Shotgun,
    Volatizer,
    WeldingLaser,

    //from here down are robot loadouts
    Robot_MachineGun_BlasterMaster,
    Robot_MachineGun_BlasterBot,
    Robot_MachineGun_DumBot,
    Robot_MachineGun_DumBotInvigorated,
    Robot_MachineGun_RecoilBot,
    Robot_MachineGun_SentryBot,
    Robot_MachineGun_Skybot,
    Robot_MachineGun_GalaxyBot,

    Robot_RocketLauncher_BlunderBot, 
    Robot_RocketLauncher_GaffeBot, 
    Robot_RocketLauncher_PantherBot,
    Robot_RocketLauncher_Siege_Tier3, 

    Robot_PlasmaCannon_Siege_Tier1, 
    Robot_PlasmaCannon_Siege_Tier2, 
    Robot_PlasmaCannon_Siege_Tier3,

    Robot_GammaRayLaser_TeslaBot,
    Robot_GammaRayLaser_HunterBot, 
    Robot_GammaRayLaser_ThunderBot, 

    Robot_PlasmaRifle_CannonBot, 

    /// <summary>
    /// Computer, Propulsion, Shields and Reactor each get six entries: three grades (Good, Average,
    /// Poor), each in NonEpic and Epic form.
    /// </summary>
    Computer_Good_NonEpic,
    Computer_Good_Epic,
    Computer_Average_NonEpic,
    Computer_Average_Epic,
    Computer_Poor_NonEpic,
    Computer_Poor_Epic,

    Propulsion_Good_NonEpic,
    Propulsion_Good_Epic,
    Propulsion_Average_NonEpic,
    Propulsion_Average_Epic,
    Propulsion_Poor_NonEpic,
    Propulsion_Poor_Epic,

    Shields_Good_NonEpic,
    Shields_Good_Epic,
    Shields_Average_NonEpic,
    Shields_Average_Epic,
    Shields_Poor_NonEpic,
    Shields_Poor_Epic,

    Reactor_Good_NonEpic,
    Reactor_Good_Epic,
    Reactor_Average_NonEpic,
    Reactor_Average_Epic,
    Reactor_Poor_NonEpic,
    Reactor_Poor_Epic,

    Robot_KineticBurstWeapon_MurderBot,
    Robot_KineticBurstWeapon_RazorBot,
    PlayerTurret_MachineGun,

    //Start more recent loadouts here - I fucked up the ordering on this accidientally
    Robot_BatBot_KineticBurstWeapon,
    Robot_TreadBot_KineticBurstWeapon,
    Robot_PlasmaRifle_BlasterMaster,
    Robot_GammaRayLaser_BlasterBot,
    Robot_Pistol_Leaderbot,
    Robot_Pistol_NotForFiring,
    Robot_Pistol_HideBot,
    Robot_Volatizer_SilenceBot,
    Robot_Volatizer_RaptorBot,
    Robot_PlasmaRifle_WyvernBot,
    Robot_Shotgun_NinjaBot,
    Robot_Dissolver_BodyBot,
    Robot_LaserRifle_TethysBot,
    Robot_LaserRifle_TigerBot,
    Robot_WeldingLaser_ViperBot,
    Robot_LaserRifle_DoomBot,
    Robot_GammaRayLaser_ScorpionBot,
    Robot_Railgun_MantaBot,
    Robot_GrenadeLauncher_DragonBot,
    Robot_ChainGun_DiamondBot,
    Robot_Volatizer_EagleBot,
    Robot_Railgun_ClawBot,
    Robot_Shotgun_StealthBot,
    Robot_ChainGun_ThiefBot,
    Robot_Volatizer_AmmoBot,
    Robot_GammaRayLaser_DeathBot,
    Robot_Shotgun_Leaderbot,

    /// <summary>
    /// With implicit numbering from None at 0, this comes to 95.
    /// </summary>
    Length

}
