using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Diagnostics.Runtime;

namespace ClrThreads
{
    class Program
    {
        static void Main(string[] args)
        {
            int processId;
            // A numeric argument is taken as a process id; otherwise the first process with that
            // name is used. No argument, or no matching process, throws before attaching.
            if (!int.TryParse(args[0], out processId)) processId = Process.GetProcessesByName(args[0])[0].Id;
            // Passive reads memory without suspending the target, so the stacks and heap may
            // change while being read; a passive attach does not wait on the 5000 ms timeout.
            using (var target = DataTarget.AttachToProcess(processId, 5000, AttachFlag.Passive))
            {
                // Only the first runtime loaded in the process is inspected.
                ClrInfo clrInfo = target.ClrVersions[0];
                ClrRuntime runtime = clrInfo.CreateRuntime();

                foreach (ClrThread thread in runtime.Threads)
                {
                    if (!thread.IsAlive) continue;

                    Console.WriteLine($"Thread: {thread.ManagedThreadId}");
                    foreach (var frame in thread.EnumerateStackTrace()) Console.WriteLine(frame.DisplayString);
                }

                EnumerateObjectFields(runtime, "Inv.ThreadContext");
                EnumerateObjectFields(runtime, "Inv.TaskActivity");

            }
        }

        private static void EnumerateObjectFields(ClrRuntime runtime, string typeName)
        {
            var type = runtime.Heap.GetTypeByName(typeName);
            if (type == null) return;

            // Exact type match, so instances of derived types are not listed.
            foreach (var obj in runtime.Heap.EnumerateObjects().Where(o => o.Type == type))
            {
                Console.WriteLine($"{typeName}: {obj.Address}");

                foreach (var field in type.Fields)
                {
                    // Struct fields have no simple value and are skipped; a reference prints its address.
                    if (field.HasSimpleValue)
                        Console.WriteLine($"\t {field.Name}\t{field.GetValue(obj.Address)}");
                }
            }
        }
    }
}
