/*
 * Polls Vuforia's StateManager from coroutines every 0.3 s to pick the tracked image target that
 * matches a requested card type, keeps it in _detectedImgTarget and spawns a character preview
 * under it. VuforiaBehaviour_Register must run first, since the started and resume callbacks it
 * hooks are what launch the camera autofocus coroutine. Each Start method stops all coroutines
 * before starting its own loop, so one detection loop runs at a time, and that stop also cancels a
 * running autofocus pass. ClearDetectedInfo is the shared reset: it destroys spawned children
 * except on Map, EventZone and EventPhotoZone targets and raises eventClearDetected.
 */
using System.Collections;
using System.Collections.Generic;
using CYVATIX.TBL;
using UnityEngine;
using Vuforia;

public class ImgTargetDetector : MonoBehaviour
{
	/// <summary>
	/// Trackable GameObject currently treated as detected; written by every detection coroutine and
	/// reset by ClearDetectedInfo.
	/// </summary>
	private GameObject _detectedImgTarget;
	/// <summary>
	/// One-shot callback fired by CoCameraDeviceAutoFocus when it finishes, then set back to null;
	/// StopDetect restarts autofocus only while this is non-null.
	/// </summary>
	private System.Action eventDeviceAutoFocusComplete;

	public delegate void ImgTargetDetectorEventCallBack();
	public ImgTargetDetectorEventCallBack eventClearDetected;
	public ImgTargetDetectorEventCallBack eventMapFocusingLost;
	public ImgTargetDetectorEventCallBack eventMapFocusingFound;

	/// <summary>
	/// Set in OnVuforiaStarted and never reset in this class.
	/// </summary>
	private bool _isVuforiaStarted = false;

	public GameObject DetectedCard
	{
		get { return _detectedImgTarget; }
	}

	/// <summary>
	/// The igras and skill containers must be assigned before StartDetect_MultiCall, which builds
	/// its lookup keys from their children's names.
	/// </summary>
	public GameObject ImgTargets_igrasObj { get; set; }
	public GameObject ImgTargets_skillObj { get; set; }
	public GameObject ImgTargets_eventZoneObj { get; set; }
	public bool IsVuforiaStarted { get { return _isVuforiaStarted; } }

	void Start()
	{
	}

	public void VuforiaBehaviour_Register()
	{
		StartCoroutine(CoVuforiaBehaviour_Register());
	}
	/// <summary>
	/// Checks every 0.5 s with no timeout, so the callbacks are registered only once a
	/// VuforiaBehaviour instance exists.
	/// </summary>
	IEnumerator CoVuforiaBehaviour_Register()
	{
		while(VuforiaBehaviour.Instance == null)
		{
			yield return new WaitForSeconds(0.5f);
		}

		VuforiaBehaviour.Instance.RegisterVuforiaStartedCallback (OnVuforiaStarted);
		VuforiaBehaviour.Instance.RegisterOnPauseCallback (OnPaused);
	}
	public void OnDestroy()
	{
		if (VuforiaBehaviour.Instance != null)
		{
			VuforiaBehaviour.Instance.UnregisterVuforiaStartedCallback (OnVuforiaStarted);
			VuforiaBehaviour.Instance.UnregisterOnPauseCallback (OnPaused);
		}
	}

