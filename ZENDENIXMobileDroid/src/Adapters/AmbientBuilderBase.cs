/*
 * Abstract base that keeps the bundle given at construction for subclasses, which must handle
 * later bundles through Update.
 */
using ZENDENIX.Mobile.Droid.Fragments;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public abstract class AmbientBuilderBase
    {
        protected AmbientFragmentBundle data;

        public AmbientBuilderBase(AmbientFragmentBundle data)
        {
            this.data = data;
        }

        /// <summary>
        /// The base class does not store this bundle, so subclasses decide whether to replace the
        /// protected field.
        /// </summary>
        public abstract void Update(AmbientFragmentBundle data);
    }
}
