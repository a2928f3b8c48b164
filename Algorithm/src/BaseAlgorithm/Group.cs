using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    /// <summary>
    /// Employee group holding its robotic machines and availability times.
    /// </summary>
    public class Group
    {
        //PDKS den gelen ismine V0xX gibi bir yazı ekleniyormuş. Dışarıya çıkmıyormuş. 
        public string EmplyoyeeCode;
        public string GroupCode;
        //robotik hücreleri aynı Group içerisinde tanımlanıp aynı çalışan bilgisi verilecekse her robotik grup ai ayrı
        //bir listede olmak zorunda olduğundan dolyı bu grubu kullanıyoruz
        public List<RoboticMachineProdResource> RoboticMachineProdResourceList;
        /// <summary>
        /// o çalışanın ait olduğu grupta çalışan fiili zamanlar. başlangıç ve bitişlerine 
        /// göre sıralanmamaktadır. 
        /// </summary>
        public List<AvailableTimeClass> AvailableTimeList;

        public Group(string pEmplyoyeeCode,
            string pGroupCode)
        {
            EmplyoyeeCode = pEmplyoyeeCode;
            GroupCode = pGroupCode;
            RoboticMachineProdResourceList = new List<RoboticMachineProdResource>();
            AvailableTimeList = new List<AvailableTimeClass>();
        }


        internal void AddMachine(RoboticMachineProdResource pRoboticMachineProdResource)
        {
            RoboticMachineProdResourceList.Add(pRoboticMachineProdResource);
        }

        /// <summary>
        /// Matches on Machine.code alone, so each entry's Machine must not be null.
        /// </summary>
        internal bool ContainsMachine(string pMachineCode)
        {
            return RoboticMachineProdResourceList.Any(x => x.Machine.code == pMachineCode);
        }
    }
}
