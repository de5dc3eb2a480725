/*
 * Runs the package against the UnityEngine classes of this program, with assets written as JSON
 * under Resources. The constructor gives each test a fresh temporary working folder, clears both
 * cached singletons by reflection and empties the texture format list, so no asset, PlayerPrefs
 * file or cached answer carries over from an earlier test. Asset writes the file that
 * Resources.Load later reads, and Capture collects what one action writes to the console. Parallel
 * runs are switched off because every test changes the process's working directory and static
 * state.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using LANNOLIX.Build;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    // Each test runs in a game folder of its own, with no asset loaded yet.
    public JobTests()
    {
        // A new folder also means an empty PlayerPrefs.json, which the device identifier test
        // depends on.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Directory.CreateDirectory("Resources");
        foreach (var type in new[] { typeof(GameVersionInfo), typeof(AssetBundleSettings) })
            type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // The list is static, so a format added by one test would otherwise still be there in the
        // next.
        SystemInfo.supportedTextureFormats.Clear();
    }

    static void Asset(string name, string json) => File.WriteAllText("Resources/" + name + ".json", json);

    /// <summary>
    /// Swaps standard output, or standard error when error is true, for a StringWriter and returns
    /// only what the action wrote.
    /// </summary>
    static string Capture(Action action, bool error = false)
    {
        var writer = new StringWriter();
        if (error) Console.SetError(writer); else Console.SetOut(writer);
        action();
        return writer.ToString();
    }

    [Fact]
    public void GameVersionIsLoggedMissingThenLoadedOnceItIsThere()
    {
        GameVersionInfo missing = null;
        // A missing asset is logged on standard error and gives null.
        Assert.Contains("Unable to find GameVersionInfo in the resources folder", Capture(() => missing = GameVersionInfo.instance, true));
        Assert.Null(missing);

        // The earlier null wasn't cached, so the next access finds the new file and loads it.
        Asset("GameVersion", "{'bundleProductName':'game'}");
        Assert.Equal("game", GameVersionInfo.instance.bundleProductName);
        Assert.Same(GameVersionInfo.instance, GameVersionInfo.instance);
    }

    [Fact]
    public void BundleIdentifierFollowsTheLoggedCompanyIdentifier()
    {
        // The underscore field is private, so it is read only through the serialized-field rule,
        // and the identifier joins it and the product name with a dot.
        Asset("GameVersion", "{'_companyIdentifier':'com.studio','bundleProductName':'game'}");
        var info = GameVersionInfo.instance;
        Assert.Equal("com.studio.game", info.GetBundleIdentifier());

        Assert.Contains("New Value For Company Identifier : com.other", Capture(() => info.companyIdentifier = "com.other"));
        Assert.Equal("com.other.game", info.GetBundleIdentifier());
    }

    [Fact]
    public void GameVersionComesFromTheSharedInstanceAndLeavesOutAnEmptyDate()
    {
        Asset("GameVersion", "{'appDisplayVersion':'2','appChangeVersion':'345','buildDate':'20210305','copyrightText':'(c) Studio'}");
        Assert.Equal("V 2.345.20210305\n(c) Studio", GameVersionInfo.instance.GetGameVersion());

        var other = ScriptableObject.CreateInstance<GameVersionInfo>();
        other.appDisplayVersion = "9";
        // The other instance's display version of "9" is ignored, which shows that GetGameVersion
        // reads the shared instance.
        Assert.StartsWith("V 2.345.20210305\n", other.GetGameVersion());

        GameVersionInfo.instance.buildDate = "";
        // An empty date drops its dot as well, leaving "V 2.345".
        Assert.StartsWith("V 2.345\n", GameVersionInfo.instance.GetGameVersion());
    }

    [Fact]
    public void DeviceWithoutIdKeepsOneGuidInPlayerPrefs()
    {
        var info = ScriptableObject.CreateInstance<GameVersionInfo>();
        SystemInfo.deviceUniqueIdentifier = "device-7";
        Assert.Equal("device-7", info.GetDeviceIdentifier());

        // "n/a" is the no-id value, so a GUID is made and stored in PlayerPrefs; a second call and
        // a new instance both read the same one back.
        SystemInfo.deviceUniqueIdentifier = "n/a";
        var id = info.GetDeviceIdentifier();
        Assert.True(Guid.TryParse(id, out _));
        Assert.Equal(id, info.GetDeviceIdentifier());
        Assert.Equal(id, ScriptableObject.CreateInstance<GameVersionInfo>().GetDeviceIdentifier());
    }

    [Fact]
    public void AstcSupportIsAskedOnce()
    {
        var info = ScriptableObject.CreateInstance<GameVersionInfo>();
        Assert.False(info.CheckCompressionSupport());
        SystemInfo.supportedTextureFormats.Add(TextureFormat.ASTC_RGB_6x6);
        // The first answer is cached on the instance, so the format added afterwards doesn't
        // change it, while a new instance asks again.
        Assert.False(info.CheckCompressionSupport());
        Assert.True(ScriptableObject.CreateInstance<GameVersionInfo>().CheckCompressionSupport());
    }

    [Fact]
    public void OverrideStandsInFrontOfTheLiveServerEnvUntilCleared()
    {
        Asset("GameVersion", "{'_liveServerEnv':{'envName':'live','apiPath':'/api'}}");
        var info = GameVersionInfo.instance;
        Assert.Equal("live", info.activeServerEnv.envName);

        info.OverrideActiveServerEnvValues("local", "LCL", "/local/api", "/local/content");
        Assert.Equal("/local/api", info.activeServerEnv.apiPath);
        Assert.Equal("live", info.GetBaseServerEnv().envName);

        info.ClearOverrideActiveServer();
        // Clearing returns the base object itself, not a copy of it.
        Assert.Same(info.GetBaseServerEnv(), info.activeServerEnv);
    }

    [Fact]
    public void AssetBundleSettingsLoadOnce()
    {
        Asset("AssetBundleSettings", "{'loadMethod':2,'webAssetBundleURL':'/bundles','localBundles':[{'bundleID':'ui'}]}");
        var settings = AssetBundleSettings.instance;
        // Enum value 2 in the JSON is ResourcesOnly.
        Assert.Equal(AssetBundleSettings.LoadMethod.ResourcesOnly, settings.loadMethod);
        Assert.Equal("/bundles", settings.webAssetBundleURL);
        Assert.Equal("ui", Assert.Single(settings.localBundles).bundleID);
        Assert.Same(settings, AssetBundleSettings.instance);
    }

    [Fact]
    public void MissingAssetBundleSettingsGiveTheDefaults()
    {
        // Unlike GameVersionInfo, a missing settings asset gives an instance with default values
        // rather than null.
        var settings = AssetBundleSettings.instance;
        Assert.Equal(AssetBundleSettings.LoadMethod.AssetBundlesThenResources, settings.loadMethod);
        Assert.Equal(AssetBundleLogLevel.Error, settings.logLevel);
        Assert.Empty(settings.localBundles);
        Assert.Null(settings.releaseGroupsJson);
    }

    [Fact]
    public void ReleaseGroupsAreReadFromTheLinkedTextAssetOnce()
    {
        // The JSON holds the text asset's name, which the reference converter loads as a
        // TextAsset.
        Asset("AssetBundleSettings", "{'releaseGroupsJson':'ReleaseGroups'}");
        // The date is read as month/day/year with a 24-hour time.
        Asset("ReleaseGroups", "{'releases':[{'releaseDateUTC':'03/15/2021 17:30:00','assetBundles':['ui','maps']}]}");
        var groups = AssetBundleSettings.instance.releaseGroups;
        var group = Assert.Single(groups);
        Assert.Equal(new DateTime(2021, 3, 15, 17, 30, 0), (DateTime)group.releaseDate);
        Assert.Equal(new[] { "ui", "maps" }, group.addedAssets);
        // The parsed list is kept and handed back on every later access.
        Assert.Same(groups, AssetBundleSettings.instance.releaseGroups);
    }

    [Fact]
    public void ReleaseDateInAnotherFormThrowsAndKeepsNothing()
    {
        var settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
        settings.releaseGroupsJson = new TextAsset("{'releases':[{'releaseDateUTC':'2021-03-15 17:30','assetBundles':[]}]}");
        // A date in another form throws on every access, so a failed parse leaves nothing cached.
        Assert.Throws<FormatException>(() => settings.releaseGroups);
        Assert.Throws<FormatException>(() => settings.releaseGroups);
    }

    [Fact]
    public void GameVersionRefersToItsBuildEnvAsset()
    {
        Assert.Equal(BuildEnv.GameEnv.DEV, BuildEnv.Make().gameEnv);
        // Enum value 2 is PROD, against the DEV that Make gives.
        Asset("BuildEnv", "{'gameEnv':2}");
        Asset("GameVersion", "{'buildEnv':'BuildEnv'}");
        Assert.Equal(BuildEnv.GameEnv.PROD, GameVersionInfo.instance.buildEnv.gameEnv);
    }

    [Fact]
    public void TakenServerEnvNamesAreMadeUniqueInOrder()
    {
        var map = new GameVersionInfo.ServerEnvEndpointMap();
        var envs = new[] { new ServerEnv(), new ServerEnv(), new ServerEnv() };
        foreach (var env in envs) map.Add("dev", env);
        // Each taken name gets the first free number in turn: the second "dev" becomes "dev 1",
        // the third "dev 2".
        Assert.Equal(new[] { "dev", "dev 1", "dev 2" }, map.ConvertAll(kvp => kvp.Key));
        Assert.True(map.TryGetValue("dev 1", out var found));
        Assert.Same(envs[1], found);
        Assert.False(map.TryGetValue("dev 3", out _));
    }

    /// <summary>
    /// Overrides only the command line parameters, so the three hooks run the base class's
    /// versions.
    /// </summary>
    class Step : BuildConfigurationStepScriptableObject
    {
        public string name;
        public override string GetCommandLineParams() => "-" + name;
    }

    [Fact]
    public void BuildStepsKeepTheirOrderAndTheBaseHooksDoNothing()
    {
        var steps = new GameVersionInfo.BuildStepsList { new Step { name = "a" }, new Step { name = "b" } };
        Assert.Equal(new[] { "-a", "-b" }, steps.ConvertAll(step => step.GetCommandLineParams()));

        var buildParams = new Hashtable { ["key"] = "value" };
        var info = ScriptableObject.CreateInstance<GameVersionInfo>();
        steps[0].Configure(buildParams, info);
        steps[0].PostBuild(buildParams, info);
        steps[0].OnBuildExit(buildParams, info);
        // The base hooks neither add nor change entries, so the single original pair remains.
        Assert.Equal("value", Assert.Single(buildParams.Values));
    }

    [Fact]
    public void UDateTimeRoundTripsThroughItsSerializedString()
    {
        UDateTime udt = new DateTime(2021, 3, 5, 9, 7, 0);
        // Year, month and day, an underscore, then hour and minute, each zero-padded: 9:07 gives
        // "0907".
        Assert.Equal("20210305_0907", udt.ToS3String());
        udt.OnBeforeSerialize();
        udt.dateTime = DateTime.Now;
        udt.OnAfterDeserialize();
        // OnBeforeSerialize stores the time as a string and OnAfterDeserialize rebuilds it from
        // that string, so the DateTime.Now set in between is overwritten.
        Assert.Equal(new DateTime(2021, 3, 5, 9, 7, 0), (DateTime)udt);

        JsonUtility.FromJsonOverwrite("{'_dateTime':'not a date'}", udt);
        udt.OnAfterDeserialize();
        // A string that doesn't parse leaves DateTime.MinValue.
        Assert.Equal(DateTime.MinValue, udt.dateTime);
    }
}
