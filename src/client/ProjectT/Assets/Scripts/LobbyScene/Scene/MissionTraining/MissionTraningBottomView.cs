/*
 * Builds and drives the horizontal strip of mission cells at the bottom of the mission training
 * screen. On its first call, UpdateUI creates one cell prefab per mission inside a grid. On later
 * calls it only re-initialises those cells, then scrolls the draggable panel so the current cell
 * is in view and places the character marker on it. ActionMovePanel moves the highlight forward
 * and starts a tween that slides the panel between two cell positions, with dragging off until
 * OnTweenPositionFinish advances the stored index and sends OnBottomMoveActionEnd to the root
 * object. Awake must run first because it creates the cell list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionTraningBottomView : MonoBehaviour
{
    public GameObject m_root;
    public UIPanel m_scrollPanel;        
    public UIGrid m_grid;
    public UITexture[] m_bg;
    public UIDraggablePanel m_dragPanel;
    public TweenPositionTraningPanel m_tweenPos;
    public MissionCharacterAnimator m_miniPig;

    public float m_slowly=2;
    /// <summary>
    /// Cells in grid order. SetCellList sorts them by local x so that cell i always shows list[i].
    /// </summary>
    List<MissionTraningCell> m_cellList;
    /// <summary>
    /// Scroll panel position captured in Awake. It is the baseline that GetPanelOffsetX measures
    /// from.
    /// </summary>
    Vector3 m_StartPanelPos = Vector3.zero;
    bool m_IsLoaded;
    /// <summary>
    /// Highlighted mission index. It stays -1 until UpdateUI gets a non-negative index, and
    /// OnTweenPositionFinish raises it by one.
    /// </summary>
    int m_currentIndex = -1;

    public void UpdateUI(List<MissionData> list, int currentIndex)
    {
        // More missions than cells: every cell is destroyed and m_IsLoaded cleared, so the load
        // branch below rebuilds the strip for the new count.
        if(m_cellList.Count < list.Count)
        {
            OnDestory();
        }
        // Fewer missions than cells is rejected, because SetCellList reads list[i] for every cell
        // index.
        if(m_cellList.Count > list.Count)
        {
            Debug.LogWarning("mission list is small than loaded mission list.");
            return;
        }
        if(currentIndex < 0)
        {
            Debug.LogWarning("current index : " + currentIndex);
            return;
        }

        m_currentIndex = currentIndex;
        // First load only. The cell width is the panel width divided by (count + 1), e.g. 800 wide
        // with 7 missions gives 100 per cell. Then one prefab per mission is parented to the grid
        // at unit scale.
        if (!m_IsLoaded)
        {
            // load and setting cell.
            //
            m_grid.cellWidth = m_dragPanel.bounds.size.x / (list.Count + 1);
            for (int i = 0; i < list.Count; i++)
            {
                GameObject cell = Object.Instantiate(AssetBundleLoader.Load("ui/MissionTraningCell.prefab", typeof(GameObject))) as GameObject;
                // A load that fails, or a prefab without MissionTraningCell, is skipped, so the
                // cell list can end up shorter than the mission list.
                if (cell != null)
                {
                    MissionTraningCell comp = cell.GetComponent<MissionTraningCell>();
                    if (comp != null)
                    {
                        cell.transform.parent = m_grid.transform;
                        cell.transform.localScale = Vector3.one;
                        cell.transform.localPosition = Vector3.zero;
                        m_cellList.Add(comp);
                    }
                }
            }

            // Reposition lays the cells out before SetCellList sorts them by x, so the sort
            // follows their grid order.
            m_grid.Reposition();
            SetCellList(list);
            SetBgScaleX();
            m_IsLoaded = true;
        }
        else
        {
            SetCellList(list);
        }

        // The panel is reset to its rest place, then moved by the negated clamped position of the
        // current cell. The marker uses the unclamped position so it stays on the cell itself.
        m_grid.Reposition();
        m_dragPanel.ResetPosition();
        m_dragPanel.MoveRelative(-GetCellPos(m_currentIndex));
        m_miniPig.SetPosition(GetCellPos(m_currentIndex, true));
    }

    public void ActionMovePanel(int nextIdx)
    {
        // Only a forward move from a valid current index animates. A backward or same-index
        // request does nothing.
        if(m_currentIndex > -1 && m_currentIndex < nextIdx)
        {
            // next cell update.
            if(m_currentIndex >= m_cellList.Count)
            {
                Debug.Log("m_currentIndex is big than list range.");
                return;
            }
            if(nextIdx >= m_cellList.Count)
            {
                Debug.Log("nextIdx is big than list range.");
                return;
            }
            // The old cell loses its highlight, the target becomes current, and the cell after it,
            // if any, is drawn as the next mission.
            m_cellList[m_currentIndex].UpdateUI(false, false);
            m_cellList[nextIdx].UpdateUI(true, false);
            if(nextIdx + 1 < m_cellList.Count)
            {
                m_cellList[nextIdx + 1].UpdateUI(false, true);
            }

            Vector3 from = GetCellPos(m_currentIndex);
            Vector3 to = GetCellPos(nextIdx);

            // tween play.
            //
            m_dragPanel.ResetPosition();
            // The panel is reset first because the tween applies deltas going from -from to -to.
            // Dragging stays off until OnTweenPositionFinish turns it back on.
            m_tweenPos.SetTweenAction(-from, -to);            
            m_tweenPos.Reset();
            m_tweenPos.Play(true);
            // The marker walks to the real cell position, while the panel scroll above used the
            // clamped one.
            to = GetCellPos(nextIdx, true);
            m_miniPig.Move(from, to);
            m_dragPanel.enabled = false;
        }
    }

    /// <summary>
    /// Orders cells left to right by local x.
    /// </summary>
    int SortByIndex(MissionTraningCell d1, MissionTraningCell d2)
    {
        Vector3 localPos = d1.transform.localPosition;
        return localPos.x.CompareTo(d2.transform.localPosition.x);
    }

    void SetCellList(List<MissionData> list)
    {
        // Cell i gets list[i], a current flag when i equals m_currentIndex, and a next flag for
        // the cell right after it.
        m_cellList.Sort(SortByIndex);
        for (int i = 0; i < m_cellList.Count; i++)
        {
            m_cellList[i].Init(m_root,list[i], i == m_currentIndex, i == (m_currentIndex + 1));            
        }
    }

    void LoadTexture()
    {
        // Every background texture gets the same image.
        foreach (UITexture t in m_bg)
        {
            t.mainTexture = AssetBundleLoader.Load("ui/training/mission_bg.png", typeof(Texture)) as Texture;            
         }
    }

    void Awake()
    {
        m_cellList = new List<MissionTraningCell>();
        m_StartPanelPos = m_scrollPanel.transform.localPosition;        
        LoadTexture();
    }

    /// <summary>
    /// Detaches and destroys every cell object, empties the list and clears m_IsLoaded so that the
    /// next UpdateUI loads the cells again.
    /// </summary>
    void OnDestory()
    {
        for(int i = 0;i < m_cellList.Count;i++)
        {
            m_cellList[i].transform.parent = null;
            Object.Destroy(m_cellList[i].gameObject);
        }
        m_cellList.Clear();
        m_IsLoaded = false;
    }

    /// <summary>
    /// Stops the scroll tween and the marker while the view is hidden.
    /// </summary>
    void OnDisable()
    {
        m_tweenPos.enabled = false;
        m_miniPig.Stop();
    }

    void Update()
    {
    }

    /// <summary>
    /// Horizontal distance the scroll panel has moved since Awake.
    /// </summary>
    float GetPanelOffsetX()
    {
        return (m_scrollPanel.transform.localPosition.x - m_StartPanelPos.x);
    }

    void SetBgScaleX()
    {
        // Visible width in background units is the aspect ratio times the first background's y
        // scale, e.g. 16:9 with y scale 720 gives 1280. The backgrounds are placed from half that
        // width plus 100 left of centre, each shifted by its index times its own x scale.
        float iWidth = Screen.width / (float)Screen.height * m_bg[0].transform.localScale.y;
        float max_posX = -(iWidth) / 2f - 100.0f;
        for (int i = 0; i < m_bg.Length; i++)
        {
            Vector3 pos = m_bg[i].transform.localPosition;
            Vector3 scale = m_bg[i].transform.localScale;
            pos.x = max_posX + (i * scale.x);
            m_bg[i].transform.localPosition = pos;
        }
    }

    Vector3 GetCellPos(int index, bool ignoreMax = false)
    {
        // An out-of-range index logs a warning and returns zero, which callers then use as a
        // scroll offset.
        if (m_cellList.Count <= index)
        {
            Debug.LogWarning("index is big than m_cellList count.");
            return Vector3.zero;
        }

        // bgMax is the furthest x a cell position may reach: strip width minus one screen width
        // minus 100. E.g. 3 backgrounds of x scale 1280 at 16:9 with y scale 720 give 3840 - 1280
        // - 100 = 2460.
        float bgMax = (m_bg.Length * m_bg[0].transform.localScale.x) - (Screen.width / (float)Screen.height * m_bg[0].transform.localScale.y) - 100.0f;        

        // Positions past bgMax are clamped unless ignoreMax is set, so the panel never scrolls
        // beyond the last background.
        if (m_cellList[index].transform.localPosition.x > bgMax && !ignoreMax)
		{      
            Vector3 pos = m_cellList[index].transform.localPosition;
            pos.x = bgMax;
            return pos;
		}
        return m_cellList[index].transform.localPosition;
    }

    /// <summary>
    /// Runs when the panel tween ends. It turns dragging back on, raises the index by one to match
    /// the move, and passes control back to the root.
    /// </summary>
    void OnTweenPositionFinish()
    {
        m_dragPanel.enabled = true;                    
        m_currentIndex += 1;        
        if (m_root != null)
        {
            m_root.SendMessage("OnBottomMoveActionEnd");
        }
    }
}
