// Stand-in for CuttingEdge.Conditions, written for this project from the calls its parts make.
using System;

namespace CuttingEdge.Conditions
{
    /// <summary>
    /// Thrown when a check made with <see cref="Condition.Ensures{T}(T)"/> fails.
    /// </summary>
    [Serializable]
    public class PostconditionException : Exception
    {
        public PostconditionException()
        {
        }

        public PostconditionException(string message) : base(message)
        {
        }

        public PostconditionException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
