using System;
using System.IO;
using System.Linq;
using ScheduleAlgorithmBridge;
using ScheduleEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScheduleAlgorithm.Tests
{
    /// <summary>
    /// Plays the engine's part for a test: loads an input and calls the bridge as the engine does.
    /// </summary>
    internal static class Engine
    {
        public static readonly string AlgorithmDir = FindAlgorithmDir();

        private static string FindAlgorithmDir()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "ScheduleAlgorithm.slnx")))
            {
                dir = dir.Parent;
            }
            string algorithmDir = Path.Combine(dir.FullName, "bin", "IUP");
            // The engine lists the algorithms first. That loads them by their real paths; under
            // mono an algorithm first loaded by the bridge's backslashed path would not find the
            // assemblies beside it.
            new BridgeClass().GetAlgorithmList(algorithmDir);
            return algorithmDir;
        }

        public static ScheduleData Load(string json)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, json.Replace('\'', '"'));
            return ScheduleData.Load(path);
        }

        public static ScheduleOptionList Options(string algorithm, ScheduleData data)
        {
            ScheduleOptionList options = new ScheduleOptionList();
            new BridgeClass().GetAlgorithmScheduleOptionList(AlgorithmDir, algorithm, options.AsComObject(), data.SampleItem);
            return options;
        }

        /// <summary>
        /// Runs the algorithm on the input; the bridge's final release of the data fails without the
        /// COM engine, after the run.
        /// </summary>
        public static ScheduleData Run(string algorithm, string json)
        {
            string profile;
            return Run(algorithm, json, out profile);
        }

        public static ScheduleData Run(string algorithm, string json, out string profile)
        {
            ScheduleData data = Load(json);
            ScheduleOptionList options = Options(algorithm, data).WithChosenValues(data.Options);
            string result = null;
            Assert.Throws<ArgumentException>(() => new BridgeClass().ExecuteAlgoritm(AlgorithmDir, algorithm, data, options.AsComObject(), out result));
            profile = result;
            return data;
        }

        /// <summary>
        /// The production pieces of an operation: machine, start and end.
        /// </summary>
        public static string Pieces(ScheduleData data, string order, string operation)
        {
            return string.Join(", ", data.Jobs.First(x => x.Number == order).Operations.First(x => x.Code == operation).Records
                .Where(x => x.ScheduleInfoType != ScheduleDataModel.TScheduleInfoType.sitSetupTime).OrderBy(x => x.StartDate)
                .Select(x => x.MachineCode + " " + x.StartDate.ToString("dd HH:mm") + "-" + x.EndDate.ToString("dd HH:mm")));
        }
    }
}
