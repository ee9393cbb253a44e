/*
 * Wraps Storyboard.Begin in a Task that finishes when the storyboard raises Completed, so an
 * animation can be awaited. A null storyboard gives a faulted task rather than a thrown exception.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Animation;

namespace CyraRex.Controller
{
    public static class StoryboardExtensions
    {
        public static Task BeginAsync(this Storyboard storyboard)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            if (storyboard == null)
            {
                tcs.SetException(new ArgumentNullException());
            }
            else
            {
                EventHandler onComplete = null;

                onComplete = (s, e) =>
                {
                    // The handler detaches itself on the first completion, so a later run of the
                    // same storyboard cannot try to complete the finished task a second time.
                    storyboard.Completed -= onComplete;
                    tcs.SetResult(true);
                };

                storyboard.Completed += onComplete;
                storyboard.Begin();
            }

            return tcs.Task;
        }
    }
}
