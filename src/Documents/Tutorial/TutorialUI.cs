/*
 * Lazily instantiated singleton overlay that runs a step-based tutorial from a JSON table.
 * LoadData parses tutorialData.txt once into dataTable_, keyed by step, and each step's next
 * defaults to step + 1 unless a "next" property is given. Show looks up a step, resets the overlay
 * and picks a display mode: bubble tooltip, image, or text with arrow, circle and down-arrow
 * markers. It then sends OnStepStart to the optional listener. Next, reached by a click, a short
 * rightward drag or the delay coroutine, either chains to the next step for MOVE actions or hides
 * the overlay and sends OnStepEnd. Input lock turns off collision on the other UI cameras and
 * remembers them for restoring, and Update reapplies the lock and positions the arrow and cutouts
 * each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class TutorialUI : MonoBehaviour
{
	public GameObject guideArrow;
	public GameObject cutOut0;
	public GameObject cutOut1;
	public UICamera rootCamera;

	public GameObject textObject;
	public GameObject imageObject;
	public GameObject customObject;
	public GameObject descObject;
	public UISprite fringerSprite;
	public UILabel textLabel;
	public UITexture imageTexture;
	public ArrowUI arrow;
	public GameObject tooltipButton;
	public GameObject focusObj;
	public CharacterDragUI characterDragUI;
	public GameObject dim;
	public GameObject textBGTouchObj;
	/// <summary>
	/// Key into dataTable_ that Next reads. Show sets it before checking that the step exists.
	/// </summary>
	public int currentStep_;		// Current Step
	public TUTORIAL_TYPE currentAction_;
	public UISprite characterSprite;
	
	// 캐릭터가 좌측에 있을때
	public GameObject text_leftObject;
	public UILabel text_leftLabel;
	public UISprite character_leftSprite;
	
	/// <summary>
	/// Backing field for instance. OnDestroy clears it, so the next access instantiates a fresh
	/// prefab.
	/// </summary>
	private static TutorialUI instance_;

	/// <summary>
	/// UI cameras whose collision this overlay switched off. IsPlaying treats a non-empty list as a
	/// running tutorial.
	/// </summary>
	List<UICamera> cameraList_ = new List<UICamera>();
	/// <summary>
	/// Filled once by LoadData. Dictionary.Add throws if two entries in the data share a step.
	/// </summary>
	Dictionary<int, TutorialData> dataTable_ = new Dictionary<int, TutorialData>();
	/// <summary>
	/// Receives OnStepStart and OnStepEnd through SendMessage. A missing receiver method is not an
	/// error.
	/// </summary>
	GameObject eventListener_ = null;
	/// <summary>
	/// Viewport coordinates that Update converts to the arrow's world position while
	/// arrowPositionAssigned_ is set.
	/// </summary>
	Vector3 arrowPosition_;
	bool arrowPositionAssigned_ = false;
	/// <summary>
	/// When true, Update copies arrowPosition_.z into the arrow's local z instead of keeping the
	/// converted value.
	/// </summary>
	bool assignArrowZPos_ = false;
	/// <summary>
	/// World position reapplied once by Update to whichever cutout is active, if that cutout has
	/// drifted from it.
	/// </summary>
	Vector3 cutoutPosition_;
	bool cutoutPositionAssigned_ = false;
	/// <summary>
	/// False while input is locked, which makes Update disable newly enabled cameras every frame.
	/// </summary>
	bool cameraCollision_ = true;     // 컬리전 발생가능성이 있으면 체크.
	bool isTooltip_ = false;  // tooltip 사용시 체크 
	/// <summary>
	/// Holds the last positive reward seen by Show. It is never reset here.
	/// </summary>
	int rewardItem_;
	
	// 튜토리얼 컴포지션만 사용함.
	public static Camera tempMainCamera = null;
	
	/// <summary>
	/// Clearing the static reference on destroy lets the instance property build a new overlay in
	/// the next scene.
	/// </summary>
	void OnDestroy()	// Destroy when change Scene
	{
		instance_ = null;
	}
	
	
	/// <summary>
	/// Streams JSON tokens. An object start creates a fresh TutorialData, properties fill it, and
	/// the object end stores it under its step. A non-empty table skips the whole load.
	/// </summary>
	void LoadData()
	{
		if (dataTable_.Count != 0)
			return;
		
		bool customNext = false;	
		TutorialData now = null;
		TextAsset textAsset = AssetBundleLoader.Load("text/data/tutorialData.txt", typeof(TextAsset)) as TextAsset;
		// Resolves the keys given for text, text_left, desc and bubble into the strings that are
		// shown.
		StringDictionary stringsData = new StringDictionary("tutorialData.txt");
		
		JsonReader reader = new JsonReader(textAsset.text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				now = new TutorialData();
				// Reset for each object, so a "next" in one entry never suppresses the default of
				// another.
				customNext = false;
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				// next 커스터마이징 필요.
				if( !customNext )
					now.next = now.step + 1;
				
				// The default next is computed only here, after all properties are read, so
				// property order does not matter. For example, step 5 without "next" gets next 6.
				dataTable_.Add(now.step, now);
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "step"))
					now.step = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "action"))
				{
					string action = JsonUtil.GetValue(reader);
					// An unknown action string is only logged, and the entry keeps its default
					// action.
					if( action == "move" )
						now.action = TUTORIAL_TYPE.MOVE;
					else if( action == "freeMove" )
						now.action = TUTORIAL_TYPE.FREE_MOVE;
					else if( action == "drag" )
						now.action = TUTORIAL_TYPE.MOVE_DRAG;
					else if( action == "attack" )
						now.action = TUTORIAL_TYPE.ATTACK;
					else if( action == "box" )
						now.action = TUTORIAL_TYPE.ATTACK_BOX;
					else if( action == "skill" )
						now.action = TUTORIAL_TYPE.SKILL;
					else if( action == "skip" )
						now.action = TUTORIAL_TYPE.SKIP;
					else if( action == "tag" )
						now.action = TUTORIAL_TYPE.TAG;
					else if( action == "friend_tag" )
						now.action = TUTORIAL_TYPE.FRIEND_TAG;
					else if( action == "explanation" )
						now.action = TUTORIAL_TYPE.EXP;
					else if( action == "keep" )
						now.action = TUTORIAL_TYPE.KEEP;
					else
						Debug.Log("Tutorial data has invalid action: step(" + now.step + ") action(" + action + ")");
				}
				else if(JsonUtil.IsPropertyName(reader, "text"))    
					now.text = stringsData.Get(JsonUtil.GetValue(reader));
				else if(JsonUtil.IsPropertyName(reader, "text_left"))   
				{
					// Shares the text field with "text". The flag only switches Show to the
					// left-hand panel.
					now.text = stringsData.Get(JsonUtil.GetValue(reader));
					now.text_left = true;
				}
				else if (JsonUtil.IsPropertyName(reader, "target"))
				{
					// Accepts "x,y" or "x,y,z". Two values mean UI coordinates with z fixed at -2.
					// Three values mean a world position, which Show projects through Camera.main.
					// For example, "100,50" gives (100,50,-2) with is2DCoord true.
					float[] targetFloat = CommonUtil.ParseStrToFloatArray(",", JsonUtil.GetValue(reader));
					Vector3 v;
					v.x = (float)targetFloat[0];
					v.y = (float)targetFloat[1];
					if( targetFloat.Length > 2 )
					{
						v.z = (float)targetFloat[2];
						now.is2DCoord = false;
					}
					else
					{
						now.is2DCoord = true;
						v.z = -2f;
					}
		
					now.showArrow = true;
					now.target = v;
				}
				else if(JsonUtil.IsPropertyName(reader, "next"))
				{
					now.next = JsonUtil.GetValueInt(reader);
					customNext = true; // nect 커스터마이징 옵션.
				}
				else if (JsonUtil.IsPropertyName(reader, "dir"))
					now.dir = JsonUtil.GetValueInt(reader);
				else if (JsonUtil.IsPropertyName(reader, "delay"))
					now.delay = JsonUtil.GetValueFloat(reader);
				else if (JsonUtil.IsPropertyName(reader, "image"))
					now.image = JsonUtil.GetValue(reader);
				else if (JsonUtil.IsPropertyName(reader, "desc"))
					now.desc = stringsData.Get(JsonUtil.GetValue(reader));
				else if (JsonUtil.IsPropertyName(reader, "bubble"))
					now.bubble = stringsData.Get(JsonUtil.GetValue(reader));
				else if (JsonUtil.IsPropertyName(reader, "reward"))
					now.reward = JsonUtil.GetValueInt(reader);
				else if(JsonUtil.IsPropertyName(reader, "cercle"))
				{
					// Parsed like "target" but sets showCercle. Both write the same target field,
					// so when several marker properties appear, the last one read wins the
					// position.
					float[] targetFloat = CommonUtil.ParseStrToFloatArray(",", JsonUtil.GetValue(reader));
					Vector3 v;
					v.x = (float)targetFloat[0];
					v.y = (float)targetFloat[1];
					if( targetFloat.Length > 2 )
					{
						v.z = (float)targetFloat[2];
						now.is2DCoord = false;
					}
					else
					{
						now.is2DCoord = true;
						v.z = -2f;
					}
		
					now.showCercle = true;
					now.target = v;
				}
				else if(JsonUtil.IsPropertyName(reader, "downarrow"))
				{
					// Same parsing again, but for the down-arrow marker.
					float[] targetFloat = CommonUtil.ParseStrToFloatArray(",", JsonUtil.GetValue(reader));
					Vector3 v;
					v.x = (float)targetFloat[0];
					v.y = (float)targetFloat[1];
					if( targetFloat.Length > 2 )
					{
						v.z = (float)targetFloat[2];
						now.is2DCoord = false;
					}
					else
					{
						now.is2DCoord = true;
						v.z = -2f;
					}
			
					now.showDownArrow = true;
					now.target = v;
				}
				else if (JsonUtil.IsPropertyName(reader, "char"))
				{
					now.characterIcon = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "text_bg_touch"))
				{
					now.textBGTouch = JsonUtil.GetValueBoolean(reader);
				}
				else if(JsonUtil.IsPropertyName(reader, "showArrowReverse"))
				{
					now.showArrowReverse = JsonUtil.GetValueBoolean(reader);
				}
				else if(JsonUtil.IsPropertyName(reader, "variablePosition"))	// refence용 화면 가변인지 고정인지 체크 여부
				{
					// Chooses how Show scales 2D coordinates: proportional to the UI size when
					// true, doubled when false.
					now.variablePosition = JsonUtil.GetValueBoolean(reader);
				}	
			}
		}
	}
	
	/// <summary>
	/// Checks instance_ first so that a query never instantiates the prefab.
	/// </summary>
	public static bool IsVisible()
	{
		if( null == instance_ )		return false;
		return instance.gameObject.activeSelf;
	}
	

	/// <summary>
	/// A visible overlay alone is not enough. It also needs at least one camera locked by
	/// EnableCameraCollision.
	/// </summary>
	public static bool IsPlaying()
	{
		if(instance_ == null)		return false;
		if(instance.gameObject.activeSelf == false)	return false;
		if(instance.cameraList_.Count == 0)	return false;
			
		return true;
	}
	
	/// <summary>
	/// Shows the overlay with every element hidden and other cameras' collision off. This blocks
	/// input elsewhere while the tutorial camera stays enabled.
	/// </summary>
	public static void InputLock()
	{
		instance.gameObject.SetActive(true);
		instance.HideUI();
		instance.EnableCollision(false);
	}
	
	public static class TUTORIAL_SEQ { public const int TUTORIAL_END_GACHA = 2805; }	// 뽑기 튜토리얼 결과 단계
	/// <summary>
	/// Enum overload. The step value is cast to int and used as the dataTable_ key.
	/// </summary>
	public static void Show(TUTORIAL_STEP step, GameObject eventListener = null) { Show((int)step, eventListener); }

	public static void Show(int step, GameObject eventListener = null)
	{
		Debug.Log( "[TutorialUI] Show step:" + step +" currentStep:"+FriendManager.myData.tutorial_step );
		instance.currentStep_ = step;
		// Passing null keeps the current listener, and a non-null argument replaces it. Next
		// relies on this when it chains steps.
		if (instance.eventListener_ == null || eventListener != null)
			instance.eventListener_ = eventListener;
		
		// Must run before the lookup below. It loads only on the first call.
		instance.LoadData();
		instance.gameObject.SetActive(true);
		instance.cutOut0.SetActive( false );
		instance.cutOut0.SetActive( false );	
		// Locks the other cameras before any content is shown. Modes without an arrow and with a
		// desc unlock again further down.
		instance.EnableCollision(false);
		instance.arrowPositionAssigned_ = false;
		instance.assignArrowZPos_ = false;
		instance.customObject.SetActive(false);
		instance.descObject.SetActive(false);
		instance.isTooltip_ = false;
		TooltipUI.Hide();
		instance.focusObj.SetActive(false);
		instance.tooltipButton.SetActive(false);
		instance.cutOut1.SetActive(false);
		OnDim( false );
		
		// A missing step is logged and returns early. The overlay stays active and reset, without
		// content or listener messages.
		if (!instance.dataTable_.ContainsKey(step))
		{
			Debug.Log("Tutorial Data MISSING! : " + step);
			return;
		}
		
		TutorialData data = instance.dataTable_[step];
		instance.currentAction_ = data.action;
		instance.textBGTouchObj.SetActive(data.textBGTouch);
		
		// A bubble takes priority over an image, and an image over text. In bubble and image modes
		// the marker flags are not processed at all.
		if (!string.IsNullOrEmpty(data.bubble))
		{
			instance.textObject.SetActive(false);
			instance.text_leftObject.SetActive(false);
			instance.arrow.gameObject.SetActive(false);
			instance.isTooltip_ = true;
			TooltipUI.ShowBubble(data.bubble, Vector3.one);
			instance.tooltipButton.SetActive(true);
		}
		else if (!string.IsNullOrEmpty(data.image))
		{
			instance.imageObject.SetActive(true);
			instance.textObject.SetActive(false);
			instance.text_leftObject.SetActive(false);
			instance.arrow.gameObject.SetActive(false);
			// Images load from the "tutorial/" bundle path using the step's image name.
			instance.imageTexture.mainTexture = AssetBundleLoader.Load("tutorial/"+data.image, typeof(Texture)) as Texture;
		}
		else 
		{
			instance.imageTexture.mainTexture = null;
			instance.imageObject.SetActive(false);
			if (!string.IsNullOrEmpty(data.text))
			{
				// text_left decides which of the two panels, labels and character sprites is used.
				instance.textObject.SetActive(!data.text_left);
				instance.text_leftObject.SetActive(data.text_left);
				instance.arrow.gameObject.SetActive(false);
				UILabel label = data.text_left ? instance.text_leftLabel : instance.textLabel ;
				label.text = CustomizeText(data);
				UISprite sprite = data.text_left ? instance.character_leftSprite : instance.characterSprite;
				// Icon 0 falls back to the "img_pig" sprite. Any other number is used as the
				// sprite name, so 12 becomes "12".
				if( data.characterIcon != 0 )
					sprite.spriteName = data.characterIcon.ToString();
				else
					 sprite.spriteName = "img_pig";
				sprite.MakePixelPerfect();
			}
			else 
			{
				instance.textObject.SetActive(false);
				instance.text_leftObject.SetActive(false);
			}
			
			UIRoot root = NGUITools.FindInParents<UIRoot>(instance.gameObject);
			// Reference width for activeHeight at the screen's aspect, computed with integer
			// arithmetic. For example, a 1280x720 screen with activeHeight 480 gives 614400/720 =
			// 853.
			float widthTemp = Screen.width * root.activeHeight/Screen.height;			

			if (data.showArrow)
			{
				instance.arrow.gameObject.SetActive(true);
				if(data.is2DCoord == false)
				{
					// World targets are stored as viewport points. Update applies them each frame
					// through rootCamera.
					Vector3 viewportPos = Camera.main.WorldToViewportPoint(data.target);

					SetArrowPosition(viewportPos);
				}
				else
				{
					Vector3 temp = data.target;
					if(data.variablePosition == true)
					{
						// Maps 800x480 reference coordinates onto the UI size. With widthTemp 853
						// and activeHeight 480, (400,240) becomes (426.5,240). Without
						// variablePosition, (100,50) is simply doubled to (200,100).
						temp.x = (temp.x /800)* widthTemp;
						temp.y = (temp.y /480)* root.activeHeight;
					}
					else
					{
						temp.x = temp.x*2;
						temp.y = temp.y*2;
					}
 
					instance.arrow.gameObject.transform.localPosition = temp;
				}
					
				
				
				if (string.IsNullOrEmpty(data.text))
				{	
						// Without text, drag steps pass false to the arrow and every other action
						// passes true. The arrow's button is re-enabled because ShowArrow may have
						// disabled it.
						instance.arrow.Show(data.action == TUTORIAL_TYPE.MOVE_DRAG ? false : true);
						UIButton uiButton = instance.arrow.gameObject.GetComponentInChildren<UIButton>();
				
						if(uiButton != null)
							uiButton.isEnabled = true;
				}
				else 
				{
					instance.arrow.Show(true, true);
				}
			}
			else
			{
				instance.arrow.gameObject.SetActive(false);
			}
			
			if (!(string.IsNullOrEmpty(data.desc)))
			{
				instance.descObject.SetActive(true);
				UILabel desc = instance.descObject.GetComponentInChildren<UILabel>();
				desc.text = CustomizeDesc(data);
				UISprite sprite = instance.descObject.GetComponentInChildren<UISprite>();
				// The background width follows the label's printed width plus 30.
				CommonUtil.SetLocalScaleX(sprite.gameObject, (CommonUtil.CalculatePrintedSize(desc).x + 30));

				// A desc without an arrow unlocks input and sets isTooltip_, so HideDesc will not
				// close this step.
				if (data.showArrow == false)
				{
					instance.EnableCollision(true);
					instance.isTooltip_ = true;
				}
			}

			
			// The circle, down-arrow and reverse-arrow blocks reuse the same arrow object. When
			// several flags are set, the later block sets the final position and animation.
			if(data.showCercle == true)
			{
				instance.arrow.gameObject.SetActive(true);
				if(data.is2DCoord == false)
				{
					Vector3 viewportPos = Camera.main.WorldToViewportPoint(data.target);

					SetArrowPosition(viewportPos);
				}
				else
				{
					Vector3 temp = data.target;

					if(data.variablePosition == true)
					{
						temp.x = (temp.x /800)* widthTemp;
						temp.y = (temp.y /480)* root.activeHeight;
					}
					else
					{
						temp.x = temp.x*2;
						temp.y = temp.y*2;
					}
 
					instance.arrow.gameObject.transform.localPosition = temp;

				}
					
				
					instance.arrow.Show(true, true);
			}
		
			if(data.showDownArrow == true)
			{
				instance.arrow.gameObject.SetActive(true);
				if(data.is2DCoord == false)
				{
					Vector3 viewportPos = Camera.main.WorldToViewportPoint(data.target);

					SetArrowPosition(viewportPos);
				}
				else
				{
					Vector3 temp = data.target;
					if(data.variablePosition == true)
					{
						temp.x = (temp.x /800)* widthTemp;
						temp.y = (temp.y /480)* root.activeHeight;
					}
					else
					{
						temp.x = temp.x*2;
						temp.y = temp.y*2;
					}
 
					instance.arrow.gameObject.transform.localPosition = temp;

				}
					
				
					instance.arrow.ShowDownClick();
			}

			if(data.showArrowReverse == true)
			{
				instance.arrow.gameObject.SetActive(true);
				if(data.is2DCoord == false)
				{
					Vector3 viewportPos = Camera.main.WorldToViewportPoint(data.target);

					SetArrowPosition(viewportPos);
				}
				else
				{
					Vector3 temp = data.target;
					if(data.variablePosition == true)
					{
						temp.x = (temp.x /800) * widthTemp;
						temp.y = (temp.y /480) * root.activeHeight;
					}
					else
					{
						temp.x = temp.x * 2;
						temp.y = temp.y * 2;
					}
 
					instance.arrow.gameObject.transform.localPosition = temp;

				}
					
				
					instance.arrow.ShowReverse(true, true);
			}
		}
		
		// Sent after the layout is set, in every display mode.
		if (null != instance.eventListener_)
			instance.eventListener_.SendMessage("OnStepStart", data, SendMessageOptions.DontRequireReceiver);		
		
		// Starts the coroutine by name so that OnClick and OnDrag can stop it before advancing
		// manually.
		if( data.delay > 0 )
			instance.StartCoroutine("DelayRoutine", data.delay);

		// Only a positive reward overwrites the stored value, so steps without a reward keep the
		// earlier one.
		if( data.reward > 0 )
			instance.rewardItem_ = data.reward;        
    }
	
	/// <summary>
	/// Fills format placeholders for specific steps. Steps 24 and 300 take the tutorial reward
	/// character's name, step 404 the character in slot 3, and steps 100 and 32 the player's nick.
	/// Step 3507 takes the compose reward's grade and name, and step 3508 only its name. If the
	/// character lookup returns null, the raw text is returned.
	/// </summary>
	private static string CustomizeText(TutorialData data)
	{
		switch(data.step)
		{
		case 24:
		case 300:
		    CharacterData charData = FriendManager.GetTutorialRewardCharacter(1);
			if(charData != null)
				return string.Format(data.text, charData.name);
			break;
		case 404:
			CharacterData character = FriendManager.GetMyCharacterDataBySlotIndex(3);
			if(character != null)
				return string.Format(data.text, character.name);
			break;
		case 100:
		case 32:
			return string.Format(data.text, FriendManager.myData.nick);
			
			// 튜토리얼 스파르타.
		case 3507:
			int grade = CharacterDataManager.GetCharacterGrade(CharacterId.TutorialComposeReward);
			return string.Format(data.text, grade, CharacterDataManager.GetCharacterName(CharacterId.TutorialComposeReward));
		case 3508:
			return string.Format(data.text, CharacterDataManager.GetCharacterName(CharacterId.TutorialComposeReward));
		}

		return data.text;
	}

	/// <summary>
	/// Does nothing if the overlay was never created. It restores collision before deactivating so
	/// the locked cameras are released.
	/// </summary>
	public static void Hide()
	{
		if( null == instance_ )		return;
		
		instance.EnableCollision(true);
		instance.gameObject.SetActive(false);		
	}

	/// <summary>
	/// Closes the overlay only while a desc is showing and the step is not in tooltip mode.
	/// </summary>
	public static void HideDesc()
	{
		if( null == instance_ )		return;
		if( instance.isTooltip_ )	return;
		if( !instance.descObject.activeSelf )	return;
		
		instance.EnableCollision(true);
		instance.gameObject.SetActive(false);		
	}

	/// <summary>
	/// Only records the viewport position. The arrow moves on the next Update.
	/// </summary>
	public static void SetArrowPosition(Vector3 viewportPos, bool assignArrowZPos = false)
	{
		instance.arrowPositionAssigned_ = true;
		instance.assignArrowZPos_ = assignArrowZPos;
		instance.arrowPosition_ = viewportPos;
	}
	
	/// <summary>
	/// Projects the pivot through the camera rendering layer 10, and the offsets are doubled. The
	/// defaults therefore shift the point by -0.2 in x and +0.2 in y, in viewport units.
	/// </summary>
	public static void SetArrowPosition(GameObject pivot, float offsetX = -0.1f, float offsetY = 0.1f)
	{
		Vector3 pos = pivot.transform.position;
		Camera camera = NGUITools.FindCameraForLayer(10);
		pos = camera.WorldToViewportPoint(pos);
		pos.x += offsetX * 2;
		pos.y += offsetY * 2;		    
		SetArrowPosition(pos);
	}
	
	/// <summary>
	/// Same as SetArrowPosition, but leaves assignArrowZPos_ as it was.
	/// </summary>
	public static void SetDragArrowPosition(Vector3 viewportPos)
	{
		instance.arrowPositionAssigned_ = true;
		instance.arrowPosition_ = viewportPos;
	}
	
	/// <summary>
	/// With no camera given, the point is projected through Camera.main and the arrow's button is
	/// disabled. With a camera, the button state is left alone.
	/// </summary>
	public static void ShowArrow(Vector3 pos, Camera targetCamera = null)
	{
		instance.gameObject.SetActive(true);
		instance.imageObject.SetActive(false);
		instance.textObject.SetActive(false);
		instance.text_leftObject.SetActive(false);
		instance.arrow.gameObject.SetActive(true);
		instance.customObject.SetActive(false);

		Vector3 viewportPos = new Vector3();
		if (targetCamera == null)
		{
			UIButton uiButton = instance.arrow.gameObject.GetComponentInChildren<UIButton>();
			
			if(uiButton != null)
				uiButton.isEnabled = false;
			viewportPos = Camera.main.WorldToViewportPoint(pos);
		}
		else
		{
			viewportPos = targetCamera.WorldToViewportPoint(pos);
		}
		
		SetArrowPosition(viewportPos);
	}
	
	/// <summary>
	/// Switches to the custom page but does not activate the overlay itself.
	/// </summary>
	public static void ShowCustomPage()
	{
		instance.imageObject.SetActive(false);
		instance.textObject.SetActive(false);
		instance.text_leftObject.SetActive(false);
		instance.arrow.gameObject.SetActive(false);
		instance.customObject.SetActive(true);
	}
	
	
	/// <summary>
	/// Advances exactly as a click would, once the step's delay has passed.
	/// </summary>
	IEnumerator DelayRoutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		Next();
	}
	
	void Update()
	{
		// Re-running the lock each frame catches cameras that became active later. Cameras already
		// disabled are skipped, so the list gets no duplicates.
		if( !cameraCollision_ )
			EnableCameraCollision(cameraCollision_);

		if (arrowPositionAssigned_)
		{
			Transform transform = instance.arrow.gameObject.transform;
			// Converts through rootCamera and zeroes the world z. The local z is then either kept
			// or replaced by arrowPosition_.z.
			Vector3 p = rootCamera.cachedCamera.ViewportToWorldPoint(arrowPosition_);
			p.z = 0;
			transform.position = p;
			
			Vector3 localPos = transform.localPosition;
			if (assignArrowZPos_)
				localPos.z = arrowPosition_.z;
			transform.localPosition = localPos;
		}
		
		// A one-shot correction. cutOut0 is checked before cutOut1, and the cutout keeps its own
		// z.
		if( cutoutPositionAssigned_ && cutOut0.activeSelf && cutoutPosition_ != cutOut0.transform.position)
		{
			cutoutPositionAssigned_ = false;
			cutoutPosition_.z = instance.cutOut0.gameObject.transform.position.z;
			instance.cutOut0.gameObject.transform.position = cutoutPosition_;
		}
		else if( cutoutPositionAssigned_ && cutOut1.activeSelf && cutoutPosition_ != cutOut1.transform.position)
		{
			cutoutPositionAssigned_ = false;
			cutoutPosition_.z = instance.cutOut1.gameObject.transform.position.z;
			instance.cutOut1.gameObject.transform.position = cutoutPosition_;
		}
		
		if(IsPlaying() == true )
		{
			// While the tutorial is playing, Escape plays a click sound and opens the exit prompt.
			if(Input.GetKeyDown(KeyCode.Escape))
			{        
				AudioManager.PlaySFX("click_01", 0);
				Plugins.common.ShowExit();        
			}	
		}
	}
	
	void OnClick()
	{
		// Stopping the delay first keeps the step from advancing a second time when the timer
		// fires.
		StopCoroutine("DelayRoutine");
		Next();
		// 사운드 부분
		AudioManager.PlaySFX("click_01", 0);
	}
	
	void OnDrag(Vector2 delta)
	{
		StopCoroutine("DelayRoutine");

		// Any drag cancels the delay, but only a short rightward drag advances: 0 < dx < 20 and
		// |dy| < 5. For example, (10,2) advances and (25,0) does not.
		if (0 < delta.x && delta.x < 20 && -5 < delta.y && delta.y < 5)
		{
			Next();		
			instance.arrow.gameObject.SetActive(false);
		}
	}
	

		/// <summary>
		/// MOVE steps send OnStepEnd and then immediately show data.next. Every other action hides
		/// its bubble tooltip, closes or keeps the overlay, and sends OnStepEnd afterwards.
		/// </summary>
		void Next()
		{
			TutorialData data = instance.dataTable_[currentStep_];
			Debug.Log( "Next = " + currentStep_ + "==" + data.action );

			if( data.action == TUTORIAL_TYPE.MOVE )
			{
				if (null != eventListener_)
					eventListener_.SendMessage("OnStepEnd", data, SendMessageOptions.DontRequireReceiver);
				
				Show(data.next, eventListener_);
				
			}
			else
			{
				if(!string.IsNullOrEmpty(data.bubble))
					TooltipUI.Hide();

				
				// KEEP 타입에서는...
				if(data.action == TUTORIAL_TYPE.KEEP)
				{
					// KEEP hides the visuals but leaves the overlay active and input still locked.
					HideUI();
				}
				else
				{
					// Restores the other cameras before deactivating.
					EnableCollision(true);
					gameObject.SetActive(false);
				}
				
				if (null != eventListener_)
					eventListener_.SendMessage("OnStepEnd", data, SendMessageOptions.DontRequireReceiver); 			
			}
		}
		
		/// <summary>
		/// Hides the visual elements only. It leaves the overlay active and the collision state
		/// unchanged.
		/// </summary>
		void HideUI()
		{
			instance.cutOut0.SetActive( false );
			instance.cutOut0.SetActive( false );
			textObject.SetActive(false);
			instance.text_leftObject.SetActive(false);
			imageObject.SetActive(false);
			
			customObject.SetActive(false);
			
			descObject.SetActive(false);
			
			arrow.gameObject.SetActive(false);
			
			instance.focusObj.SetActive(false);
			
			OnDim( false );
			
		}
		
	
	/// <summary>
	/// Finishes the current step and goes back one scene. It goes back a second time if that lands
	/// on the Ready scene.
	/// </summary>
	private void MoveToLobby()
	{
		Next();
		
		LobbySceneBase.instance.SwitchToPrevScene();
		
		if( LobbySceneBase.IsCurrentScene(LobbyScene.Ready) )
			LobbySceneBase.instance.SwitchToPrevScene();
	}

	/// <summary>
	/// Returns to the lobby first, then loads the GameMode scene asynchronously.
	/// </summary>
	private void MoveToGameMode()
	{
		MoveToLobby();
		LobbySceneBase.SwitchSceneAsync(LobbyScene.GameMode, false, null);
	}
	
	
	public int GetRewardItem()
	{
		return rewardItem_;
	}
	
	/// <summary>
	/// Records the state so Update can keep reapplying a lock, then applies it at once.
	/// </summary>
	public void EnableCollision(bool enable)
	{
		cameraCollision_ = enable;
		EnableCameraCollision(enable);
	}
	
	// 두개이상안됨
	void EnableCameraCollision(bool enable)
	{
		// Locking forces rootCamera's collision on and disables every other enabled UICamera,
		// recording each one. Unlocking re-enables the recorded cameras, skips destroyed ones and
		// clears the list.
		if (enable == false)
		{
			UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			
			for (int i = 0; i < cameras.Length; i++)
			{
				if (null == cameras[i])
					continue;
				
				// Tutorial패널은 예외로 처리함.
				if (cameras[i] == rootCamera)
					cameras[i].EnableCollision(true);
				// UI카메라가 활성화 되어 있으면 비활성화 해주고 리스트에 추가.
				else if ( cameras[i].IsCollisionEnabled() )
				{	
					cameras[i].EnableCollision(false);
					cameraList_.Add(cameras[i]);
				}
			}  
		}
		else
		{
			for (int i = 0; i < cameraList_.Count; i++)
			{
				if (null == cameraList_[i])
					continue;
				
				cameraList_[i].EnableCollision(true);
			}

			cameraList_.Clear();
		}
	}
	
	public static int GetStepInLobby()
	{
		// Returns 1 regardless of state.
		return 1;
	}
	
	/// <summary>
	/// Loads and instantiates the prefab from the asset bundle on first access. Every static member
	/// that goes through this property creates the overlay, unlike the ones that check instance_
	/// first.
	/// </summary>
	public static TutorialUI instance
	{
		get
		{
			if(null == instance_)
			{					
				GameObject resource = AssetBundleLoader.Load("ui/TutorialUI.prefab", typeof(GameObject)) as GameObject;
				GameObject gameObject = Instantiate(resource, Vector3.zero, Quaternion.identity) as GameObject;
				instance_ = gameObject.GetComponent<TutorialUI>();			
			}
	
			return instance_;
		}
	}
	
	/// <summary>
	/// Shows or hides the dim layer. Its collider is enabled only when isClick is true.
	/// </summary>
	public static void OnDim( bool state, bool isClick = false )
	{
		instance.dim.SetActive( state );  
		instance.dim.collider.enabled = isClick;
	}
	


	/// <summary>
	/// Maps 800x480 reference coordinates to screen pixels at z -1 and converts them through the
	/// current UI camera. On a 1280x720 screen, (400,240) becomes (640,360,-1).
	/// </summary>
	static Vector3 ScreenToWorldPosition(Vector3 pos)
	{
		float width = pos.x/800.0f;
		float height = pos.y/480.0f;
	
		Vector3 tempPos = new Vector3(width * Screen.width, height * Screen.height, -1.0f);
		
		return UICamera.currentCamera.ScreenToWorldPoint(tempPos);
	}
	
	
	/// <summary>
	/// Places cutOut0 in world space at twice the given scale. The position is remembered so Update
	/// can put it back once if it drifts.
	/// </summary>
	public static void OnCutout0( bool state, Vector3 scale, Vector3 pos, string textureName = "Black_16by16" )
	{
		// --------------------
		// set texture
		instance.cutOut0.GetComponent<UITexture>().material.mainTexture = Resources.Load("tutorial/" + textureName, typeof(Texture)) as Texture;
		
		// --------------------
		// set param
		instance.cutOut0.SetActive( state );
		instance.cutOut0.transform.localScale = scale * 2;
		instance.cutOut0.transform.position = pos;
		instance.cutoutPosition_ = pos;
		instance.cutoutPositionAssigned_ = true;
		
		// z값 비정상적으로 변하는 문제 해결
		Vector3 temp = instance.cutOut0.transform.localPosition;
		// Forcing the local z to -1 keeps the cutout in front, whatever z the world position
		// produced.
		temp.z = -1;
		instance.cutOut0.transform.localPosition = temp;
	}
	
	// State true를 이용해서 보여준 후, scale 1, 1, 1, vec3.zero 를 보내서 Hide하고 사용한다.
	
	public static void OnCutoutAtPos( bool state, Vector3 scale, Vector3 pos, string textureName = "Black_16by16" )
	{
		// --------------------
		// set texture
		instance.cutOut0.GetComponent<UITexture>().material.mainTexture = Resources.Load("tutorial/" + textureName, typeof(Texture)) as Texture;
		
		// --------------------
		// set param
		instance.cutOut0.SetActive( state );
		// Unlike OnCutout0, this sets a local position and arms no Update correction. The scale is
		// still doubled.
		instance.cutOut0.transform.localScale = scale * 2;
		instance.cutOut0.transform.localPosition = pos;
	}
	
	
	/// <summary>
	/// Uses cutOut1 at the given scale, not doubled. The local z is forced to -1 and the local
	/// offsets are added. The world position is then read back and stored for Update.
	/// </summary>
	public static void ShowCutOutClick( bool state, Vector3 scale, Vector3 pos, string textureName = "Black_16by16", float addlocalX = 0f, float addlocalY = 0f )
	{
		// --------------------
		// set texture
		instance.cutOut1.GetComponent<UITexture>().material.mainTexture = Resources.Load("tutorial/" + textureName, typeof(Texture)) as Texture;
		
		// --------------------
		// set param
		instance.cutOut1.SetActive( state );
		instance.cutOut1.transform.localScale = scale;
		instance.cutOut1.transform.position = pos;
		instance.cutoutPositionAssigned_ = true;

		Vector3 temp = instance.cutOut1.transform.localPosition;	
		temp.z = -1;

		if(addlocalX != 0f)
			temp.x += addlocalX;

		if(addlocalY != 0f)
			temp.y += addlocalY;

		

		instance.cutOut1.transform.localPosition = temp;
		instance.cutoutPosition_ = instance.cutOut1.transform.position;
	}
	
	
	/// <summary>
	/// Projects through the camera of the given layer, so ShowArrow leaves the arrow's button
	/// enabled state untouched.
	/// </summary>
	public static void MoveArrowToBack(Vector3 pos, int LayerIndex)
	{
		Camera cameraTemp = NGUITools.FindCameraForLayer( LayerIndex );
		ShowArrow(pos, cameraTemp);
	
	}
	
	/// <summary>
	/// Unlike Show, this can clear the listener by passing null.
	/// </summary>
	public void SetEventListener( GameObject listerner )
	{
		eventListener_ = listerner;
	}
	
	/// <summary>
	/// Returns the desc string unchanged.
	/// </summary>
	static string CustomizeDesc(TutorialData data)
	{
		string description = data.desc;
		return description;
	}
}
