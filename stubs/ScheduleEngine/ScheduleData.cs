// Stand-in for the host scheduling engine's data (the engine is a desktop program that is not
// here): it holds what a plain input file (JSON) describes and does the engine's work on it.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using ScheduleDataModel;

namespace ScheduleEngine
{
    public class ScheduleData : IScheduleData
    {
        /// <summary>
        /// The option values the user chose for the run, by option name.
        /// </summary>
        public Dictionary<string, string> Options = new Dictionary<string, string>();

        public static ScheduleData Load(string path)
        {
            return JsonConvert.DeserializeObject<ScheduleData>(File.ReadAllText(path));
        }
    }
}
