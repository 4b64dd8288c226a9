// Stand-in for Mono.Android: Android.Animation (an animator runs to its end at once when started: the end value is set on the target).

namespace Android.Animation;

public abstract partial class Animator : Java.Lang.Object { }

public partial class ObjectAnimator : Animator
{
    public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator { };
    public ObjectAnimator SetDuration(long duration) => this;
}
