using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    /// <summary>
    ///  Interface to be satisfied by an ActionTemplate class
    /// </summary>
    public interface IActionTemplate
    {
        /// <summary>
        ///  Clones an instance of the template
        /// </summary>
        AAction GetInstance(params NamedParamAssignment[] namedParamAssignments);
    }
}
