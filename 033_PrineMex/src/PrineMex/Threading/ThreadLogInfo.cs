/*
 * Mutable value type holding one thread's type label, numeric id, name, alive flag, status text
 * and optional start time.
 */
namespace PrineMex.Threading
{
    using System;

    public struct ThreadLogInfo
    {
        public string Type { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsAlive { get; set; }

        public string Status { get; set; }

        public DateTime? StartTime { get; set; }
    }
}
