// Does the Unity engine's part: loads the assets in ./Resources as Unity would and calls the
// package as a game's own code does.
using System;
using System.Collections;
using System.Linq;
using LANNOLIX.Build;
using UnityEngine;

var info = GameVersionInfo.instance;
// A missing GameVersion asset logs an error and leaves the instance null, so the run ends with
// exit code 1.
if (info == null) return 1;

Console.WriteLine("Bundle identifier: " + info.GetBundleIdentifier());
// The setter logs the new value, and the bundle identifier joins it with the product name, so the
// next line prints the changed identifier.
info.companyIdentifier = "com.daldedor.beta";
Console.WriteLine("Bundle identifier: " + info.GetBundleIdentifier());
Console.WriteLine("Game version: " + info.GetGameVersion());
Console.WriteLine("Device identifier: " + info.GetDeviceIdentifier());
// The answer is cached on the instance at the first call, so formats added later don't change it.
Console.WriteLine("Supports ASTC_RGB_6x6: " + info.CheckCompressionSupport());
Console.WriteLine("Build env: " + info.buildEnv.gameEnv + " (a new BuildEnv: " + BuildEnv.Make().gameEnv + ")");

Console.WriteLine("Active server env: " + Describe(info.activeServerEnv));
info.OverrideActiveServerEnvValues("local", "LCL", "http://localhost:8080/api", "http://localhost:8080/content");
// Kept so the override can still go into the map below after it is cleared.
var overrideEnv = info.activeServerEnv;
Console.WriteLine("Overridden: " + Describe(overrideEnv) + ", base " + Describe(info.GetBaseServerEnv()));
info.ClearOverrideActiveServer();
Console.WriteLine("Override cleared: " + Describe(info.activeServerEnv));

var settings = AssetBundleSettings.instance;
Console.WriteLine("Asset bundles: " + settings.loadMethod + " from " + settings.webAssetBundleURL + ", log level " + settings.logLevel
    + ", local bundles " + string.Join(", ", settings.localBundles.Select(b => b.bundleID)));
// releaseGroups is parsed from the linked text asset, so the loop only runs when one is linked.
if (settings.releaseGroupsJson != null)
{
    foreach (var group in settings.releaseGroups)
        Console.WriteLine("Release " + group.releaseDate.ToS3String() + ": " + string.Join(", ", group.addedAssets));
}

var map = new GameVersionInfo.ServerEnvEndpointMap();
map.Add(info.activeServerEnv.envName, info.activeServerEnv);
// The name is taken by the first entry, so this env is stored under that name plus " 1".
map.Add(info.activeServerEnv.envName, overrideEnv);
foreach (var kvp in map)
    Console.WriteLine("Server env map: " + kvp.Key + " -> " + kvp.Value.apiPath);

var steps = new GameVersionInfo.BuildStepsList { ScriptableObject.CreateInstance<StampBuildDate>() };
var buildParams = new Hashtable();
foreach (var step in steps)
{
    Console.WriteLine("Build step parameters: " + step.GetCommandLineParams());
    step.Configure(buildParams, info);
    // StampBuildDate overrides neither of these hooks, so the base versions run and leave the
    // table as it is.
    step.PostBuild(buildParams, info);
    step.OnBuildExit(buildParams, info);
}
Console.WriteLine("Build params: " + string.Join(", ", buildParams.Keys.Cast<object>().Select(k => k + "=" + buildParams[k])));
return 0;

static string Describe(ServerEnv env) => env.envName + " " + env.apiPath;

// A build step as a game's build script writes it.
class StampBuildDate : BuildConfigurationStepScriptableObject
{
    public override string GetCommandLineParams()
    {
        return "-buildDate";
    }

    public override void Configure(Hashtable buildParams, GameVersionInfo gameVersionInfo)
    {
        // The indexer replaces any earlier buildDate entry instead of throwing on a duplicate key.
        buildParams["buildDate"] = gameVersionInfo.buildDate;
    }
}
