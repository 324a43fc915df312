/*
 * Runs one ModifyRegistry value through read, write and delete: a missing value reads as null, a
 * written string reads back, and a deleted one reads as null again.
 */
using EngineConverter.Utility.ModifyRegistry;
using Microsoft.Win32;
using Xunit;

public class ModifyRegistryTests
{
    [Fact]
    public void StoresReadsAndDeletesThePaths()
    {
        // A base key of the test's own keeps the user's real settings out of reach.
        Registry.CurrentUser.DeleteSubKeyTree("EngineConverterTests", false);
        // Values land in HKCU\EngineConverterTests\SOFTWARE\EngineConverter, which the final
        // DeleteSubKeyTree removes.
        ModifyRegistry registry = new ModifyRegistry { BaseRegistryKey = Registry.CurrentUser.CreateSubKey("EngineConverterTests") };

        Assert.Null(registry.Read("BEAMPATH"));
        // Deleting a value that was never stored must not throw.
        registry.DeleteKey("BEAMPATH");

        Assert.True(registry.Write("BEAMPATH", @"C:\BeamNG\vehicles"));
        Assert.Equal(@"C:\BeamNG\vehicles", registry.Read("BEAMPATH"));

        registry.DeleteKey("BEAMPATH");
        Assert.Null(registry.Read("BEAMPATH"));
        registry.BaseRegistryKey.Close();
        Registry.CurrentUser.DeleteSubKeyTree("EngineConverterTests");
    }
}
