/*
 * Feeds cLua.read exported .lua files from the test output folder and checks both its return value
 * and the static fields it fills. The kind returned follows the folder, not the content: the same
 * TestEngine.lua gives "engine" under Engines and an empty string under Other. Each test reads its
 * own file first, because the fields keep whatever the last read left.
 */
using System;
using System.IO;
using EngineConverter;
using Xunit;

// One class, since cLua keeps what it read in static fields.
public class cLuaTests
{
    /// <summary>
    /// Builds a path under the test run's base directory, where the Engines and Models fixture
    /// folders are expected. For example, Export("Engines", "TestEngine.lua") gives
    /// &lt;base&gt;/Engines/TestEngine.lua.
    /// </summary>
    static string Export(string folder, string file)
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder, file);
    }

    [Fact]
    public void ReadsAnEngineExport()
    {
        Assert.Equal("engine", cLua.read(Export("Engines", "TestEngine.lua")));

        Assert.Equal("Test I4", cLua.EngineName);
        Assert.Equal(4, cLua.Cylinders);
        Assert.Equal(1000, cLua.MaxRPM);
        Assert.Equal(150, cLua.MaxTorque);
        Assert.Equal(61, cLua.MaxPower);
        Assert.Equal(800, cLua.PeakTorqueRPM);
        Assert.Equal(1000, cLua.PeakPowerRPM);
        Assert.Equal(56, cLua.Responsiveness);
        // Arrays are compared element by element with exact double equality, so the count, the
        // order and each parsed value, such as 150.4, must match.
        Assert.Equal(new double[] { 500, 600, 700, 800, 900, 1000 }, cLua.rpmList);
        Assert.Equal(new double[] { 120, 130, 140, 150.4, 148, 145 }, cLua.torqueList);
        Assert.Equal(new double[] { 6.3, 8.2, 10.3, 12.6, 13.9, 15.2 }, cLua.powerList);
        Assert.Equal(new double[] { 310, 305, 300, 298, 302, 306 }, cLua.econList);
        Assert.Equal(new double[] { 0, 0, 0.1, 0.2, 0.3, 0.3 }, cLua.boostList);
    }

    [Fact]
    public void ReadsAModelExport()
    {
        Assert.Equal("model", cLua.read(Export("Models", "TestCar.lua")));

        Assert.Equal("Test Coupe", cLua.ModelName);
        Assert.Equal("Test V6", cLua.EngineName);
        Assert.Equal(6, cLua.Cylinders);
        Assert.Equal(800, cLua.MaxRPM);
        Assert.Equal(250, cLua.MaxTorque);
        Assert.Equal(5, cLua.RatioCount);
        Assert.Equal(0.4, cLua.RatioSpacing);
        Assert.Equal(0.9, cLua.TargetTopSpeedFraction);
        Assert.Equal(3.7, cLua.DiffRatio);
        Assert.Equal(1180, cLua.CarWeight);
        Assert.Equal(150.5, cLua.EngineWeight);
        Assert.Equal(new double[] { 500, 600, 700, 800 }, cLua.rpmList);
        Assert.Equal(new double[] { 200, 230, 250, 240 }, cLua.torqueList);
        Assert.Equal(284, cLua.econList[3]);
    }

    [Fact]
    public void ReadsExportsWhosePathsHoldBackslashes()
    {
        // A Windows path such as C:\Users\me\Engines\test.lua; on Linux the backslashes stay in the name.
        string engine = Export("Engines", @"me\test.lua"), model = Export("Models", @"me\test.lua");
        // Overwrite is true so that a second run succeeds over copies left by an earlier one.
        File.Copy(Export("Engines", "TestEngine.lua"), engine, true);
        File.Copy(Export("Models", "TestCar.lua"), model, true);

        Assert.Equal("engine", cLua.read(engine));
        Assert.Equal("Test I4", cLua.EngineName);
        Assert.Equal("model", cLua.read(model));
        Assert.Equal("Test Coupe", cLua.ModelName);
    }

    [Fact]
    public void AFileUnderNeitherFolderIsUnknownAndClearsTheCurves()
    {
        // Reading an engine first fills the curves, so the empty lists after the next read show
        // that an unknown file clears them rather than leaving the old values.
        cLua.read(Export("Engines", "TestEngine.lua"));

        Assert.Equal("", cLua.read(Export("Other", "TestEngine.lua")));
        Assert.Empty(cLua.rpmList);
        Assert.Empty(cLua.torqueList);
        Assert.Empty(cLua.powerList);
        Assert.Empty(cLua.econList);
        Assert.Empty(cLua.boostList);
    }
}