	void CameraDeviceAutoFocus()
	{
		if (CameraDevice.Instance != null)
		{
			CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		}
	}
	/// <summary>
	/// Retries each frame until the camera is active, and gives up once about 5 s of deltaTime has
	/// passed, roughly 300 frames at 60 fps. The pending callback fires either way, so it does not
	/// mean focus was set.
	/// </summary>
	IEnumerator CoCameraDeviceAutoFocus()
	{
		float timelimit = 5.0f;

		while (true)
		{
			if (CameraDevice.Instance != null && CameraDevice.Instance.IsActive ())
			{
				CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
				break;
			}

			timelimit -= Time.deltaTime;
			if (timelimit < 0)
			{
				break;
			}

			yield return new WaitForEndOfFrame ();
		}

		if (eventDeviceAutoFocusComplete != null)
		{
			eventDeviceAutoFocusComplete ();
		}
		eventDeviceAutoFocusComplete = null;
	}
	/// <summary>
	/// Started by name so that the string StopCoroutine in RestartCoCameraDeviceAutoFocus can stop
	/// it.
	/// </summary>
	void OnVuforiaStarted()
	{
		// Try to enable the AutoFocus mode
		StartCoroutine ("CoCameraDeviceAutoFocus");
		_isVuforiaStarted = true;
	}
	/// <summary>
	/// The callback is stored before the old run is stopped and a new one started, so the fresh run
	/// is the one that fires and clears it.
	/// </summary>
	public void RestartCoCameraDeviceAutoFocus(System.Action eventComplete = null)
	{
		eventDeviceAutoFocusComplete = eventComplete;
		StopCoroutine ("CoCameraDeviceAutoFocus");
		StartCoroutine ("CoCameraDeviceAutoFocus");
	}
	/// <summary>
	/// Started from the enumerator rather than by name, so the string-based StopCoroutine does not
	/// stop this run; StopAllCoroutines does.
	/// </summary>
	void OnPaused(bool paused)
	{
		if (!paused) {// resumed
			// Try to enable the autofocus mode on resume
			StartCoroutine (CoCameraDeviceAutoFocus ());			
		}
	}

	/// <summary>
	/// Limits how many object targets Vuforia tracks at once; defaults to one.
	/// </summary>
	public void SetHint_MaxObjectTargers(int cnt = 1) {
		VuforiaUnity.SetHint (VuforiaUnity.VuforiaHint.HINT_MAX_SIMULTANEOUS_OBJECT_TARGETS, cnt);
	}
	public void SetHint_MaxImageTargers(int cnt = 1) {
		VuforiaUnity.SetHint (VuforiaUnity.VuforiaHint.HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, cnt);
	}
	/// <summary>
	/// Does nothing when no target is set, so eventClearDetected fires only when a target was
	/// actually dropped. The target must carry an ImgTargetInfo.
	/// </summary>
	public void ClearDetectedInfo()
	{
		if (_detectedImgTarget)
		{
			if(_detectedImgTarget.GetComponent<ImgTargetInfo>().CardType != GlobalDefines.eImageTargetType.Map && 
				_detectedImgTarget.GetComponent<ImgTargetInfo>().CardType != GlobalDefines.eImageTargetType.EventZone &&
				_detectedImgTarget.GetComponent<ImgTargetInfo>().CardType != GlobalDefines.eImageTargetType.EventPhotoZone )
			{
				NGUITools.DestroyChildren(_detectedImgTarget.transform);
			}
			_detectedImgTarget = null;
			
			if(eventClearDetected != null)
			{
				eventClearDetected();
			}
		}
	}

	/// <summary>
	/// None is replaced by Igras, Skill, Item, EventZone and EventPhotoZone combined, so Map
	/// targets match only when passed explicitly. A charKey of 0 turns off the skill ownership
	/// filter in DetectingCard.
	/// </summary>
	public void StartDetect(GlobalDefines.eImageTargetType cardType = GlobalDefines.eImageTargetType.None, int charKey = 0)
	{
		if (cardType == GlobalDefines.eImageTargetType.None)
		{
			cardType |= GlobalDefines.eImageTargetType.Igras;
			cardType |= GlobalDefines.eImageTargetType.Skill;
			cardType |= GlobalDefines.eImageTargetType.Item;
			cardType |= GlobalDefines.eImageTargetType.EventZone;
			cardType |= GlobalDefines.eImageTargetType.EventPhotoZone;
		}

		StopDetect();
		StartCoroutine(DetectingCard(cardType, charKey));
	}

	public void StartMapDetect()
	{
		StopDetect ();
		StartCoroutine (DetectingMapCard ());
	}

	public void StartDetect_MultiCall()
	{
		GlobalDefines.eImageTargetType cardType = GlobalDefines.eImageTargetType.None;
		cardType |= GlobalDefines.eImageTargetType.Igras;
		cardType |= GlobalDefines.eImageTargetType.Skill;

		StopDetect();
		StartCoroutine(DetectingCard_MultiCall(cardType));
	}

