using System.Reflection;
using UnityEngine;
using Xunit;

public class SteamTests
{
    [Fact]
    public void SteamLaunchWithoutSteamIsRefusedAndPlainLaunchIsNot()
    {
        try
        {
            Game.IS_STEAM_VERSION = false;
            SteamworksController.Initialize();
            Assert.Equal( "", SteamworksController.RunningCheck() );

            Game.IS_STEAM_VERSION = true;
            SteamworksController.Initialize();
            Application.QuitRequested = false;
            typeof( Game ).GetMethod( "GameForm_Load", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( Game.Instance, null );
            Assert.True( Application.QuitRequested );
        }
        finally
        {
            Game.IS_STEAM_VERSION = false;
            Application.QuitRequested = false;
        }
    }
}
