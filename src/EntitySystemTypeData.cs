/*
 * Builds one stat record per entity system type: weapons, the self-destruct device, propulsion,
 * shields, computers and reactors. Initialize runs once. It creates the shared projectile
 * animators, then constructs a record for every enum value from LaserRifle up to the table size
 * and stores each one in the static Lookup table at its enum index. Each constructor switches on
 * the type and folds robot and tier variants onto a base type. That base type supplies the shared
 * sounds, module slots, localized text and asset paths, and an inner switch then overrides the
 * numeric stats per variant. After the switch, weapon stats are checked and only logged, then text
 * is read and icons are loaded, which PreloadAllImages can later force to load.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance describes one EntitySystemType. Within this class, its fields are written only
/// while the constructor runs, including the private particle helper it calls; the other methods
/// only read them.
/// </summary>
public class EntitySystemTypeData
{
    /// <summary>
    /// The exact enum value this record was built for, which may be a robot or tier variant. Text
    /// and icon paths use the base type that the constructor resolves into usedType instead.
    /// </summary>
    public EntitySystemType Type;
    /// <summary>
    /// Every handled case in the constructor assigns this. The None/Length early return skips it,
    /// so those records keep the enum's default value. GetIsWeapon, the stat checks and portrait
    /// loading all branch on it.
    /// </summary>
    public EntitySystemCategory Category;
    /// <summary>
    /// Indexed by (int)EntitySystemType, one slot per value before Length. Initialize fills
    /// entries from LaserRifle on.
    /// </summary>
    public static EntitySystemTypeData[] Lookup = new EntitySystemTypeData[(int)EntitySystemType.Length];
    /// <summary>
    /// Looked up by base type, so every variant of one family shares a name and description. Left
    /// null on the None/Length early return.
    /// </summary>
    public string Name;
    public string Description;

    /// <summary>
    /// Loaded only for Weapon records whose case leaves asset loading on; null for every other
    /// record.
    /// </summary>
    public GameImage Portrait;
    /// <summary>
    /// The three icons share one base path plus an optional suffix. They stay null when the
    /// constructor turns asset loading off, as SelfDestructDevice and each non-weapon group do.
    /// </summary>
    public GameImage Icon;
    public GameImage Icon_Unselected;
    public GameImage Icon_Disabled;
    /// <summary>
    /// Only the LaserRifle, GammaRayLaser and WeldingLaser groups assign a beam image; every other
    /// record leaves it null.
    /// </summary>
    public GameImage RangedAttackBeam;

    /// <summary>
    /// Created once by Initialize and shared by reference. For example, every rocket variant's
    /// RangedAttackAnimator points at the same animRocket instance, so anything done to one
    /// animator shows in all records that use it.
    /// </summary>
    public static OtherAnimator animPistol;
    public static OtherAnimator animMachinegun;
    public static OtherAnimator animVolatizer;
    public static OtherAnimator animDissolver;
    public static OtherAnimator animGrenade;
    public static OtherAnimator animKineticBurst;
    public static OtherAnimator animShotgun;
    public static OtherAnimator animPlasmaCannon;
    public static OtherAnimator animPlasmaRifle;
    public static OtherAnimator animRailgun;
    public static OtherAnimator animRocket;
    public static OtherAnimator animChaingun;
    public static OtherAnimator animShadowTorpedo;

    /// <summary>
    /// Set to true before any animator or record is built, so a second call to Initialize returns
    /// at once. If construction throws part way, the flag is already true, and later calls will not
    /// retry.
    /// </summary>
    private static bool HasInitialized = false;
    /// <summary>
    /// Set only by the rocket, plasma rifle, plasma cannon, dissolver, grenade, shadow torpedo,
    /// volatizer and self-destruct cases.
    /// </summary>
    public bool CanAttackBeMirrored = false;
    /// <summary>
    /// Null unless a weapon case assigns it; the constructor assigns every record a one-entry
    /// hit-sound array before its switch.
    /// </summary>
    public string[] SoundEffectsToPlayOnAttack = null;
    public string[] SoundEffectsToPlayOnAttackSecondary = null;
    public string[] SoundEffectsToPlayOnAttackHit = null;
    /// <summary>
    /// Keeps ShotHit unless a family picks another particle pattern; rockets, plasma, dissolver,
    /// grenade, shadow torpedo, volatizer and self-destruct do.
    /// </summary>
    public ParticlePattern ExplosionOnShotHit = ParticlePattern.ShotHit;
    /// <summary>
    /// Stays 1 unless a family sets it. Railgun and WeldingLaser variants multiply their family
    /// value: Railgun's 6 becomes 3 for MantaBot, and WeldingLaser's 0.8 becomes 0.32 for ViperBot.
    /// </summary>
    public float PlaybackSpeed = 1f;
    /// <summary>
    /// For these three stats, -1 means not set. After the switch, the constructor logs any weapon
    /// that still holds -1 in AttackPower, AttackRange or MaxAmmoCapacity, but it does not throw,
    /// so the record still reaches Lookup.
    /// </summary>
    public int AttackPower = -1;
    public int AttackRange = -1;
    /// <summary>
    /// Stays None for the laser, machine gun, gamma ray, shadow torpedo, kinetic burst, pistol,
    /// railgun and chain gun families, whose splash distance then also stays -1.
    /// </summary>
    public AOEType AreaOfEffect_Type = AOEType.None;
    /// <summary>
    /// SelfDestructDevice copies this value into AttackRange, so there the two values always match.
    /// </summary>
    public int AreaOfEffect_SplashDamageDistance = -1;
    public bool AreaOfEffect_CanDamageFriends = false;
    public int MaxAmmoCapacity = -1;
    /// <summary>
    /// A percent that stays 0 unless a case sets it. Only a few robot variants set it, each to 10.
    /// </summary>
    public int PercentChanceOfSystemDamageOnHit = 0;
    /// <summary>
    /// Set only by the propulsion, shields, computer and reactor groups; every weapon keeps false.
    /// </summary>
    public bool IsImmuneToSystemDamage = false;
    /// <summary>
    /// Only the base GammaRayLaser and all three chain gun types set this flag.
    /// </summary>
    public bool ShootsForFreeOnEvenNumberedAmmo = false;
    public bool ShootsForFree = false;
    /// <summary>
    /// Only the base Pistol sets Cooldown (to 3), and only Robot_GammaRayLaser_BlasterBot sets
    /// InitialCooldown (to 3). All others keep 0.
    /// </summary>
    public int Cooldown = 0;
    public int InitialCooldown = 0;
    public bool IsShadowWeapon = false;
    /// <summary>
    /// The list reference is readonly and the list is filled in place. Each record owns its own
    /// list, so adding to one record's list never touches another's. Only the base Pistol adds an
    /// effect here.
    /// </summary>
    public readonly List<ModuleEffect> OnHit_ApplyToTarget = new List<ModuleEffect>();
    /// <summary>
    /// Only reactor records assign this; every other record keeps 0.
    /// </summary>
    public int BasePowerBalance = 0;
    /// <summary>
    /// The constructor overwrites this with animPistol before its switch. It is therefore null only
    /// if a record is built before Initialize has created the animators.
    /// </summary>
    public OtherAnimator RangedAttackAnimator = null;
    public bool WaveAroundRangedAttackBeam = false;
    /// <summary>
    /// Readonly and filled in place by the constructor. Each weapon family that adds slots adds
    /// three; the tiered non-weapon groups add one to five. SelfDestructDevice and the None/Length
    /// records add none.
    /// </summary>
    public readonly List<SystemModuleSlot> ModuleSlots = new List<SystemModuleSlot>();
    /// <summary>
    /// Both lists stay null unless the shotgun family's call to the particle helper finds its
    /// pattern data. In that case they reference that data's own lists, not copies.
    /// </summary>
    public List<NonSimEffectSpawningProfile> Shot_PerFrameNonSimEffectSpawningProfiles = null;
    public List<NonSimEffectSpawningProfile> Shot_OnDeathNonSimEffectSpawningProfiles = null;
    /// <summary>
    /// Only SelfDestructDevice sets this.
    /// </summary>
    public bool TriggersOnDeath = false;

    /// <summary>
    /// Builds a record in three phases. First, a switch assigns family-wide values, then an inner
    /// switch applies per-variant overrides. Second, a check pass only logs. Third, localized text
    /// is read and icons are loaded by base type. It needs Initialize's animators and a live
    /// Game.Instance, because it loads images during construction. Any type with no case throws.
    /// </summary>
    public EntitySystemTypeData(EntitySystemType Type)
    {
        this.Type = Type;
        // usedType starts as the requested type, and each family case rewrites it to its base
        // type; it keys the text lookups and icon paths. Example: Robot_LaserRifle_DoomBot
        // resolves to LaserRifle, so its name key is EntitySystem_Name_LaserRifle.
        // SelfDestructDevice never rewrites it and keeps its own name.
        EntitySystemType usedType = this.Type;
        // Families with their own animator overwrite this in their case. LaserRifle,
        // GammaRayLaser, Pistol, WeldingLaser, SelfDestructDevice and every non-weapon record keep
        // this value.
        this.RangedAttackAnimator = animPistol; //default

        // Turned off by SelfDestructDevice and the four non-weapon groups. Those records then get
        // no icons and no portrait, and PreloadAllImages skips their null images.
        bool ShouldLoadAsset = true;
        // Assigned before the switch, so even the None and Length records, which return early,
        // carry this hit sound.
        this.SoundEffectsToPlayOnAttackHit = new string[] {
            "ShotHit"
        };
        switch (this.Type)
        {
            case EntitySystemType.None:
            case EntitySystemType.Length:
                // Returns before the checks, text lookup and asset loading. Name, Description and
                // Category stay unset, and no module slots are added.
                return; //don't bother
            case EntitySystemType.LaserRifle:
            case EntitySystemType.Robot_LaserRifle_TethysBot:
            case EntitySystemType.Robot_LaserRifle_TigerBot:
            case EntitySystemType.Robot_LaserRifle_DoomBot:
                usedType = EntitySystemType.LaserRifle;
                Category = EntitySystemCategory.Weapon;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.EnergyWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "LaserRifle" };
                // The laser family draws this beam image and keeps the default animPistol as its
                // animator.
                this.RangedAttackBeam = Game.Instance.LoadImage("Projectiles/LaserRifle", 64, CompressionType.None, TextureWrapMode.Clamp, true);
                // Each variant replaces the whole power, range and ammo triple. The plain
                // LaserRifle falls to default: power 180, range 8 and ammo 35.
                switch (this.Type)
                {
                    case EntitySystemType.Robot_LaserRifle_TethysBot:
                        AttackPower = 180;
                        AttackRange = 7;
                        MaxAmmoCapacity = 50;
                        PercentChanceOfSystemDamageOnHit = 10;
                        break;
                    case EntitySystemType.Robot_LaserRifle_TigerBot:
                        AttackPower = 140;
                        AttackRange = 4;
                        MaxAmmoCapacity = 99;
                        break;
                    case EntitySystemType.Robot_LaserRifle_DoomBot:
                        AttackPower = 90;
                        AttackRange = 7;
                        MaxAmmoCapacity = 20;
                        break;
                    default:
                        this.AttackPower = 180;
                        this.AttackRange = 8;
                        this.MaxAmmoCapacity = 35;
                        break;
                }


                break;
            case EntitySystemType.MachineGun:
            case EntitySystemType.Robot_MachineGun_BlasterMaster:
            case EntitySystemType.Robot_MachineGun_BlasterBot:
            case EntitySystemType.Robot_MachineGun_DumBot:
            case EntitySystemType.Robot_MachineGun_DumBotInvigorated:
            case EntitySystemType.Robot_MachineGun_RecoilBot:
            case EntitySystemType.Robot_MachineGun_SentryBot:
            case EntitySystemType.Robot_MachineGun_Skybot:
            case EntitySystemType.Robot_MachineGun_GalaxyBot:
            case EntitySystemType.PlayerTurret_MachineGun:
                // All ten cases share the machine gun sounds, animator and slots. The inner switch
                // names every one of them, so no variant is left at the -1 stat values.
                usedType = EntitySystemType.MachineGun;
                Category = EntitySystemCategory.Weapon;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.ProjectileWeapons));}
                // Two primary attack sound names, plus two shell casing names played as the
                // secondary attack sound.
                this.SoundEffectsToPlayOnAttack = new string[] { "MachineGun", "RobotMachineGun" };
                this.SoundEffectsToPlayOnAttackSecondary = new string[] { "ShellCasing", "ShellCasing2" };
                RangedAttackAnimator = animMachinegun;


                // Example: DumBot ends with power 10, range 4 and ammo 10; PlayerTurret_MachineGun
                // ends with 150, 6 and 10.
                switch (this.Type)
                {
                    case EntitySystemType.MachineGun:
                        this.AttackPower = 120;
                        this.AttackRange = 6;
                        this.MaxAmmoCapacity = 55;
                        break;
                    case EntitySystemType.PlayerTurret_MachineGun:
                        this.AttackPower = 150;
                        this.AttackRange = 6;
                        this.MaxAmmoCapacity = 10;
                        break;
                    case EntitySystemType.Robot_MachineGun_DumBot:
                        this.AttackPower = 10;
                        this.AttackRange = 4;
                        this.MaxAmmoCapacity = 10;
                        break;
                    case EntitySystemType.Robot_MachineGun_DumBotInvigorated:
                        this.AttackPower = 20;
                        this.AttackRange = 5;
                        this.MaxAmmoCapacity = 20;
                        break;
                    case EntitySystemType.Robot_MachineGun_BlasterBot:
                        this.AttackPower = 30;
                        this.AttackRange = 5;
                        this.MaxAmmoCapacity = 20;
                        break;
                    case EntitySystemType.Robot_MachineGun_BlasterMaster:
                        this.AttackPower = 10;
                        this.AttackRange = 4;
                        this.MaxAmmoCapacity = 10;
                        break;
                    case EntitySystemType.Robot_MachineGun_RecoilBot:
                        this.AttackPower = 20;
                        this.AttackRange = 4;
                        this.MaxAmmoCapacity = 10;
                        break;
                    case EntitySystemType.Robot_MachineGun_SentryBot:
                        this.AttackPower = 10;
                        this.AttackRange = 6;
                        this.MaxAmmoCapacity = 10;
                        break;
                    case EntitySystemType.Robot_MachineGun_Skybot:
                        this.AttackPower = 5;
                        this.AttackRange = 6;
                        this.MaxAmmoCapacity = 40;
                        break;
                    case EntitySystemType.Robot_MachineGun_GalaxyBot:
                        this.AttackPower = 30;
                        this.AttackRange = 3;
                        this.MaxAmmoCapacity = 3;
                        break;
                }
                break;
            case EntitySystemType.RocketLauncher:
            case EntitySystemType.Robot_RocketLauncher_BlunderBot:
            case EntitySystemType.Robot_RocketLauncher_GaffeBot:
            case EntitySystemType.Robot_RocketLauncher_PantherBot:
            case EntitySystemType.Robot_RocketLauncher_Siege_Tier3:
                // Rockets splash radially and can damage friendly units. Every variant sets its
                // own splash distance in the inner switch, from 1 for GaffeBot to 3 for
                // PantherBot.
                usedType = EntitySystemType.RocketLauncher;
                Category = EntitySystemCategory.Weapon;
                AreaOfEffect_CanDamageFriends = true;
                CanAttackBeMirrored = true;
                ExplosionOnShotHit = ParticlePattern.BigGreenExplosiveHit;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.AreaOfEffectWeapons | SystemModuleCategory.ProjectileWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "RocketLauncher" };
                AreaOfEffect_Type = AOEType.Radial;
                RangedAttackAnimator = animRocket;
                // The default branch comes first, but a C# switch matches by value, so each listed
                // variant still takes its own case. Only the plain RocketLauncher gets 1000 power,
                // range 9, ammo 7 and splash 2.
                switch (this.Type)
                {
                    default:
                        this.AttackPower = 1000;
                        this.AttackRange = 9;
                        this.MaxAmmoCapacity = 7;
                        this.AreaOfEffect_SplashDamageDistance = 2;
                        break;
                    case EntitySystemType.Robot_RocketLauncher_BlunderBot:
                        this.AttackPower = 500;
                        this.AttackRange = 6;
                        this.MaxAmmoCapacity = 2;
                        this.AreaOfEffect_SplashDamageDistance = 2;
                        break;
                    case EntitySystemType.Robot_RocketLauncher_GaffeBot:
                        this.AttackPower = 500;
                        this.AttackRange = 6;
                        this.MaxAmmoCapacity = 4;
                        this.AreaOfEffect_SplashDamageDistance = 1;
                        break;
                    case EntitySystemType.Robot_RocketLauncher_PantherBot:
                        this.AttackPower = 500;
                        this.AttackRange = 1;
                        this.MaxAmmoCapacity = 2;
                        this.AreaOfEffect_SplashDamageDistance = 3;
                        break;
                    case EntitySystemType.Robot_RocketLauncher_Siege_Tier3:
                        this.AttackPower = 500;
                        this.AttackRange = 4;
                        this.MaxAmmoCapacity = 3;
                        this.AreaOfEffect_SplashDamageDistance = 2;
                        break;
                }

                break;
            case EntitySystemType.PlasmaRifle:
            case EntitySystemType.Robot_PlasmaRifle_CannonBot:
            case EntitySystemType.Robot_PlasmaRifle_BlasterMaster:
            case EntitySystemType.Robot_PlasmaRifle_WyvernBot:
                // The base PlasmaRifle takes the default branch: Radial splash 3 with 1000 power
                // and only 3 ammo. Each listed robot variant switches to Diagonal splash 1 at 100
                // or 200 power.
                usedType = EntitySystemType.PlasmaRifle;
                Category = EntitySystemCategory.Weapon;
                AreaOfEffect_CanDamageFriends = true;
                CanAttackBeMirrored = true;
                ExplosionOnShotHit = ParticlePattern.MiddleBlueExplosiveHit;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.AreaOfEffectWeapons | SystemModuleCategory.EnergyWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "PlasmaRifle" };
                RangedAttackAnimator = animPlasmaRifle;
                switch (this.Type)
                {
                    case EntitySystemType.Robot_PlasmaRifle_BlasterMaster:
                        this.AttackPower = 100;
                        this.AttackRange = 5;
                        this.MaxAmmoCapacity = 2;
                        AreaOfEffect_Type = AOEType.Diagonal;
                        AreaOfEffect_SplashDamageDistance = 1;
                        break;
                    case EntitySystemType.Robot_PlasmaRifle_CannonBot:
                        AttackPower = 100;
                        AttackRange = 5;
                        MaxAmmoCapacity = 10;
                        AreaOfEffect_Type = AOEType.Diagonal;
                        AreaOfEffect_SplashDamageDistance = 1;
                        break;
                    case EntitySystemType.Robot_PlasmaRifle_WyvernBot:
                        AttackPower = 200;
                        AttackRange = 7;
                        MaxAmmoCapacity = 15;
                        AreaOfEffect_Type = AOEType.Diagonal;
                        AreaOfEffect_SplashDamageDistance = 1;
                        break;
                    default:
                        AttackPower = 1000;
                        AttackRange = 8;
                        MaxAmmoCapacity = 3;
                        AreaOfEffect_Type = AOEType.Radial;
                        AreaOfEffect_SplashDamageDistance = 3;
                        break;
                }
                break;
            case EntitySystemType.PlasmaCannon:
            case EntitySystemType.Robot_PlasmaCannon_Siege_Tier1:
            case EntitySystemType.Robot_PlasmaCannon_Siege_Tier2:
            case EntitySystemType.Robot_PlasmaCannon_Siege_Tier3:
                // The three siege tiers share one case with identical stats: power 1000, range 6,
                // splash 3 and a single shot. The base cannon also holds one shot, at power 2000,
                // range 13 and splash 6.
                usedType = EntitySystemType.PlasmaCannon;
                Category = EntitySystemCategory.Weapon;
                AreaOfEffect_CanDamageFriends = true;
                CanAttackBeMirrored = true;
                ExplosionOnShotHit = ParticlePattern.BigBlueExplosiveHit;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.AreaOfEffectWeapons | SystemModuleCategory.EnergyWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "PlasmaCannon" };
                AreaOfEffect_Type = AOEType.Radial;
                RangedAttackAnimator = animPlasmaCannon;

                switch (this.Type)
                {
                    default:
                        this.AttackPower = 2000;
                        this.AttackRange = 13;
                        this.MaxAmmoCapacity = 1;
                        this.AreaOfEffect_SplashDamageDistance = 6;
                        break;
                    case EntitySystemType.Robot_PlasmaCannon_Siege_Tier1:
                    case EntitySystemType.Robot_PlasmaCannon_Siege_Tier2:
                    case EntitySystemType.Robot_PlasmaCannon_Siege_Tier3:
                        AttackPower = 1000;
                        AttackRange = 6;
                        MaxAmmoCapacity = 1;
                        AreaOfEffect_SplashDamageDistance = 3;
                        break;
                }
                break;
            case EntitySystemType.GammaRayLaser:
            case EntitySystemType.Robot_GammaRayLaser_TeslaBot:
            case EntitySystemType.Robot_GammaRayLaser_HunterBot:
            case EntitySystemType.Robot_GammaRayLaser_ThunderBot:
            case EntitySystemType.Robot_GammaRayLaser_BlasterBot:
            case EntitySystemType.Robot_GammaRayLaser_ScorpionBot:
            case EntitySystemType.Robot_GammaRayLaser_DeathBot:
                // Gamma ray weapons draw a beam image, so they keep the default animPistol
                // animator like the laser family.
                usedType = EntitySystemType.GammaRayLaser;
                Category = EntitySystemCategory.Weapon;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.EnergyWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "GammaRayLaser" };
                RangedAttackBeam = Game.Instance.LoadImage("Projectiles/GammaRayLaser", 1024, CompressionType.None, TextureWrapMode.Clamp, true);

                // Every robot variant halves PlaybackSpeed to 0.5, while the base GammaRayLaser
                // keeps 1 and alone sets ShootsForFreeOnEvenNumberedAmmo. Among them, BlasterBot
                // alone sets InitialCooldown 3; its Cooldown stays 0.
                switch (this.Type)
                {
                    case EntitySystemType.Robot_GammaRayLaser_TeslaBot:
                        AttackPower = 25;
                        AttackRange = 20;
                        MaxAmmoCapacity = 3;
                        PlaybackSpeed = 0.5f;
                        break;
                    case EntitySystemType.Robot_GammaRayLaser_HunterBot:
                        AttackPower = 20;
                        AttackRange = 12;
                        MaxAmmoCapacity = 5;
                        PlaybackSpeed = 0.5f;
                        break;
                    case EntitySystemType.Robot_GammaRayLaser_DeathBot:
                        AttackPower = 80;
                        AttackRange = 14;
                        MaxAmmoCapacity = 5;
                        PlaybackSpeed = 0.5f;
                        break;
                    case EntitySystemType.Robot_GammaRayLaser_ThunderBot:
                        AttackPower = 35;
                        AttackRange = 8;
                        MaxAmmoCapacity = 40;
                        PlaybackSpeed = 0.5f;
                        break;
                    case EntitySystemType.Robot_GammaRayLaser_BlasterBot:
                        AttackPower = 50;
                        AttackRange = 20;
                        MaxAmmoCapacity = 1;
                        PlaybackSpeed = 0.5f;
                        InitialCooldown = 3;
                        break;
                    case EntitySystemType.Robot_GammaRayLaser_ScorpionBot:
                        AttackPower = 100;
                        AttackRange = 10;
                        MaxAmmoCapacity = 99;
                        PercentChanceOfSystemDamageOnHit = 10;
                        PlaybackSpeed = 0.5f;
                        break;
                    default:
                        AttackPower = 400;
                        AttackRange = 12;
                        MaxAmmoCapacity = 18;
                        ShootsForFreeOnEvenNumberedAmmo = true;
                        break;
                }
                break;
            case EntitySystemType.Dissolver:
            case EntitySystemType.Robot_Dissolver_BodyBot:
                // The base stats are set before the inner switch, and its empty default keeps them
                // for the plain Dissolver: power 600, range 4, ammo 30 and Diagonal splash 4.
                // BodyBot lowers these to power 40 and splash 2. The attack sound reuses the
                // Volatizer name.
                usedType = EntitySystemType.Dissolver;
                Category = EntitySystemCategory.Weapon;
                this.AttackPower = 600;
                this.AttackRange = 4;
                this.MaxAmmoCapacity = 30;
                AreaOfEffect_Type = AOEType.Diagonal;
                AreaOfEffect_SplashDamageDistance = 4;
                AreaOfEffect_CanDamageFriends = true;
                CanAttackBeMirrored = true;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.AreaOfEffectWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "Volatizer" };
                RangedAttackAnimator = animDissolver;
                ExplosionOnShotHit = ParticlePattern.DissolverShotHit;
                switch (this.Type)
                {
                    default:
                        break;
                    case EntitySystemType.Robot_Dissolver_BodyBot:
                        AttackPower = 40;
                        AttackRange = 4;
                        MaxAmmoCapacity = 10;
                        AreaOfEffect_Type = AOEType.Diagonal;
                        AreaOfEffect_SplashDamageDistance = 2;
                        break;
                }
                break;
            case EntitySystemType.GrenadeLauncher:
            case EntitySystemType.Robot_GrenadeLauncher_DragonBot:
                // No stats are set before the inner switch, so each of its two variants must
                // assign power, range and ammo itself. A type added to this case list without its
                // own inner case would keep -1 and be logged below.
                usedType = EntitySystemType.GrenadeLauncher;
                Category = EntitySystemCategory.Weapon;
                AreaOfEffect_CanDamageFriends = true;
                CanAttackBeMirrored = true;
                ExplosionOnShotHit = ParticlePattern.BigGreenExplosiveHit;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.AreaOfEffectWeapons | SystemModuleCategory.ProjectileWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "GrenadeLauncher" };
                RangedAttackAnimator = animGrenade;
                switch (this.Type)
                {
                    case EntitySystemType.GrenadeLauncher:
                        this.AttackPower = 400;
                        this.AttackRange = 6;
                        this.MaxAmmoCapacity = 14;
                        AreaOfEffect_Type = AOEType.Radial;
                        AreaOfEffect_SplashDamageDistance = 1;
                        break;
                    case EntitySystemType.Robot_GrenadeLauncher_DragonBot:
                        this.AttackPower = 50;
                        this.AttackRange = 7;
                        this.MaxAmmoCapacity = 16;
                        AreaOfEffect_Type = AOEType.Diagonal;
                        AreaOfEffect_SplashDamageDistance = 2;
                        PercentChanceOfSystemDamageOnHit = 10;
                        break;
                }
                break;
            case EntitySystemType.ShadowTorpedoLauncher:
                // This case has no variants and no inner switch. It is the only place that sets
                // IsShadowWeapon, and it assigns no splash type or distance.
                usedType = EntitySystemType.ShadowTorpedoLauncher;
                Category = EntitySystemCategory.Weapon;
                this.AttackPower = 800;
                this.AttackRange = 50;
                this.MaxAmmoCapacity = 5;
                ExplosionOnShotHit = ParticlePattern.BigGreenExplosiveHit;
                IsShadowWeapon = true;
                CanAttackBeMirrored = true;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.ProjectileWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "GuidedTorpedo" };
                RangedAttackAnimator = animShadowTorpedo;

                break;
            case EntitySystemType.KineticBurstWeapon:
            case EntitySystemType.Robot_KineticBurstWeapon_MurderBot:
            case EntitySystemType.Robot_KineticBurstWeapon_RazorBot:
            case EntitySystemType.Robot_BatBot_KineticBurstWeapon:
            case EntitySystemType.Robot_TreadBot_KineticBurstWeapon:
                // The base values are set first. The plain KineticBurstWeapon has no inner case,
                // so it keeps power 1000, range 2 and ammo 15. Its slots accept only the Weapons
                // category.
                usedType = EntitySystemType.KineticBurstWeapon;
                Category = EntitySystemCategory.Weapon;
                this.AttackPower = 1000;
                this.AttackRange = 2;
                this.MaxAmmoCapacity = 15;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons));}
                this.SoundEffectsToPlayOnAttack = new string[] {"KineticBurstWeapon"};
                RangedAttackAnimator = animKineticBurst;
                switch (this.Type)
                {
                    case EntitySystemType.Robot_KineticBurstWeapon_MurderBot:
                        AttackPower = 8000;
                        AttackRange = 1;
                        MaxAmmoCapacity = 999;
                        break;
                    case EntitySystemType.Robot_KineticBurstWeapon_RazorBot:
                        AttackPower = 300;
                        AttackRange = 3;
                        MaxAmmoCapacity = 8;
                        break;
                    case EntitySystemType.Robot_BatBot_KineticBurstWeapon:
                        AttackPower = 300;
                        AttackRange = 3;
                        MaxAmmoCapacity = 8;
                        break;
                    case EntitySystemType.Robot_TreadBot_KineticBurstWeapon:
                        AttackPower = 600;
                        AttackRange = 2;
                        MaxAmmoCapacity = 16;
                        break;
                }
                break;
            case EntitySystemType.Pistol:
            case EntitySystemType.Robot_Pistol_Leaderbot:
            case EntitySystemType.Robot_Pistol_NotForFiring:
            case EntitySystemType.Robot_Pistol_HideBot:
                // Pistols keep the default animPistol. Only the base Pistol shoots for free, has
                // cooldown 3 and adds an on-hit effect; the robot variants only change power,
                // range and ammo.
                usedType = EntitySystemType.Pistol;
                Category = EntitySystemCategory.Weapon;
                AttackPower = 40;
                AttackRange = 5;
                MaxAmmoCapacity = 32;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.ProjectileWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "Pistol" };
                this.SoundEffectsToPlayOnAttackSecondary = new string[] { "ShellCasing", "ShellCasing2" };
                switch (this.Type)
                {
                    case EntitySystemType.Pistol:
                        ShootsForFree = true;
                        OnHit_ApplyToTarget.Add(ModuleEffect.Create(ModuleEffectType.MovementDisabled, EntitySystemCategory.None, 1f, -1));
                        Cooldown = 3;
                        break;
                    case EntitySystemType.Robot_Pistol_Leaderbot:
                        AttackPower = 20;
                        AttackRange = 6;
                        MaxAmmoCapacity = 999;
                        break;
                    case EntitySystemType.Robot_Pistol_HideBot:
                        AttackPower = 20;
                        AttackRange = 2;
                        MaxAmmoCapacity = 4;
                        break;
                    case EntitySystemType.Robot_Pistol_NotForFiring:
                        AttackPower = 1;
                        AttackRange = 1;
                        MaxAmmoCapacity = 999;
                        break;
                }
                break;
            case EntitySystemType.Railgun:
            case EntitySystemType.Robot_Railgun_MantaBot:
            case EntitySystemType.Robot_Railgun_ClawBot:
                // PlaybackSpeed is set to 6 before the switch so that the variants' multiply by
                // 0.5 yields 3. If the multiply ran before this assignment, it would be
                // overwritten.
                usedType = EntitySystemType.Railgun;
                Category = EntitySystemCategory.Weapon;
                AttackPower = 1000;
                AttackRange = 50;
                MaxAmmoCapacity = 5;
                PlaybackSpeed = 6;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.ProjectileWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "Railgun" };
                RangedAttackAnimator = animRailgun;
                switch(this.Type)
                {
                    case EntitySystemType.Robot_Railgun_MantaBot:
                        AttackPower = 200;
                        AttackRange = 4;
                        MaxAmmoCapacity = 1;
                        PlaybackSpeed *= 0.5f;
                        break;
                    case EntitySystemType.Robot_Railgun_ClawBot:
                        AttackPower = 50;
                        AttackRange = 7;
                        MaxAmmoCapacity = 99;
                        PlaybackSpeed *= 0.5f;
                        PercentChanceOfSystemDamageOnHit = 10;
                        break;
                }
                break;
            case EntitySystemType.ChainGun:
            case EntitySystemType.Robot_ChainGun_DiamondBot:
            case EntitySystemType.Robot_ChainGun_ThiefBot:
                // ShootsForFreeOnEvenNumberedAmmo is set for all three chain gun types here,
                // unlike the gamma ray family, where only the base type gets it. The attack sound
                // name is SentryGun.
                usedType = EntitySystemType.ChainGun;
                Category = EntitySystemCategory.Weapon;
                AttackPower = 250;
                AttackRange = 7;
                MaxAmmoCapacity = 70;
                ShootsForFreeOnEvenNumberedAmmo = true;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.ProjectileWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "SentryGun" };
                RangedAttackAnimator = animChaingun;
                switch (this.Type)
                {
                    case EntitySystemType.Robot_ChainGun_DiamondBot:
                        AttackPower = 10;
                        AttackRange = 5;
                        MaxAmmoCapacity = 20;
                        break;
                    case EntitySystemType.Robot_ChainGun_ThiefBot:
                        AttackPower = 5;
                        AttackRange = 4;
                        MaxAmmoCapacity = 99;
                        break;
                }

                break;
            case EntitySystemType.Shotgun:
            case EntitySystemType.Robot_Shotgun_NinjaBot:
            case EntitySystemType.Robot_Shotgun_StealthBot:
            case EntitySystemType.Robot_Shotgun_Leaderbot:
                // AttackPower is set only inside the inner switch, and each of the four variants
                // assigns it. The particle helper call needs ParticlePatternData.Lookup to be
                // filled before this constructor runs; otherwise both shot lists stay null and
                // nothing is logged.
                usedType = EntitySystemType.Shotgun;
                Category = EntitySystemCategory.Weapon;
                AttackRange = 4;
                MaxAmmoCapacity = 24;
                AreaOfEffect_CanDamageFriends = true;
                Shot_AddNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.Shotgun);
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.AreaOfEffectWeapons | SystemModuleCategory.ProjectileWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "Shotgun" };
                this.SoundEffectsToPlayOnAttackSecondary = new string[] { "ShellCasing", "ShellCasing2" };
                RangedAttackAnimator = animShotgun;
                switch (this.Type)
                {
                    case EntitySystemType.Shotgun:
                        // Only the base Shotgun uses ShotgunConical with splash 4 and power 750;
                        // its range and ammo stay at the family's 4 and 24. The robots use Conical
                        // with splash 1.
                        AreaOfEffect_Type = AOEType.ShotgunConical;
                        AreaOfEffect_SplashDamageDistance = 4;
                        AttackPower = 750;
                        break;
                    case EntitySystemType.Robot_Shotgun_NinjaBot:
                        AreaOfEffect_Type = AOEType.Conical;
                        AreaOfEffect_SplashDamageDistance = 1;
                        AttackPower = 50;
                        AttackRange = 4;
                        MaxAmmoCapacity = 5;
                        AreaOfEffect_CanDamageFriends = true;
                        break;
                    case EntitySystemType.Robot_Shotgun_StealthBot:
                        AreaOfEffect_Type = AOEType.Conical;
                        AreaOfEffect_SplashDamageDistance = 1;
                        AttackPower = 25;
                        AttackRange = 5;
                        MaxAmmoCapacity = 10;
                        AreaOfEffect_CanDamageFriends = true;
                        break;
                    case EntitySystemType.Robot_Shotgun_Leaderbot:
                        AreaOfEffect_Type = AOEType.Conical;
                        AreaOfEffect_SplashDamageDistance = 1;
                        AttackPower = 70;
                        AttackRange = 5;
                        MaxAmmoCapacity = 5;
                        AreaOfEffect_CanDamageFriends = true;
                        break;
                }
                break;
            case EntitySystemType.Volatizer:
            case EntitySystemType.Robot_Volatizer_SilenceBot:
            case EntitySystemType.Robot_Volatizer_RaptorBot:
            case EntitySystemType.Robot_Volatizer_EagleBot:
            case EntitySystemType.Robot_Volatizer_AmmoBot:
                // Each variant sets its own splash type and distance. The base uses
                // VolatizerConical with splash 1; the robots use Ring, with splash 1 for
                // SilenceBot, 4 for RaptorBot and 2 for EagleBot and AmmoBot.
                usedType = EntitySystemType.Volatizer;
                Category = EntitySystemCategory.Weapon;
                AreaOfEffect_CanDamageFriends = true;
                CanAttackBeMirrored = true;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.AreaOfEffectWeapons | SystemModuleCategory.EnergyWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "Volatizer" };
                RangedAttackAnimator = animVolatizer;
                ExplosionOnShotHit = ParticlePattern.VolatizerShotHit;
                switch (this.Type)
                {
                    case EntitySystemType.Volatizer:
                        AreaOfEffect_SplashDamageDistance = 1;
                        AttackPower = 600;
                        AttackRange = 7;
                        MaxAmmoCapacity = 12;
                        AreaOfEffect_Type = AOEType.VolatizerConical;
                        break;
                    case EntitySystemType.Robot_Volatizer_SilenceBot:
                        AreaOfEffect_SplashDamageDistance = 1;
                        AttackPower = 100;
                        AttackRange = 3;
                        MaxAmmoCapacity = 4;
                        AreaOfEffect_Type = AOEType.Ring;
                        break;
                    case EntitySystemType.Robot_Volatizer_RaptorBot:
                        AreaOfEffect_SplashDamageDistance = 4;
                        AttackPower = 50;
                        AttackRange = 4;
                        AreaOfEffect_Type = AOEType.Ring;
                        MaxAmmoCapacity = 8;
                        break;
                    case EntitySystemType.Robot_Volatizer_EagleBot:
                        AreaOfEffect_SplashDamageDistance = 2;
                        AttackPower = 50;
                        AttackRange = 2;
                        MaxAmmoCapacity = 8;
                        AreaOfEffect_Type = AOEType.Ring;
                        break;
                    case EntitySystemType.Robot_Volatizer_AmmoBot:
                        AreaOfEffect_SplashDamageDistance = 2;
                        AttackPower = 25;
                        AttackRange = 3;
                        MaxAmmoCapacity = 99;
                        AreaOfEffect_Type = AOEType.Ring;
                        break;
                }
                break;
            case EntitySystemType.WeldingLaser:
            case EntitySystemType.Robot_WeldingLaser_ViperBot:
                // Welding lasers splash along a Line at distance 1 and set
                // WaveAroundRangedAttackBeam. ViperBot multiplies the 0.8 speed by 0.4 to get 0.32
                // and lowers power to 200 while raising range to 5.
                usedType = EntitySystemType.WeldingLaser;
                Category = EntitySystemCategory.Weapon;
                AreaOfEffect_CanDamageFriends = true;
                AreaOfEffect_Type = AOEType.Line;
                AreaOfEffect_SplashDamageDistance = 1;
                AttackPower = 300;
                AttackRange = 3;
                MaxAmmoCapacity = 20;
                PlaybackSpeed = 0.8f;
                {for (int i = 0; i < 3; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Weapons | SystemModuleCategory.AreaOfEffectWeapons | SystemModuleCategory.EnergyWeapons));}
                this.SoundEffectsToPlayOnAttack = new string[] { "WeldingLaser" };
                RangedAttackBeam = Game.Instance.LoadImage("Projectiles/WeldingLaser", 1024, CompressionType.None, TextureWrapMode.Clamp, true);
                WaveAroundRangedAttackBeam = true;
                switch (this.Type)
                {
                    case EntitySystemType.Robot_WeldingLaser_ViperBot:
                        PlaybackSpeed *= 0.4f;
                        AreaOfEffect_CanDamageFriends = true;
                        AttackPower = 200;
                        AttackRange = 5;
                        MaxAmmoCapacity = 20;
                        PercentChanceOfSystemDamageOnHit = 10;
                        break;
                }
                break;
            // The self-destruct device keeps its own type as usedType, loads no assets, adds no
            // module slots and sets no attack sound. AttackRange copies the splash distance, so it
            // must come after that assignment: with 4, the range is 4.
            case EntitySystemType.SelfDestructDevice:
                ShouldLoadAsset = false;
                Category = EntitySystemCategory.Weapon;
                AttackPower = 2000;
                MaxAmmoCapacity = 1;
                AreaOfEffect_Type = AOEType.Radial;
                AreaOfEffect_SplashDamageDistance = 4;
                AttackRange = this.AreaOfEffect_SplashDamageDistance;
                AreaOfEffect_CanDamageFriends = true;
                TriggersOnDeath = true;
                CanAttackBeMirrored = true;
                ExplosionOnShotHit = ParticlePattern.BigTraditionalExplosiveHit;
                break;
            case EntitySystemType.DefaultPropulsion:
            case EntitySystemType.Propulsion_Good_NonEpic:
            case EntitySystemType.Propulsion_Good_Epic:
            case EntitySystemType.Propulsion_Average_NonEpic:
            case EntitySystemType.Propulsion_Average_Epic:
            case EntitySystemType.Propulsion_Poor_NonEpic:
            case EntitySystemType.Propulsion_Poor_Epic:
                // Propulsion records are immune to system damage and load no icons. Slots by tier:
                // 3 for Default, both Good tiers and Average_Epic, 2 for Average_NonEpic and
                // Poor_Epic, and 1 for Poor_NonEpic.
                Category = EntitySystemCategory.Propulsion;
                usedType = EntitySystemType.DefaultPropulsion;
                ShouldLoadAsset = false;
                IsImmuneToSystemDamage = true;
                    int propulsionSlotCount = 0;
                    switch(this.Type)
                    {
                        case EntitySystemType.DefaultPropulsion:
                            propulsionSlotCount = 3;
                            break;
                        case EntitySystemType.Propulsion_Good_Epic:
                            propulsionSlotCount = 3;
                            break;
                        case EntitySystemType.Propulsion_Good_NonEpic:
                            propulsionSlotCount = 3;
                            break;
                        case EntitySystemType.Propulsion_Average_Epic:
                            propulsionSlotCount = 3;
                            break;
                        case EntitySystemType.Propulsion_Average_NonEpic:
                            propulsionSlotCount = 2;
                            break;
                        case EntitySystemType.Propulsion_Poor_Epic:
                            propulsionSlotCount = 2;
                            break;
                        case EntitySystemType.Propulsion_Poor_NonEpic:
                            propulsionSlotCount = 1;
                            break;
                        default:
                            propulsionSlotCount = 0;
                            break;
                    }
                    {for (int i = 0; i < propulsionSlotCount; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Propulsion));}
                break;
            case EntitySystemType.DefaultShields:
            case EntitySystemType.Shields_Good_NonEpic:
            case EntitySystemType.Shields_Good_Epic:
            case EntitySystemType.Shields_Average_NonEpic:
            case EntitySystemType.Shields_Average_Epic:
            case EntitySystemType.Shields_Poor_NonEpic:
            case EntitySystemType.Shields_Poor_Epic:
                // Shields use the same tier-to-slot table as propulsion, with each slot accepting
                // only the Shields module category.
                Category = EntitySystemCategory.Shields;
                usedType = EntitySystemType.DefaultShields;
                ShouldLoadAsset = false;
                IsImmuneToSystemDamage = true;
                    int shieldSlotCount = 0;
                    switch (this.Type)
                    {
                        case EntitySystemType.DefaultShields:
                            shieldSlotCount = 3;
                            break;
                        case EntitySystemType.Shields_Good_Epic:
                            shieldSlotCount = 3;
                            break;
                        case EntitySystemType.Shields_Good_NonEpic:
                            shieldSlotCount = 3;
                            break;
                        case EntitySystemType.Shields_Average_Epic:
                            shieldSlotCount = 3;
                            break;
                        case EntitySystemType.Shields_Average_NonEpic:
                            shieldSlotCount = 2;
                            break;
                        case EntitySystemType.Shields_Poor_Epic:
                            shieldSlotCount = 2;
                            break;
                        case EntitySystemType.Shields_Poor_NonEpic:
                            shieldSlotCount = 1;
                            break;
                        default:
                            shieldSlotCount = 0;
                            break;
                    }
                    {for (int i = 0; i < shieldSlotCount; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Shields));}
                break;
            case EntitySystemType.DefaultComputer:
            case EntitySystemType.Computer_Good_NonEpic:
            case EntitySystemType.Computer_Good_Epic:
            case EntitySystemType.Computer_Average_NonEpic:
            case EntitySystemType.Computer_Average_Epic:
            case EntitySystemType.Computer_Poor_NonEpic:
            case EntitySystemType.Computer_Poor_Epic:
                // Computers get more slots at the top tiers: 5 for Default and Good_Epic, 4 for
                // Good_NonEpic, 3 for Average_Epic, 2 for Average_NonEpic and Poor_Epic, and 1 for
                // Poor_NonEpic.
                Category = EntitySystemCategory.Computer;
                usedType = EntitySystemType.DefaultComputer;
                ShouldLoadAsset = false;
                IsImmuneToSystemDamage = true;
                int computerSlotCount = 0;
                switch (this.Type)
                {
                    case EntitySystemType.DefaultComputer:
                        computerSlotCount = 5;
                        break;
                    case EntitySystemType.Computer_Good_Epic:
                        computerSlotCount = 5;
                        break;
                    case EntitySystemType.Computer_Good_NonEpic:
                        computerSlotCount = 4;
                        break;
                    case EntitySystemType.Computer_Average_Epic:
                        computerSlotCount = 3;
                        break;
                    case EntitySystemType.Computer_Average_NonEpic:
                        computerSlotCount = 2;
                        break;
                    case EntitySystemType.Computer_Poor_Epic:
                        computerSlotCount = 2;
                        break;
                    case EntitySystemType.Computer_Poor_NonEpic:
                        computerSlotCount = 1;
                        break;
                    default:
                        computerSlotCount = 0;
                        break;
                }
                {for (int i = 0; i < computerSlotCount; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Computer));}
                break;
            case EntitySystemType.DefaultReactor:
            case EntitySystemType.Reactor_Good_NonEpic:
            case EntitySystemType.Reactor_Good_Epic:
            case EntitySystemType.Reactor_Average_NonEpic:
            case EntitySystemType.Reactor_Average_Epic:
            case EntitySystemType.Reactor_Poor_NonEpic:
            case EntitySystemType.Reactor_Poor_Epic:
                Category = EntitySystemCategory.Reactor;
                usedType = EntitySystemType.DefaultReactor;
                ShouldLoadAsset = false;
                IsImmuneToSystemDamage = true;
                // Every listed reactor tier overwrites this starting value. For example,
                // Reactor_Poor_NonEpic ends with 2 slots and balance 80, and DefaultReactor with 4
                // slots and balance 100.
                BasePowerBalance = 1000;
                int reactorSlotCount = 0;
                switch (this.Type)
                {
                    case EntitySystemType.DefaultReactor:
                        reactorSlotCount = 4;
                        BasePowerBalance = 100;
                        break;
                    case EntitySystemType.Reactor_Good_Epic:
                        reactorSlotCount = 4;
                        BasePowerBalance = 150;
                        break;
                    case EntitySystemType.Reactor_Good_NonEpic:
                        reactorSlotCount = 3;
                        BasePowerBalance = 120;
                        break;
                    case EntitySystemType.Reactor_Average_Epic:
                        reactorSlotCount = 3;
                        BasePowerBalance = 120;
                        break;
                    case EntitySystemType.Reactor_Average_NonEpic:
                        reactorSlotCount = 2;
                        BasePowerBalance = 100;
                        break;
                    case EntitySystemType.Reactor_Poor_Epic:
                        reactorSlotCount = 2;
                        BasePowerBalance = 100;
                        break;
                    case EntitySystemType.Reactor_Poor_NonEpic:
                        reactorSlotCount = 2;
                        BasePowerBalance = 80;
                        break;
                    default:
                        reactorSlotCount = 0;
                        break;
                }
                {for (int i = 0; i < reactorSlotCount; i++) ModuleSlots.Add(new SystemModuleSlot(SystemModuleCategory.Reactor));}
                break;

            default:
                // Initialize constructs every value from LaserRifle to the table size, so a new
                // enum member in that range must get a case here or Initialize throws part way.
                // HasInitialized is already true at that point.
                throw new System.Exception("EntitySystemTypeData.ctor: no switch case defined for EntitySystemType '" + this.Type.ToString() + "'!");
        }

        // Logs and continues. Every case shown assigns a category, so this fires only for a case
        // that leaves Category at its default.
        if (Category == EntitySystemCategory.None) ZenmevelDebugging.ZenmevelDebugLog("Warning: EntitySystemType." + Type + " has no category defined");
        // Only weapons are checked; the other branches do nothing. Each check logs with
        // Verbosity.Displayed instead of throwing, so a weapon with a -1 stat is still built and
        // stored.
        switch (this.Category)
        {
            case EntitySystemCategory.Weapon:
                if (this.AttackPower == -1) ZenmevelDebugging.ZenmevelDebugLogSingleLine("Invalid AttackPower for weapon System " + this.Type, Verbosity.Displayed);
                if (this.AttackRange == -1) ZenmevelDebugging.ZenmevelDebugLogSingleLine("Invalid AttackRange for weapon System " + this.Type, Verbosity.Displayed);
                if (this.MaxAmmoCapacity == -1) ZenmevelDebugging.ZenmevelDebugLogSingleLine("Invalid MaxAmmoCapacity for weapon System " + this.Type, Verbosity.Displayed);
                break;
            case EntitySystemCategory.Propulsion:
                break;
            case EntitySystemCategory.Computer:
                break;
            default:
                break;
        }

        // The keys are built from usedType's enum name. For example, all three railgun types read
        // EntitySystem_Name_Railgun and EntitySystem_Desc_Railgun.
        Name = Language.Current.GetValue("EntitySystem_Name_" + usedType);
        Description = Language.Current.GetValue("EntitySystem_Desc_" + usedType);

        if (ShouldLoadAsset)
        {
            // Paths also come from usedType, so Robot_Railgun_ClawBot loads EntitySystems/Railgun
            // plus the _Unselected and _Disabled variants, all at size 64.
            Icon = Game.Instance.LoadImage("EntitySystems/" + usedType, 64, CompressionType.None, TextureWrapMode.Clamp);
            Icon_Unselected = Game.Instance.LoadImage("EntitySystems/" + usedType + "_Unselected", 64, CompressionType.None, TextureWrapMode.Clamp);
            Icon_Disabled = Game.Instance.LoadImage("EntitySystems/" + usedType + "_Disabled", 64, CompressionType.None, TextureWrapMode.Clamp);
            // The portrait is loaded at size 256 from a separate folder, and only for weapon
            // records.
            if (Category == EntitySystemCategory.Weapon)
                Portrait = Game.Instance.LoadImage("CustomizationPortraits/" + usedType, 256, CompressionType.None, TextureWrapMode.Clamp);
        }
    }
    /// <summary>
    /// Must run before anything reads Lookup or constructs a record, because records copy the
    /// static animators when they are built. Repeat calls return at once.
    /// </summary>
    public static void Initialize()
    {
        if (HasInitialized) return;
        HasInitialized = true;
        // Each animator pairs its pixel size with the matching SpriteDict entry (128 with d128, 64
        // with d64, 256 with d256, 32 with d32); keep that pairing when changing a size.
        animPistol = OtherAnimator.Create("Projectiles/Pistol", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 128, SpriteDict.d128, true);
        animMachinegun = OtherAnimator.Create("Projectiles/Machinegun", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 128, SpriteDict.d128, true);
        animChaingun = OtherAnimator.Create("Projectiles/Chaingun", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 128, SpriteDict.d128, true);
        animShadowTorpedo = OtherAnimator.Create("Projectiles/ShadowTorpedo", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 128, SpriteDict.d128, true);
        animVolatizer = OtherAnimator.Create("Projectiles/Volatizer", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 128, SpriteDict.d128, true);
        animDissolver = OtherAnimator.Create("Projectiles/Dissolver", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 64, SpriteDict.d64, true);
        animGrenade = OtherAnimator.Create("Projectiles/Grenade", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 64, SpriteDict.d64, true);
        animKineticBurst = OtherAnimator.Create("Projectiles/KineticBurst", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 256, SpriteDict.d256, true);
        animShotgun = OtherAnimator.Create("Projectiles/Shotgun", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 32, SpriteDict.d32, true);
        animPlasmaCannon = OtherAnimator.Create("Projectiles/PlasmaCannon", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 128, SpriteDict.d128, true);
        animPlasmaRifle = OtherAnimator.Create("Projectiles/PlasmaRifle", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 64, SpriteDict.d64, true);
        animRailgun = OtherAnimator.Create("Projectiles/Railgun", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 64, SpriteDict.d64, true);
        animRocket = OtherAnimator.Create("Projectiles/Rocket", 1, true, 30f, CompressionType.None, TextureWrapMode.Clamp, 256, SpriteDict.d256, true);
        // Builds one entry per type, from LaserRifle up to the table size; slots below
        // LaserRifle, None among them, stay null. The constructor reads the static projectile
        // animators, so they must all be created above this loop, or every entry gets a null
        // animator.
        for (EntitySystemType t = EntitySystemType.LaserRifle; (int)t < Lookup.Length; t++) Lookup[(int)t] = new EntitySystemTypeData(t);
    }
    public static void UpdateNonSim()
    {
        if (!HasInitialized) return;
    }
    /// <summary>
    /// Forces this record's images to load: the effect types in its shot profiles, its animator and
    /// each icon or portrait it has. The null checks cover records with no shot profiles or skipped
    /// icons. Because animators are shared, calling this on many records preloads the same animator
    /// many times.
    /// </summary>
    public void PreloadAllImages()
    {
        if (Shot_PerFrameNonSimEffectSpawningProfiles != null)
        {
            for (int i = 0; i < Shot_PerFrameNonSimEffectSpawningProfiles.Count; i++) Shot_PerFrameNonSimEffectSpawningProfiles[i].TypeData.PreloadAllImages();
        }
        if (Shot_OnDeathNonSimEffectSpawningProfiles != null)
        {
            for (int i = 0; i < Shot_OnDeathNonSimEffectSpawningProfiles.Count; i++) Shot_OnDeathNonSimEffectSpawningProfiles[i].TypeData.PreloadAllImages();
        }
        if (RangedAttackAnimator != null) RangedAttackAnimator.PreloadAllImages();
        if (Icon != null) Icon.CheckIfNeedsToLoad();
        if (Icon_Disabled != null) Icon_Disabled.CheckIfNeedsToLoad();
        if (Icon_Unselected != null) Icon_Unselected.CheckIfNeedsToLoad();
        if (Portrait != null) Portrait.CheckIfNeedsToLoad();
    }
    /// <summary>
    /// Returns true only when Category is Weapon. That covers every weapon family case and
    /// SelfDestructDevice, but not the propulsion, shields, computer or reactor groups.
    /// </summary>
    public bool GetIsWeapon()
    {
        switch (Category)
        {
            case EntitySystemCategory.Weapon:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Reads the pattern's data by enum index and stores references to its two lists, so this
    /// record shares those lists with the pattern data. A null entry leaves both shot lists
    /// unchanged, which in the constructor means null.
    /// </summary>
    private void Shot_AddNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern Pattern)
    {
        ParticlePatternData Data = ParticlePatternData.Lookup[(int)Pattern];
        if (Data == null) return;
        Shot_PerFrameNonSimEffectSpawningProfiles = Data.PerFrameNonSimEffectSpawningProfiles;
        Shot_OnDeathNonSimEffectSpawningProfiles = Data.OnDeathNonSimEffectSpawningProfiles;
    }
}
