using System.Collections.Generic;

/// <summary>
/// One entry per conduct (an optional rule chosen for a new campaign), reached through Lookup by the
/// enum's integer value. ListFromInstalledExpansions holds, in enum order, only the conducts whose
/// expansion is installed; the new-campaign popup builds one toggle per entry.
/// </summary>
public class ConductTypeData
{
    public ConductType Type;
    public string Name;
    public string Description;
    public Expansion Expansion = Expansion.None;

    public static ConductTypeData[] Lookup = new ConductTypeData[(int)ConductType.Length];
    public static readonly List<ConductTypeData> ListFromInstalledExpansions = new List<ConductTypeData>();

    public ConductTypeData( ConductType Type )
    {
        this.Type = Type;

        switch ( this.Type )
        {
            case ConductType.CannotManuallySwitchExos:
            case ConductType.ExoDeathIsPermanent:
            case ConductType.TriplePowerCost:
            case ConductType.AutoWait:
            case ConductType.OnlyReplenishAmmoEtcOnLoss:
            case ConductType.ShorterCampaign:
            case ConductType.RandomExos:
                break;
            default:
                throw new System.Exception( "ConductTypeData.ctor: no switch case defined for ConductType '" + this.Type + "'!" );
        }

        this.Name = Language.Current.GetValue( "Conduct_Name_" + this.Type );
        this.Description = Language.Current.GetValue( "Conduct_Desc_" + this.Type );
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( ConductType Type = ConductType.None + 1; Type < ConductType.Length; Type++ )
        {
            ConductTypeData Data = new ConductTypeData( Type );
            Lookup[(int)Type] = Data;
            if ( Game.Instance.GetExpansionStatus( Data.Expansion ) == ExpansionsStatus.Installed )
                ListFromInstalledExpansions.Add( Data );
        }
    }
}
