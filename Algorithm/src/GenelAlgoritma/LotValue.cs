/*
 * Holds a start time, an end time and a quantity; the constructor sets nothing.
 */
using System;

namespace GenelAlgoritma
{
    public class LotValue
    {
        public DateTime StartTime;
        public DateTime EndTime;
        public double Quantity;

        public LotValue()
        {
        }
    }
}
