/*
 * Runs a child action built from a template a set number of times in a row. Each pass gets a fresh
 * instance, and the pass number is given to its Activate. Time left over when a pass finishes
 * flows straight into the next pass within the same RunAction call.
 */
using System;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action
{
    public sealed class RepeatAction : AAction
    {
        #region Fields
        private IActionParam repeatCountParam;

        private int repeatCount;

        private int iteration;

        private bool inUse;

        private AAction action;

        private IActionTemplate template;

        private NamedParamAssignment[] namedParamAssignments;
        #endregion

        public RepeatAction() { }

        /// <summary>
        /// The first child instance is created here. Only this method sets inUse to true, so a
        /// finished RepeatAction needs Initialize again before it can be reused.
        /// </summary>
        public void Initialize(IActionParam repeatCountParam, IActionTemplate template, NamedParamAssignment[] namedParamAssignments)
        {
            this.repeatCountParam = repeatCountParam;
            this.template = template;
            this.namedParamAssignments = namedParamAssignments;

            this.action = template.GetInstance(namedParamAssignments);
            this.inUse = true;
        }

        /// <summary>
        /// The int argument is ignored. The count is evaluated against the host and floored, so 2.7
        /// gives 2. A count of zero or less still runs the child once, because the limit is checked
        /// only after a pass completes.
        /// </summary>
        public override void Activate(int noOp)
        {
            this.repeatCountParam.EvaluateHostParams(this.host);
            this.repeatCount = (int)Math.Floor(repeatCountParam.EvaluateDouble());
            this.iteration = 0;
            
            action.Host = this.host;
            action.Activate(this.iteration);
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            ActionStatus actionStatus = action.RunAction(ref elapsed);
            if (actionStatus.IsComplete)
            {
                ++this.iteration;
                if (this.iteration >= this.repeatCount)
                {
                    this.inUse = false;
                    return new ActionStatus(actionStatus.Overflow,true);
                }
                else
                {
                    this.action = this.template.GetInstance(this.namedParamAssignments);
                    this.action.Host = host;
                    this.action.Activate(this.iteration);
                    // The previous pass's overflow is passed in as elapsed time. A child that
                    // finishes at once therefore recurses again, up to once per remaining pass.
                    return RunAction(ref actionStatus.Overflow);
                }
            }

            return ActionStatus.INCOMPLETE;
        }

        #region IGameObject

        public override bool IsAlive
        {
            get { return this.inUse; }
            set { }
        }
        #endregion
    }
}
