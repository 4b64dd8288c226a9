// Stand-in for Mono.Android: Android.App Fragment, FragmentManager, FragmentTransaction (transactions run at once, back stack kept in memory, fragment views put into their containers).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App;

public enum FragmentTransit { FragmentFade = 4099 }

[Flags]
public enum PopBackStackFlags { Inclusive = 1 }

public partial class Fragment : Java.Lang.Object
{
    internal const int InitialState = 0;
    internal const int CreatedState = 1;
    internal const int ActivityCreatedState = 2;
    internal const int StartedState = 3;
    internal const int ResumedState = 4;
    internal int state;
    internal FragmentManager manager;
    internal int containerId;
    internal ViewGroup containerView;
    FragmentManager childManager;
    public Fragment() { }
    public Activity Activity => this.manager?.Activity;
    public Context Context => this.Activity;
    public View View { get; private set; }
    public Bundle Arguments { get; set; }
    public string Tag { get; internal set; }
    public Fragment ParentFragment => this.manager?.Parent;
    public FragmentManager ChildFragmentManager => this.childManager ??= new FragmentManager(null, this);
    /// <summary>
    /// When the fragment is not attached, this falls back to the device's resources, whereas
    /// Android's Fragment throws IllegalStateException.
    /// </summary>
    public Android.Content.Res.Resources Resources => this.Activity?.Resources ?? Android.Content.Res.Resources.ForDevice;
    public string GetString(int resId) => this.Resources.GetString(resId);
    public virtual void OnAttach(Context context) { }
    public virtual void OnAttach(Activity activity) { }
    public virtual void OnCreate(Bundle savedInstanceState) { }
    public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
    public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
    public virtual void OnActivityCreated(Bundle savedInstanceState) { }
    public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
    public virtual void OnStart() { }
    public virtual void OnResume() { }
    public virtual void OnPause() { }
    public virtual void OnStop() { }
    public virtual void OnDestroyView() { }
    public virtual void OnDestroy() { }
    public virtual void OnDetach() { }
    public virtual void OnSaveInstanceState(Bundle outState) { }
    public virtual void OnLowMemory() { }
    public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
    public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
    public virtual Android.Animation.Animator OnCreateAnimator(FragmentTransit transit, bool enter, int nextAnim) => null;
    public void StartActivity(Intent intent) => Device.Launch(this.Activity, intent, -1);
    public void StartActivityForResult(Intent intent, int requestCode) => Device.Launch(this.Activity, intent, requestCode, this);

    internal void MoveTo(int target)
    {
        while (this.state < target)
        {
            switch (this.state)
            {
                case InitialState:
                    // Both overloads are always called here, whatever an override does, whereas
                    // Android calls only onAttach(Context), whose base body then calls
                    // onAttach(Activity).
                    this.OnAttach(this.Activity);
                    this.OnAttach((Context)this.Activity);
                    this.state = CreatedState;
                    // Saved state is never restored in this stub: every lifecycle callback gets a
                    // null bundle.
                    this.OnCreate(null);
                    break;
                case CreatedState:
                    this.containerView = this.containerId == 0 ? null : this.manager.Container(this.containerId);
                    var inflater = LayoutInflater.From(this.Activity);
                    this.View = this.OnCreateView(inflater, this.containerView, null);
                    if (this.View != null)
                    {
                        this.containerView?.AddView(this.View);
                        this.OnViewCreated(this.View, null);
                    }

                    this.state = ActivityCreatedState;
                    this.OnActivityCreated(null);
                    this.OnViewStateRestored(null);
                    this.childManager?.Dispatch(ActivityCreatedState);
                    break;
                case ActivityCreatedState:
                    this.state = StartedState;
                    this.OnStart();
                    this.childManager?.Dispatch(StartedState);
                    break;
                case StartedState:
                    this.state = ResumedState;
                    this.OnResume();
                    this.childManager?.Dispatch(ResumedState);
                    break;
            }
        }

        while (this.state > target)
        {
            switch (this.state)
            {
                case ResumedState:
                    this.childManager?.Dispatch(StartedState);
                    this.state = StartedState;
                    this.OnPause();
                    break;
                case StartedState:
                    this.childManager?.Dispatch(ActivityCreatedState);
                    this.state = ActivityCreatedState;
                    this.OnStop();
                    break;
                case ActivityCreatedState:
                    this.childManager?.Dispatch(CreatedState);
                    this.state = CreatedState;
                    this.OnDestroyView();
                    if (this.View != null)
                    {
                        (this.View.Parent as ViewGroup)?.RemoveView(this.View);
                        this.View = null;
                    }

                    break;
                case CreatedState:
                    this.childManager?.Dispatch(InitialState);
                    this.state = InitialState;
                    this.OnDestroy();
                    this.OnDetach();
                    break;
            }
        }
    }