	public void StartDetect_Ctrl()
	{
		GlobalDefines.eImageTargetType cardType = GlobalDefines.eImageTargetType.None;
		cardType |= GlobalDefines.eImageTargetType.Igras;
		cardType |= GlobalDefines.eImageTargetType.Skill;

		StopDetect();
		StartCoroutine(DetectingCard_Ctrl(cardType));
	}

	/// <summary>
	/// Clears first, then stops every coroutine including autofocus. Autofocus is restarted only if
	/// a completion callback is still pending, so that callback is not lost.
	/// </summary>
	public void StopDetect()
	{
		ClearDetectedInfo();
		StopAllCoroutines();
		if (eventDeviceAutoFocusComplete != null)
			StartCoroutine ("CoCameraDeviceAutoFocus");
	}

	/// <summary>
	/// Like DetectingCard, but it handles only Igras and Skill and applies no ownership filter or
	/// scale-in tween. It puts each model under a new holder object named after the target.
	/// </summary>
	IEnumerator DetectingCard_Ctrl(GlobalDefines.eImageTargetType cardType)
	{
		_detectedImgTarget = null;

		// Without a StateManager the coroutine ends at once and nothing is detected.
		StateManager sm = TrackerManager.Instance.GetStateManager();
		if (sm == null)
			yield break;

		while (true)
		{
			bool isFound = false;

			// Query the StateManager to retrieve the list of
			// currently 'active' trackables
			//(i.e. the ones currently being tracked by Vuforia)
			foreach (TrackableBehaviour tb in sm.GetActiveTrackableBehaviours())
			{
				ImgTargetInfo imgTargetInfo = tb.GetComponent<ImgTargetInfo>();
				if (imgTargetInfo == null || (cardType & imgTargetInfo.CardType) == 0)
					continue;

				// When the same type and key is already shown, the target counts as found and
				// keeps its model instead of respawning it.
				ImgTargetInfo detectedCardInfo = (_detectedImgTarget) ? _detectedImgTarget.GetComponent<ImgTargetInfo>() : null;
				if (detectedCardInfo != null)
				{	
					if (detectedCardInfo.CardType == imgTargetInfo.CardType && detectedCardInfo.TableKey == imgTargetInfo.TableKey)
					{
						isFound = true;
						continue;
					}
				}

				// Switching to a different target removes the previous target's spawned children
				// first, except on map and event-zone targets.
				if (_detectedImgTarget && _detectedImgTarget.GetComponent<ImgTargetInfo>().CardType != GlobalDefines.eImageTargetType.Map && 
					_detectedImgTarget.GetComponent<ImgTargetInfo>().CardType != GlobalDefines.eImageTargetType.EventZone &&
					_detectedImgTarget.GetComponent<ImgTargetInfo>().CardType != GlobalDefines.eImageTargetType.EventPhotoZone)
				{
					NGUITools.DestroyChildren(_detectedImgTarget.transform);
				}
					
				_detectedImgTarget = tb.gameObject;

				//Play Char Preview Animation (iGrasGo)
				{
					if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.Igras)
					{
						GameObject charObj = new GameObject (_detectedImgTarget.transform.name);
						charObj.transform.SetParent (_detectedImgTarget.transform);

						GameObject go = GameManagerContainer.Instance.ResourceManager.LoadIgras(imgTargetInfo.TableKey, charObj.transform, false, true, false, GlobalDefines.ePlayerType._1);
						if (go != null)
						{
							// Enlarged 1.7 times and turned 180 degrees about Y.
							go.transform.localScale *= 1.7f;
							go.transform.eulerAngles = new Vector3(0f, 180f, 0f);
						}
						isFound = true;						
					}
					else if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.Skill)
					{
						Table_Skill.Data.Values skillTableInfo = Table_Skill.Data.GetItem(imgTargetInfo.TableKey);
						// A skill missing from the table leaves _detectedImgTarget switched but
						// isFound unset, so the check after the loop clears it if nothing else
						// matched.
						if (skillTableInfo == null)
							continue;
						GameObject charObj = new GameObject (_detectedImgTarget.transform.name);
						charObj.transform.SetParent (_detectedImgTarget.transform);

						GameObject go = GameManagerContainer.Instance.ResourceManager.LoadIgras(skillTableInfo._owner, charObj.transform, false, true, false, GlobalDefines.ePlayerType._1);
						if (go != null)
						{
							go.transform.localScale *= 1.7f;
							go.transform.eulerAngles = new Vector3(0f, 180f, 0f);
						}
						isFound = true;	
					}
				}
			}

