/*
 * Holds a lot's start and end times and its quantity.
 */
using System;
using BaseAlgorithm;

namespace GenelAlgoritma
{
    public class LotValue
    {
        public DateTime StartTime;
        public DateTime EndTime;
        public double Quantity;
    }
}
