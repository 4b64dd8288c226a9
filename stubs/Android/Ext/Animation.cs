// Stand-in for Mono.Android: Android.Animation (an animator runs to its end at once when started: the end value is set on the target).
using System;
using System.Reflection;

namespace Android.Animation
{
    public abstract partial class Animator : Java.Lang.Object
    {
        public long Duration { get; set; } = 300;

        public abstract void Start();
    }

    public partial class ObjectAnimator : Animator
    {
        float[] values;

        public Java.Lang.Object Target { get; private set; }

        public string PropertyName { get; private set; }

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator { Target = target, PropertyName = propertyName, values = values };

        public ObjectAnimator SetDuration(long duration)
        {
            this.Duration = duration;
            return this;
        }

        // Sets the target's property of that name (e.g. "alpha" -> Alpha); a target without it is left alone, as Android only logs then.
        public override void Start()
        {
            if (this.Target == null || string.IsNullOrEmpty(this.PropertyName) || this.values.Length == 0)
            {
                return;
            }

            var name = char.ToUpperInvariant(this.PropertyName[0]) + this.PropertyName.Substring(1);
            var property = this.Target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                property.SetValue(this.Target, Convert.ChangeType(this.values[^1], property.PropertyType));
            }
        }
    }
}
