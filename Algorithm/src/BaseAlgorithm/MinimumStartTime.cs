/*
 * Holds a start-time lower bound that only moves later unless an update is forced.
 */
using System;

namespace BaseAlgorithm
{
    public class MinimumStartTime
    {
        public DateTime value;

        public MinimumStartTime()
        {
            value = DateTime.MinValue;
        }

        public MinimumStartTime(DateTime pValue)
        {
            value = pValue;
        }

        /// <summary>
        /// Starting from MinValue, the first later date always wins. An equal or earlier date is
        /// ignored.
        /// </summary>
        public void UpdateValue(DateTime pValue, bool forceUpdate = false)
        {
            if (forceUpdate || DateTime.Compare(value, pValue) == -1)
            {
                value = pValue;
            }
        }
    }
}
