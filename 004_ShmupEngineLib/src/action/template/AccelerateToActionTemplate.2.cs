using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    /// <summary>
    /// Builds a fresh AccelerateToAction on each call, binding the caller's named parameters into
    /// target velocity and duration.
    /// </summary>
    public sealed class AccelerateToActionTemplate : IActionTemplate
    {
        #region Parts
        private readonly IActionParam targetV;

        private readonly IActionParam duration;
        #endregion

        public AccelerateToActionTemplate(IActionParam targetV, IActionParam duration)
        {
            this.targetV = targetV;
            this.duration = duration;
        }

        #region IActionTemplate Members

        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            AccelerateToAction acc = new AccelerateToAction();
            acc.Initialize
                (
                targetV.EvaluateNamedParam(namedParamAssignments),
                duration.EvaluateNamedParam(namedParamAssignments)
                );
            return acc;
        }

        #endregion
    }
}
