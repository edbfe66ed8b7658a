/*
 * Shows a details page for one Igras table entry. Start loads the 3D model under modelWrapper,
 * fills the profile labels and grade stars, builds seven skill buttons from item._skills and
 * starts a looping showcase coroutine. CoPlayAnimations cycles move, att1, att2 and victory,
 * returning to idle between them. A skill click while the model is idle stops that loop, runs
 * CoPlayAnimationOnce for the skill (animation, sound, info block, effects) and restarts the loop
 * afterwards. Update orbits render_camera around the model, driven by horizontal drag while the
 * texture is pressed and slowly on its own otherwise. item must be assigned before Start, since
 * every display step reads it.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

using CYVATIX.TBL;

public class Panel_BibleDetails : Panel_Base
{
	/// <summary>
	/// Highlight marker that is moved onto whichever skill button was clicked last; it stays hidden
	/// until the first accepted click.
	/// </summary>
	[SerializeField] private GameObject go_skill_selected;

	/// <summary>
	/// Parent of the loaded model. Its position is also the pivot that RotateCamera orbits around.
	/// </summary>
	[SerializeField] private GameObject modelWrapper;
	[SerializeField] private GameObject envWrapper;
	/// <summary>
	/// Camera orbited around the model by RotateCamera.
	/// </summary>
	[SerializeField] private Transform render_camera;

	[SerializeField] private GameObject profileWrapper;
	/// <summary>
	/// Skill info block, hidden in Start and shown by CoPlayAnimationOnce in place of label_desc.
	/// </summary>
	[SerializeField] private GameObject skillInfoWrapper;

	/// <summary>
	/// Row parent for the five normal skill buttons; go_table_basic_skills holds the two basic
	/// ones.
	/// </summary>
	[SerializeField] private GameObject go_table_skills;
	[SerializeField] private GameObject go_table_basic_skills;

	[SerializeField] private UILabel label_name;
	[SerializeField] private UILabel label_hitpoint;
	[SerializeField] private UILabel label_attack;
	[SerializeField] private UILabel label_defense;
	[SerializeField] private UILabel label_desc;
	/// <summary>
	/// Grade stars. The first item._grade entries are enabled, so item._grade must not exceed the
	/// array length.
	/// </summary>
	[SerializeField] private UISprite[] sprite_stars;
	[SerializeField] private UISprite sprite_property;
	[SerializeField] private UILabel label_igras_property;

	[SerializeField] private UILabel lable_skill_name;
	[SerializeField] private UILabel lable_skill_desc;
	[SerializeField] private UILabel lable_skill_att;
	[SerializeField] private UILabel lable_skill_property;

	/// <summary>
	/// True between OnPressTexture and OnReleaseTexture. While it is set, Update rotates by drag
	/// instead of auto-rotating.
	/// </summary>
	private bool isPressedTexture = false;
	/// <summary>
	/// Mouse position from the previous frame of a drag, used to get the per-frame horizontal
	/// delta.
	/// </summary>
	private Vector3 vecOldPos;

	/// <summary>
	/// Model instance from LoadIgras. Every animation call and every effect parenting goes through
	/// its IgrasAnimator and transform.
	/// </summary>
	private GameObject igrasObj;

	//
	// External data
	public CYVATIX.TBL.Table_Igras.Data.Values item;
	/// <summary>
	/// Cleared on press and set again by ResetAutoRotation five seconds after a release.
	/// </summary>
	private bool isAutoRotation = true;

	void Awake() {}

	// Use this for initialization
	void Start()
	{
		Show(true);

		// Fixed NGUI panel depth so this page draws over panels of lower depth.
		GetComponent<UIPanel>().depth = 600;

		go_skill_selected.SetActive(false);

		skillInfoWrapper.SetActive(false);

		if(item == null)
		{
		}
		else
		{
			// Loads the model for item._key as a child of modelWrapper and keeps it in igrasObj
			// for the animation coroutines and the click handlers.
			igrasObj = GameManagerContainer.Instance.ResourceManager.LoadIgras(
				item._key,
				modelWrapper.transform,
				true,
				false,
				false,
				GlobalDefines.ePlayerType._1
			);
		}

		UpdateProfile();
		UpdateSkills();

		// All stars are hidden first, then one is enabled per grade point; grade 3 lights entries
		// 0, 1 and 2.
		for (int i = 0; i < sprite_stars.Length; ++i)
		{
			sprite_stars[i].enabled = false;
		}
		for (int i = 0; i < item._grade; ++i)
		{
			sprite_stars[i].enabled = true;
		}

		// NGUITools.SetLayer applies the layer to envWrapper and all of its children.
		NGUITools.SetLayer(envWrapper, LayerMask.NameToLayer("RenderTextureOnly"));

		// Started by name so that eventClickToPlay can stop it with StopCoroutine(string), which
		// only stops coroutines started through the string overload.
		StartCoroutine("CoPlayAnimations");
	}

	/// <summary>
	/// Runs until stopped by name. Each pass waits 3 s, plays the next showcase clip, then waits
	/// out the clip (attacks) or another 3 s (move, victory) before returning to idle.
	/// </summary>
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

		while(true)
		{
			yield return new WaitForSeconds(3.0f); // min 주기 3초

			// The post-increment here and the modulo at the end of the pass give the order move,
			// att1, att2, victory, move and so on.
			GlobalDefines.IgrasAnimationType type = ani_flows[indexer++];
			igrasObj.GetComponent<IgrasAnimator>().PlayAnimation(type);

			if(type == GlobalDefines.IgrasAnimationType.att1 || type == GlobalDefines.IgrasAnimationType.att2)
			{
				// Attacks wait exactly their clip length from IgrasAnimator, so idle starts as the
				// attack ends.
				yield return new WaitForSeconds(igrasObj.GetComponent<IgrasAnimator>().GetAnimLength(type));
				igrasObj.GetComponent<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.idle);
			}
			else
			{
				yield return new WaitForSeconds(3.0f); // min 주기 3초
				igrasObj.GetComponent<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.idle);
			}
			
			// After victory indexer is 4, and 4 % 4 = 0 restarts the cycle.
			indexer %= ani_flows.Length;
		}
	}

	/// <summary>
	/// Fills the name, card stats and description from item, then picks the attribute icon and
	/// caption. _None hides the icon object and clears the caption; attribute values without a case
	/// leave both as the prefab had them.
	/// </summary>
	private void UpdateProfile()
	{
		// item._name and item._Desc are string-table ids that TableManager.GetString resolves to
		// text.
		label_name.text			= TableManager.GetString(item._name);
		label_hitpoint.text		= item._cardPrint_hp.ToString();
		label_attack.text		= item._cardPrint_att.ToString();
		label_defense.text		= item._cardPrint_def.ToString();
		label_desc.text			= TableManager.GetString(item._Desc);

		switch(item._attribute)
		{
		case CYVATIX.TBL.Table_Enum.eAttributeType._Fire:	sprite_property.spriteName = "fire_Icon";
			label_igras_property.text = TableManager.GetString(515);
			break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Water:	sprite_property.spriteName = "Water_Icon";
			label_igras_property.text = TableManager.GetString(516);
			break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Grass:	sprite_property.spriteName = "Forest_Icon";
			label_igras_property.text = TableManager.GetString(517);
			break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Earth:	sprite_property.spriteName = "Ground_Icon";
			label_igras_property.text = TableManager.GetString(518);
			break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Electric:	sprite_property.spriteName = "Thunder_Icon";
			label_igras_property.text = TableManager.GetString(519);
			break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Ice:	sprite_property.spriteName = "Ice_Icon";
			label_igras_property.text = TableManager.GetString(520);
			break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Fight:	sprite_property.spriteName = "Fight_Icon";
			label_igras_property.text = TableManager.GetString(521);
			break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Poison:	sprite_property.spriteName = "Poison_Icon";
			label_igras_property.text = TableManager.GetString(522);
			break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._Wind:	sprite_property.spriteName = "Wind_Icon";
			label_igras_property.text = TableManager.GetString(523);
			break;
		case CYVATIX.TBL.Table_Enum.eAttributeType._None:
			sprite_property.gameObject.SetActive(false);
			label_igras_property.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Creates one UISkillItemInBible per skill id: entries 0 to 4 of item._skills go into
	/// go_table_skills and entries 5 and 6 into go_table_basic_skills, so item._skills needs at
	/// least seven ids.
	/// </summary>
	private void UpdateSkills()
	{
		// normal skill 5
		List<int> list_skills = new List<int>(item._skills);
		for(int i=0; i<5; ++i)
		{
			Table_Skill.Data.Values table_skill = Table_Skill.Data.GetItem(list_skills[i]);
			GameObject go = NGUITools.AddChild(go_table_skills, PrefabLoader.GetPrefab("UISkillItemInBible"));
			// The attack value is hidden on the buttons and shown in the info block after a click
			// instead.
			go.GetComponent<UISkillItemInBible>().show_attack_value = false;
			go.GetComponent<UISkillItemInBible>().SetItem(table_skill, null);
			// go is declared inside the loop body, so each closure captures its own button and the
			// marker moves to the button actually clicked. Clicks are ignored unless the model is
			// idle.
			go.GetComponent<UISkillItemInBible>().eventClick = delegate(Table_Skill.Data.Values skill) {

				// not playing anywhey
				if(GlobalDefines.IgrasAnimationType.idle == igrasObj.GetComponent<IgrasAnimator>().GetCurrentAnimType())
				{
					go_skill_selected.SetActive(true);
					// The marker is placed by world position, so it lands on the button whichever
					// row parent holds it.
					go_skill_selected.transform.position = go.transform.position;

					eventClickToPlay(skill);
				}
			};

			// Buttons sit 235 units apart; index 4 lands at x = 940.
			go.transform.localPosition = new Vector3(235 * i, 0, 0);
		}

		// simple skill 2
		for(int i = 5; i < 7; ++i)
		{
			Table_Skill.Data.Values table_skill = Table_Skill.Data.GetItem(list_skills[i]);
			GameObject go = NGUITools.AddChild(go_table_basic_skills, PrefabLoader.GetPrefab("UISkillItemInBible"));
			go.GetComponent<UISkillItemInBible>().show_attack_value = false;
			go.GetComponent<UISkillItemInBible>().SetItem(table_skill, null);
			go.GetComponent<UISkillItemInBible>().eventClick = delegate(Table_Skill.Data.Values skill) {

				// not playing anywhey
				if(GlobalDefines.IgrasAnimationType.idle == igrasObj.GetComponent<IgrasAnimator>().GetCurrentAnimType())
				{
					go_skill_selected.SetActive(true);
					go_skill_selected.transform.position = go.transform.position;

					eventClickToPlay(skill);
				}
			};

			// Subtracting 5 restarts the offset, so skill 5 sits at x = 0 and skill 6 at x = 235
			// in the basic row.
			go.transform.localPosition = new Vector3(235 * (i-5), 0, 0);
		}
	}

	/// <summary>
	/// Ignores the request unless the model is idle, so a skill never cuts into a running clip.
	/// Otherwise it stops the showcase loop and any earlier skill run by name, then starts
	/// CoPlayAnimationOnce with the skill. Button handlers and Click_DefaultSkill1/2 both come
	/// through here.
	/// </summary>
	void eventClickToPlay(CYVATIX.TBL.Table_Skill.Data.Values skill)
	{
		// not playing
		if(GlobalDefines.IgrasAnimationType.idle != igrasObj.GetComponent<IgrasAnimator>().GetCurrentAnimType())
		{
			return;
		}

		StopCoroutine("CoPlayAnimations");
		StopCoroutine("CoPlayAnimationOnce");
		StartCoroutine("CoPlayAnimationOnce", skill);
	}

	/// <summary>
	/// Plays one skill, then returns to idle after the clip and restarts the showcase loop 3 s
	/// later. The new CoPlayAnimations instance starts with indexer at 0, so the cycle begins again
	/// at move.
	/// </summary>
	IEnumerator CoPlayAnimationOnce(CYVATIX.TBL.Table_Skill.Data.Values skill)
	{
		// The animation type is read before playing, so its clip length can be waited on at the
		// end.
		GlobalDefines.IgrasAnimationType type = igrasObj.GetComponent<IgrasAnimator>().GetSkillAnim(skill);
		igrasObj.GetComponent<IgrasAnimator>().PlaySkillAnimation(skill);

		GameSoundManager.Instance.PlaySFX(skill._sound, GameOption._timeScaleInGame);

		// The Igras description gives way to the skill block from here on.
		label_desc.gameObject.SetActive(false);
		skillInfoWrapper.SetActive(true);

		lable_skill_name.text		= TableManager.GetString(skill._name);
		lable_skill_desc.text		= TableManager.GetString(skill._desc);
		lable_skill_att.text		= skill._att.ToString();

		// Attack types without a case keep the caption left by the previous skill.
		switch(skill._attType)
		{
		case Table_Enum.eAttType._Charge:		lable_skill_property.text = TableManager.GetString(512); break;
		case Table_Enum.eAttType._Counter:		lable_skill_property.text = TableManager.GetString(513); break;
		case Table_Enum.eAttType._Evasion:		lable_skill_property.text = TableManager.GetString(514); break;
		case Table_Enum.eAttType._RangeCharge:	lable_skill_property.text = TableManager.GetString(511); break;
		}

		// Each named effect is loaded, and names whose prefab does not load are skipped. Each
		// instance is parented to the model with zero offset, unit scale and no rotation, then
		// moved to the model's layer.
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
		// Restarted by name, so a later click can stop it again.
		StartCoroutine("CoPlayAnimations");
	}

	/// <summary>
	/// Plays the button sound and destroys the whole panel, which also ends its coroutines and
	/// pending Invoke calls.
	/// </summary>
	public void Click_Back()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

        Destroy(gameObject);
	}

	/// <summary>
	/// While the texture is pressed, any frame with horizontal mouse movement turns the camera at a
	/// fixed 300 degrees per second in the drag direction, whatever the drag distance; at 60 fps
	/// that is 5 degrees per frame. Otherwise, if auto rotation is on, the camera turns 1 degree
	/// per second.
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

	/// <summary>
	/// Orbits render_camera by the given number of degrees around the vertical line through
	/// modelWrapper's position. The sign of the angle sets the direction.
	/// </summary>
	void RotateCamera(float angle)
	{
		Vector3 lookAtPos = modelWrapper.transform.position;
		lookAtPos.y = render_camera.position.y;
		render_camera.RotateAround(
			lookAtPos
			,Vector3.up
			,angle
		);
	}

	/// <summary>
	/// Starts drag rotation and stops auto rotation. Recording the position here makes the first
	/// delta in Update measured from the press point.
	/// </summary>
	public void OnPressTexture()
	{
		isPressedTexture = true;
		isAutoRotation = false;
		vecOldPos = Input.mousePosition;
	}
	/// <summary>
	/// Each release schedules its own ResetAutoRotation, and a new press does not cancel it. Update
	/// checks isPressedTexture first, so auto rotation only takes effect once no drag is active.
	/// </summary>
	public void OnReleaseTexture()
	{
		isPressedTexture = false;

		Invoke("ResetAutoRotation", 5.0f);
	}
	void ResetAutoRotation()
	{
		isAutoRotation = true;
	}

	/// <summary>
	/// Plays the skill id at index 5 of item._skills, the first basic skill, through the same idle
	/// check. Unlike the button handlers, it does not move the marker.
	/// </summary>
	public void Click_DefaultSkill1()
	{
		var table_skill = Table_Skill.Data.GetItem(item._skills[5]);
		eventClickToPlay(table_skill);
	}

	public void Click_DefaultSkill2()
	{
		var table_skill = Table_Skill.Data.GetItem(item._skills[6]);
		eventClickToPlay(table_skill);
	}
}
