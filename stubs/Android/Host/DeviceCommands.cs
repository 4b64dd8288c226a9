// Stand-in for an Android device: what the user does on the screen (tap, type, check, seek, pick, list item, touch stroke, map gestures, back) and what the screen shows (Dump).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Android.Host;

public static partial class Device
{
    /// <summary>
    /// Acts as the user and the screen: each command finds its view by id name, newest dialog
    /// first, then the top activity and its action bar custom view, and runs the gesture under
    /// RunOnUi so that work queued for later runs once the gesture ends. Dump walks the same views
    /// into indented text and reports each toast and outside intent only once, advancing toastsSeen
    /// and intentsSeen.
    /// </summary>
    static IEnumerable<View> Screens()
    {
        for (var i = Dialogs.Count - 1; i >= 0; i--) yield return Dialogs[i].Window.DecorView;

        if (Top != null)
        {
            yield return Top.Window.DecorView;
            if (Top.ActionBar?.IsShowing == true && Top.ActionBar.CustomView != null) yield return Top.ActionBar.CustomView;
        }
    }

    /// <summary>Finds a view by id name: open dialogs first (the newest on top), then the top activity; shown views before hidden ones.</summary>
    public static View Find(string idName)
    {
        var id = idName.StartsWith("0x") ? Convert.ToInt32(idName.Substring(2), 16) : idName.StartsWith("android:") ? FrameworkId(idName.Substring(8)) : ResourceId("id", idName);
        return id == 0 ? null : Find(id);
    }

    public static View Find(int id)
    {
        lock (UiLock)
        {
            var all = Screens().SelectMany(s => s.Traverse()).Where(v => v.Id == id).ToList();
            return all.FirstOrDefault(v => v.IsShown) ?? all.FirstOrDefault();
        }
    }

    static View Need(string idName) => Find(idName) ?? throw new ArgumentException("no view with id '" + idName + "' on the screen");
    static T Need<T>(string idName) where T : View => Need(idName) as T ?? throw new ArgumentException("view '" + idName + "' is not a " + typeof(T).Name);
    public static void Tap(int id) => Tap(IdName(id));
    public static void Check(int id) => Check(IdName(id));

    public static void Tap(string idName) => RunOnUi(() =>
    {
        var view = Need(idName);
        if (view.Parent is ExpandableListView expandable && view.listPosition.Group >= 0)
        {
            if (view.listPosition.Child < 0) expandable.ClickGroup(view.listPosition.Group);
            else expandable.ClickChild(view, view.listPosition.Group, view.listPosition.Child);
        }
        else if (view.Parent is ListView list && !view.HasClickHandler)
        {
            var position = list.IndexOfChild(view) - list.HeaderViewsCount;
            list.PerformItemClick(view, position, list.Adapter?.GetItemId(position) ?? position);
        }
        else
        {
            view.PerformClick();
        }
    });

    public static void Type(string idName, string text) => RunOnUi(() =>
    {
        var view = Need<TextView>(idName);
        view.RequestFocus();
        // Typing sets the whole text in one assignment after focusing, not key by key as an input
        // method would, and it runs even on a disabled view.
        view.Text = text;
    });

    public static void Check(string idName) => RunOnUi(() =>
    {
        switch (Need(idName))
        {
            case CompoundButton button: button.PerformClick(); break;
            case ICheckable checkable: checkable.Toggle(); break;
            default: throw new ArgumentException("view '" + idName + "' can not be checked");
        }
    });

    public static void Seek(string idName, int progress) => RunOnUi(() => Need<SeekBar>(idName).UserSeek(progress));

    public static void Pick(string idName, int n) => RunOnUi(() =>
    {
        switch (Need(idName))
        {
            case NumberPicker picker: picker.UserPick(n); break;
            case ViewPager pager: pager.SetCurrentItem(n, true); break;
            default: throw new ArgumentException("view '" + idName + "' can not be picked from");
        }
    });

    public static void Item(string idName, int n) => RunOnUi(() =>
    {
        switch (Need(idName))
        {
            case ExpandableListView expandable: expandable.ClickGroup(n); break;
            case ListView list: list.PerformItemClick(list.RowView(n), n, list.Adapter?.GetItemId(n) ?? n); break;
            default: throw new ArgumentException("view '" + idName + "' is not a list");
        }
    });

