using System;

namespace Netsis.Schedule
{
    /// <summary>
    /// An error of an algorithm step; MethodName names the step in which it happened.
    /// </summary>
    public class BaseAlgorithmException : Exception
    {
        public string MethodName { get; private set; }

        public BaseAlgorithmException(string message, string methodName)
            : this(message, methodName, null)
        {
        }

        public BaseAlgorithmException(string message, string methodName, Exception innerException)
            : base(message, innerException)
        {
            MethodName = methodName;
        }

        public override string ToString()
        {
            return MethodName + ": " + base.ToString();
        }
    }

    /// <summary>
    /// A problem with one production order or operation that the algorithm records and schedules
    /// around, instead of stopping.
    /// </summary>
    public class BaseAlgorithmWarnings : Exception
    {
        public string ProdOrdeNumber { get; private set; }
        public string OperationCode { get; private set; }
        public string MethodName { get; private set; }

        public BaseAlgorithmWarnings(string message, string methodName, Exception innerException)
            : this(null, null, message, methodName, innerException)
        {
        }

        public BaseAlgorithmWarnings(string prodOrderNumber, string message, string methodName, Exception innerException)
            : this(prodOrderNumber, null, message, methodName, innerException)
        {
        }

        public BaseAlgorithmWarnings(string prodOrderNumber, string operationCode, string message, string methodName, Exception innerException)
            : base(message, innerException)
        {
            ProdOrdeNumber = prodOrderNumber;
            OperationCode = operationCode;
            MethodName = methodName;
        }
    }

    /// <summary>
    /// An option could not be added to or read from the engine's option list.
    /// </summary>
    public class ScheduleOptionAddGetException : Exception
    {
        public ScheduleOptionAddGetException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
