using System;

namespace DORDANOR.data.learn.course.interfaces
{
    /// <summary>
    /// What the start page shows of a subscribed course: its name, state and today's counts.
    /// </summary>
    public interface IMemoCourseStats
    {
        string title { get; }
        string guid { get; }
        bool isBroken { get; }
        int repsCount { get; }
        int newCount { get; }
        int drillsCount { get; }
        Memorized GetMemorizedData();
    }
}
