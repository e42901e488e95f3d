/*
 * Rotates a label through the titles from FriendManager's event popup data, changing every
 * _changeDuration seconds and wrapping back to the first. A click handler opens a notice view
 * through the plugin.
 */
using System.Collections;
using UnityEngine;

public class EventPopupButton : MonoBehaviour
{
    public UILabel _labelEventTitle;
    private int _currentTitleIndex;
    private EventPopupData[] _eventPopupData;
    public float _changeDuration = 1f;

    public int CurrentTitleIndex
    {
        get { return _currentTitleIndex; }
    }

    private void OnEnable()
    {
        // Each enable starts a new rotation. _currentTitleIndex is kept across enables, so the
        // rotation resumes where it stopped.
        StartCoroutine(ChangeEventTileRoutine());
    }

    private IEnumerator ChangeEventTileRoutine()
    {
        _eventPopupData = FriendManager.GetEventPopupData();
        if (_eventPopupData == null)
        {
            // With no data the label keeps its current text.
            yield break;
        }

        while (true)
        {
            _labelEventTitle.text = _eventPopupData[_currentTitleIndex].title;
            yield return new WaitForSeconds(_changeDuration);

            // With three titles, the order is 0, 1, 2, 0, and so on.
            _currentTitleIndex++;
            if (_currentTitleIndex >= _eventPopupData.Length)
            {
                _currentTitleIndex = 0;
            }
            yield return null;
        }
    }

    private void ClickEventInfo()
    {
        Plugins.FenretoS.ShowNoticeView(2);
    }
}
