/*
 * Times code by description key. Start pushes a timestamp, plus a managed-memory reading if asked,
 * onto that key's stack; Stop pops the latest one and adds the differences; GetResult prints one
 * line per key, in the order the keys were first started. The prefix is added on both calls, so a
 * Start and its Stop must run under the same prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Netsis.Schedule
{
    /// <summary>
    /// Measures what is started and stopped by description: how often, the elapsed time and, when
    /// asked at the start, the change of managed memory. Starts of the same description may nest.
    /// </summary>
    public class NetProfiler
    {
        private class ProfilerItem
        {
            public int Count;
            public long ElapsedTicks;
            public long MemoryDelta;
            public bool CalcMemory;
            /// <summary>
            /// Each entry is {timestamp, memory reading or -1}. The stack pairs nested Starts of
            /// one key with their Stops, last in, first out.
            /// </summary>
            public Stack<long[]> Starts = new Stack<long[]>();
        }

        private readonly Dictionary<string, ProfilerItem> items = new Dictionary<string, ProfilerItem>();
        private readonly List<string> order = new List<string>();

        public string ItemDescriptionPrefix { get; set; } = "";

        public void Start(string pDescription, bool pCalcMemory = false)
        {
            string key = ItemDescriptionPrefix + pDescription;
            ProfilerItem item;
            if (!items.TryGetValue(key, out item))
            {
                item = new ProfilerItem();
                items.Add(key, item);
                order.Add(key);
            }
            // Once any Start of the key asks for memory, the key's line shows memory, even though
            // Starts made without it add nothing to the delta.
            item.CalcMemory |= pCalcMemory;
            item.Starts.Push(new long[] { Stopwatch.GetTimestamp(), pCalcMemory ? GC.GetTotalMemory(false) : -1 });
        }

        public void Stop(string pDescription)
        {
            ProfilerItem item;
            // A Stop with no open Start for the key is ignored. A Start that is never stopped
            // counts in neither Count nor the time.
            if (!items.TryGetValue(ItemDescriptionPrefix + pDescription, out item) || item.Starts.Count == 0)
            {
                return;
            }
            long[] start = item.Starts.Pop();
            item.Count++;
            item.ElapsedTicks += Stopwatch.GetTimestamp() - start[0];
            if (start[1] >= 0)
            {
                item.MemoryDelta += GC.GetTotalMemory(false) - start[1];
            }
        }

        public string GetResult()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in order)
            {
                ProfilerItem item = items[key];
                // Stopwatch ticks to milliseconds: 25,000 ticks at a frequency of 10,000,000 gives
                // 2.5 ms.
                sb.AppendFormat("{0}: {1} call(s), {2:0.###} ms", key, item.Count, item.ElapsedTicks * 1000.0 / Stopwatch.Frequency);
                if (item.CalcMemory)
                {
                    // The sign is always shown: 1234567 prints +1,234,567, -2048 prints -2,048 and
                    // zero prints 0, using the current culture's group separator.
                    sb.AppendFormat(", memory {0:+#,0;-#,0;0} bytes", item.MemoryDelta);
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return GetResult();
        }
    }
}
