// Stand-in for the host scheduling engine's program (a desktop program that is not here): it
// loads an input file and calls the bridge as the engine does, printing what comes back.
using System;
using System.Linq;
using ScheduleAlgorithmBridge;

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
            string folder = args[0], name = args[1];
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
            bridge.GetAlgorithmScheduleOptionList(folder, name, options.AsComObject(), null);
            Console.WriteLine("GetAlgorithmScheduleOptionList: " + options.Items.Count + " option(s)");
            foreach (ScheduleOption option in options.Items)
            {
                Console.WriteLine("  " + option.Name + " (" + option.ValueType + "): " + option.Title + "; default '" + option.DefaultValue + "'");
                foreach (ScheduleOptionValue value in option.Values)
                {
                    Console.WriteLine("      " + value.Name + ": " + value.Title);
                }
            }
            return 0;
        }
    }
}
