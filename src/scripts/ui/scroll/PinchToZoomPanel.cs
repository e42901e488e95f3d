/*
 * Turns a two-finger pinch into a scale change for a set of transforms. It then moves the ground
 * panel and its clip range in proportion to how much the content bounds changed. Each transform's
 * x scale at setup is its reference, and the zoomed scale is clamped around that reference.
 * Multi-touch is on while the component is enabled. UICamera.ignoreTouches stays true during a
 * pinch, so NGUI does not also handle those fingers; disabling or destroying the component resets
 * both.
 */
using UnityEngine;

public class PinchToZoomPanel : MonoBehaviour {

    struct ZoomData
    {
        public Transform ts;
        public float initScale;
    }

    private ZoomData[] zoomData = null;

    public UIPanel groundPanel;
    public Transform[] zoomObject;
    private UIDraggablePanel draggablePanel;
    public float zoomSpeed;
    public float zoomMaxValue = 0f;
    public float zoomMinValue = 0.5f;

    public float initPanelHeight
    {
        private get; set;
    }

    public float initPanelPosY
    {
        private get; set;
    }

    /// <summary>
    /// Runs only once, so later calls keep the recorded reference scales. Only the x scale is
    /// recorded, and the zoom applies it to x and y.
    /// </summary>
    void InitZoomData()
    {
        if (zoomData != null)
            return;
            
        if (zoomObject.Length > 0)
            zoomData = new ZoomData[(int)zoomObject.Length];

        for (int i = 0; i < zoomObject.Length; ++i)
        {
            zoomData[i].ts = zoomObject[i].transform;
            zoomData[i].initScale = zoomObject[i].localScale.x;
        }
    }

    void Awake()
    {
        InitZoomData();

        this.draggablePanel = groundPanel.GetComponent<UIDraggablePanel>();
    }

    void OnDestroy()
    {
        Input.multiTouchEnabled = false;
        UICamera.ignoreTouches = false;
    }

    void OnEnable()
    {
        Input.multiTouchEnabled = true;
    }

    void OnDisable()
    {
        Input.multiTouchEnabled = false;
        UICamera.ignoreTouches = false;
    }

    public void UpdateZoomData(int index, Transform tr)
    {
        InitZoomData();

        // An index past the end is ignored. Otherwise the new transform's current x scale becomes
        // its reference.
        if (zoomData.Length <= index)
            return;

        this.zoomData[index].ts = tr;
        this.zoomData[index].initScale = tr.localScale.x;
    }

    private Vector2 GetPanelPosition(float offsetX, float offsetY, float scale)
    {
        Vector4 clipRange = groundPanel.clipRange;
        Bounds b = draggablePanel.bounds;
       
        if (b.min.x == b.max.x || b.min.y == b.max.y)
        {            
            return Vector2.zero;
        }

        float halfW = clipRange.z * 0.5f;
        float halfH = clipRange.w * 0.5f;

        float left = b.min.x + halfW;
        float right = b.max.x - halfW;
        float bottom = b.min.y + halfH;
        float top = b.max.y - halfH;

        float currentX = Mathf.Lerp(left, right, offsetX);
        float currentY = Mathf.Lerp(top, bottom, offsetY);

        Vector3 tr = draggablePanel.transform.localPosition;

        // NGUI는 앵커 포지션을 center로 하기 때문에 아래와 같은 방식으로 보정이 일어남.
        // 드래그 패널쪽에 scale 설정이 되었을 경우 zoom 보정
        // 앵커쪽의 위치는 scale 된 값이 나옴
        if (draggablePanel.scale.x != 0)
            tr.x += clipRange.x - currentX;
        if (draggablePanel.scale.y != 0)
            tr.y += clipRange.y - currentY;

		return new Vector2(tr.x, tr.y);    
    }
	
	private void UpdateZoom(float offset)
	{
        if (zoomData.Length == 0)
            return;

		foreach (ZoomData datum in zoomData)
		{
			// The range is initScale minus zoomMinValue up to initScale plus zoomMaxValue. With
			// the defaults and initScale 1 that is 0.5 to 1, so zooming cannot exceed the starting
			// size.
			float scale = Mathf.Clamp(datum.ts.localScale.x + offset, datum.initScale-zoomMinValue, datum.initScale+zoomMaxValue);
			datum.ts.localScale = new Vector3(scale, scale, datum.ts.localScale.z );
		}

        float startCenterX, startCenterY;
        Vector4 startClipRange = groundPanel.clipRange;

        // 이전 백 그라운드 패널 스케일 작업전 bounds와 transform 수집
        Bounds startbounds = draggablePanel.bounds;
        Vector3 startPos = groundPanel.cachedTransform.localPosition;
        
		float scaleRate = 1.0f + zoomData[0].ts.localScale.x - zoomData[0].initScale;
        // Bounds are captured before this refresh so the old and new content sizes can be
        // compared.
        draggablePanel.UpdateScrollbars(true);

        Bounds bounds = draggablePanel.bounds;

        // 패널 중앙 위치 잡는 조건
        startCenterX = startClipRange.z * (-0.5f);
        startCenterY = startClipRange.w * (0.5f);
        float minX = -bounds.size.x - startCenterX;
        float minY = bounds.size.y - startCenterY;

        // 백그라운드 Bounds크기 변화 비율에 따른 백그라운드 위치변화 계산       
        startPos = new Vector3(
            Mathf.Clamp(startPos.x * (bounds.size.x / startbounds.size.x), minX, startCenterX),
            Mathf.Clamp(startPos.y * (bounds.size.y / startbounds.size.y), startCenterY, minY),
            startPos.z);

        // 백그라운드 위치 갱신
        groundPanel.cachedTransform.localPosition = startPos;

        // ClipRange 갱신
        startClipRange.x = -startPos.x;
        // The clip center is the negated panel position, so the panel offset and the clip center
        // cancel out.
        startClipRange.y = -startPos.y;

        groundPanel.clipRange = startClipRange;
	}
	
	void Update()
	{
        if (TutorialUI.IsVisible())
            return; 

		if (2 <= Input.touchCount)
		{
            UICamera.ignoreTouches = true;
			
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
			
			// Two still touches give no zoom, but ignoreTouches stays true.
			if (touchZero.phase != TouchPhase.Moved && touchOne.phase != TouchPhase.Moved) 
				return;
			
			Touch currentTouchZero = Input.GetTouch(0);
			Touch currentTouchOne = Input.GetTouch(1);
			
			Vector2 touchZeroPrevPos = currentTouchZero.position - currentTouchZero.deltaPosition;
			Vector2 touchOnePrevPos = currentTouchOne.position - currentTouchOne.deltaPosition;
			
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float currentTouchDeltaMag = (currentTouchZero.position-currentTouchOne.position).magnitude;
			
			// This is positive when the fingers move closer. Example: distance 200 to 220 gives
			// -20, and with zoomSpeed 0.5 the offset is +1, which scales up.
			float deltaMagnitudeDiff = prevTouchDeltaMag - currentTouchDeltaMag;
			
            if (Mathf.Abs(deltaMagnitudeDiff) > float.Epsilon)
			    UpdateZoom(-deltaMagnitudeDiff * zoomSpeed * 0.1f);
		}
        else
        {
            // Fewer than two touches hands input back to NGUI.
            UICamera.ignoreTouches = false;
        }
	}
	
}
