// Stand-in for the Inv application that ClrThreads inspects: not part of ClrThreads.
using System;
using System.Threading;

namespace Inv
{
    public class TaskActivity
    {
        public int Number;
    }

    public class ThreadContext
    {
        public int ManagedThreadId;
        public string Name;
        public DateTime Started;
        public TaskActivity Activity;
    }

    class Program
    {
        static void Main(string[] args)
        {
            // One thread a name, each holding its context until the process is killed.
            foreach (var name in args) new Thread(() => Run(name)).Start();
            Thread.Sleep(Timeout.Infinite);
        }

        static void Run(string name)
        {
            var context = new ThreadContext
            {
                ManagedThreadId = Environment.CurrentManagedThreadId,
                Name = name,
                Started = DateTime.Now,
                Activity = new TaskActivity { Number = name.Length }
            };
            Thread.Sleep(Timeout.Infinite);
            GC.KeepAlive(context);
        }
    }
}
