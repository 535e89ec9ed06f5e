/*
 * Provides a single do-nothing action: the one template instance hands out the same shared
 * NullAction on every call and ignores named assignments. That action always reports alive, needs
 * no activation, and completes on every run with overflow 0, so it uses no time. Because every
 * caller gets the same object, setting its Host changes it for all of them.
 */
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class NullActionTemplate : IActionTemplate
    {
        private static readonly NullActionTemplate instance = new NullActionTemplate();

        public static NullActionTemplate Instance
        {
            get { return instance; }
        }

        private NullActionTemplate()
        { }

        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            return NullAction.instance;
        }

        private sealed class NullAction : AAction
        {
            internal static readonly NullAction instance = new NullAction();

            private static readonly ActionStatus nullStatus = new ActionStatus(0);

            public override bool IsAlive
            {
                get { return true; }
                set { }
            }

            private NullAction()
            { }

            public override void Activate(int i)
            { }

            public override ActionStatus RunAction(ref double elapsed)
            {
                return nullStatus;
            }
        }
    }
}