    /// <summary>A finger on a view: down at the first point, moving through the middle ones, up at the last (view coordinates).</summary>
    public static void Stroke(string idName, params (float X, float Y)[] points)
    {
        var view = Need(idName);
        for (var i = 0; i < points.Length; i++)
        {
            var action = i == 0 ? MotionEventActions.Down : i == points.Length - 1 ? MotionEventActions.Up : MotionEventActions.Move;
            RunOnUi(() => view.DispatchTouchEvent(new MotionEvent(action, points[i].X, points[i].Y)));
        }
    }

    static GoogleMap Map(string idName) => Need<MapView>(idName).Map ?? throw new ArgumentException("map '" + idName + "' is not ready");
    public static void Pan(string idName, double latitude, double longitude) => RunOnUi(() => Map(idName).Pan(new LatLng(latitude, longitude)));
    public static void DragMarker(string idName, double latitude, double longitude) => RunOnUi(() => Map(idName).DragMarker(new LatLng(latitude, longitude)));
    public static void TapMarker(string idName, string title) => RunOnUi(() => Map(idName).ClickMarker(title));

    public static void Back() => RunOnUi(() =>
    {
        if (Dialogs.Count > 0) Dialogs[^1].OnBackPressed();
        else Top?.OnBackPressed();
    });

    /// <summary>The screen as text: the top activity's views, open dialogs, then toasts and intents to other apps since the last dump.</summary>
    public static string Dump()
    {
        lock (UiLock)
        {
            var text = new StringBuilder(Top == null ? "(no activity)\n" : "== " + Top.GetType().Name + "\n");
            if (Top?.ActionBar?.IsShowing == true && Top.ActionBar.CustomView != null) DumpView(text, Top.ActionBar.CustomView, 1);
            foreach (var child in Top?.Window.Decor.Children ?? Enumerable.Empty<View>()) DumpView(text, child, 1);

            foreach (var dialog in Dialogs)
            {
                text.AppendLine("== dialog " + dialog.GetType().Name + (dialog.Title == null ? string.Empty : " \"" + dialog.Title + "\""));
                foreach (var child in dialog.Window.Decor.Children) DumpView(text, child, 1);
            }

            for (; toastsSeen < Toasts.Count; toastsSeen++) text.AppendLine("toast: " + Toasts[toastsSeen]);
            for (; intentsSeen < Intents.Count; intentsSeen++) text.AppendLine("intent: " + Intents[intentsSeen]);
            return text.ToString();
        }
    }

    static void DumpView(StringBuilder text, View view, int depth)
    {
        if (view.Visibility == ViewStates.Gone) return;
        var line = new StringBuilder(new string(' ', depth * 2));
        var name = IdName(view.Id);
        if (name.Length > 0) line.Append('#').Append(name).Append(' ');
        line.Append(view.GetType().Name);
        line.Append(view is ICheckable check ? (check.Checked ? " [x]" : " [ ]") : string.Empty);
        if (view is TextView tv && tv.Text.Length > 0)
        {
            line.Append(" \"").Append(tv.Text.Replace("\n", "\\n")).Append('"');
        }
        else if (view is TextView hinted && !string.IsNullOrEmpty(hinted.Hint))
        {
            line.Append(" (hint \"").Append(hinted.Hint).Append("\")");
        }

        switch (view)
        {
            case SeekBar seek: line.Append(" ").Append(seek.Progress).Append('/').Append(seek.Max); break;
            case NumberPicker picker: line.Append(" = ").Append(picker.Shown); break;
            case Android.Webkit.WebView web when web.Data != null: line.Append(" \"").Append(System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(web.Data, "<[^>]*>", " ")), @"\s+", " ").Trim()).Append('"'); break;
            case MapView { Map: { } map }: line.Append(' ').Append(map.Summary); break;
            case ViewPager pager: line.Append(" page ").Append(pager.CurrentItem + 1).Append('/').Append(pager.Adapter?.Count ?? 0); break;
        }

        line.Append(view.Visibility == ViewStates.Invisible ? " (invisible)" : string.Empty).Append(view.Enabled ? string.Empty : " (disabled)").Append(view.Selected ? " (selected)" : string.Empty);
        text.AppendLine(line.ToString());
        var children = view switch
        {
            ViewPager pager => pager.CurrentPage == null ? Enumerable.Empty<View>() : new[] { pager.CurrentPage },
            ViewGroup group => group.Children.ToList(),
            _ => Enumerable.Empty<View>(),
        };
        foreach (var child in children) DumpView(text, child, depth + 1);
    }
}
