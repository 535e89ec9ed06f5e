/*
 * Builds FireCircleAction instances from parameter objects that are captured once when the
 * template is constructed. Each GetInstance call creates a new action and evaluates position,
 * velocity, direction, bullet count, fire delay and the clockwise flag against that call's named
 * assignments. The sprite and bullet-action parameters and the parser are passed on unevaluated,
 * so the action resolves those itself.
 */
namespace Redshift.action.template {
    using System;

    using ShmupEngineLib;
    using ShmupEngineLib.action;
    using ShmupEngineLib.action.parameters;
    using ShmupEngineLib.action.parsing;
    using ShmupEngineLib.action.template;

    /// <summary>
    /// Action template for FireCircleAction instances
    /// </summary>
    public sealed class FireCircleActionTemplate : IActionTemplate {

        // The sprite param used to clone the bullet
        private readonly IActionParam spriteIDParam;

        // The template for the bullet's action
        private readonly IActionParam actionParam;

        private readonly IActionParam xParam, yParam;

        private readonly IActionParam velocityParam, directionParam;

        private IActionParam fireClockwiseParam;

        private IActionParam fireDelayParam;

        private IActionParam numBulletsParam;

        private readonly ActionTemplateParser parser;

        /// <summary>
        /// Only stores the parameters and evaluates none of them, so one template can produce
        /// actions with different values on each GetInstance call.
        /// </summary>
        public FireCircleActionTemplate(ActionTemplateParser parser, IActionParam spriteIDParam, IActionParam actionParam, IActionParam xParam, IActionParam yParam, IActionParam velocityParam, IActionParam directionParam, IActionParam numBulletsParam, IActionParam fireDelayParam, IActionParam fireClockwiseParam) {

            this.spriteIDParam = spriteIDParam;
            this.actionParam = actionParam;
            this.xParam = xParam;
            this.yParam = yParam;
            this.velocityParam = velocityParam;
            this.directionParam = directionParam;
            this.numBulletsParam = numBulletsParam;
            this.fireDelayParam = fireDelayParam;
            this.fireClockwiseParam = fireClockwiseParam;
            this.parser = parser;

        }

        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments) {

            FireCircleAction fcAction = new FireCircleAction();
            // The arguments follow the order Initialize declares: bullet count, fire delay, then
            // clockwise, after direction. They must stay in that order.
            fcAction.Initialize(parser, spriteIDParam, actionParam, xParam.EvaluateNamedParam(namedParamAssignments), yParam.EvaluateNamedParam(namedParamAssignments), velocityParam.EvaluateNamedParam(namedParamAssignments), directionParam.EvaluateNamedParam(namedParamAssignments), numBulletsParam.EvaluateNamedParam(namedParamAssignments), fireDelayParam.EvaluateNamedParam(namedParamAssignments), fireClockwiseParam.EvaluateNamedParam(namedParamAssignments));
            return fcAction;

        }

    }

}
