using System;
namespace Services.Interaction
{
    /// <summary>
    /// Generic interface for reporting progress of a task with description.
    /// </summary>
    public interface IDescriptiveProgress<in T> : IProgress<T>
    {
        /// <summary>
        /// Reports the value and its description.
        /// </summary>
        void Report(T value, object description);
    }
}
