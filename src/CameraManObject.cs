/*
 * Pans and zooms the in-game tk2d camera rig from player touches, or follows an attached target
 * for a limited time. Update sorts up to two touches into slots and turns them into a desired
 * position (m_cameraManPosition) and a target zoom (cameraSize, in orthographic pixels per meter).
 * LateUpdate then eases the transform and the camera toward those values and shifts the near and
 * far parallax layers. InitCameraman sets the stage bounds, and nothing moves until StartCameraman
 * is called. The class also keeps at most one screen effect of each type, attached to the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraManObject : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance refers to the most recently awoken object
	/// until that object is destroyed.
	/// </summary>
	private static CameraManObject s_instance = null;
	
	public tk2dCamera ingameCamera;
	public Camera uiCamera;
	
	public Transform nuclearAppearRoot;
	
	/// <summary>
	/// Used to clamp y in both position checks and both x and y when zooming: x from 0 to 30, y
	/// from -0.8 to 6.0.
	/// </summary>
	public Rect backGroundArea = new Rect(0, -0.8f, 30, 6.8f);
	
	private Transform nearObj = null;
	private Transform farObj = null;
	
	private float m_nearVal = 0;
	private float m_farVal = 0;
	
	private float m_followTime = 0;
	private float m_followForceTime = 0;
	private float m_followTimer = 0;
	
	/// <summary>
	/// Parallax targets for the layers; only x is ever written, so y and z stay zero.
	/// </summary>
	private Vector3 m_nearObjPosition = Vector3.zero;
	private Vector3 m_farObjPosition = Vector3.zero;
	
	public float minZoom = 78f;
	public float maxZoom = 120f;
	
	public float moveSen = 1.0f;
	
	private bool m_prevMousePress = false;
	
	/// <summary>
	/// Two slots: slot 0 for the first accepted finger and slot 1 for the second, filled by
	/// _CheckMultiInput.
	/// </summary>
	private CustomTouchInfo[] m_currentTouchInfos = null;
	
	private bool m_isMove = false;
	
	/// <summary>
	/// Target zoom in pixels per meter, so a larger value shows fewer meters: the view is 1136 /
	/// size meters wide.
	/// </summary>
	private float m_camaraSize = 0;
	/// <summary>
	/// Desired rig position; the transform moves toward it in LateUpdate.
	/// </summary>
	private Vector3 m_cameraManPosition = Vector3.zero;
	private Vector3 m_fixedCameraManPosition = Vector3.zero;
	
	private Transform m_cachedTransform = null;
	
	public Rect m_stageRect;
	
	public float m_moveSpeed = 1.5f;
	public float m_zoomSpeed = 1.0f;
	
	private bool m_isStart = false;
	
	private float m_prevCameraSize = 0;
	private float m_defaultMoveSpeed = 0;
	private float m_defaultZoomSpeed = 0;
	
	private Transform m_followTarget = null;
	
	private Dictionary<EffectType, EffectObject> m_screenEffect = new Dictionary<EffectType, EffectObject>();
	
	/// <summary>
	/// Converts screen pixels to the 1136x640 reference resolution; set in Awake.
	/// </summary>
	private Vector2 scaleFactor = Vector2.one;
	
	public float ManualWidth = 1136;
	public float ManualHeight = 640;
	
	public float minPinchSpeed = 0.4f;
	public float varianceInDistances = 1f;
	
	private float dragMoveSpeed = 0.3f;
	
	public float startXPos=0;
	public float endXPos=0;
	
	public static CameraManObject Instance {
		get {
			return s_instance;
		}
	}
	
	public float cameraSize {
		get {
			return m_camaraSize;
		}
		set {
			// Each write through this setter is clamped, so callers can pass any value.
			m_camaraSize = Mathf.Clamp(value, minZoom, maxZoom);
		}
	}
	
	public Transform cachedTransform {
		get {
			if(m_cachedTransform == null) { m_cachedTransform = transform; }
			return m_cachedTransform;
		}
	}
	//for Summon Boss	
	public GameObject dummyObj;
	

	//Effect---------------------------------------------------------------------
	public void ShowScreenEffect(EffectType effectType) {
		// A second request for a type that is already shown does nothing.
		if(!m_screenEffect.ContainsKey(effectType)) {
			Vector3 pos = Vector3.zero;
			
			switch(effectType) {
			// WindStorm is the only type given an offset: 12 units above the camera.
			case EffectType.WindStorm:
				pos.y = 12;
				break;
			}
			
			m_screenEffect.Add(effectType,
				EffectObjectPool.Instance.ShowObject(effectType, ingameCamera.transform, pos));
		}
	}
	
	/// <summary>
	/// Passing None, which is also the default, hides and forgets every effect; otherwise only the
	/// named one is hidden.
	/// </summary>
	public void HideScreenEffect(EffectType effectType = EffectType.None) {
		if(effectType == EffectType.None) {
			foreach(KeyValuePair<EffectType, EffectObject> pair in m_screenEffect) {
				if(pair.Value != null) {
					pair.Value.HideObject();
				}
			}
			
			m_screenEffect.Clear();
		}
		else{
			if(m_screenEffect.ContainsKey(effectType)) {
				if(m_screenEffect[effectType] != null) {
					m_screenEffect[effectType].HideObject();
				}
			
				m_screenEffect.Remove(effectType);
			}
		}
	}
	
	//Init---------------------------------------------------------------------
	void Awake () {
		float camX=0f;
		float camY=0f;
		float camWidth = 1f;
		float camHeight = 1f;
		
		// Letterboxes the camera to the reference aspect ratio. Example: a 2048x1536 screen
		// (1.333) is narrower than 1136/640 (1.775), so camHeight = round(2048 * 0.5634 / 1536 *
		// 1000) / 1000 = 0.751, and camY = 0.1245 centres the band.
		if((float)Screen.width / (float)Screen.height < ManualWidth / ManualHeight) {
				
			camHeight = Mathf.RoundToInt(Screen.width * (ManualHeight / ManualWidth) / Screen.height * 1000) / 1000.0f;
			camY = (1 - camHeight) / 2;
        }
        else {
				
			camWidth = Mathf.RoundToInt(Screen.height * (ManualWidth / ManualHeight) / Screen.width * 1000) / 1000.0f;
			camX = (1 - camWidth) / 2;
		}
		
		ingameCamera.CameraSettings.rect = new Rect(camX, camY, camWidth, camHeight);
		
		m_currentTouchInfos = new CustomTouchInfo[2];
		
		// With the 2048x1536 example, x = 1136 / 2048 = 0.555 and y = 640 / (1536 * 0.751) =
		// 0.555.
		scaleFactor.x = 1136 / (UnityEngine.Screen.width*camWidth);
		
		scaleFactor.y = 640 / (UnityEngine.Screen.height*camHeight);

		for(int i = 0; i < m_currentTouchInfos.Length; i++) {
			m_currentTouchInfos[i] = new CustomTouchInfo();
		}
		
		m_stageRect = new Rect();

		s_instance = this;

		//initial bgm
		SoundManager.instance.PlayBgm (SoundManager.SoundType.bgm, Stage.selectStageData.bgm.ToString());

		m_defaultMoveSpeed = m_moveSpeed;
		m_defaultZoomSpeed = m_zoomSpeed;
    }

	void OnDestroy() {
		s_instance = null;
	}
	
	public void InitCameraman(StageData stageData, Transform nearObj = null, Transform farObj = null) {
		this.nearObj = nearObj;
		this.farObj = farObj;

		if(dummyObj != null) {
			MonoBehaviour.DestroyImmediate(dummyObj);
			dummyObj = null;
		}

		startXPos = stageData.startXPos;
		endXPos = stageData.endXPos;

		ingameCamera.gameObject.SetActive(true);

		// The stage rect spans the stage's x range; its width drives minZoom and the parallax
		// ratios.
		m_stageRect.Set(stageData.startXPos, -0.8f, stageData.endXPos - stageData.startXPos, 7.2f);
		// Keeps the widest zoom from showing more than the stage width, but never below 50. A 20 m
		// stage gives 56.8, which is a 20 m view; a 30 m stage gives 37.9, so 50 is used.
		minZoom = Mathf.Max(1136 / m_stageRect.width, 50f);

		// The near layer moves three times as far as the far layer for the same camera offset.
		m_nearVal = 3f / m_stageRect.width;
		m_farVal = 1 / m_stageRect.width;

		// The setter clamps 90 into [minZoom, maxZoom].
		cameraSize = 90;
		
		m_prevCameraSize = cameraSize;
		ingameCamera.CameraSettings.orthographicPixelsPerMeter = cameraSize;
		
		m_cameraManPosition.Set(stageData.startXPos, 0, 0);
		// The clamp reads the camera's current pixels per meter, so that value must be set first.
		_CheckCameramanPosition();
		
		cachedTransform.position = m_cameraManPosition;
		
		if(farObj) {
			// The offset is zero when the rig is at the stage centre. With a 20 m stage and the
			// rig at x = 0, the far layer sits at +0.5 and the near layer at +1.5.
			m_farObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_farVal;
			farObj.localPosition = m_farObjPosition;
		}
		if(nearObj) {
			m_nearObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_nearVal;
			nearObj.localPosition = m_nearObjPosition;
		}
	}
	
	public void StartCameraman() {
		if(m_isStart) { return; }
		
		m_isStart = true;
	}
	
	public void EndCameraman() {
		if(!m_isStart) { return; }
		
		ResetInfo();
		
		m_isStart = false;
	}
	
	/// <summary>
	/// Returns the rig to its state after init: start x, zoom 90, no follow target, empty touch
	/// slots.
	/// </summary>
	public void ResetInfo() {
		m_cameraManPosition.Set(startXPos, 0, 0);
		m_followTarget = null;		

		m_prevCameraSize = 90;
		cameraSize = 90;
		ingameCamera.CameraSettings.orthographicPixelsPerMeter = cameraSize;
		
		m_followTimer = 0;
		
		for(int i = 0; i < m_currentTouchInfos.Length; i++) {
			m_currentTouchInfos[i].Reset();
		}
		
		_CheckCameramanPosition();
		cachedTransform.position = m_cameraManPosition;
		
		if(farObj) {
			m_farObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_farVal;
			farObj.localPosition = m_farObjPosition;
		}
		if(nearObj) {
			m_nearObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_nearVal;
			nearObj.localPosition = m_nearObjPosition;
		}
		
		m_isMove = false;
	}
	
	protected virtual bool _AvailableTouch(Vector2 touchPosition) {
		// Unity screen y counts up from the bottom, so touches in the lowest 21% of the screen are
		// ignored.
		if(touchPosition.y < UnityEngine.Screen.height * 0.21f) { // 604 / 2880
			return false;
		}
		
		if(uiCamera == null) {
			return true;
		}
		
		// A touch is accepted only if the UI camera's ray hits no collider.
		Ray ray = uiCamera.ScreenPointToRay(touchPosition);
		RaycastHit hit;
		return !Physics.Raycast(ray, out hit);
	}
	
	private void _CheckMultiInput() {
		// With fewer than two fingers down, slot 1 is cleared so that a stale second finger cannot
		// keep a pinch alive.
		if(Input.touchCount < 2) { 
			m_currentTouchInfos[1].Reset();
		}
		
		foreach(Touch curTouch in Input.touches) {
			if(m_currentTouchInfos[0].fingerId == curTouch.fingerId) {
				m_currentTouchInfos[0].Set(curTouch);
			}
			else if(m_currentTouchInfos[1].fingerId == curTouch.fingerId) {
				m_currentTouchInfos[1].Set(curTouch);
			}
			else {
				// A finger not already in a slot claims a free slot only on its Began phase and
				// only when _AvailableTouch accepts its position.
				if(!m_currentTouchInfos[0].visited) {
					if(curTouch.phase == TouchPhase.Began && _AvailableTouch(curTouch.position)) {
						m_currentTouchInfos[0].Set(curTouch);
					}
				}
				else if(!m_currentTouchInfos[1].visited) {
					if(curTouch.phase == TouchPhase.Began && _AvailableTouch(curTouch.position)) {
						m_currentTouchInfos[1].Set(curTouch);
					}
				}
				else {
					// Once both slots are taken, the scan stops at the first unmatched touch.
					break;
				}
			}
		}
	}
	
	private void _CheckInput_UnityEditor() {
		bool mouseDown = Input.GetMouseButton(0);
		Vector2 mousePos = Input.mousePosition;
		if(!m_currentTouchInfos[0].visited) {
			if(mouseDown && _AvailableTouch(mousePos)) {
				m_currentTouchInfos[0].DebugSet(TouchPhase.Began, mousePos);
			} 
		}
		else {
			m_currentTouchInfos[0].DebugSet((mouseDown) ? TouchPhase.Moved : TouchPhase.Ended, mousePos);
		}
		
		if(m_followTarget == null) {
			cameraSize = Mathf.Clamp(cameraSize - ((Input.GetAxis("Mouse ScrollWheel") == 0) ? 0 : (Input.GetAxis("Mouse ScrollWheel") < 0) ? -10 * dragMoveSpeed * scaleFactor.x : 10 * dragMoveSpeed * scaleFactor.x), minZoom, maxZoom);
		}
	}
	
	private void _ComputeInput() {
		// Sum of 1 for an active slot 0 and 2 for an active slot 1: 1 is a slot 0 drag, 2 is a
		// slot 1 drag, 3 is a pinch.
		int touchVisitFlag = 0;
		//if cancel disappear touchinfo -> pinch timing issue
		for(int i = 0; i < m_currentTouchInfos.Length; i++) {
			if(m_currentTouchInfos[i].visited) {
				// Ended or cancelled slots are cleared here, before the switch, and are not
				// counted.
				if (m_currentTouchInfos[i].phase == TouchPhase.Canceled || (m_currentTouchInfos[i].phase == TouchPhase.Ended)) {
					m_currentTouchInfos[i].Reset();
				}
				else
					touchVisitFlag += (1 + i);
			}
		}
		
		switch(touchVisitFlag) {
		case 1:
			if(m_currentTouchInfos[0].phase == TouchPhase.Began) {
				// A follow target is released on a new touch only after its forced time has
				// passed. If nothing is followed, this can still run and stop any easing in
				// progress.
				if(m_followForceTime < m_followTimer) {
					ReleaseFollowTarget(m_followTarget, true);
				}
				// If the last drag was more than 0.1 s ago, putting a finger down stops the camera
				// where it is instead of letting it keep gliding.
				if(moveTime + 0.1f < RealTime.time) {
					m_cameraManPosition = m_cachedTransform.position;
				}
			}
			else if(m_followTarget == null) {
				_Move(m_currentTouchInfos[0]);
			}
			break;
		// A lone second finger pans the camera too.
		case 2:
			if(m_followTarget == null) {
				_Move(m_currentTouchInfos[1]);
			}
			break;
		case 3:
			if(m_followTarget == null) {
				_PinchZoom(m_currentTouchInfos[0], m_currentTouchInfos[1]);
			}
			break;
		}
		
		if(m_followTarget != null) {
			m_followTimer += Time.deltaTime;
			if(m_followTimer < m_followTime) {
				// Subtracting the child camera's local offset puts the target under the camera
				// itself rather than under the rig.
				m_cameraManPosition.x = m_followTarget.position.x - ingameCamera.transform.localPosition.x;
			}
			else {
				ReleaseFollowTarget(m_followTarget, true);
			}
		}
	}
	
	void Update() {
		if(!m_isStart) { return; }
		
		_CheckMultiInput();
		_ComputeInput();
	}
	
	void LateUpdate() {
		if(!m_isStart) { return; }
		
		_UpdateCameramanOrthographicPixelsPerMeter();
		_UpdateCameramanPosition();
	}
	
	private void _CheckCameramanPosition() {
		// The current view size in meters, from the camera's actual pixels per meter rather than
		// the target cameraSize.
		float viewWidth = 1136 / ingameCamera.CameraSettings.orthographicPixelsPerMeter;
		float viewHeight = 640 / ingameCamera.CameraSettings.orthographicPixelsPerMeter;
		
		// The upper bound is checked before the lower one, so a stage narrower than the view ends
		// at startXPos plus half the view. Example: at zoom 90 the view is 12.6 m wide, so on a 0
		// to 20 stage x stays between 6.3 and 13.7.
		if(m_cameraManPosition.x > endXPos-viewWidth/2 - ingameCamera.transform.localPosition.x)
			m_cameraManPosition.x = endXPos-viewWidth/2 - ingameCamera.transform.localPosition.x;
		if(m_cameraManPosition.x < startXPos+viewWidth/2 - ingameCamera.transform.localPosition.x)
			m_cameraManPosition.x = startXPos+viewWidth/2 - ingameCamera.transform.localPosition.x;
		if(m_cameraManPosition.y > backGroundArea.yMax - viewHeight/2 - ingameCamera.transform.localPosition.y)
			m_cameraManPosition.y = backGroundArea.yMax - viewHeight/2 - ingameCamera.transform.localPosition.y;
		if(m_cameraManPosition.y < backGroundArea.yMin + viewHeight/2 - ingameCamera.transform.localPosition.y)
			m_cameraManPosition.y = backGroundArea.yMin + viewHeight/2 - ingameCamera.transform.localPosition.y;
	}
	
	private void _Move(CustomTouchInfo touchInfo) {
		moveTime = RealTime.time;

		// Moves the desired x by the slot's deltaPos.x, scaled by frame time, moveSen and the
		// screen-to-reference factor.
		m_cameraManPosition.x += touchInfo.deltaPos.x * Time.deltaTime * moveSen * scaleFactor.x;
	}

	private void _PinchZoom(CustomTouchInfo touch0, CustomTouchInfo touch1) {
		Vector2 prevFingerGap = touch0.prevPos - touch1.prevPos;
		Vector2 currentFingerGap = touch0.endPos - touch1.endPos;
		
		// A positive value means the fingers moved apart, a negative value means they moved
		// together.
		float deltaDistance = currentFingerGap.magnitude - prevFingerGap.magnitude;
		
		float deltaDistance1 = (touch0.endPos - touch0.prevPos).magnitude;
		float deltaDistance2 = (touch1.endPos - touch1.prevPos).magnitude;
		
		// Fingers closing by at least varianceInDistances pixels lower the zoom value, which
		// widens the view. Either finger must also have moved faster than minPinchSpeed.
		if (deltaDistance + varianceInDistances <= 0) {
			if ( deltaDistance1 > minPinchSpeed * Time.deltaTime || deltaDistance2 > minPinchSpeed * Time.deltaTime ) {
				// The step is the sum of both fingers' travel, scaled, and capped at 5 per frame.
				// For example, 10 px each gives 20 * 0.555 * 0.3 = 3.3.
				cameraSize = Mathf.Clamp(cameraSize - Mathf.Clamp((deltaDistance1 + deltaDistance2) * scaleFactor.x * dragMoveSpeed, 0.0f, 5.0f), minZoom, maxZoom);
			}
		}
		
		if (deltaDistance - varianceInDistances >= 0) {
			if ( deltaDistance1 > minPinchSpeed * Time.deltaTime || deltaDistance2 > minPinchSpeed * Time.deltaTime ) {
				cameraSize = Mathf.Clamp(cameraSize + Mathf.Clamp((deltaDistance1 + deltaDistance2) * scaleFactor.x * dragMoveSpeed, 0.0f, 5.0f), minZoom, maxZoom);
			}
		}

		// Stored so that a later restoring release returns to the zoom the player chose.
		m_prevCameraSize = cameraSize;
	}
	/// <summary>
	/// RealTime.time of the last _Move; read by the 0.1 s check in _ComputeInput.
	/// </summary>
	private float moveTime=0;

	
	private void _UpdateCameramanOrthographicPixelsPerMeter() {
		if(ingameCamera.CameraSettings.orthographicPixelsPerMeter != cameraSize) {
			// Exponential ease. With zoom speed 1 and a 16 ms frame, going from 90 toward 120
			// gives 90.48.
			ingameCamera.CameraSettings.orthographicPixelsPerMeter = Mathf.Lerp(ingameCamera.CameraSettings.orthographicPixelsPerMeter, cameraSize, m_zoomSpeed * Time.deltaTime);
			
			// Snaps the last few hundredths so the lerp stops instead of creeping toward the
			// target forever.
			if(Mathf.Abs(ingameCamera.CameraSettings.orthographicPixelsPerMeter - cameraSize) < 0.04f) {
				ingameCamera.CameraSettings.orthographicPixelsPerMeter = cameraSize;
			}
			
			float viewWidth = 1136 / ingameCamera.CameraSettings.orthographicPixelsPerMeter;
			float viewHeight = 640 / ingameCamera.CameraSettings.orthographicPixelsPerMeter;

			// This clamp uses backGroundArea for x, unlike _CheckCameramanPosition, which uses the
			// stage x range.
			Vector3 cameraManPos = cachedTransform.position;
			//확대 축소 될 때 범위 넘어가면 보정을 해줌.
			if(cameraManPos.x > backGroundArea.xMax - viewWidth/2 - ingameCamera.transform.localPosition.x)
				cameraManPos.x = backGroundArea.xMax - viewWidth/2 - ingameCamera.transform.localPosition.x;
			if(cameraManPos.x < backGroundArea.xMin + viewWidth/2 - ingameCamera.transform.localPosition.x)
				cameraManPos.x = backGroundArea.xMin + viewWidth/2 - ingameCamera.transform.localPosition.x;
			if(cameraManPos.y > backGroundArea.yMax - viewHeight/2 - ingameCamera.transform.localPosition.y)
				cameraManPos.y = backGroundArea.yMax - viewHeight/2 - ingameCamera.transform.localPosition.y;
			if(cameraManPos.y < backGroundArea.yMin + viewHeight/2 - ingameCamera.transform.localPosition.y)
				cameraManPos.y = backGroundArea.yMin + viewHeight/2 - ingameCamera.transform.localPosition.y;
			
			cachedTransform.position = cameraManPos;
			
		if(farObj) {
			m_farObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_farVal;
			farObj.localPosition = m_farObjPosition;
		}
		if(nearObj) {
			m_nearObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_nearVal;
			nearObj.localPosition = m_nearObjPosition;
		}
		}
	}
	
	private void _UpdateCameramanPosition() {
		// Runs only while the desired and actual positions differ.
		if(m_cameraManPosition !=cachedTransform.position) {
			_CheckCameramanPosition();
			
			float fDistance = Vector3.Distance(m_cameraManPosition, cachedTransform.position);
			
			// Within a millimetre the rig jumps to the target; otherwise it and the layers ease
			// toward it at m_moveSpeed.
			if(Mathf.Abs(fDistance) > 0.001f) {
				cachedTransform.position = Vector3.Lerp(cachedTransform.position, m_cameraManPosition, m_moveSpeed * Time.deltaTime);
				
				if(farObj) {
					m_farObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_farVal;
					farObj.localPosition = Vector3.Lerp(farObj.localPosition, m_farObjPosition, m_moveSpeed * Time.deltaTime);
				}
				if(nearObj) {
					m_nearObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_nearVal;
					nearObj.localPosition = Vector3.Lerp(nearObj.localPosition, m_nearObjPosition, m_moveSpeed * Time.deltaTime);
				}
			}
			else {
				cachedTransform.position = m_cameraManPosition;
				
				if(farObj) {
					m_farObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_farVal;
					farObj.localPosition = m_farObjPosition;
				}
				if(nearObj) {
					m_nearObjPosition.x = -(m_cameraManPosition.x - (m_stageRect.width * 0.5f)) * m_nearVal;
					nearObj.localPosition = m_nearObjPosition;
				}
			}
		}
	}
	
	//Unit Properties-------------------------------------------------------------------------
	public void AttachFollowTarget(Transform followTarget, float moveSpeed = -1, float zoomSpeed = -1,
									float zoomSize = 90, float followTime = 999, bool forcing = false, float followForceTime = 0)
	{
		// Without forcing, a request is ignored while another target is followed, when the target
		// is null, or when it lies outside the viewport.
		if(!forcing) { //if not forcing attachment, attach only when the target is inside the camera view
			if(m_followTarget != null || followTarget == null) {
				return;
			}
			
			// Viewport coordinates run from 0 to 1 across the visible area, so any value outside
			// that range means the target is off screen.
			Vector3 pos = ingameCamera.camera.WorldToViewportPoint(followTarget.position);
			
			if(pos.x < 0 || pos.x > 1 || pos.y < 0 || pos.y > 1) {
				return;
			}
		}
		
		m_followTarget = followTarget;
		
		m_followTime = followTime;
		m_followForceTime = followForceTime;
		m_followTimer = 0;
		
		// The current pixels per meter are saved so that a restoring release can return to this
		// zoom.
		m_prevCameraSize = ingameCamera.CameraSettings.orthographicPixelsPerMeter;
		cameraSize = zoomSize;
		
		// A negative speed, the default, means the speed captured in Awake.
		m_moveSpeed = (moveSpeed < 0) ? m_defaultMoveSpeed : moveSpeed;
		m_zoomSpeed = (zoomSpeed < 0) ? m_defaultZoomSpeed : zoomSpeed;
	}
	
	public void ReleaseFollowTarget(Transform followTarget, bool restoreCamesize = false) {
		// Only the currently followed transform can be released. Passing null while nothing is
		// followed still matches.
		if(m_followTarget == followTarget) {
			if(restoreCamesize && m_followTarget != null) {
				cameraSize = m_prevCameraSize;
			}
			else {
				// Freezes the zoom where it is now instead of continuing toward the follow zoom.
				cameraSize = ingameCamera.CameraSettings.orthographicPixelsPerMeter;
			}
			
			m_followTarget = null;
			// The desired position is set to the current one, so the camera stops where the follow
			// left it.
			m_cameraManPosition = cachedTransform.position;
			
			m_moveSpeed = m_defaultMoveSpeed;
			m_zoomSpeed = m_defaultZoomSpeed;
		}
	}
}
