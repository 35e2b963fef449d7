/*
 * Shows a long list through a fixed pool of cell objects inside an NGUI scroll view, recycling
 * them as the panel scrolls. setCount drives it: the first call runs init, then the pool and an
 * optional scrollbar widget are sized and the first visible cell is clamped. The panel's
 * onClipMove calls OnClippingMoved, which turns the scroll distance into a first cell index,
 * refills only the cells that came into view through onUpdateItem, and rotates the pool order.
 * Each cell holds segment copies of the template.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Ext/Scroll List")]
public class UIScrollList : MonoBehaviour {
  /// <summary>
  /// Length of one cell along the scroll axis; scroll distances are divided by it to find the first
  /// visible cell.
  /// </summary>
  public int CellSize = 100;

  /// <summary>
  /// Items side by side across the scroll axis in one cell, so item idx lives in cell idx / segment
  /// at slot idx % segment.
  /// </summary>
  public int segment = 1;

  public int itemCount = 3;

  private float segmentSize = 100;

	/// <summary>
	/// When true, updateItem passes every slot to onUpdateItem, even slots past the item count, and
	/// hides none.
	/// </summary>
	public bool trim = false;
  private GameObject mTemplate;

  public delegate void onUpdateItemDelegate(Transform item, int idx);

  public delegate void onClickDelegate(GameObject go);

  public delegate void onPressDelegate(GameObject go, bool state);

  public delegate void onDoubleClickDelegate(GameObject go);

  /// <summary>
  /// Called for each refreshed item slot with its transform and item index; this is the only place
  /// item content gets written.
  /// </summary>
  public onUpdateItemDelegate onUpdateItem;

  public onClickDelegate onClick;

  public onPressDelegate onPress;

  public onDoubleClickDelegate onDoubleClick;

  /// <summary>
  /// Added to every created item; Start wires its events to the owning list, so mScrollList must be
  /// set right after AddComponent.
  /// </summary>
  public class UIScrollListEventListener : UIEventListener {
    public UIScrollList mScrollList;

    void Start() {
      if (mScrollList) {
        this.onClick += mScrollList._onClick;
        this.onPress += mScrollList._onPress;
        this.onDoubleClick += mScrollList._onDoubleClick;
      }
    }
  }
  public class UIScrollListItem : MonoBehaviour {
    public int mItemIndex;
  }

  /// <summary>
  /// mListCells is the pool in display order, slot 0 holding the first visible cell; mListCells2 is
  /// a copy of that order which OnClippingMoved reads while rewriting mListCells.
  /// </summary>
  private GameObject[] mListCells, mListCells2;

  private bool mVertical = true;
  private float mViewSize = 400;

  private UIScrollView mScroll;
  private int mViewCellCount;
  private int mCellCount;
  private int mFirstCellIndex;

  private Vector3 mFixedPosition;
  private Vector2 mFixedOffset;

  /// <summary>
  /// Largest first-cell index at which the pool still reaches the last cell: cell count minus pool
  /// size, floored at 0.
  /// </summary>
  private int mFirstCellIndexMax;
  private int mOldFirstCellIndex;
  private int mItemCount = -1;
  private bool bInit;

  private UIWidget mWidget;

  private void setItemCount(int count) {
    if (count == mItemCount) {
      return;
    }
    if (mScroll) {
      mScroll.stopScroll();
    }
    mItemCount = count;
    // Rounds up to whole cells: 7 items with segment 3 give (7 - 1) / 3 + 1 = 3 cells.
    setCellCount(count > 0 ? (count - 1) / segment + 1 : 0);
  }

  public void setCount(int count) {
    setItemCount(count);
  }

  public Transform getItem(int idx) {
    // Null when the item's cell is outside the pool or the cell has no items yet.
    int ci = idx / segment;
    ci -= mFirstCellIndex;
    if (ci < 0 || ci >= mListCells.Length) {
      return null;
    }
    GameObject go = mListCells[ci];
    int segi = idx % segment;
    if (segi < 0 || segi >= go.transform.childCount) {
      return null;
    }
    return go.transform.GetChild(segi);
  }

  public void forceUpdate() {
    if (mListCells == null) {
      return;
    }
    updateItem(mFirstCellIndex, 0,
        Mathf.Min(mCellCount, mListCells.Length));
  }

  public void forceMoved() {
    OnClippingMoved(null);
  }

  private void setCellCount(int count) {
    // If init found no scroll view, panel or child template, mListCells stays null and every call
    // returns below.
    if (!bInit) {
      init();
      bInit = true;
    }

    if (mListCells == null) {
      return;
    }

    if (count <= 0) {
      count = 0;
      for (int i = 0; i < mListCells.Length; i++) {
        GameObject go = mListCells[i];
        go.SetActive(false);
      }
    } else if (count <= mViewCellCount) {
      for (int i = 0; i < count; i++) {
        GameObject go = mListCells[i];
        go.SetActive(true);
        if (go.transform.childCount == 0) {
          int realIdx = mFirstCellIndex + i;
          mV3 = Vector3.zero;
          // Items are spread along +x in a vertical list and along -y in a horizontal one,
          // segmentSize apart.
          for (int j = 0; j < segment; ++j) {
            GameObject itemObj = GameObject.Instantiate(mTemplate)
              as GameObject;
            itemObj.name = mTemplate.name;
            itemObj.transform.parent = go.transform;
            itemObj.transform.localPosition = mV3;
            itemObj.transform.localScale = Vector3.one;
            itemObj.SetActive(true);
            UIScrollListItem li = itemObj.AddComponent<UIScrollListItem>();
            li.mItemIndex = realIdx * segment + j;
            itemObj.AddComponent<UIScrollListEventListener>().mScrollList = this;
            if (mVertical) {
              mV3.x += segmentSize;
            } else {
              mV3.y -= segmentSize;
            }
          }
        }
      }
      for (int i = count; i < mListCells.Length; i++) {
        GameObject go = mListCells[i];
        go.SetActive(false);
      }
    } else {
      for (int i = 0; i < mListCells.Length; i++) {
        GameObject go = mListCells[i];
        go.SetActive(true);
        if (go.transform.childCount == 0) {
          int realIdx = mFirstCellIndex + i;
          mV3 = Vector3.zero;
          for (int j = 0; j < segment; ++j) {
            GameObject itemObj = GameObject.Instantiate(mTemplate)
              as GameObject;
            itemObj.name = mTemplate.name;
            itemObj.transform.parent = go.transform;
            itemObj.transform.localPosition = mV3;
            itemObj.transform.localScale = Vector3.one;
            itemObj.SetActive(true);
            UIScrollListItem li = itemObj.AddComponent<UIScrollListItem>();
            li.mItemIndex = realIdx * segment + j;
            itemObj.AddComponent<UIScrollListEventListener>().mScrollList = this;
            if (mVertical) {
              mV3.x += segmentSize;
            } else {
              mV3.y -= segmentSize;
            }
          }
        }
      }
    }
    // Stretches the scrollbar widget over the whole list, starting where cell 0 starts: 10 cells
    // of 100 give height 1000 at y = -450, spanning +50 to -950 like cells centered at 0 to -900.
    if (mWidget) {
      if (mVertical) {
        int w = count * CellSize;
        mWidget.height = w;
        mV3 = Vector3.zero;
        mV3.y = -(w - CellSize) / 2;
        mWidget.gameObject.transform.localPosition = mV3;
      } else {
        int w = count * CellSize;
        mWidget.width = w;
        mV3 = Vector3.zero;
        mV3.x = (w - CellSize) / 2;
        mWidget.gameObject.transform.localPosition = mV3;
      }
    }
    mCellCount = count;
    // With 10 cells and a pool of 5 the maximum is 5, so the pool shows cells 5 to 9.
    mFirstCellIndexMax = Mathf.Max(0, mCellCount - mViewCellCount - 1);
    // A shrinking list can leave the first index past the new maximum, so the view is moved back;
    // otherwise only contents are refreshed.
    if (mFirstCellIndex >= mFirstCellIndexMax) {
      setFirstCellIndex(mFirstCellIndexMax);
    } else {
      updateItem(mFirstCellIndex, 0, Mathf.Min(mCellCount, mListCells.Length));
    }
  }

  public int getFirstIndex() {
    return mFirstCellIndex * segment;
  }

  public void setFirstIndex(int idx) {
    setFirstItemIndex(idx);
  }

  /// <summary>
  /// Jumps to the end only when the target cell lies more than one past the maximum first cell;
  /// nearer targets are clamped.
  /// </summary>
  public void setFirstIndexOrToEnd(int idx) {
    int i = idx / segment;
    if (i > mFirstCellIndexMax + 1) {
      scrollToEnd();
      return;
    }
    i = Mathf.Min(mFirstCellIndexMax, i);
    setFirstCellIndex(i);
  }

  public void scrollToBegin() {
    setFirstIndex(0);
  }

  public void scrollToEnd() {
    float d = mCellCount * CellSize - mViewSize;
    if (d <= 0) {
      return;
    }
    if (mScroll == null) {
      return;
    }
    Vector2 clip = mScroll.panel.clipSoftness;
    mV2 = mFixedOffset;
    mV3 = mFixedPosition;
    if (mVertical) {
      // Softness at both edges is added; panel position and clip offset move by the distance in
      // opposite directions from the init baseline.
      d += (int)clip.y * 2;
      mV2.y -= d;
      mV3.y += d;
    } else {
      d += (int)clip.x * 2;
      mV2.x += d;
      mV3.x -= d;
    }
    mScroll.panel.clipOffset = mV2;
    mScroll.panel.transform.localPosition = mV3;

    // With 10 cells and a pool of 5, the first cell becomes 9 - 5 + 1 = 5.
    int endIdx = (mItemCount - 1) / segment;
    int vc = Mathf.Min(mCellCount, mListCells.Length);
    mFirstCellIndex = endIdx - vc + 1;

    mV3 = Vector3.zero;
    for (int i = 0; i < mListCells.Length; ++i) {
      GameObject go = mListCells[i];
      int idx = mFirstCellIndex + i;
      if (go.transform.childCount > 0) {
        for (int j = 0; j < segment; ++j) {
          go.transform.GetChild(j).GetComponent<UIScrollListItem>()
            .mItemIndex = idx * segment + j;
        }
      }
      if (mVertical) {
        mV3.y = -(idx * CellSize);
      } else {
        mV3.x = idx * CellSize;
      }
      go.transform.localPosition = mV3;
      mListCells2[i] = go;
    }
    updateItem(mFirstCellIndex, 0, vc);
  }

  private void setFirstItemIndex(int idx) {
    int i = idx / segment;
    if (i > mFirstCellIndexMax) {
      i = mFirstCellIndexMax;
    }
    setFirstCellIndex(i);
  }

  /// <summary>
  /// Scrolls so cell idx is first, then moves and refills every pooled cell. Indices outside 0 to
  /// mFirstCellIndexMax are ignored unless force is set.
  /// </summary>
  private void setFirstCellIndex(int idx, bool force = false) {
    if (idx < 0 || idx > mFirstCellIndexMax) {
      if (!force) {
        return;
      }
    }
    if (mScroll == null) {
      return;
    }
    float d = idx * CellSize;
    mV2 = mFixedOffset;
    mV3 = mFixedPosition;
    if (mVertical) {
      mV2.y -= d;
      mV3.y += d;
    } else {
      mV2.x += d;
      mV3.x -= d;
    }
    mScroll.panel.clipOffset = mV2;
    mScroll.panel.transform.localPosition = mV3;

    mFirstCellIndex = idx;
    mV3 = Vector3.zero;
    for (int i = 0; i < mListCells.Length; ++i) {
      GameObject go = mListCells[i];
      int realIdx = mFirstCellIndex + i;
      if (go.transform.childCount > 0) {
        for (int j = 0; j < segment; ++j) {
          go.transform.GetChild(j).GetComponent<UIScrollListItem>()
            .mItemIndex = realIdx * segment + j;
        }
      }
      if (mVertical) {
        mV3.y = -(realIdx * CellSize);
      } else {
        mV3.x = realIdx * CellSize;
      }
      go.transform.localPosition = mV3;
      mListCells2[i] = go;
    }
    updateItem(idx, 0, Mathf.Min(mCellCount, mListCells.Length));
  }

  private Vector3 mV3 = new Vector3();
  private Vector2 mV2 = new Vector2();
  /// <summary>
  /// Refills count pool slots from cellStartIdx with consecutive cells from itemStartIdx; slots at
  /// or past the item count are hidden unless trim is set. Each refreshed cell must already hold
  /// segment items.
  /// </summary>
  private void updateItem(int itemStartIdx, int cellStartIdx, int count) {
    for (int i = 0; i < count; ++i) {
      int itemIdx = itemStartIdx + i;
      int cellIdx = cellStartIdx + i;
      GameObject go = mListCells[cellIdx];
      int beginIdx = segment * itemIdx;
      for (int j = 0; j < segment; ++j) {
        Transform li = go.transform.GetChild(j);
        int idx = beginIdx + j;
				if (trim) {
					if (onUpdateItem != null) {
						onUpdateItem(li, idx);
					}
					continue;
				}
        if (idx >= mItemCount) {
          li.gameObject.SetActive(false);
        } else {
          li.gameObject.SetActive(true);
          if (onUpdateItem != null) {
            onUpdateItem(li, idx);
          }
        }
      }
    }
  }

  private void OnClippingMoved(UIPanel panel) {
    if (mScroll == null) {
      return;
    }
    // Distance from the baseline: a vertical panel at y = 450 with fixed y 150 gives 300, making
    // cell 3 first when CellSize is 100. Results outside 0 to the maximum leave everything as is.
    float offset = Mathf.Abs(mVertical ? mScroll.panel.transform.localPosition.y :
        mScroll.panel.transform.localPosition.x);
    float offsetToInit = offset - Mathf.Abs(mVertical ?
        mFixedPosition.y : mFixedPosition.x);
    int itemStartIdx = (int)offsetToInit / CellSize;
    if (itemStartIdx < 0 || itemStartIdx > mFirstCellIndexMax) {
      return;
    }

    mOldFirstCellIndex = mFirstCellIndex;
    mFirstCellIndex = itemStartIdx;

    int moveStep = itemStartIdx - mOldFirstCellIndex;

    // A step of a whole pool or more refills every cell in place. Forward: the first moveStep cells
    // are refilled with the cells just past the pool's end, then rotated to the back. With a pool of
    // 5, old start 2 and step 1, cell 0 gets cell 7 and moves last.
    if (Mathf.Abs(moveStep) >= mListCells.Length) {
      updateItem(itemStartIdx, 0, mListCells.Length);
      moveStep = 0;
    } else if (moveStep > 0) {
      updateItem(mOldFirstCellIndex + mListCells.Length, 0, moveStep);
    } else if (moveStep < 0) {
      // Backward: the last -moveStep slots get the cells just before the old start, and moveStep
      // becomes pool length plus step so the rotation brings them to the front; step -2 in a pool
      // of 5 gives 3.
      updateItem(mOldFirstCellIndex + moveStep,
          mListCells.Length + moveStep, -moveStep);
      moveStep = mListCells.Length + moveStep;
    }
    if (itemStartIdx == mOldFirstCellIndex) {
      return;
    }

    // With step 1 and a pool of 5, slot i takes the cell formerly in slot i + 1, and old slot 0
    // wraps to slot 4.
    for (int i = 0; i < mListCells.Length; ++i) {
      int idx = (i + moveStep) % mListCells.Length;
      mListCells[i] = mListCells2[idx];
    }

    Vector3 v3 = Vector3.zero;
    for (int i = 0; i < mListCells.Length; ++i) {
      GameObject go = mListCells[i];
      int idx = itemStartIdx + i;
      if (go.transform.childCount > 0) {
        for (int j = 0; j < segment; ++j) {
          go.transform.GetChild(j).GetComponent<UIScrollListItem>()
            .mItemIndex = idx * segment + j;
        }
      }
      if (mVertical) {
        v3.y = -(idx * CellSize);
      } else {
        v3.x = idx * CellSize;
      }
      go.transform.localPosition = v3;
      mListCells2[i] = go;
    }
  }

  /// <summary>
  /// Builds the pool only if an enclosing UIScrollView with a panel exists and this object has a
  /// child; otherwise fields stay unset.
  /// </summary>
  private void init() {
    mScroll = NGUITools.FindInParents<UIScrollView>(this.gameObject);
    if (mScroll && mScroll.panel && transform.childCount > 0) {
      mVertical = mScroll.movement == UIScrollView.Movement.Vertical;
      Vector2 viewSize = mScroll.panel.GetViewSize();
      mViewSize = mVertical ? viewSize[1] : viewSize[0];

      segmentSize = (mVertical ? viewSize[0] : viewSize[1]) / segment;
      mTemplate = transform.GetChild(0).gameObject;
      for (int i = 0; i < transform.childCount; ++i) {
        transform.GetChild(i).gameObject.SetActive(false);
      }
      // Rounds up unless the fraction is under 0.1: a 450 view with CellSize 100 gives 5, a 405
      // view gives 4.
      mViewCellCount = (int)(mViewSize / (CellSize) + 0.9f);
      mListCells = new GameObject[mViewCellCount + 1];
      mListCells2 = new GameObject[mViewCellCount + 1];
      mV3 = Vector3.zero;
      for (int i = 0; i < mListCells.Length; ++i) {
        GameObject go = new GameObject();
        go.transform.parent = transform;
        if (mVertical) {
          mV3.y = -(i * CellSize);
        } else {
          mV3.x = i * CellSize;
        }
        go.transform.localPosition = mV3;
        go.transform.localScale = Vector3.one;
        go.name = i.ToString();

        UIWidget w = go.AddComponent<UIWidget>();
        w.gameObject.layer = mScroll.panel.gameObject.layer;
        if (mVertical) {
          w.width = (int)viewSize[0];
          w.height = CellSize;
        } else {
          w.height = (int)viewSize[1];
          w.width = CellSize;
        }

        mListCells[i] = go;
        mListCells2[i] = go;
      }

      mScroll.GetComponent<UIPanel>().onClipMove += OnClippingMoved;
      // Puts cell 0 at the view's leading edge: a 400 view, CellSize 100, no softness give 150, so
      // a vertical panel sits at y = 150 with clip offset -150.
      int offset = (int)((mViewSize - CellSize) / 2);
      Vector2 clip = mScroll.panel.clipSoftness;
      if (mVertical) {
        offset -= (int)clip.y;
      } else {
        offset -= (int)clip.x;
      }
      mFixedPosition = Vector3.zero;
      mFixedOffset = Vector2.zero;
      if (mVertical) {
        mFixedOffset.y = -offset;
        mFixedPosition.y = offset;
      } else {
        mFixedOffset.x = offset;
        mFixedPosition.x = -offset;
      }
      mScroll.panel.transform.localPosition = mFixedPosition;
      mScroll.panel.clipOffset = mFixedOffset;
      if (mScroll.horizontalScrollBar != null ||
          mScroll.verticalScrollBar != null) {
        GameObject go = new GameObject();
        go.layer = mScroll.panel.gameObject.layer;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.name = "scrollbar";
        mWidget = go.AddComponent<UIWidget>();
        if (mVertical) {
          mWidget.width = (int)viewSize[0];
        } else {
          mWidget.height = (int)viewSize[1];
        }

      }
      // Detached from this object, so OnDestroy destroys it separately.
      mTemplate.transform.parent = null;
    }
  }

  void OnDestroy() {
    if (mScroll != null) {
      mScroll.GetComponent<UIPanel>().onClipMove -= OnClippingMoved;
    }
    if (mTemplate != null) {
      Destroy(mTemplate);
    }
  }

  /// <summary>
  /// These three forward item events to the public delegates, doing nothing when none is assigned.
  /// </summary>
  private void _onClick(GameObject go) {
    if (onClick != null) {
      onClick(go);
    }
  }

  private void _onPress(GameObject go, bool state) {
    if (onPress != null) {
      onPress(go, state);
    }
  }

  private void _onDoubleClick(GameObject go) {
    if (onDoubleClick != null) {
      onDoubleClick(go);
    }
  }
}
