/*
 * Allows a scheduler item to be resized only from its end, and only when the base check passes and
 * the item permits resizing.
 */
using BDEModel;
using Telerik.Windows.Controls.Scheduling;

namespace MELVELIX.ViewModel
{
    public class CustomResizeBehavior : SchedulingResizeBehavior
    {

        protected override bool CanStartResize(SchedulingResizeState state)
        {
            if (!base.CanStartResize(state))
            {
                return false;
            }

            return ((TerminplanTask)state.ResizedItem).IsResizeAllowed && state.IsResizeFromEnd;
        }
    }
}