			// Drops the target once a whole pass finds no matching trackable.
			if (!isFound && _detectedImgTarget != null)
			{
				ClearDetectedInfo();
			}

			yield return new WaitForSeconds(0.3f);
		}
	}
		
	/// <summary>
	/// Tracks, per target name, whether it was seen in the previous pass, and plays a one-shot
	/// preview only when a card first reappears. If a first child already exists it replays the
	/// animation on it; otherwise it loads a model. Every matching trackable's name must be a key
	/// here, or the dictionary lookup throws; a name in both containers makes Add throw.
	/// </summary>
	IEnumerator DetectingCard_MultiCall(GlobalDefines.eImageTargetType cardType)
	{
		_detectedImgTarget = null;

		StateManager sm = TrackerManager.Instance.GetStateManager();
		if (sm == null)
			yield break;

		Dictionary<string, bool> dicDetectCrad = new Dictionary<string, bool>();
		List<string> listFindDetected = new List<string>();

		foreach (Transform child in ImgTargets_igrasObj.transform)
		{
			dicDetectCrad.Add (child.name, false);
		}
		foreach (Transform child in ImgTargets_skillObj.transform)
		{
			dicDetectCrad.Add (child.name, false);
		}

		while (true)
		{
			// Reset each pass, so it ends as the last matching trackable seen. Nothing spawned is
			// destroyed by this loop.
			_detectedImgTarget = null;
			listFindDetected.Clear ();

			// Query the StateManager to retrieve the list of
			// currently 'active' trackables
			//(i.e. the ones currently being tracked by Vuforia)
			foreach (TrackableBehaviour tb in sm.GetActiveTrackableBehaviours())
			{
				ImgTargetInfo imgTargetInfo = tb.GetComponent<ImgTargetInfo>();
				if (imgTargetInfo == null || (cardType & imgTargetInfo.CardType) == 0)
					continue;

				_detectedImgTarget = tb.gameObject;

				//Play Char Preview Animation (iGrasGo)
				{
					if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.Igras)
					{
						if (!dicDetectCrad [_detectedImgTarget.name]) 
						{
							//중복생성 방지
							if (_detectedImgTarget.transform.childCount > 0)
							{
								// The existing first child is reused and must carry an
								// IgrasAnimator.
								Transform trans = _detectedImgTarget.transform.GetChild(0);
								if (trans != null)
								{
									trans.GetComponent<IgrasAnimator>().PlayVictoryAnimPreview_OneShot(imgTargetInfo.TableKey);
								}
							}
							else
							{
								GameObject go = GameManagerContainer.Instance.ResourceManager.LoadIgrasByVictoryKey_OneShot(imgTargetInfo.TableKey, _detectedImgTarget.transform, false, true);
								if (go != null)
								{
									// Strips Unity's "(Clone)" suffix from the instance name.
									go.name = go.name.Replace("(Clone)", string.Empty);
									go.transform.localScale *= 1.7f;
									go.transform.eulerAngles = new Vector3(0f, 180f, 0f);
								}
							}
						}
						listFindDetected.Add (_detectedImgTarget.name);
					}
					else if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.Skill)
					{
						if (!dicDetectCrad [_detectedImgTarget.name]) {
							//중복생성 방지
							if (_detectedImgTarget.transform.childCount > 0) {
								Transform trans = _detectedImgTarget.transform.GetChild (0);
								if (trans != null) {
									Table_Skill.Data.Values skill = Table_Skill.Data.GetItem(imgTargetInfo.TableKey);
									if (skill != null)
										trans.GetComponent<IgrasAnimator>().PlaySkillAnimPreview_OneShot(skill);
								}
							}
							else
							{
								GameObject go = GameManagerContainer.Instance.ResourceManager.LoadIgrasBySkillKey_OneShot(imgTargetInfo.TableKey, _detectedImgTarget.transform, false, true);
								if (go != null)
								{
									go.name = go.name.Replace("(Clone)", string.Empty);
									go.transform.localScale *= 1.7f;
									go.transform.eulerAngles = new Vector3(0f, 180f, 0f);
								}
							}
						}
						listFindDetected.Add (_detectedImgTarget.name);
					}
				}
			}

			// Keys are copied first because changing dictionary values while enumerating it
			// throws. For example, card A seen in pass 1 plays, stays silent in pass 2 while still
			// seen, is marked false in pass 3 when gone, and plays again in pass 4.
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, bool> kvp in dicDetectCrad)
			{
				keys.Add (kvp.Key);
			}
			for (int i = 0; i < keys.Count; ++i)
			{
				dicDetectCrad [keys[i]] = false;
			}
			for (int i = 0; i < listFindDetected.Count; ++i)
			{
				if (dicDetectCrad.ContainsKey (listFindDetected [i])) {
					dicDetectCrad [listFindDetected [i]] = true;
				}
			}

			yield return new WaitForSeconds(0.3f);
		}
	}

	/// <summary>
	/// General detection loop. Igras and owned Skill cards get a model that bounces in, while Item,
	/// Map, EventZone and EventPhotoZone only count as found without spawning anything.
	/// </summary>
	IEnumerator DetectingCard(GlobalDefines.eImageTargetType cardType, int ownerCharTableKey)
	{
		_detectedImgTarget = null;

		StateManager sm = TrackerManager.Instance.GetStateManager();
		if (sm == null)
			yield break;

		while (true)
		{
			bool isFound = false;

			// Query the StateManager to retrieve the list of
			// currently 'active' trackables
			//(i.e. the ones currently being tracked by Vuforia)
			foreach (TrackableBehaviour tb in sm.GetActiveTrackableBehaviours())
			{
				ImgTargetInfo imgTargetInfo = tb.GetComponent<ImgTargetInfo>();
				if (imgTargetInfo == null || (cardType & imgTargetInfo.CardType) == 0)
					continue;

				ImgTargetInfo detectedCardInfo = (_detectedImgTarget) ? _detectedImgTarget.GetComponent<ImgTargetInfo>() : null;
				if (detectedCardInfo != null)
				{	
					if (detectedCardInfo.CardType == imgTargetInfo.CardType && detectedCardInfo.TableKey == imgTargetInfo.TableKey)
					{
						isFound = true;
						continue;
					}
				}

				if (_detectedImgTarget && _detectedImgTarget.GetComponent<ImgTargetInfo>().CardType != GlobalDefines.eImageTargetType.Map && 
					_detectedImgTarget.GetComponent<ImgTargetInfo>().CardType != GlobalDefines.eImageTargetType.EventZone &&
					_detectedImgTarget.GetComponent<ImgTargetInfo>().CardType != GlobalDefines.eImageTargetType.EventPhotoZone)
				{
					NGUITools.DestroyChildren(_detectedImgTarget.transform);
				}
					
				_detectedImgTarget = tb.gameObject;

				//Play Char Preview Animation (iGrasGo)
				{
					if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.Igras)
					{
						GameObject go = GameManagerContainer.Instance.ResourceManager.LoadIgras(imgTargetInfo.TableKey, _detectedImgTarget.transform, false, true, false, GlobalDefines.ePlayerType._1);
						if (go != null)
						{
							go.transform.localScale *= 1.7f;
							go.transform.eulerAngles = new Vector3(0f, 180f, 0f);
							// Keeps the enlarged scale, collapses to zero, then tweens back to it
							// over 0.3 s with a bounce ease.
							Vector3 scale = go.transform.localScale;
							go.transform.localScale = Vector3.zero;
							LeanTween.scale (go, scale, 0.3f).setEase (LeanTweenType.easeOutBounce);
						}
						isFound = true;						
					}
					else if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.Skill)
					{
						// The skill's model appears only if the given character owns it or no
						// character was given; otherwise isFound stays false and the target is
						// cleared after the pass.
						if (ownerCharTableKey == 0 || ContainsSkill(ownerCharTableKey, imgTargetInfo.TableKey))
						{
							GameObject go = GameManagerContainer.Instance.ResourceManager.LoadIgrasBySkillKey(imgTargetInfo.TableKey, _detectedImgTarget.transform, false, true);
							if (go != null)
							{
								go.transform.localScale *= 1.7f;
								go.transform.eulerAngles = new Vector3(0f, 180f, 0f);
								Vector3 scale = go.transform.localScale;
								go.transform.localScale = Vector3.zero;
								LeanTween.scale (go, scale, 0.3f).setEase (LeanTweenType.easeOutBounce);
							}
							isFound = true;	
						}
					}
					else if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.Item)
					{
						isFound = true;	
					}
					else if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.Map)
					{
						isFound = true;	
					}
					else if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.EventZone)
					{
						isFound = true;	
					}
					else if (imgTargetInfo.CardType == GlobalDefines.eImageTargetType.EventPhotoZone)
					{
						isFound = true;	
					}						
				}
			}

			if (!isFound && _detectedImgTarget != null)
			{
				ClearDetectedInfo();
			}

			yield return new WaitForSeconds(0.3f);
		}
	}

	/// <summary>
	/// Accepts any trackable with an ImgTargetInfo whatever its type, spawns nothing and never
	/// clears, so the last new active trackable in each pass wins.
	/// </summary>
	IEnumerator DetectingMapCard()
	{
		_detectedImgTarget = null;

		StateManager sm = TrackerManager.Instance.GetStateManager();
		if (sm == null)
			yield break;

		while (true)
		{
			foreach (TrackableBehaviour tb in sm.GetActiveTrackableBehaviours())
			{
				ImgTargetInfo imgTargetInfo = tb.GetComponent<ImgTargetInfo>();
				if (imgTargetInfo == null)
					continue;

				ImgTargetInfo detectedCardInfo = (_detectedImgTarget) ? _detectedImgTarget.GetComponent<ImgTargetInfo>() : null;
				// Compares component references, so only the object already held is skipped.
				if (detectedCardInfo == imgTargetInfo)
				{
					continue;
				}
					
				_detectedImgTarget = tb.gameObject;				
			}
			yield return new WaitForSeconds(0.3f);
		}
	}

	/// <summary>
	/// Returns false for an unknown character; otherwise scans its skill key array linearly.
	/// </summary>
	private bool ContainsSkill(int charTableKey,int skillKey)
	{
		Table_Igras.Data.Values charInfo = Table_Igras.Data.GetItem(charTableKey);
		if (charInfo == null)
			return false;

		for (int i = 0; i < charInfo._skills.Length; ++i)
		{
			if (skillKey == charInfo._skills [i])
				return true;
		}

		return false;
	}

	/// <summary>
	/// Cancels detection and autofocus without clearing the detected target.
	/// </summary>
	public void StartMapFocusingChecking()
	{
		StopAllCoroutines ();
		StartCoroutine (CheckingMapFocusing());
	}
	public void StopMapFocusingChecking()
	{
		StopAllCoroutines ();
	}

	/// <summary>
	/// Edge-triggered: eventMapFocusingFound fires once when any trackable with ImgTargetInfo
	/// appears, and eventMapFocusingLost fires once when none remain. It checks every frame while
	/// nothing is found and every 0.3 s after. isFound is local, so a restart fires Found again.
	/// </summary>
	IEnumerator CheckingMapFocusing()
	{
		bool isFound = false;

		StateManager sm = TrackerManager.Instance.GetStateManager();
		if (sm == null)
			yield break;
		
		while (true)
		{
			bool isCheck = false;

			// Query the StateManager to retrieve the list of
			// currently 'active' trackables
			//(i.e. the ones currently being tracked by Vuforia)
			foreach (TrackableBehaviour tb in sm.GetActiveTrackableBehaviours())
			{
				ImgTargetInfo imgTargetInfo = tb.GetComponent<ImgTargetInfo>();
				if (imgTargetInfo != null)
				{
					if(isFound == false)
					{
						if(eventMapFocusingFound != null)
						{
							eventMapFocusingFound();
						}
						isFound = true;
					}
					isCheck = true;
					
				}
			}

			if(isCheck == false && isFound == true)
			{
				if(eventMapFocusingLost != null)
				{
					eventMapFocusingLost();
				}
				isFound = false;
			}

			
			if(isFound == true)
			{
				yield return new WaitForSeconds(0.3f);
			}
			else
			{
				yield return null;
			}
		}
	}
}
