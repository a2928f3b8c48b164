/*
 * Run BaseAlgorithm end to end: each test builds a single-quoted JSON text of horizon, machines,
 * options and jobs, then hands it to Engine.Run (or Engine.Load plus the bridge). Engine.Pieces
 * turns one operation's placed records into a string of machine code, start day and time and end
 * day and time, with pieces joined by ", ", so every expected string can be checked by adding up
 * run times against shift hours. The first class covers plain ordering and the option list. The
 * second pins one scheduling rule per test.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Netsis.Schedule;
using ScheduleAlgorithmBridge;
using ScheduleDataModel;
using ScheduleEngine;
using Xunit;

namespace ScheduleAlgorithm.Tests
{
    /// <summary>
    /// The general algorithm (BaseAlgorithm) through the bridge, on the stand-in engine.
    /// </summary>
    public class GeneralAlgorithmTests
    {
        /// <summary>
        /// Machine 101 has a one-hour gap between 12:00 and 13:00, while 102 runs one unbroken
        /// eight-hour shift, so a run longer than four hours on 101 must split.
        /// </summary>
        private const string Machines = @"'StartDate': '2026-01-05T08:00:00', 'EndDate': '2026-02-05T00:00:00',
            'Machines': [ { 'Code': '101', 'Shifts': [ { 'Start': '08:00', 'End': '12:00' }, { 'Start': '13:00', 'End': '17:00' } ] },
                          { 'Code': '102', 'Shifts': [ { 'Start': '08:00', 'End': '16:00' } ] } ]";

        /// <summary>
        /// The extra text goes in just before 'Operations' and so must end with its own comma; the
        /// empty default adds nothing.
        /// </summary>
        private static string Job(string number, string item, int quantity, string delivery, string operations, string extra = "")
        {
            return "{ 'Number': '" + number + "', 'Item': '" + item + "', 'Quantity': " + quantity + ", 'DeliveryDate': '" + delivery + "', " + extra + " 'Operations': [ " + operations + " ] }";
        }

        /// <summary>
        /// RunTime is per unit of the job's quantity, so 6 minutes at quantity 10 takes one hour,
        /// as the asserts below show.
        /// </summary>
        private static string Op(string code, string machine, double minutes)
        {
            return "{ 'Code': '" + code + "', 'Machines': [ { 'Machine': '" + machine + "', 'RunTime': " + minutes + ", 'RunTimeUnit': 'tuMinute' } ] }";
        }

        [Fact]
        public void SchedulesTheJobsInDeliveryOrderOnTheirMachines()
        {
            // B is listed first but A has the earlier delivery, so A is expected to be scheduled
            // first.
            ScheduleData data = Engine.Run("BaseAlgorithm", "{" + Machines + ", 'Jobs': [ "
                + Job("B", "PB", 10, "2026-01-06T12:00:00", Op("CUT", "101", 12) + ", " + Op("WELD", "102", 6)) + ", "
                + Job("A", "PA", 10, "2026-01-05T12:00:00", Op("CUT", "101", 6) + ", " + Op("WELD", "102", 3)) + " ] }");

            // A's CUT takes 10 × 6 = 60 minutes on 101 from the 08:00 shift start.
            Assert.Equal("101 05 08:00-05 09:00", Engine.Pieces(data, "A", "CUT"));
            // A's WELD, 10 × 3 = 30 minutes, cannot start before its CUT ends at 09:00, although
            // 102 is free from 08:00.
            Assert.Equal("102 05 09:00-05 09:30", Engine.Pieces(data, "A", "WELD"));
            // B's CUT, 10 × 12 = 120 minutes, waits for 101 to be free after A, which gives 09:00
            // to 11:00.
            Assert.Equal("101 05 09:00-05 11:00", Engine.Pieces(data, "B", "CUT"));
            // B's WELD, 60 minutes, follows its own CUT at 11:00 and not A's WELD at 09:30.
            Assert.Equal("102 05 11:00-05 12:00", Engine.Pieces(data, "B", "WELD"));
            Assert.True(data.Jobs.All(x => x.IsScheduled));
        }

        [Fact]
        public void AddsItsOptionsWithTitlesDefaultsAndValues()
        {
            // Only machines are loaded, with no jobs, because only the option list is checked
            // here.
            ScheduleOptionList options = Engine.Options("BaseAlgorithm", Engine.Load("{" + Machines + "}"));

            // The count, value order and defaults are all fixed here, so any option or value
            // added, removed or reordered in the algorithm fails this test.
            Assert.Equal(17, options.Items.Count);
            ScheduleOption setup = options.Items.Single(x => x.Name == "HazirlikSuresi");
            Assert.Equal(TValueType.vtComboBox, setup.ValueType);
            Assert.Equal("H", setup.DefaultValue);
            Assert.Equal(new[] { "H", "E", "stpMin", "stpMax", "stpOnlyOwn", "stpOnlyProductChange", "stpOnlyProdResourceChange", "stpOnlyOperationChange", "sptOnlyScript" }, setup.Values.Select(x => x.Name));
            Assert.Equal("Hazırlık sürelerinin toplamı", setup.Values[1].Title);
            Assert.Equal("NONE", options.Items.Single(x => x.Name == "SiralamaKriteri2").Values[0].Name);
            Assert.Equal("alEDD", options.Items.Single(x => x.Name == "SiralamaKriteri").Values[0].Name);
            Assert.Equal("Alan 1 (Küçükten büyüğe)", options.Items.Single(x => x.Name == "SiralamaKriteri").Values.Single(x => x.Name == "alItemUserDefField1ASC").Title);
            ScheduleOption days = options.Items.Single(x => x.Name == "EnErkenTeslimTarihi");
            Assert.Equal(TValueType.vtInteger, days.ValueType);
            Assert.Equal("0", days.DefaultValue);
        }
    }

    /// <summary>
    /// The rules the general schedule rests on.
    /// </summary>
    public class GeneralAlgorithmRuleTests
    {
        /// <summary>
        /// Unlike the first class, 102 is also off for one whole day, the day after the start,
        /// which the calendar-gap test relies on.
        /// </summary>
        private const string Machines = @"'StartDate': '2026-01-05T08:00:00', 'EndDate': '2026-02-05T00:00:00',
            'Machines': [ { 'Code': '101', 'Shifts': [ { 'Start': '08:00', 'End': '12:00' }, { 'Start': '13:00', 'End': '17:00' } ] },
                          { 'Code': '102', 'Shifts': [ { 'Start': '08:00', 'End': '16:00' } ], 'Off': [ { 'Start': '2026-01-06T00:00:00', 'End': '2026-01-07T00:00:00' } ] } ]";

        [Fact]
        public void APrerequisiteDelaysItsDependant()
        {
            // ASSY has the earlier delivery but lists PART as a prerequisite, so PART must run
            // first.
            ScheduleData data = Engine.Run("BaseAlgorithm", "{" + Machines + @", 'Jobs': [
                { 'Number': 'PART', 'Item': 'P', 'Quantity': 10, 'DeliveryDate': '2026-01-09T12:00:00',
                  'Operations': [ { 'Code': 'MAKE', 'Machines': [ { 'Machine': '101', 'RunTime': 12, 'RunTimeUnit': 'tuMinute' } ] } ] },
                { 'Number': 'ASSY', 'Item': 'A', 'Quantity': 10, 'DeliveryDate': '2026-01-05T12:00:00',
                  'PreRequirements': [ { 'Item': 'P', 'Jobs': [ 'PART' ] } ],
                  'Operations': [ { 'Code': 'FIT', 'Machines': [ { 'Machine': '102', 'RunTime': 6, 'RunTimeUnit': 'tuMinute' } ] } ] } ] }");

            // PART runs 10 × 12 = 120 minutes on 101, from 08:00 to 10:00.
            Assert.Equal("101 05 08:00-05 10:00", Engine.Pieces(data, "PART", "MAKE"));
            // FIT starts on the idle 102 only at 10:00, when PART ends, and runs 10 × 6 = 60
            // minutes.
            Assert.Equal("102 05 10:00-05 11:00", Engine.Pieces(data, "ASSY", "FIT"));
        }

        [Fact]
        public void TheGapsOfAMachinesCalendarAreSkipped()
        {
            ScheduleData data = Engine.Run("BaseAlgorithm", "{" + Machines + @", 'Jobs': [
                { 'Number': 'LONG', 'Item': 'L', 'Quantity': 5, 'DeliveryDate': '2026-01-09T12:00:00',
                  'Operations': [ { 'Code': 'TURN', 'Machines': [ { 'Machine': '101', 'RunTime': 60, 'RunTimeUnit': 'tuMinute' } ] },
                                  { 'Code': 'MILL', 'Machines': [ { 'Machine': '102', 'RunTime': 2, 'RunTimeUnit': 'tuHour' } ] } ] } ] }");

            // TURN needs 5 × 60 = 300 minutes: four hours before the 12:00 gap, then one hour from
            // 13:00.
            Assert.Equal("101 05 08:00-05 12:00, 101 05 13:00-05 14:00", Engine.Pieces(data, "LONG", "TURN"));
            // MILL needs 5 × 2 = 10 hours on 102: two hours after TURN ends at 14:00, then
            // skipping the off day, eight hours on day 07.
            Assert.Equal("102 05 14:00-05 16:00, 102 07 08:00-07 16:00", Engine.Pieces(data, "LONG", "MILL"));
        }

        [Fact]
        public async Task AJobThatOutrunsTheMachinesLastFreeTimeFailsTheRunInsteadOfHanging()
        {
            // 101 is off from the third day for years, so only two eight-hour days, 16 hours, are
            // left for a 20-hour operation.
            ScheduleData data = Engine.Load(@"{ 'StartDate': '2026-03-02T08:00:00', 'EndDate': '2026-03-06T00:00:00',
                'Machines': [ { 'Code': '101', 'Shifts': [ { 'Start': '08:00', 'End': '16:00' } ], 'Off': [ { 'Start': '2026-03-04T00:00:00', 'End': '2036-01-01T00:00:00' } ] } ],
                'Jobs': [ { 'Number': 'L', 'Item': 'A', 'Quantity': 1, 'DeliveryDate': '2026-03-03T17:00:00',
                  'Operations': [ { 'Code': 'TURN', 'Machines': [ { 'Machine': '101', 'RunTime': 20, 'RunTimeUnit': 'tuHour' } ] } ] } ] }");
            // The algorithm's option list takes its chosen values from the options in the loaded
            // data before it goes to the bridge.
            ScheduleOptionList options = Engine.Options("BaseAlgorithm", data).WithChosenValues(data.Options);
            string profile;

            // The bridge call runs on a pool thread so a hang cannot block the test; Assert.Throws
            // inside it expects BaseAlgorithmException.
            Task run = Task.Run(() => Assert.Throws<BaseAlgorithmException>(() => new BridgeClass().ExecuteAlgoritm(Engine.AlgorithmDir, "BaseAlgorithm", data, options.AsComObject(), out profile)));
            // WhenAny returns whichever task ends first, so this fails if the one-minute delay
            // wins, meaning the run hung.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(TimeSpan.FromMinutes(1))));
            // Awaiting rethrows any failure of the Assert.Throws inside the task, such as no
            // exception or another kind.
            await run;
        }

        [Fact]
        public void ASetupTimeIsAddedBeforeTheJobUnderTheSumPolicyOnly()
        {
            // The {0} mark is replaced with the HazirlikSuresi value; the setup time of 30 minutes
            // applies on 101 from an empty previous item to X.
            string input = "{" + Machines + @", 'Options': { 'HazirlikSuresi': '{0}' },
                'SetupTimes': [ { 'Machine': '101', 'From': '', 'To': 'X', 'Minutes': 30 } ],
                'Jobs': [ { 'Number': 'J', 'Item': 'X', 'Quantity': 1, 'DeliveryDate': '2026-01-09T12:00:00',
                  'Operations': [ { 'Code': 'TURN', 'Machines': [ { 'Machine': '101', 'RunTime': 60, 'RunTimeUnit': 'tuMinute' } ] } ] } ] }";

            ScheduleData withSetup = Engine.Run("BaseAlgorithm", input.Replace("{0}", "E"));
            JobScheduleInfo setup = withSetup.Jobs[0].Operations[0].Records.Single(x => x.ScheduleInfoType == TScheduleInfoType.sitSetupTime);
            // Under E a separate setup record fills the first 30 minutes of the shift.
            Assert.Equal("05 08:00-05 08:30", setup.StartDate.ToString("dd HH:mm") + "-" + setup.EndDate.ToString("dd HH:mm"));
            // The 1 × 60 minute run is pushed back by the setup to 08:30-09:30.
            Assert.Equal("101 05 08:30-05 09:30", Engine.Pieces(withSetup, "J", "TURN"));

            ScheduleData without = Engine.Run("BaseAlgorithm", input.Replace("{0}", "H"));
            // Under H no setup is added, so the run starts at the shift start.
            Assert.Equal("101 05 08:00-05 09:00", Engine.Pieces(without, "J", "TURN"));
        }

        [Fact]
        public void AJobGoesToTheIdleAlternativeWhenItsFirstMachineIsTaken()
        {
            // J-3 has the earlier delivery and alEDD ordering, so it takes 301 first; only J-1 can
            // also use 302.
            ScheduleData data = Engine.Run("BaseAlgorithm", @"{ 'StartDate': '2026-03-02T07:00:00', 'EndDate': '2026-04-02T00:00:00', 'Options': { 'SiralamaKriteri': 'alEDD' },
                'Machines': [ { 'Code': '301', 'Shifts': [ { 'Days': [ 1, 2, 3, 4, 5 ], 'Start': '08:00', 'End': '16:00' } ] },
                              { 'Code': '302', 'Shifts': [ { 'Days': [ 1, 2, 3, 4, 5 ], 'Start': '08:00', 'End': '16:00' } ] } ],
                'Jobs': [ { 'Number': 'J-1', 'Item': 'LONG', 'Quantity': 60, 'DeliveryDate': '2026-03-03T12:00:00',
                            'Operations': [ { 'Code': 'TURN', 'Machines': [ { 'Machine': '301', 'RunTime': 4, 'RunTimeUnit': 'tuMinute' }, { 'Machine': '302', 'RunTime': 4, 'RunTimeUnit': 'tuMinute' } ] } ] },
                          { 'Number': 'J-3', 'Item': 'MID', 'Quantity': 20, 'DeliveryDate': '2026-03-02T12:00:00',
                            'Operations': [ { 'Code': 'TURN', 'Machines': [ { 'Machine': '301', 'RunTime': 3, 'RunTimeUnit': 'tuMinute' } ] } ] } ] }");

            // J-3 runs 20 × 3 = 60 minutes on 301, from 08:00 to 09:00.
            Assert.Equal("301 02 08:00-02 09:00", Engine.Pieces(data, "J-3", "TURN"));
            // Rather than wait for 301 until 09:00, J-1's 60 × 4 = 240 minutes go to the idle 302
            // from 08:00 to 12:00.
            Assert.Equal("302 02 08:00-02 12:00", Engine.Pieces(data, "J-1", "TURN"));
        }

        [Fact]
        public void AnOvenTakesLoadsTogetherUpToItsQuantity()
        {
            // Each job asks for 5 units on oven 701 with no run time of its own, and deliveries
            // are one day apart in the order 1, 2, 3.
            string jobs = string.Join(", ", new[] { "1", "2", "3" }.Select(n => "{ 'Number': 'O-" + n + "', 'Item': 'A', 'Quantity': 5, 'DeliveryDate': '2026-03-0" + (2 + int.Parse(n)) + "T12:00:00', 'Operations': [ { 'Code': 'BAKE', 'Machines': [ { 'Machine': '701' } ] } ] }"));
            ScheduleData data = Engine.Run("BaseAlgorithm", @"{ 'StartDate': '2026-03-02T07:00:00', 'EndDate': '2026-04-02T00:00:00', 'Options': { 'SiralamaKriteri': 'alEDD' },
                'Machines': [ { 'Code': '701', 'Type': 'mtOven', 'ProductionQuantity': 10, 'RunTime': 60, 'Shifts': [ { 'Days': [ 1, 2, 3, 4, 5 ], 'Start': '08:00', 'End': '16:00' } ] } ],
                'Jobs': [ " + jobs + " ] }");

            // O-1 and O-2 together make 10, the oven's ProductionQuantity, so both share one
            // 60-minute load.
            Assert.Equal("701 02 08:00-02 09:00", Engine.Pieces(data, "O-1", "BAKE"));
            Assert.Equal("701 02 08:00-02 09:00", Engine.Pieces(data, "O-2", "BAKE"));
            // O-3 would exceed 10 in the first load and goes to the next load, from 09:00 to
            // 10:00.
            Assert.Equal("701 02 09:00-02 10:00", Engine.Pieces(data, "O-3", "BAKE"));
        }

        [Fact]
        public void AResourceInTwoPairsIsCountedOnlyForTheCandidateThatTakesItTwice()
        {
            // R appears in both pairs of set 1, and X only in the second; Kaynaklar is E so
            // resources are taken into account.
            ScheduleData data = Engine.Run("BaseAlgorithm", "{" + Machines + @", 'Options': { 'Kaynaklar': 'E' },
                'ProdResources': [ { 'Code': 'R' }, { 'Code': 'X' } ],
                'Jobs': [ { 'Number': 'J', 'Item': 'A', 'Quantity': 1, 'DeliveryDate': '2026-01-09T12:00:00',
                  'Operations': [ { 'Code': 'OP', 'Machines': [ { 'Machine': '102', 'RunTime': 60, 'RunTimeUnit': 'tuMinute' } ],
                    'ProdResourceSets': [ { 'SetNo': 1, 'Pairs': [ { 'Resources': [ 'R' ] }, { 'Resources': [ 'R', 'X' ] } ] } ] } ] } ] }");

            // With R counted once per candidate, the job is expected to start at 08:00 on 102 and
            // run its 60 minutes undelayed.
            Assert.Equal("102 05 08:00-05 09:00", Engine.Pieces(data, "J", "OP"));
        }

        [Fact]
        public void ARobotRunsAProductSetInTurnOnlyWhenEachDetailHasAJob()
        {
            // The {0} mark sits before the B detail; a replacement must end with a comma to keep
            // the detail list valid.
            string input = @"{ 'StartDate': '2026-03-02T08:00:00', 'EndDate': '2026-04-02T00:00:00', 'Options': { 'SiralamaKriteri': 'alEDD' },
                'Machines': [ { 'Code': '801', 'Type': 'mtRobot', 'Shifts': [ { 'Start': '08:00', 'End': '16:00' } ],
                  'RobotProductSets': [ { 'Details': [ { 'ProductValue': 'A', 'ConfigCode': '', 'ProductionQuantity': 1 }, {0} { 'ProductValue': 'B', 'ConfigCode': '', 'ProductionQuantity': 1 } ] } ] } ],
                'Jobs': [ { 'Number': 'JA', 'Item': 'A', 'Quantity': 2, 'DeliveryDate': '2026-03-03T12:00:00', 'Operations': [ { 'Code': 'OP', 'Machines': [ { 'Machine': '801', 'RunTime': 30, 'RunTimeUnit': 'tuMinute' } ] } ] },
                          { 'Number': 'JB', 'Item': 'B', 'Quantity': 2, 'DeliveryDate': '2026-03-04T12:00:00', 'Operations': [ { 'Code': 'OP', 'Machines': [ { 'Machine': '801', 'RunTime': 30, 'RunTimeUnit': 'tuMinute' } ] } ] } ] }";

            ScheduleData data = Engine.Run("BaseAlgorithm", input.Replace("{0}", ""));
            // With jobs for both A and B, the robot alternates one 30-minute unit of each, so JA
            // gets 08:00 and 09:00.
            Assert.Equal("801 02 08:00-02 08:30, 801 02 09:00-02 09:30", Engine.Pieces(data, "JA", "OP"));
            // JB fills the slots between JA's units, at 08:30 and 09:30.
            Assert.Equal("801 02 08:30-02 09:00, 801 02 09:30-02 10:00", Engine.Pieces(data, "JB", "OP"));

            // Adding detail C, which no job asks for, leaves the set incomplete.
            data = Engine.Run("BaseAlgorithm", input.Replace("{0}", "{ 'ProductValue': 'C', 'ConfigCode': '', 'ProductionQuantity': 1 },"));
            // Without the alternation, JA's two units, 2 × 30 minutes, run back to back from
            // 08:00.
            Assert.Equal("801 02 08:00-02 09:00", Engine.Pieces(data, "JA", "OP"));
            Assert.Equal("801 02 09:00-02 10:00", Engine.Pieces(data, "JB", "OP"));
        }

        [Fact]
        public void AMachineParkedUntilItsJobsMayStartIsWokenWhenNoOtherIsLeft()
        {
            // The deliveries fall on days 04, 05 and 06 at 12:00 for P-1, P-2 and P-3, and each
            // job needs 10 × 6 = 60 minutes.
            string jobs = string.Join(", ", new[] { "1", "2", "3" }.Select(n => "{ 'Number': 'P-" + n + "', 'Item': 'A', 'Quantity': 10, 'DeliveryDate': '2026-03-0" + (3 + int.Parse(n)) + @"T12:00:00',
                'Operations': [ { 'Code': 'TURN', 'Machines': [ { 'Machine': '601', 'RunTime': 6, 'RunTimeUnit': 'tuMinute' } ] } ] }"));
            // EnErkenTeslimTarihi of 2 lets a job start no earlier than two days before its
            // delivery, so 601 is left idle until then.
            ScheduleData data = Engine.Run("BaseAlgorithm", @"{ 'StartDate': '2026-03-02T07:00:00', 'EndDate': '2026-04-02T00:00:00',
                'Options': { 'SiralamaKriteri': 'alEDD', 'EnErkenTeslimTarihi': '2', 'MRPTedarikPlaniDikkateAlinsin': 'H' },
                'Machines': [ { 'Code': '601', 'Shifts': [ { 'Days': [ 1, 2, 3, 4, 5 ], 'Start': '08:00', 'End': '16:00' } ] } ],
                'Jobs': [ " + jobs + " ] }");

            // P-1 may start at 12:00 on day 02, two days before its delivery, and runs until
            // 13:00.
            Assert.Equal("601 02 12:00-02 13:00", Engine.Pieces(data, "P-1", "TURN"));
            Assert.Equal("601 03 12:00-03 13:00", Engine.Pieces(data, "P-2", "TURN"));
            // Each later job again starts exactly two days before its delivery, at 12:00 on days
            // 03 and 04.
            Assert.Equal("601 04 12:00-04 13:00", Engine.Pieces(data, "P-3", "TURN"));
        }
    }
}
