// Stand-in for Mono.Android: Android.Views.Animations (an animation runs to its end at once: ApplyTransformation(1), then AnimationEnd) and Android.Content.Res.AssetManager.
using System;

namespace Android.Views.Animations;

public partial class Transformation : Java.Lang.Object { }

public partial class Animation : Java.Lang.Object
{
    public Animation() { }
    /// <summary>
    /// In this stub, Duration is stored but never read, unlike Android, where it sets how long the
    /// animation plays.
    /// </summary>
    public long Duration { get; set; }
    public event EventHandler<AnimationStartEventArgs> AnimationStart;
    public event EventHandler<AnimationEndEventArgs> AnimationEnd;
    public virtual void Initialize(int width, int height, int parentWidth, int parentHeight) { }
    protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }

    internal virtual void Run(View view)
    {
        this.Initialize(view.Width, view.Height, (view.Parent as View)?.Width ?? 0, (view.Parent as View)?.Height ?? 0);
        this.AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
        var t = new Transformation();
        this.ApplyTransformation(1f, t);
        this.Apply(view, t);
        this.AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
    }

    internal virtual void Apply(View view, Transformation t) { }
    public partial class AnimationStartEventArgs(Animation animation) : EventArgs { }
    public partial class AnimationEndEventArgs(Animation animation) : EventArgs { }
}
