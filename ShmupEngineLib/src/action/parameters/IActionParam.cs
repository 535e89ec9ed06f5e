using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    /// <summary>
    ///  Interface allowing for evaluating to different values based on multiple conditions
    /// </summary>
    public interface IActionParam
    {
        /// <summary>
        ///  Returns the current evaluation of the parameters value as a string
        /// </summary>
        string EvaluateString();
        /// <summary>
        ///  Returns the current evaluation of the parameters value as a double
        /// </summary>
        double EvaluateDouble();
        /// <summary>
        ///  Evaluates any named parameters
        /// </summary>
        IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments);
        /// <summary>
        ///  Evaluates the actor's state-based parameters
        /// </summary>
        void EvaluateHostParams(IActor host);
        /// <summary>
        ///  Evaluates the actions iteration-based parameters
        /// </summary>
        /// <param name="i">The index of the iteration</param>
        void EvaluateIterationParams(int i);
    }
}
