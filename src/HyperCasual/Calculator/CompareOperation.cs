using System;

namespace HyperCasual.Calculator
{
    /// <summary>
    /// How a measured value is compared with a threshold.
    /// </summary>
    public enum CompareOperation
    {
        GreaterThanOrEqualTo,
    }

    public static class CompareOperationExtensions
    {
        /// <summary>
        /// Compares value with threshold, e.g. GreaterThanOrEqualTo gives value >= threshold.
        /// </summary>
        public static bool Compare(this CompareOperation operation, double value, double threshold)
        {
            switch (operation)
            {
                case CompareOperation.GreaterThanOrEqualTo:
                    return value >= threshold;
                default:
                    throw new ArgumentOutOfRangeException("operation", operation, null);
            }
        }
    }
}
