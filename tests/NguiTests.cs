/*
 * Checks NGUI widgets and the project's own UI components (scroll list, language popup, toggle
 * label, right-aligned bar, timed hide and destroy) on objects built under a scaled UI root. The
 * constructor builds the root and its camera before each test, and each test hangs its objects
 * under that root through Make. Dispose destroys the root and runs one frame, so the next test
 * starts with no objects left over. Scroll list tests move the scroll view's panel and call
 * forceMoved, then read cell indexes and the onUpdateItem calls that MakeList records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The NGUI components on objects laid out as a scene joins them: a UI root scaled to pixels with its camera.</summary>
public class NguiTests : IDisposable
{
    /// <summary>
    /// Unity's built-in UI layer; Make puts every object on it, and the camera's culling mask draws
    /// only this layer.
    /// </summary>
    const int UiLayer = 5;
    readonly GameObject root;

    public NguiTests()
    {
        Screen.width = 1280;
        Screen.height = 1024;
        root = new GameObject("UI Root") { layer = UiLayer };
        // The camera's orthographic size of 1 shows 2 world units of height, so 1024 screen pixels
        // span 2 units and one local unit under the root is one pixel.
        root.transform.localScale = new Vector3(2f / 1024, 2f / 1024, 2f / 1024);
        Camera cam = Make("Camera", root).AddComponent<Camera>();
        cam.cullingMask = 1 << UiLayer;
        cam.orthographicSize = 1f;
    }

    public void Dispose()
    {
        // Destroy takes effect only at the end of a frame, so the frame that follows completes it
        // before the next test builds its root.
        UnityEngine.Object.Destroy(root);
        Engine.Frame(0f);
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name) { layer = UiLayer };
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>A vertical view 300x400 over a list of cells 100 high; the item template has a label.</summary>
    UIScrollList MakeList(Dictionary<Transform, int> got, int segment = 1)
    {
        // The clip is 400 high, so four cells of 100 fit in view; the tests expect a pool of five
        // cells.
        GameObject view = Make("Scroll View", root);
        view.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        // The panel is not added here, so it is the one that comes with the scroll view.
        view.GetComponent<UIPanel>().clipSize = new Vector2(300, 400);
        UIScrollList list = Make("List", view).AddComponent<UIScrollList>();
        list.segment = segment;
        Make("Item", list.gameObject).AddComponent<UILabel>();
        // Each call records the last index given to an item's transform, which the tests compare
        // with that item's own mItemIndex.
        list.onUpdateItem = (t, i) => got[t] = i;
        return list;
    }

    static Transform[] Pool(UIScrollList list)
    {
        // Cells are the list's active children, and the items they hold are flattened into one
        // array, so with segment 2 each cell gives two entries.
        return list.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).SelectMany(c => c.Cast<Transform>()).ToArray();
    }

    static int Index(Transform item) { return item.GetComponent<UIScrollList.UIScrollListItem>().mItemIndex; }

    static void ScrollBy(UIScrollList list, float dy)
    {
        Transform panel = list.transform.parent;
        panel.localPosition = panel.localPosition + new Vector3(0, dy, 0);
        // The assertions after ScrollBy run without a frame, so forceMoved is what makes the list
        // react to the new panel position.
        list.forceMoved();
    }

    [Fact]
    public void ScrollListFillsVisibleItemsReusesCellsAndForwardsClicks()
    {
        Dictionary<Transform, int> got = new Dictionary<Transform, int>();
        UIScrollList list = MakeList(got);
        list.setCount(50);
        Transform[] pool = Pool(list);
        // Fifty items fill the five cells with items 0 to 4, and each item is reported once
        // through onUpdateItem.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, pool.Select(Index).OrderBy(i => i));
        Assert.All(pool, t => Assert.Equal(Index(t), got[t]));

        got.Clear();
        // A move of 250 puts the first index at 2, so cells showing 2, 3 and 4 keep their items
        // and only two cells are reused, for 5 and 6.
        ScrollBy(list, 250);
        Assert.Equal(2, list.getFirstIndex());
        // The same transforms stay in the pool, so the earlier array can still be read for the new
        // indexes.
        Assert.True(pool.ToHashSet().SetEquals(Pool(list)));
        Assert.Equal(new[] { 2, 3, 4, 5, 6 }, pool.Select(Index).OrderBy(i => i));
        Assert.Equal(new[] { 5, 6 }, got.Values.OrderBy(i => i));
        Assert.All(got, p => Assert.Equal(Index(p.Key), p.Value));

        // A move of a whole pool or more refills every cell.
        foreach (float dy in new[] { 500f, 700f })
        {
            got.Clear();
            ScrollBy(list, dy);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }.Select(i => i + list.getFirstIndex()), Pool(list).Select(Index).OrderBy(i => i));
            Assert.All(Pool(list), t => Assert.Equal(Index(t), got[t]));
        }
        // The moves sum to 250 + 500 + 700 - 1200 = 250, which brings the first index back to 2 so
        // that item 5 is in the pool again.
        ScrollBy(list, -1200);

        GameObject clicked = null;
        list.onClick = go => clicked = go;
        Engine.Frame(0.1f);
        // The click goes to the item's object as NGUI's OnClick message, and the list passes that
        // object to onClick.
        list.getItem(5).gameObject.SendMessage("OnClick");
        Assert.Same(list.getItem(5).gameObject, clicked);
    }

    [Fact]
    public void ScrollListBranches()
    {
        Dictionary<Transform, int> got = new Dictionary<Transform, int>();
        UIScrollList list = MakeList(got);
        list.setCount(50);
        // Only items 0 to 4 have cells, so item 40 has none.
        Assert.Null(list.getItem(40));

        // Far past the end jumps to the end: the last item's cell at the view's bottom.
        Transform panel = list.transform.parent;
        float start = panel.localPosition.y;
        list.setFirstIndexOrToEnd(100);
        Assert.Equal(45, list.getFirstIndex());
        // Fifty cells of 100 stand 5000 high, and the 400 high view must show the last 400, so the
        // panel moves by 4600.
        Assert.Equal(start + 50 * 100 - 400, panel.localPosition.y);
        Assert.Equal(49, got[list.getItem(49)]);

        // Shrinking the count clamps the first index to the last start that fills the pool.
        list.setFirstIndex(30);
        list.setCount(10);
        // Ten items less the five cells in the pool leaves 5 as the highest first index.
        Assert.Equal(5, list.getFirstIndex());

        // A destroyed list is no longer called when its panel moves on.
        got.Clear();
        UnityEngine.Object.Destroy(list.gameObject);
        Engine.Frame(0f);
        panel.localPosition = panel.localPosition - new Vector3(0, 300, 0);
        // The panel is moved and its clip offset changed the way scrolling does.
        panel.GetComponent<UIPanel>().clipOffset = new Vector2(0, 300);
        Assert.Empty(got);

        // Two items a cell, 5 items: without trim the sixth slot is hidden, with trim it is passed on too.
        Dictionary<Transform, int> got2 = new Dictionary<Transform, int>();
        UIScrollList pair = MakeList(got2, 2);
        pair.setCount(5);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, got2.Values.OrderBy(i => i));
        Assert.False(Pool(pair).Single(t => Index(t) == 5).gameObject.activeSelf);
        got2.Clear();
        pair.trim = true;
        // Three items fill the first cell with 0 and 1 and the second with 2 and 3, so slot 3 is
        // the one trim passes on.
        pair.setCount(3);
        Assert.Equal(new[] { 0, 1, 2, 3 }, got2.Values.OrderBy(i => i));
    }

    [Fact]
    public void LanguageSelectionSetsLanguageFromPopup()
    {
        // Adding LanguageSelection leaves a UIPopupList on the object, filled with the known
        // languages.
        UIPopupList popup = Make("Language", root).AddComponent<LanguageSelection>().GetComponent<UIPopupList>();
        Assert.Equal(Localization.knownLanguages, popup.items);
        Assert.Equal(new[] { "English", "Deutsch", "Italiano" }, popup.items);
        Engine.Frame(0.1f);
        // Choosing a language other than the current one makes setting the value a real change.
        string other = popup.items.First(l => l != Localization.language);
        popup.value = other;
        Assert.Equal(other, Localization.language);
    }

    [Fact]
    public void ToggleLabelFollowsToggle()
    {
        GameObject go = Make("Toggle", root);
        UIToggle toggle = go.AddComponent<UIToggle>();
        UIToggleLabel tl = go.AddComponent<UIToggleLabel>();
        tl.targetLabel = Make("Label", go).AddComponent<UILabel>();
        tl.ChangeFontSize = true;
        tl.normalFontSize = 20;
        tl.selectFontSize = 24;
        tl.normalTextColor = Color.white;
        tl.selectTextColor = new Color(1, 0.8f, 0);
        tl.selectEffectStyle = UILabel.Effect.Outline;
        tl.selectEffectDistance = new Vector2(2, 2);
        tl.selectPosition = new Vector3(5, 0, 0);
        // The label is updated only through the toggle's onChange, which is why the delegate is
        // registered before the value is set.
        EventDelegate.Add(toggle.onChange, tl.SetToggleLabel);

        toggle.value = true;
        Assert.Equal(24, tl.targetLabel.fontSize);
        Assert.Equal(new Color(1, 0.8f, 0), tl.targetLabel.textColor);
        Assert.Equal(UILabel.Effect.Outline, tl.targetLabel.effectStyle);
        Assert.Equal(new Vector2(2, 2), tl.targetLabel.effectDistance);
        // The label stays at the origin even though selectPosition is set.
        Assert.Equal(Vector3.zero, tl.targetLabel.transform.localPosition);
        toggle.value = false;
        Assert.Equal(20, tl.targetLabel.fontSize);
        // The normal effect style is left at its default, which is None.
        Assert.Equal(UILabel.Effect.None, tl.targetLabel.effectStyle);
    }

    [Fact]
    public void RightAlignStretchesBarAndMarkSitsAlongIt()
    {
        GameObject bar = Make("Bar", root);
        bar.transform.localPosition = new Vector3(-600, 0, 0);
        UIProgressBar pb = bar.AddComponent<UIProgressBar>();
        pb.backgroundWidget = bar.AddComponent<UIWidget>();
        pb.foregroundWidget = Make("Fill", bar).AddComponent<UIWidget>();
        pb.value = 0.5f;
        bar.AddComponent<ZLRightAlign>();
        GameObject mark = Make("Mark", bar);
        mark.AddComponent<UILabel>();
        ZLMark zm = mark.AddComponent<ZLMark>();
        zm.offset = 100;
        zm.index = 1;
        zm.maxIndex = 4;

        Engine.Frame(0.1f);
        // The screen's right edge is 640 right of centre, so 1240 from the bar's left end.
        Assert.Equal(1240, pb.backgroundWidget.width);
        // The fill follows the progress value of 0.5, so it is half of 1240.
        Assert.Equal(620, pb.foregroundWidget.width);
        // The mark sits offset + (width - offset) * index / maxIndex along the bar, here 100 +
        // 1140 * 1 / 4 = 385.
        Assert.Equal(100 + (1240 - 100) / 4f, mark.transform.localPosition.x);
        // After one frame the mark has placed itself and turned off.
        Assert.False(zm.enabled);
    }

    [Fact]
    public void SelfDeactiveHidesAndSelfDestoryDestroysAfterLifetime()
    {
        GameObject hide = Make("Hide", root), gone = Make("Gone", root);
        hide.AddComponent<UISelfDeactive>();
        gone.AddComponent<UISelfDestory>();
        // Three frames of 0.3 give 0.9 s, which is not yet enough for either component to act.
        for (int i = 0; i < 3; i++) Engine.Frame(0.3f);
        Assert.True(hide.activeSelf);
        Assert.True(gone);
        // A fourth frame reaches 1.2 s, and by then one object is hidden and the other destroyed.
        Engine.Frame(0.3f);
        Assert.False(hide.activeSelf);
        Assert.False(gone);
        // Unity's overloaded == makes a destroyed object compare equal to null, even though the
        // reference is still held.
        Assert.True(gone == null);
    }

    [Fact]
    public void SelfDestoryWithLifetimeZeroStays()
    {
        GameObject go = Make("Stay", root);
        go.AddComponent<UISelfDestory>()._LifeTime = 0;
        // Ten frames of 0.5 give 5 s, so a lifetime of 0 keeps the object rather than destroying
        // it.
        for (int i = 0; i < 10; i++) Engine.Frame(0.5f);
        Assert.True(go);
    }
}
