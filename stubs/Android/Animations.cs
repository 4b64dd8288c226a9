// Stand-in for Mono.Android: Android.Views.Animations (an animation runs to its end at once: ApplyTransformation(1), then AnimationEnd) and Android.Content.Res.AssetManager.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views.Animations
{
    public partial class Transformation : Java.Lang.Object
    {
        public float Alpha { get; set; } = 1f;
    }

    public partial class Animation : Java.Lang.Object
    {
        public Animation()
        {
        }

        protected Animation(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public long Duration { get; set; }

        public bool FillAfter { get; set; }

        public bool HasStarted { get; private set; }

        public bool HasEnded { get; private set; }

        public event EventHandler<AnimationStartEventArgs> AnimationStart;

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;

        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight)
        {
        }

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        public virtual bool WillChangeBounds() => true;

        public virtual void Cancel()
        {
        }

        public void Reset()
        {
            this.HasStarted = false;
            this.HasEnded = false;
        }

        internal virtual void Run(View view)
        {
            this.Initialize(view.Width, view.Height, (view.Parent as View)?.Width ?? 0, (view.Parent as View)?.Height ?? 0);
            this.HasStarted = true;
            this.AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            var t = new Transformation();
            this.ApplyTransformation(1f, t);
            this.Apply(view, t);
            this.HasEnded = true;
            this.AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }

        internal virtual void Apply(View view, Transformation t)
        {
        }

        public partial class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation)
            {
                this.Animation = animation;
            }

            public Animation Animation { get; }
        }

        public partial class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation)
            {
                this.Animation = animation;
            }

            public Animation Animation { get; }
        }

        public partial class AnimationRepeatEventArgs : EventArgs
        {
            public AnimationRepeatEventArgs(Animation animation)
            {
                this.Animation = animation;
            }

            public Animation Animation { get; }
        }
    }

    public enum Dimension
    {
        Absolute = 0,
        RelativeToSelf = 1,
        RelativeToParent = 2,
    }
}

namespace Android.Content.Res
{
    public partial class AssetManager : Java.Lang.Object
    {
        public System.IO.Stream Open(string fileName) => System.IO.File.OpenRead(System.IO.Path.Combine(Android.Host.Device.AppDir, "Assets", fileName));

        public string[] List(string path)
        {
            var dir = System.IO.Path.Combine(Android.Host.Device.AppDir, "Assets", path);
            return System.IO.Directory.Exists(dir) ? System.Array.ConvertAll(System.IO.Directory.GetFileSystemEntries(dir), System.IO.Path.GetFileName) : new string[0];
        }
    }
}
