using System;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// One load step of a DataFragmentBase: the task is awaited, then Success runs.
    /// </summary>
    public class DataTask
    {
        public Func<Task> TaskFactory { get; set; }

        public Action Success { get; set; }
    }
}
