/*
 * Runs the injection algorithm, named Algorithm, on two one-hour jobs that share a due time and
 * the one operator OPR, one job per machine. Input varies the special parameters, extra operator
 * properties and the setup minutes for item X on 101. FixedFuzzy turns off the general algorithm's
 * first pass.
 */
using System.Linq;
using ScheduleDataModel;
using ScheduleEngine;
using Xunit;

namespace ScheduleAlgorithm.Tests
{
    /// <summary>
    /// The injection algorithm (Algorithm) through the bridge, on the stand-in engine: two jobs due
    /// at the same time on two machines, both run by one operator.
    /// </summary>
    public class InjectionAlgorithmTests
    {
        internal static string Input(string special, string operatorExtra, int setupMinutes)
        {
            // operatorExtra follows a comma inside the operator object, so it must be a non-empty
            // property list such as the Count.
            return @"{ 'StartDate': '2026-01-05T08:00:00', 'EndDate': '2026-02-05T00:00:00', 'SpecialParameters': [ " + special + @" ],
                'ProdResources': [ { 'Code': 'OPR', 'ProdResourceType': 'prtEmployee', " + operatorExtra + @" } ],
                'Machines': [ { 'Code': '101', 'Shifts': [ { 'Start': '08:00', 'End': '16:00' } ] }, { 'Code': '102', 'Shifts': [ { 'Start': '08:00', 'End': '16:00' } ] } ],
                'SetupTimes': [ { 'Machine': '101', 'From': '', 'To': 'X', 'Minutes': " + setupMinutes + @" } ],
                'Jobs': [ " + Job("JX", "X", "101") + ", " + Job("JY", "Y", "102") + " ] }";
        }

        private static string Job(string number, string item, string machine)
        {
            // Both jobs have one unit and the same delivery, so delivery order cannot separate
            // them; each needs OPR through resource set 1.
            return "{ 'Number': '" + number + "', 'Item': '" + item + "', 'Quantity': 1, 'DeliveryDate': '2026-02-04T12:00:00', 'Operations': [ { 'Code': 'OP', "
                + "'Machines': [ { 'Machine': '" + machine + "', 'RunTime': 60, 'RunTimeUnit': 'tuMinute' } ], 'ProdResourceSets': [ { 'SetNo': 1, 'Pairs': [ { 'Resources': [ 'OPR' ] } ] } ] } ] }";
        }

        internal const string FixedFuzzy = "{ 'Group': 'GENEL', 'Key': 'DISABLE_DYNAMIC_FUZZY', 'Value': 'E' }";

        [Fact]
        public void RunsTheGeneralAlgorithmFirstUnlessDynamicFuzzyIsDisabled()
        {
            string profile;
            // One operator with Count 1 runs one machine at a time, so JY waits for JX until
            // 09:00.
            ScheduleData data = Engine.Run("Algorithm", Input("", "'Count': 1", 0), out profile);
            Assert.Equal("101 05 08:00-05 09:00", Engine.Pieces(data, "JX", "OP"));
            Assert.Equal("102 05 09:00-05 10:00", Engine.Pieces(data, "JY", "OP"));
            Assert.Contains("Enjeksiyon_GenelAlgoritma", profile);
            // Two records in all: the general pass leaves no extra records behind, and zero setup
            // minutes add none.
            Assert.Equal(2, data.Jobs.Sum(x => x.Operations.Sum(o => o.Records.Count)));

            Engine.Run("Algorithm", Input(FixedFuzzy, "'Count': 1", 0), out profile);
            // The profile names the phases that ran; with FixedFuzzy the general pass is absent.
            Assert.DoesNotContain("GenelAlgoritma", profile);
        }

        [Fact]
        public void AddsItsOptionsWithTitlesDefaultsAndValues()
        {
            ScheduleOptionList options = Engine.Options("Algorithm", Engine.Load(Input("", "'Count': 1", 0)));

            Assert.Equal(11, options.Items.Count);
            ScheduleOption resources = options.Items[0];
            Assert.Equal("Kaynaklar", resources.Name);
            Assert.Equal("prpMergedPairs", resources.DefaultValue);
            Assert.Equal(new[] { "H", "E", "prpMachineProdResourcePairs", "prpMergedPairs" }, resources.Values.Select(x => x.Name));
            // Unlike BaseAlgorithm's default of H, HazirlikSuresi defaults to E here.
            Assert.Equal("E", options.Items.Single(x => x.Name == "HazirlikSuresi").DefaultValue);
            Assert.Equal("H", options.Items.Single(x => x.Name == "DontCheckPreReqQuantiy").DefaultValue);
            ScheduleOption days = options.Items.Single(x => x.Name == "DayRange");
            Assert.Equal(TValueType.vtInteger, days.ValueType);
            Assert.Equal("7", days.DefaultValue);
        }
    }

    /// <summary>
    /// The rules the injection algorithm adds: fuzzy bands rank the candidates, and workers limit
    /// what runs at once.
    /// </summary>
    public class InjectionAlgorithmRuleTests
    {
        [Fact]
        public void TheSetupTimeBandRanksAJobWithoutSetupFirst()
        {
            ScheduleData data = Engine.Run("Algorithm", InjectionAlgorithmTests.Input(InjectionAlgorithmTests.FixedFuzzy, "'Count': 1", 300));
            // JX's 300-minute setup ranks it behind JY, which needs none, so JY takes OPR first.
            Assert.Equal("102 05 08:00-05 09:00", Engine.Pieces(data, "JY", "OP"));
            // 14:00 is 09:00, when JY frees the operator, plus the 300 minutes of setup.
            Assert.Equal("101 05 14:00-05 15:00", Engine.Pieces(data, "JX", "OP"));
        }

        [Fact]
        public void OneWorkerRunsTwoMachinesAtOnceOnlyInAWorkingSet()
        {
            ScheduleData data = Engine.Run("Algorithm", InjectionAlgorithmTests.Input(InjectionAlgorithmTests.FixedFuzzy, "'Count': 1", 0));
            Assert.Equal("102 05 09:00-05 10:00", Engine.Pieces(data, "JY", "OP"));

            // A working set CELL holding both machines with MachineCount 2 lets OPR tend both at
            // once, so both jobs start at 08:00.
            data = Engine.Run("Algorithm", InjectionAlgorithmTests.Input(InjectionAlgorithmTests.FixedFuzzy, "'Count': 1, 'WorkingSets': [ { 'Code': 'CELL', 'Machines': [ '101', '102' ], 'MachineCount': 2 } ]", 0));
            Assert.Equal("101 05 08:00-05 09:00", Engine.Pieces(data, "JX", "OP"));
            Assert.Equal("102 05 08:00-05 09:00", Engine.Pieces(data, "JY", "OP"));
        }
    }
}
