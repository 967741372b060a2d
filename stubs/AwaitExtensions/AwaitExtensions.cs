// Stand-in for the async/await helpers for Unity: `await` on WWW, WaitForSeconds and WaitForEndOfFrame
// completes through the engine stand-in's frame loop; continuations are posted to the loop's context.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

public static class AwaitExtensions
{
    public static TaskAwaiter GetAwaiter(this WaitForSeconds instruction)
    {
        var completion = NewCompletion();
        EngineHost.StartRoutine(YieldThenComplete(instruction, completion));
        return ((Task)completion.Task).GetAwaiter();
    }

    public static TaskAwaiter GetAwaiter(this WaitForEndOfFrame instruction)
    {
        var completion = NewCompletion();
        EngineHost.StartRoutine(YieldThenComplete(instruction, completion));
        return ((Task)completion.Task).GetAwaiter();
    }

    public static TaskAwaiter GetAwaiter(this WWW www)
    {
        var completion = NewCompletion();
        EngineHost.StartRoutine(WaitUntilDone(www, completion));
        return ((Task)completion.Task).GetAwaiter();
    }

    private static TaskCompletionSource<bool> NewCompletion()
    {
        // Continuations never run inside the routine: they go to the loop's SynchronizationContext.
        return new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    private static IEnumerator YieldThenComplete(object instruction, TaskCompletionSource<bool> completion)
    {
        yield return instruction;
        completion.SetResult(true);
    }

    private static IEnumerator WaitUntilDone(WWW www, TaskCompletionSource<bool> completion)
    {
        while (!www.isDone)
        {
            yield return null;
        }
        completion.SetResult(true);
    }
}
