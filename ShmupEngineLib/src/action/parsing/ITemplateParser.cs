using System.Linq;
using ShmupEngineLib.action.template;

namespace ShmupEngineLib.action.parsing
{
    /// <summary>
    ///  Interface to be satisfied by a template parser instance
    /// </summary>
    public interface ITemplateParser
    {
        /// <summary>
        ///  The instruction name handled by the parser
        /// </summary>
        string ActionID { get; }

        /// <summary>
        ///  Creates a template from an instruction
        /// </summary>
        /// <param name="vars">The arguments of the instruction</param>
        IActionTemplate Parse(ActionTemplateParser parser, params string[] vars);
    }
}