    internal int ChildHostState => this.View == null && this.state >= ActivityCreatedState ? ActivityCreatedState : this.state;
}

public partial class FragmentManager : Java.Lang.Object
{
    readonly Activity activity;
    readonly List<Fragment> added = new List<Fragment>();
    readonly List<BackStackRecord> backStack = new List<BackStackRecord>();
    int nextId = 1;
    bool deferring;

    internal FragmentManager(Activity activity, Fragment parent)
    {
        this.activity = activity;
        this.Parent = parent;
    }

    internal Activity Activity => this.activity ?? this.Parent?.Activity;
    internal Fragment Parent { get; }
    public int BackStackEntryCount => this.backStack.Count;
    public event EventHandler BackStackChanged;
    int HostState => this.Parent != null ? this.Parent.ChildHostState : this.activity.FragmentState;
    public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

    public Fragment FindFragmentById(int id) =>
        this.added.LastOrDefault(f => f.containerId == id) ?? this.backStack.SelectMany(b => b.Ops).Select(o => o.Fragment).LastOrDefault(f => f.containerId == id && f.manager == this);

    public Fragment FindFragmentByTag(string tag) =>
        tag == null ? null : this.added.LastOrDefault(f => f.Tag == tag) ?? this.backStack.SelectMany(b => b.Ops).Select(o => o.Fragment).LastOrDefault(f => f.Tag == tag && f.manager == this);

    public IBackStackEntry GetBackStackEntryAt(int index) => this.backStack[index];
    /// <summary>
    /// Transactions run when they are committed here, so nothing is ever pending and this always
    /// gives false.
    /// </summary>
    public bool ExecutePendingTransactions() => false;
    /// <summary>
    /// The pop happens before this returns, whereas Android only schedules it to run later on the
    /// main thread.
    /// </summary>
    public void PopBackStack() => this.PopBackStackImmediate();
    public void PopBackStack(string name, PopBackStackFlags flags) => this.PopBackStackImmediate(name, flags);

    public bool PopBackStackImmediate()
    {
        if (this.backStack.Count == 0) return false;
        this.PopTo(this.backStack.Count - 1);
        return true;
    }

    public bool PopBackStackImmediate(string name, PopBackStackFlags flags)
    {
        var inclusive = (flags & PopBackStackFlags.Inclusive) != 0;
        var index = name == null ? (inclusive ? 0 : this.backStack.Count - 1) : this.backStack.FindLastIndex(b => b.Name == name);
        if (name != null && index >= 0)
        {
            if (inclusive) while (index > 0 && this.backStack[index - 1].Name == name) index--;
            else index++;
        }

        if (index >= this.backStack.Count || index < 0) return false;
        this.PopTo(index);
        return true;
    }

    void PopTo(int index)
    {
        this.deferring = true;
        try
        {
            while (this.backStack.Count > index)
            {
                var record = this.backStack[this.backStack.Count - 1];
                this.backStack.RemoveAt(this.backStack.Count - 1);
                for (var i = record.Ops.Count - 1; i >= 0; i--) this.Undo(record.Ops[i]);
            }
        }
        finally
        {
            this.deferring = false;
        }

        this.Dispatch(this.HostState);
        this.BackStackChanged?.Invoke(this, EventArgs.Empty);
    }

