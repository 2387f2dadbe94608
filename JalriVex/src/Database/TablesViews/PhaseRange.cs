using System;

namespace JalriVex.Database.TablesViews
{
    /// <summary>
    /// The time span one phase of a process covers.
    /// </summary>
    internal class PhaseRange
    {
        internal Enums.Phase Phase { get; }
        internal DateTime Start { get; }
        internal DateTime End { get; }

        internal PhaseRange(Enums.Phase phase, DateTime start, DateTime end)
        {
            Phase = phase;
            Start = start;
            End = end;
        }
    }
}
