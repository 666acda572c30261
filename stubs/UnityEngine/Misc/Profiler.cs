// Stand-in for Unity's UnityEngine.Profiling.Profiler: the memory figures are the .NET runtime's own.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoHeapSize() { return GC.GetGCMemoryInfo().HeapSizeBytes; }

        public static long GetTotalAllocatedMemory() { return GC.GetTotalMemory(false); }

        public static long GetTotalReservedMemory() { return GC.GetGCMemoryInfo().TotalCommittedBytes; }

        public static long GetTotalUnusedReservedMemory()
        {
            return Math.Max(0L, GetTotalReservedMemory() - GetTotalAllocatedMemory());
        }
    }
}