    internal ViewGroup Container(int id)
    {
        var view = this.Parent != null ? this.Parent.View?.FindViewById(id) : this.activity.FindViewById(id);
        if (view is ViewGroup group) return group;
        throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + id.ToString("x") + " (" + Device.IdName(id) + ") for fragment");
    }

    internal void Dispatch(int target)
    {
        foreach (var fragment in this.added.ToList()) fragment.MoveTo(Math.Min(target, this.HostState));
    }

    internal int Commit(FragmentTransaction transaction, bool addToBackStack, string name)
    {
        var record = new BackStackRecord(this.nextId++, name, transaction.Ops);
        foreach (var op in transaction.Ops) this.Do(op, addToBackStack);

        if (addToBackStack)
        {
            this.backStack.Add(record);
            this.BackStackChanged?.Invoke(this, EventArgs.Empty);
            return record.Id;
        }

        return -1;
    }

    void Do(FragmentTransaction.Op op, bool keep)
    {
        if (op.Replace)
        {
            foreach (var old in this.added.Where(f => f.containerId == op.ContainerId && f != op.Fragment).ToList())
            {
                op.Removed.Add(old);
                this.RemoveFragment(old, keep);
            }
        }

        this.AddFragment(op.Fragment, op.ContainerId, op.Tag);
    }

    void Undo(FragmentTransaction.Op op)
    {
        this.RemoveFragment(op.Fragment, false);
        foreach (var old in op.Removed) this.AddFragment(old, old.containerId, old.Tag);
    }

    void AddFragment(Fragment fragment, int containerId, string tag)
    {
        if (fragment.manager != null && fragment.manager != this) throw new Java.Lang.IllegalStateException("Fragment already added to another manager");
        fragment.manager = this;
        fragment.containerId = containerId;
        fragment.Tag = tag ?? fragment.Tag;
        if (!this.added.Contains(fragment)) this.added.Add(fragment);
        if (!this.deferring) fragment.MoveTo(this.HostState);
    }

    void RemoveFragment(Fragment fragment, bool keep)
    {
        this.added.Remove(fragment);
        fragment.MoveTo(keep ? Math.Min(fragment.state, Fragment.CreatedState) : Fragment.InitialState);
        if (!keep) fragment.manager = null;
    }

    public partial interface IBackStackEntry : IJavaObject
    {
        string Name { get; }
    }

    sealed partial class BackStackRecord(int id, string name, List<FragmentTransaction.Op> ops) : Java.Lang.Object, IBackStackEntry
    {
        public int Id { get; } = id;
        public string Name { get; } = name;
        public List<FragmentTransaction.Op> Ops { get; } = ops;
    }
}

public partial class FragmentTransaction : Java.Lang.Object
{
    internal sealed class Op
    {
        public bool Replace;
        public Fragment Fragment;
        public int ContainerId;
        public string Tag;
        public List<Fragment> Removed = new List<Fragment>();
    }

    readonly FragmentManager manager;
    bool addToBackStack;
    string backStackName;
    bool committed;
    internal FragmentTransaction(FragmentManager manager) => this.manager = manager;
    internal List<Op> Ops { get; } = new List<Op>();

    FragmentTransaction With(bool replace, Fragment fragment, int containerId, string tag)
    {
        this.Ops.Add(new Op { Replace = replace, Fragment = fragment, ContainerId = containerId, Tag = tag });
        return this;
    }

    public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => this.With(false, fragment, containerViewId, tag);
    public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => this.With(true, fragment, containerViewId, tag);

    public FragmentTransaction AddToBackStack(string name)
    {
        this.addToBackStack = true;
        this.backStackName = name;
        return this;
    }

    /// <summary>
    /// Animations and transitions are ignored, and OnCreateAnimator is never called by this stub.
    /// </summary>
    public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
    public FragmentTransaction SetTransition(FragmentTransit transit) => this;
    public int CommitAllowingStateLoss() => this.Run();

    int Run()
    {
        if (this.committed) throw new Java.Lang.IllegalStateException("commit already called");
        this.committed = true;
        var id = -1;
        // The commit runs on the UI before this returns, whereas Android only schedules the
        // transaction to run later on the main thread.
        Device.RunOnUi(() => id = this.manager.Commit(this, this.addToBackStack, this.backStackName));
        return id;
    }
}
