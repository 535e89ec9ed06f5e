using System;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace Redshift.action.template
{
    /// <summary>
    /// Action template for a wait action. Used as a simple way to stop enemies from moving.
    /// </summary>
    public sealed class WaitEnemyActionTemplate : IActionTemplate
    {
        /// <summary>
        /// Lazy singleton. The nested class's static constructor keeps the instance from being
        /// created until Instance is first read.
        /// </summary>
        public static WaitEnemyActionTemplate Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        private WaitEnemyActionTemplate()
        {

        }

        /// <summary>
        /// The parameters are ignored. Every call returns a new action, so actions are not shared
        /// between enemies.
        /// </summary>
        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            return new WaitEnemyAction();
        }

        private sealed class Nested
        {
            static Nested()
            {
            }

            internal static readonly WaitEnemyActionTemplate instance = new WaitEnemyActionTemplate();
        }
    }
}
