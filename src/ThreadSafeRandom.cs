/*
 * Gives each thread its own lazily created Random, seeded from the tick count mixed with the
 * thread id.
 */
using System;
using System.Threading;

public static class ThreadSafeRandom {
    [ThreadStatic]
    private static Random Local;
 
    public static Random ThisThreadsRandom {
        get { return Local ?? (Local = new Random(unchecked(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId))); }
    }
}
