/*
 * Pairs a key with a list of strings; the given list is stored as is, not copied.
 */
using System.Collections.Generic;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public class RoboticGroup
    {
        public string Key;
        public List<string> List;

        public RoboticGroup(string pKey,List<string> pList)
        {
            Key = pKey;
            List = pList;
        }
    }
}
