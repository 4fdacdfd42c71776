using System;
using System.Linq;
using HyperCasual.Calculator;

namespace HyperCasual.Conditions
{
    /// <summary>
    /// A rule checked each time an ad is about to show.
    /// </summary>
    public abstract class Condition
    {
        public abstract bool IsSatisfied();
    }

    /// <summary>
    /// Satisfied when every inner condition is.
    /// </summary>
    public class AllCondition : Condition
    {
        readonly Condition[] conditions;

        public AllCondition(params Condition[] conditions)
        {
            this.conditions = conditions;
        }

        public override bool IsSatisfied()
        {
            return conditions.All(condition => condition.IsSatisfied());
        }
    }

    /// <summary>
    /// Satisfied when at least one inner condition is.
    /// </summary>
    public class AnyCondition : Condition
    {
        readonly Condition[] conditions;

        public AnyCondition(params Condition[] conditions)
        {
            this.conditions = conditions;
        }

        public override bool IsSatisfied()
        {
            return conditions.Any(condition => condition.IsSatisfied());
        }
    }

    /// <summary>
    /// Compares a value measured at check time with a fixed threshold.
    /// </summary>
    class CompareCondition : Condition
    {
        readonly Func<double> measure;
        readonly double threshold;
        readonly CompareOperation operation;

        public CompareCondition(Func<double> measure, double threshold, CompareOperation operation)
        {
            this.measure = measure;
            this.threshold = threshold;
            this.operation = operation;
        }

        public override bool IsSatisfied()
        {
            return operation.Compare(measure(), threshold);
        }
    }
}
