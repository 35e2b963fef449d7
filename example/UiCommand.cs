// Example `ui`: lays out the NGUI components in code as a scene would, runs frames and prints what each did.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static class UiCommand
{
    /// <summary>
    /// Every object from Make goes on this layer, and the camera's mask 1 &lt;&lt; 5 (32) renders
    /// only it.
    /// </summary>
    const int UiLayer = 5;

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name) { layer = UiLayer };
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Lists the item indices found one level below the list's active children, keeping only active
    /// ones, in ascending order as a space-separated string.
    /// </summary>
    static string InView(UIScrollList list)
    {
        IEnumerable<Transform> items = list.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf)
            .SelectMany(c => c.Cast<Transform>()).Where(t => t.gameObject.activeSelf);
        return string.Join(" ", items.Select(t => t.GetComponent<UIScrollList.UIScrollListItem>().mItemIndex).OrderBy(i => i));
    }

    public static int Run(List<string> args)
    {
        // The UI root scales pixels to world units for an orthographic camera of size 1.
        Screen.width = 1600;
        Screen.height = 1024;
        GameObject root = Make("UI Root", null);
        // 1024 pixels times 2/1024 gives 2 world units, the full height seen by an orthographic
        // camera of size 1.
        root.transform.localScale = new Vector3(2f / Screen.height, 2f / Screen.height, 1f);
        Camera cam = Make("Camera", root).AddComponent<Camera>();
        cam.cullingMask = 1 << UiLayer;
        cam.orthographicSize = 1f;
        Console.WriteLine("camera: screen {0}x{1}, found for the UI layer: {2}", Screen.width, Screen.height,
            NGUITools.FindCameraForLayer(UiLayer) == cam);

        // A vertical scroll view 400 high, a list of cells 100 high, one item template.
        GameObject view = Make("Scroll View", root);
        UIScrollView scroll = view.AddComponent<UIScrollView>();
        scroll.movement = UIScrollView.Movement.Vertical;
        scroll.panel.clipSize = new Vector2(300, 400);
        UIScrollList list = Make("List", view).AddComponent<UIScrollList>();
        // 400 / 100 means four cells fit in the clip height at a time.
        list.CellSize = 100;
        Make("Item", list.gameObject).AddComponent<UILabel>();
        List<int> filled = new List<int>();
        // filled collects the indices passed to each update; report prints and clears it, so each
        // line shows only those since the previous report.
        list.onUpdateItem = (item, idx) => { item.name = "Item " + idx; filled.Add(idx); };
        list.onClick = go => Console.WriteLine("  onClick: {0}", go.name);
        Action<string> report = what =>
        {
            Console.WriteLine("list {0}: first index {1}, onUpdateItem got [{2}], in view [{3}]", what,
                list.getFirstIndex(), string.Join(" ", filled), InView(list));
            filled.Clear();
        };
        list.setCount(50);
        report("setCount(50)");
        // 250 is two and a half cells of 100.
        view.transform.localPosition = view.transform.localPosition + new Vector3(0, 250, 0);
        list.forceMoved();
        report("scrolled 250");
        list.setFirstIndex(20);
        report("setFirstIndex(20)");
        list.scrollToEnd();
        report("scrollToEnd");
        // Frames run at 1/30 s until 0.1 s has passed before the click.
        Program.RunFrames(0.1f);
        Console.WriteLine("click on item 47:");
        // SendMessage calls OnClick on the item's components; the onClick handler set above prints
        // the object's name.
        list.getItem(47).gameObject.SendMessage("OnClick");

        // A popup of the known languages.
        UIPopupList popup = Make("Language", root).AddComponent<LanguageSelection>().GetComponent<UIPopupList>();
        Program.RunFrames(0.1f);
        Console.WriteLine("popup: [{0}], language {1}", string.Join(" ", popup.items), Localization.language);
        // Picking the last item, then printing Localization.language, shows whether the popup's
        // value reached it.
        popup.value = popup.items.Last();
        Console.WriteLine("popup set to {0}: language {1}", popup.value, Localization.language);

        // A toggle whose label turns big and outlined when on.
        GameObject tg = Make("Toggle", root);
        UIToggle toggle = tg.AddComponent<UIToggle>();
        UIToggleLabel tl = tg.AddComponent<UIToggleLabel>();
        UILabel label = tl.targetLabel = Make("Label", tg).AddComponent<UILabel>();
        tl.ChangeFontSize = true;
        tl.normalFontSize = 20;
        tl.normalTextColor = Color.white;
        tl.selectFontSize = 26;
        tl.selectTextColor = new Color(1f, 0.8f, 0f);
        tl.selectEffectStyle = UILabel.Effect.Outline;
        tl.selectEffectColor = Color.black;
        tl.selectEffectDistance = new Vector2(2, 2);
        // Registering SetToggleLabel on onChange is what lets each value set below restyle the
        // label.
        EventDelegate.Add(toggle.onChange, tl.SetToggleLabel);
        // On then off, so both the select and the normal settings are printed.
        foreach (bool on in new[] { true, false })
        {
            toggle.value = on;
            Console.WriteLine("toggle {0}: label size {1}, colour {2}, effect {3} {4}", on ? "on" : "off",
                label.fontSize, label.textColor, label.effectStyle, label.effectDistance);
        }

        // A progress bar from 600 left of centre to the screen's right edge, with a mark a quarter along.
        GameObject bar = Make("Bar", root);
        // The screen is 1600 wide, so its right edge is 800 px from centre and the span from -600
        // is 1400 px.
        bar.transform.localPosition = new Vector3(-600, 0, 0);
        UIProgressBar pb = bar.AddComponent<UIProgressBar>();
        pb.backgroundWidget = bar.AddComponent<UIWidget>();
        pb.foregroundWidget = Make("Fill", bar).AddComponent<UIWidget>();
        pb.value = 0.3f;
        bar.AddComponent<ZLRightAlign>();
        GameObject mark = Make("Mark", bar);
        mark.AddComponent<UILabel>();
        ZLMark zm = mark.AddComponent<ZLMark>();
        zm.index = 1;
        // Index 1 of maxIndex 4 is the mark a quarter along.
        zm.maxIndex = 4;
        // Frames run before the widths and the mark position are read.
        Program.RunFrames(0.1f);
        Console.WriteLine("bar: width {0}, fill {1} at value {2}; mark 1/4 at x {3}", pb.backgroundWidget.width,
            pb.foregroundWidget.width, pb.value, mark.transform.localPosition.x);

        // Objects that hide and go after their lifetime of 1 second.
        GameObject hide = Make("Hint", root), gone = Make("Toast", root);
        hide.AddComponent<UISelfDeactive>();
        gone.AddComponent<UISelfDestory>();
        // Running 0.5 s then 0.6 s more prints once before and once after the 1-second lifetime,
        // at 0.5 s and 1.1 s in.
        foreach (float t in new[] { 0.5f, 0.6f })
        {
            Program.RunFrames(t);
            // (bool)gone is Unity's object truth test, false once the object has been destroyed.
            Console.WriteLine("after {0:F1}s more: UISelfDeactive object active {1}, UISelfDestory object alive {2}",
                t, hide.activeSelf, (bool)gone);
        }
        return 0;
    }
}
