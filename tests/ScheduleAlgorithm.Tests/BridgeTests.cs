/*
 * Checks the bridge's discovery calls on real folders. These are the communication check's fixed
 * answer, IsAlgorithm's path and missing-file checks, and GetAlgorithmList. That call joins
 * algorithm names with "|#|" and returns an empty string when a folder yields none, even a real
 * algorithm DLL in a folder not named IUP.
 */
using System;
using System.IO;
using System.Linq;
using Netsis.Schedule;
using ScheduleAlgorithmBridge;
using Xunit;

namespace ScheduleAlgorithm.Tests
{
    public class BridgeTests
    {
        private readonly BridgeClass bridge = new BridgeClass();

        [Fact]
        public void TestCommunicationAnswers()
        {
            Assert.Equal("Test Comm OK.", bridge.TestCommunication("engine"));
            Assert.Equal("Test Comm OK.", bridge.TestCommunication2("engine"));
        }

        [Fact]
        public void IsAlgorithmRefusesANameThatLeavesTheSearchDirectoryAndFailsOnAMissingFile()
        {
            string dir = TempDir("IUP");
            // The dotted name resolves outside dir, so it is refused as an argument error on
            // AlgorithmName, not reported as a missing file.
            ArgumentException e = Assert.Throws<ArgumentException>(() => bridge.IsAlgorithm(dir, "..\\Other"));
            Assert.Equal("AlgorithmName", e.ParamName);
            Assert.Throws<BaseAlgorithmException>(() => bridge.IsAlgorithm(dir, "Missing"));
            Assert.True(bridge.IsAlgorithm(Engine.AlgorithmDir, "BaseAlgorithm"));
        }

        [Fact]
        public void GetAlgorithmListListsOnlyAlgorithmsOfAnIupFolder()
        {
            string iup = TempDir("IUP");
            // Neither the bridge assembly, a real .NET assembly holding no algorithm, nor a text
            // file named like a DLL may be listed or make the listing throw.
            File.Copy(typeof(BridgeClass).Assembly.Location, Path.Combine(iup, "ScheduleAlgorithmBridge.dll"));
            File.WriteAllText(Path.Combine(iup, "Native.dll"), "not an assembly");
            Assert.Equal("", bridge.GetAlgorithmList(iup));
            Assert.Equal(new[] { "Algorithm", "BaseAlgorithm" }, bridge.GetAlgorithmList(Engine.AlgorithmDir).Split(new[] { "|#|" }, StringSplitOptions.None).OrderBy(x => x));

            string plain = TempDir("plain");
            File.Copy(Path.Combine(Engine.AlgorithmDir, "BaseAlgorithm.dll"), Path.Combine(plain, "BaseAlgorithm.dll"));
            Assert.Equal("", bridge.GetAlgorithmList(plain));
        }

        internal static string TempDir(string name)
        {
            // The random parent keeps runs apart, while the last segment keeps the folder name the
            // bridge is tested on.
            string dir = Path.Combine(Path.GetTempPath(), "bridge-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
