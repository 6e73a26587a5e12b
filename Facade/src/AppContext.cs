/*
 * Holds a process-wide BackgroundTaskPerformer, created by the static constructor and replaceable
 * through its setter.
 */
using System;

namespace Facade
{
    public static class AppContext
    {
        public static BackgroundTaskPerformer TaskPerfomer { get; set; }

        static AppContext()
        {
            TaskPerfomer = new BackgroundTaskPerformer();
        }
    }
}
