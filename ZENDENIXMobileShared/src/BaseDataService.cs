using System;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared
{
    // Every data call runs through RunAsync: an exception that HandleException accepts is swallowed
    // (the call answers default); any other is rethrown.
    public abstract class BaseDataService
    {
        public static Func<Exception, bool> HandleException { get; set; }

        public static async Task<T> RunAsync<T>(Func<Task<T>> call)
        {
            try
            {
                return await call();
            }
            catch (Exception ex)
            {
                if (HandleException != null && HandleException(ex))
                {
                    return default;
                }
                throw;
            }
        }
    }
}
