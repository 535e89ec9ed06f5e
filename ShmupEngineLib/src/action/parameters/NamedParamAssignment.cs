/*
 * An immutable pairing of a name with a parameter. It is passed through template GetInstance calls
 * into EvaluateNamedParam. Only the constructor sets it; a default value has null name and param.
 */
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public struct NamedParamAssignment
    {
        private string name;
        private IActionParam param;
        
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        
        public IActionParam Param
        {
            get
            {
                return this.param;
            }
        }
        
        public NamedParamAssignment(string name, IActionParam param)
        {
            this.name = name;
            this.param = param;
        }
    }
    
}
