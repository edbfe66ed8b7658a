/*
 * Shows a card details page for an Igras entry. Start loads the model, sets the quantity label,
 * fills the profile and stars, and starts the showcase coroutine. Click_DefaultSkill1 and
 * Click_DefaultSkill2 go through eventClickToPlay, which fades the profile block into the skill
 * block, plays one skill and then resumes the loop. Update orbits the render camera, by drag or
 * slowly on its own. Click_Back closes the page either at once or after a shrink-and-fly tween on
 * wrapper.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

using CYVATIX.TBL;

public class Panel_CardDetails_Igras : Panel_Base
{
	[SerializeField] private GameObject modelWrapper;
	[SerializeField] private GameObject envWrapper;
	[SerializeField] private Transform render_camera;

	[SerializeField] private GameObject profileWrapper;
	[SerializeField] private GameObject skillWrapper;
	[SerializeField] private UITable  table_skills;

	[SerializeField] private UILabel label_quantity;
	[SerializeField] private UILabel label_name;
	[SerializeField] private UILabel label_hitpoint;
	[SerializeField] private UILabel label_attack;
	[SerializeField] private UILabel label_defense;
	[SerializeField] private UILabel label_desc;
	[SerializeField] private UISprite[] sprite_stars;
	[SerializeField] private UISprite sprite_property;

	[SerializeField] private UILabel lable_skill_name;
	[SerializeField] private UILabel lable_skill_desc;
	[SerializeField] private UILabel lable_skill_att;
	[SerializeField] private UILabel lable_skill_property;

	private bool isPressedTexture = false;
	private Vector3 vecOldPos;

	/// <summary>
	/// Root that Click_Back raises to depth 501 and tweens for the closing effect.
	/// </summary>
	[SerializeField] private GameObject wrapper;

	private GameObject igrasObj;

	//
	// External data
	public CYVATIX.TBL.Table_Igras.Data.Values item;
	/// <summary>
	/// Chooses which sound Click_Back plays.
	/// </summary>
	public bool 	gacha_card 			= false;

	private bool isAutoRotation = true;

	//
	// 카드 상세 페이지가 처음 나타날 때 보기 좋은 카드 그룹 피벗 변화
	public bool 	show_close_effect		= true;

	//
	// 수량 표시 여부
	public bool		show_quantity = true;

	// Use this for initialization
	void Start()
	{
		Show(true);

		// Fixed NGUI panel depth for this page, below the 501 that wrapper gets while closing.
		GetComponent<UIPanel>().depth = 101;

		if(item == null)
		{
		}
		else
		{
			igrasObj = GameManagerContainer.Instance.ResourceManager.LoadIgras(
				item._key,
				modelWrapper.transform,
				true,
				false,
				false,
				GlobalDefines.ePlayerType._1
				);
		}

		if(show_quantity)
		{
			// The quantity text is the fixed string "x 5", whatever the item.
			label_quantity.text = "x 5";
		}
		else
		{
			label_quantity.enabled = false;
		}

		UpdateProfile();

		NGUITools.SetLayer(envWrapper, LayerMask.NameToLayer("RenderTextureOnly"));

		StartCoroutine("CoPlayAnimations");
	}

	IEnumerator CoPlayAnimations()
	{
		GlobalDefines.IgrasAnimationType[] ani_flows = new GlobalDefines.IgrasAnimationType[]
		{
			GlobalDefines.IgrasAnimationType.move,
			GlobalDefines.IgrasAnimationType.att1,
			GlobalDefines.IgrasAnimationType.att2,
			GlobalDefines.IgrasAnimationType.victory
		};

		int indexer = 0;

		// Unity's truth test on igrasObj ends the loop once the model is null or destroyed. If no
		// model was loaded, the loop never runs.
		while(igrasObj)
		{
			yield return new WaitForSeconds(3.0f); // min 주기 3초

			// The post-increment here and the modulo at the end of the pass give the order move,
			// att1, att2, victory, move and so on; after victory, 4 % 4 = 0.
			GlobalDefines.IgrasAnimationType type = ani_flows[indexer++];
			igrasObj.GetComponent<IgrasAnimator>().PlayAnimation(type);

			if(type == GlobalDefines.IgrasAnimationType.att1 || type == GlobalDefines.IgrasAnimationType.att2)
			{
				// Attacks wait their clip length before idle; move and victory idle after another
				// 3 s.
				yield return new WaitForSeconds(igrasObj.GetComponent<IgrasAnimator>().GetAnimLength(type));
				igrasObj.GetComponent<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.idle);
			}
			else
			{
				yield return new WaitForSeconds(3.0f); // min 주기 3초
				igrasObj.GetComponent<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.idle);
			}
			
			indexer %= ani_flows.Length;
		}
	}

	private void UpdateProfile()
	{
		// With no item, the labels, icon and stars keep what the prefab holds.
		if (item == null)
			return;
		label_name.text			= TableManager.GetString(item._name);
		label_hitpoint.text		= item._cardPrint_hp.ToString();
		label_attack.text		= item._cardPrint_att.ToString();
		label_defense.text		= item._cardPrint_def.ToString();
		label_desc.text			= TableManager.GetString(item._Desc);

		// Only the icon changes here. _None hides its object, and values without a case leave it
		// as it is.
		switch(item._attribute)
		{
		case CYVATIX.TBL.Table_Enum.eAttributeType._Fire:	sprite_property.spriteName = "fire_Icon"; break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Water:	sprite_property.spriteName = "Water_Icon"; break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Grass:	sprite_property.spriteName = "Forest_Icon"; break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Earth:	sprite_property.spriteName = "Ground_Icon"; break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Electric:	sprite_property.spriteName = "Thunder_Icon"; break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Ice:	sprite_property.spriteName = "Ice_Icon"; break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Fight:	sprite_property.spriteName = "Fight_Icon"; break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Poison:	sprite_property.spriteName = "Poison_Icon"; break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Wind:	sprite_property.spriteName = "Wind_Icon"; break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._None:
			sprite_property.gameObject.SetActive(false);
			break;
		}

		for (int i = 0; i < sprite_stars.Length; ++i)
		{
			sprite_stars[i].enabled = false;
		}
		// One star per grade point, so grade 2 lights entries 0 and 1; item._grade must not exceed
		// sprite_stars.Length.
		for (int i = 0; i < item._grade; ++i)
		{
			sprite_stars[i].enabled = true;
		}
	}

	/// <summary>
	/// There is no idle check here, so a click cuts off any clip in progress and restarts the skill
	/// run. Stopping and starting by name matches how both coroutines were started.
	/// </summary>
	void eventClickToPlay(CYVATIX.TBL.Table_Skill.Data.Values skill)
	{
		StopCoroutine("CoPlayAnimations");
		StopCoroutine("CoPlayAnimationOnce");
		StartCoroutine("CoPlayAnimationOnce", skill);
	}

	/// <summary>
	/// Shows the skill block, plays the skill clip and its effects, returns to idle after the clip,
	/// and restarts the showcase loop from move after 3 s.
	/// </summary>
	IEnumerator CoPlayAnimationOnce(CYVATIX.TBL.Table_Skill.Data.Values skill)
	{
		GlobalDefines.IgrasAnimationType type = igrasObj.GetComponent<IgrasAnimator>().GetSkillAnim(skill);
		igrasObj.GetComponent<IgrasAnimator>().PlaySkillAnimation(skill);

		lable_skill_name.text	= TableManager.GetString(skill._name);
		lable_skill_desc.text	= TableManager.GetString(skill._desc);
		lable_skill_att.text	= skill._att.ToString();
		// The attack type is shown as its enum name, not as a table string.
		lable_skill_property.text	= skill._attType.ToString();
		
		// The profile fades out only while it is fully visible, so later skill clicks do not
		// replay its fade.
		if(profileWrapper.GetComponent<UIWidget>().alpha == 1.0f)
		{
			TweenAlpha ta	= profileWrapper.GetComponent<TweenAlpha>();
			ta.from 		= 1.0f;
			ta.to 			= 0.0f;
			ta.duration 	= 0.5f;
			
			ta.ResetToBeginning();
			ta.PlayForward();
		}

		// The skill block fades in from 0 on every run, so repeated clicks replay this fade.
		TweenAlpha ta2	= skillWrapper.GetComponent<TweenAlpha>();
		ta2.from 		= 0.0f;
		ta2.to 			= 1.0f;
		ta2.duration 	= 0.5f;
		
		ta2.ResetToBeginning();
		ta2.PlayForward();

		// Loaded effects are parented to the model at zero offset, unit scale and no rotation, and
		// take the model's layer; names whose prefab fails to load are skipped.
		foreach(string effect_name in skill._effects)
		{
			GameObject prefabEffect = GameManagerContainer.Instance.ResourceManager.LoadEffectPrefab(effect_name);
			if(prefabEffect)
			{
				GameObject go = Instantiate(prefabEffect);
				if(go)
				{
					go.transform.SetParent(igrasObj.transform);
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
					go.transform.localRotation = Quaternion.identity;
				
					NGUITools.SetLayer(go, igrasObj.layer);
				}
			}
		}

		yield return new WaitForSeconds(igrasObj.GetComponent<IgrasAnimator>().GetAnimLength(type));
		igrasObj.GetComponent<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.idle);

		yield return new WaitForSeconds(3.0f);
		StartCoroutine("CoPlayAnimations");
	}

	public void Click_Back()
	{
		// Child colliders are disabled first, so the page takes no more clicks during the closing
		// tween.
		BoxCollider[] boxCols = GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider col in boxCols)
		{
			col.enabled = false;
		}

		if(gacha_card)
		{
			GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_selet_iventory, 1, 0, true);
		}
		else
		{
			GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);
		}

		if(show_close_effect)
		{
			wrapper.GetComponent<UIPanel>().depth = 501;

			// New tween components are added on each call. Position runs 0.4 s toward (583, 80)
			// while scale and alpha run 0.5 s to zero, and DestroySelf fires at 0.5 s, when the
			// longest tween ends.
			TweenPosition tp	= wrapper.AddComponent<TweenPosition>();
			tp.duration 		= 0.4f;
			tp.from 			= Vector3.zero;
			tp.to 				= new Vector3(583.0f, 80.0f, 0.0f);
			tp.PlayForward();

			TweenScale ts		= wrapper.AddComponent<TweenScale>();
			ts.duration 		= 0.5f;
			ts.from 			= Vector3.one;
			ts.to 				= Vector3.zero;
			ts.PlayForward();

			TweenAlpha ta		= wrapper.AddComponent<TweenAlpha>();
			ta.duration 		= 0.5f;
			ta.from 			= 1.0f;
			ta.to 				= 0.0f;
			ta.PlayForward();
			
			Invoke("DestroySelf", 0.5f);
		}
		else
		{
			DestroySelf();
		}
	}

	private void DestroySelf()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// A drag turns the camera at 300 degrees per second in the drag direction, whatever its
	/// length; without a drag, auto rotation turns it 1 degree per second.
	/// </summary>
	void Update()
	{
		if(isPressedTexture)
		{
			Vector3 distance = Input.mousePosition - vecOldPos;
			vecOldPos = Input.mousePosition;

			if(0 != distance.x)
			{
				float anglePerSec = 300*Time.deltaTime;
				RotateCamera((distance.x > 0) ? anglePerSec : -anglePerSec);
			}
		}
		else if(isAutoRotation)
		{
			RotateCamera(Time.deltaTime);
		}
	}

	void RotateCamera(float angle)
	{
		// The pivot is modelWrapper's position, and the axis is vertical.
		Vector3 lookAtPos = modelWrapper.transform.position;
		lookAtPos.y = render_camera.position.y;
		render_camera.RotateAround(
			lookAtPos
			,Vector3.up
			,angle
			);
	}

	public void OnPressTexture()
	{
		isPressedTexture = true;
		isAutoRotation = false;
		vecOldPos = Input.mousePosition;
	}
	public void OnReleaseTexture()
	{
		isPressedTexture = false;

		// Auto rotation comes back 5 s after each release; a new press in between does not cancel
		// the pending call.
		Invoke("ResetAutoRotation", 5.0f);
	}
	void ResetAutoRotation()
	{
		isAutoRotation = true;
	}

	public void Click_DefaultSkill1()
	{
		// item._skills needs at least seven entries for these two buttons: index 5 here and index
		// 6 below.
		var table_skill = Table_Skill.Data.GetItem(item._skills[5]);
		eventClickToPlay(table_skill);
	}

	public void Click_DefaultSkill2()
	{
		var table_skill = Table_Skill.Data.GetItem(item._skills[6]);
		eventClickToPlay(table_skill);
	}
}
