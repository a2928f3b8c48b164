// Stand-in for the host scheduling engine's program (a desktop program that is not here): it
// loads an input file and calls the bridge as the engine does, printing what comes back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScheduleAlgorithmBridge;
using ScheduleDataModel;

namespace ScheduleEngine
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: ScheduleEngine <algorithm folder (path holding IUP)> <algorithm name> <input.json>");
                return 2;
            }
            // The engine hands the bridge a full path.
            string folder = Path.GetFullPath(args[0]), name = args[1];
            ScheduleData data = ScheduleData.Load(args[2]);
            BridgeClass bridge = new BridgeClass();

            Console.WriteLine("TestCommunication: " + bridge.TestCommunication("ScheduleEngine"));
            Console.WriteLine("TestCommunication2: " + bridge.TestCommunication2("ScheduleEngine"));
            string[] algorithms = bridge.GetAlgorithmList(folder).Split(new[] { "|#|" }, StringSplitOptions.RemoveEmptyEntries);
            Console.WriteLine("GetAlgorithmList: " + string.Join(", ", algorithms));
            if (!algorithms.Contains(name))
            {
                Console.WriteLine("Algorithm '" + name + "' is not found in " + folder + ".");
                return 1;
            }
            Console.WriteLine("IsAlgorithm(" + name + "): " + bridge.IsAlgorithm(folder, name));

            ScheduleOptionList options = new ScheduleOptionList();
            bridge.GetAlgorithmScheduleOptionList(folder, name, options.AsComObject(), data.SampleItem);
            Console.WriteLine("GetAlgorithmScheduleOptionList: " + options.Items.Count + " option(s)");
            foreach (ScheduleOption option in options.Items)
            {
                Console.WriteLine("  " + option.Name + " (" + option.ValueType + "): " + option.Title + "; default '" + option.DefaultValue + "'");
                if (option.Values.Count > 0)
                {
                    Console.WriteLine("      " + string.Join("; ", option.Values.Select(x => x.Name + ": " + x.Title)));
                }
            }

            ScheduleOptionList chosen = options.WithChosenValues(data.Options);
            string profile = null;
            try
            {
                bridge.ExecuteAlgoritm(folder, name, data, chosen.AsComObject(), out profile);
            }
            catch (ArgumentException e)
            {
                // The data cannot cross as a COM object (mono refuses its DateTime members), so the
                // bridge's closing ReleaseComObject fails on the plain object after the run.
                Console.WriteLine("ExecuteAlgoritm: the run ended; releasing the data as a COM object failed, as it must without the COM engine (" + e.GetType().Name + ": " + e.Message.Split('\n')[0].Trim() + ")");
            }
            catch (Exception e)
            {
                Console.WriteLine("ExecuteAlgoritm failed:");
                for (Exception x = e; x != null; x = x.InnerException)
                {
                    Console.WriteLine("  " + x.GetType().Name + ": " + x.Message);
                }
                return 1;
            }
            PrintSchedule(data);
            Console.WriteLine("Profiler:");
            Console.Write(profile);
            return 0;
        }

        public static void PrintSchedule(ScheduleData data)
        {
            Console.WriteLine("Schedule (order, operation, machine, start, end, setup):");
            foreach (Job job in data.Jobs)
            {
                foreach (Operation operation in job.Operations)
                {
                    List<JobScheduleInfo> records = operation.Records.OrderBy(x => x.StartDate).ToList();
                    if (!records.Any(x => x.ScheduleInfoType != TScheduleInfoType.sitSetupTime))
                    {
                        Console.WriteLine("  " + job.Number + "  " + operation.Code + "  not scheduled");
                        continue;
                    }
                    foreach (IGrouping<string, JobScheduleInfo> machine in records.GroupBy(x => x.MachineCode))
                    {
                        List<JobScheduleInfo> pieces = machine.Where(x => x.ScheduleInfoType != TScheduleInfoType.sitSetupTime).ToList();
                        double setup = machine.Where(x => x.ScheduleInfoType == TScheduleInfoType.sitSetupTime).Sum(x => (x.EndDate - x.StartDate).TotalMinutes);
                        Console.WriteLine("  " + job.Number + "  " + operation.Code + "  " + machine.Key + "  " + pieces.First().StartDate.ToString(TimeFormat) + "  " + pieces.Last().EndDate.ToString(TimeFormat) + "  setup " + setup + " min");
                        if (pieces.Count > 1)
                        {
                            pieces.ForEach(x => Console.WriteLine("      " + x.StartDate.ToString(TimeFormat) + " - " + x.EndDate.ToString(TimeFormat) + "  " + x.OperationQuantity));
                        }
                    }
                }
            }
        }

        private const string TimeFormat = "yyyy-MM-dd HH:mm";
    }
}
