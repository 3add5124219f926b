/*
 * Declares a disposable store of string events that can be pushed, swapped, read, cleared out or
 * cleared entirely.
 */
using System;
using System.Collections.Generic;

namespace DeltaDNA
{
    public interface IEventStore : IDisposable
    {
        bool Push(string obj);
        bool Swap();
        List<String> Read();
        void ClearOut();
        void ClearAll();
    }
}
