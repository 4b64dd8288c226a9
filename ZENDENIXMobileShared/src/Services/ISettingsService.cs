/*
 * Reads a value by key with a lazily built default, and saves one.
 */
using System;

namespace ZENDENIX.Mobile.Shared
{
    public interface ISettingsService
    {
        T Get<T>(string key, Func<T> defaultValue);

        void Save<T>(string key, T value);
    }
}
