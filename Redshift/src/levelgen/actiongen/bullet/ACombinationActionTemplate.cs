/*
 * Template base whose concrete action tree is built by a subclass on first use and then reused.
 */
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;
using ShmupEngineLib.action;

namespace Redshift.levelgen.actiongen.bullet
{
    internal abstract class ACombinationActionTemplate : IActionTemplate
    {
        private IActionTemplate wrappedTemplate;

        protected abstract IActionTemplate GenerateActionTemplate();

        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            // This is generated lazily, once. Every later instance comes from the same template,
            // so any random choices the subclass makes are fixed at that first call.
            if (wrappedTemplate == null)
                wrappedTemplate = GenerateActionTemplate();

            return wrappedTemplate.GetInstance(namedParamAssignments);

        }
    }
}
