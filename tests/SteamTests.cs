/*
 * Checks Steam launch handling by setting the static Game.IS_STEAM_VERSION flag or writing
 * vendor.dat, then calling private Game methods by reflection. Each test resets the static state
 * in finally, because Game.Instance and these statics are shared with every other test.
 */
using System;
using System.IO;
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
            // Without the Steam flag, RunningCheck must return an empty string.
            Assert.Equal( "", SteamworksController.RunningCheck() );

            Game.IS_STEAM_VERSION = true;
            Application.QuitRequested = false;
            // GameForm_Load is private, so it is found by name and invoked on Game.Instance with
            // no arguments.
            typeof( Game ).GetMethod( "GameForm_Load", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( Game.Instance, null );
            // With the flag set, the load must request a quit.
            Assert.True( Application.QuitRequested );
        }
        finally
        {
            Game.IS_STEAM_VERSION = false;
            Application.QuitRequested = false;
        }
    }

    [Fact]
    public void ASteamworksLineInVendorDatMakesItASteamLaunch()
    {
        Environment.SetEnvironmentVariable( "XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName );
        // vendor.dat is written in the data folder under the fresh XDG_DATA_HOME and holds one
        // Steamworks line.
        File.WriteAllText( Configuration.GetLocalApplicationDataFolder() + "vendor.dat", "Steamworks\n" );
        try
        {
            // Puts the game at GameInit step 1 so that ContinueInitializeGame runs that step.
            Game.Instance.CurrentMultiStageProcess = MultiStageProcessType.GameInit;
            Game.Instance.CurrentMultiStageProcessStep = 1;
            typeof( Game ).GetMethod( "ContinueInitializeGame", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( Game.Instance, null );
            Assert.NotEqual( "", SteamworksController.RunningCheck() );
        }
        finally
        {
            Game.IS_STEAM_VERSION = false;
            Game.VendorLines = null;
            Game.Instance.CurrentMultiStageProcess = MultiStageProcessType.None;
            Game.Instance.CurrentMultiStageProcessStep = -1;
        }
    }
}
