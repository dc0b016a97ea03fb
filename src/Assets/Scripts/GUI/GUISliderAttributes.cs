/*
 * Fills one hero panel with a hero's attributes, three skill icons and a 3D model in a slot, and
 * can swap the attribute rows for the skill view. The constructor caches every label, sprite and
 * button from a fixed child hierarchy. Call reset with a hero, or with null to hide the panel,
 * before UpdateAction or resetAction, because both read the model that reset loads. Values are
 * wrapped in NGUI colour tags, whose colour rises with the size of the number.
 */
using System;
using UnityEngine;

public class GUISliderAttributes : MonoBehaviour
{
	/// <summary>
	/// One hero panel. The arrays are sized for three skills, and the loops below assume that size.
	/// </summary>
	public class _HeroInfo
	{
		public const int skillNum = 3;

		public HeroInfo info;

		public GameObject obj;

		public GameObject hero;

		public Effect_Power_Static heropower;

		public UILabel name;

		public UILabel magAtk;

		public UILabel quality;

		public UILabel hp;

		public UILabel attack;

		public UILabel power;

		public UILabel vitality;

		public UILabel dexterous;

		public UILabel intelligence;

		public Transform modelSlot;

		public int[] SkillID = new int[3];

		public UILabel[] skillLevel = new UILabel[3];

		public UIButton[] skillButton = new UIButton[3];

		public UISprite[] skillIcon = new UISprite[3];

		public Transform skillinfo;

		/// <summary>
		/// Id of the model now shown in modelSlot. It starts at 0, and reset sets it to -1 when the
		/// panel is hidden.
		/// </summary>
		private int modelID;

		/// <summary>
		/// Each skill slot must be a child named "SkillIcon0".."SkillIcon2" under "HeroSkill". A
		/// missing child fails when the constructor runs, not later.
		/// </summary>
		public _HeroInfo(Transform trans)
		{
			info = null;
			obj = trans.gameObject;
			skillinfo = trans.FindChild("HeroSkill");
			for (int i = 0; i < 3; i++)
			{
				skillIcon[i] = skillinfo.FindChild("SkillIcon" + i).FindChild("BackGroud").GetComponent<UISprite>();
				skillButton[i] = skillinfo.FindChild("SkillIcon" + i).GetComponent<UIButton>();
				skillLevel[i] = skillinfo.FindChild("SkillIcon" + i).FindChild("SkillLevel").FindChild("Label")
					.GetComponent<UILabel>();
			}
			heropower = trans.FindChild("Effect_Power_Static").GetComponent<Effect_Power_Static>();
			name = trans.FindChild("GUIHeroList_Name").GetComponent<UILabel>();
			magAtk = trans.FindChild("GUIHeroList_Attribute_Mag").FindChild("GUIHeroList_Attribute_Text").GetComponent<UILabel>();
			quality = trans.FindChild("GUIHeroList_Attribute_Quality").FindChild("GUIHeroList_Attribute_Text").GetComponent<UILabel>();
			hp = trans.FindChild("GUIHeroList_Attribute_HP").FindChild("GUIHeroList_Attribute_Text").GetComponent<UILabel>();
			attack = trans.FindChild("GUIHeroList_Attribute_Attack").FindChild("GUIHeroList_Attribute_Text").GetComponent<UILabel>();
			power = trans.FindChild("GUIHeroList_Attribute_Power").FindChild("GUIHeroList_Attribute_Text").GetComponent<UILabel>();
			vitality = trans.FindChild("GUIHeroList_Attribute_Vitality").FindChild("GUIHeroList_Attribute_Text")
				.GetComponent<UILabel>();
			dexterous = trans.FindChild("GUIHeroList_Attribute_Dexterous").FindChild("GUIHeroList_Attribute_Text")
				.GetComponent<UILabel>();
			intelligence = trans.FindChild("GUIHeroList_Attribute_Intelligence").FindChild("GUIHeroList_Attribute_Text")
				.GetComponent<UILabel>();
			modelSlot = trans.FindChild("GUIHeroList_Slot");
		}

		/// <summary>
		/// Hides the eight attribute rows and shows the skill block. CloseSkill does the exact
		/// reverse.
		/// </summary>
		public void ToSkill()
		{
			obj.transform.FindChild("GUIHeroList_Attribute_Mag").gameObject.SetActive(value: false);
			obj.transform.FindChild("GUIHeroList_Attribute_Quality").gameObject.SetActive(value: false);
			obj.transform.FindChild("GUIHeroList_Attribute_HP").gameObject.SetActive(value: false);
			obj.transform.FindChild("GUIHeroList_Attribute_Attack").gameObject.SetActive(value: false);
			obj.transform.FindChild("GUIHeroList_Attribute_Power").gameObject.SetActive(value: false);
			obj.transform.FindChild("GUIHeroList_Attribute_Dexterous").gameObject.SetActive(value: false);
			obj.transform.FindChild("GUIHeroList_Attribute_Vitality").gameObject.SetActive(value: false);
			obj.transform.FindChild("GUIHeroList_Attribute_Intelligence").gameObject.SetActive(value: false);
			skillinfo.gameObject.SetActive(value: true);
		}

		/// <summary>
		/// Needs info to be set, so only reset calls it. Each skill id is the default skill id from
		/// the "AI" table plus the hero's level in that skill: a default of 1000 at level 2 gives
		/// 1002, and that id then selects the icon in "Skill_Level".
		/// </summary>
		private void resetSkill()
		{
			for (int i = 0; i < 3; i++)
			{
				SkillID[i] = DBCManager.getDBC("AI").findValue("defaultSkill_" + i, "id", info.getClientID().ToString()).intVal() + info.skillLevels[i];
			}
			for (int j = 0; j < 3; j++)
			{
				skillLevel[j].text = info.skillLevels[j] + "/6";
			}
			for (int k = 0; k < 3; k++)
			{
				skillIcon[k].spriteName = DBCManager.getDBC("Skill_Level").findValue("icon", "id", SkillID[k].ToString()).strVal();
			}
		}

		public void CloseSkill()
		{
			obj.transform.FindChild("GUIHeroList_Attribute_Mag").gameObject.SetActive(value: true);
			obj.transform.FindChild("GUIHeroList_Attribute_Quality").gameObject.SetActive(value: true);
			obj.transform.FindChild("GUIHeroList_Attribute_HP").gameObject.SetActive(value: true);
			obj.transform.FindChild("GUIHeroList_Attribute_Attack").gameObject.SetActive(value: true);
			obj.transform.FindChild("GUIHeroList_Attribute_Power").gameObject.SetActive(value: true);
			obj.transform.FindChild("GUIHeroList_Attribute_Dexterous").gameObject.SetActive(value: true);
			obj.transform.FindChild("GUIHeroList_Attribute_Vitality").gameObject.SetActive(value: true);
			obj.transform.FindChild("GUIHeroList_Attribute_Intelligence").gameObject.SetActive(value: true);
			skillinfo.gameObject.SetActive(value: false);
		}

		/// <summary>
		/// Destroys every child model under the slot. Destroy is deferred to the end of the frame,
		/// so indexing by a count taken up front still visits each child.
		/// </summary>
		private void DeleteHero()
		{
			int childCount = modelSlot.GetChildCount();
			for (int i = 0; i < childCount; i++)
			{
				Transform child = modelSlot.GetChild(i);
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// The model is rebuilt only when the booth model id changes, so refreshing the same hero
		/// keeps its model. hero is assigned in the callback and can still be null right after this
		/// returns.
		/// </summary>
		public void reset(DBCItem modelDBC, HeroInfo info)
		{
			this.info = info;
			if (info != null)
			{
				obj.SetActive(value: true);
				// Setting modelID to -1 on hide makes the next hero with any other id rebuild its
				// model.
				if (modelID != info.GetBoothModel())
				{
					DeleteHero();
					modelID = info.GetBoothModel();
					info.generatorBoothModel(modelSlot, delegate(GameObject obj1)
					{
						hero = obj1;
					});
				}
				heropower.SetNum(info.getCombat());
				name.text = GameData.ItemQuality[info.quality] + info.GetName() + " " + info.level + Dic.get("level") + "[-]";
				// The derived stats add two entries of attributes that sit six indexes apart: 7+13
				// for magic attack, 4+10 for health, 5+11 and 6+12 for the attack range.
				magAtk.text = Dic.get("att_mag") + ": " + GetColorA(info.attributes[7].ToInt() + info.attributes[13].ToInt());
				quality.text = Dic.get("hero_quality") + ": " + GameData.ItemQuality[info.quality] + Dic.get("hero_quality_" + info.quality) + "[-]";
				hp.text = Dic.get("hero_health") + ": " + GetColorA(info.attributes[4].ToInt() + info.attributes[10].ToInt());
				int minAtk = info.attributes[5].ToInt() + info.attributes[11].ToInt();
				int maxAtk = info.attributes[6].ToInt() + info.attributes[12].ToInt();
				string color = GetColorA(maxAtk);
				// Keeps only the eight-character "[RRGGBB]" opening tag. The range then takes the
				// max-attack colour: a max of 1500 gives "[1E72FD]" around "min-max".
				color = color.Substring(0, 8);
				attack.text = Dic.get("hero_atk") + ": " + color + minAtk + "-" + maxAtk + "[-]";
				power.text = info.attributes[0].desc.desc + ": " + GetColorA(GetAttribute(0, info.force, info.forceEx));
				vitality.text = info.attributes[1].desc.desc + ": " + GetColorA(GetAttribute(1, info.physique, info.physiqueEx));
				dexterous.text = info.attributes[2].desc.desc + ": " + GetColorA(GetAttribute(2, info.knack, info.knackEx));
				intelligence.text = info.attributes[3].desc.desc + ": " + GetColorA(GetAttribute(3, info.tactic, info.tacticEx));
				resetSkill();
			}
			else
			{
				obj.SetActive(value: false);
				modelID = -1;
				hero = null;
			}
		}

		/// <summary>
		/// Scales the base attribute by per-mille bonuses and floors the result: base 200 with
		/// bonuses 50 and 50 gives floor(200 × 1.1) = 220.
		/// </summary>
		private float GetAttribute(int baseIndex, int val1, int val2)
		{
			return Mathf.Floor(info.attributes[baseIndex].GetValueNum() * (1f + ((float)val1 + (float)val2) / 1000f));
		}

		/// <summary>
		/// Thresholds are checked from the highest down, so 10000 and above gets the first colour,
		/// 1000 to 9999 the second, 100 to 999 the third, and anything lower is white.
		/// </summary>
		private string GetColorA(float val)
		{
			if (val >= 10000f)
			{
				return "[E90AF1]" + val + "[-]";
			}
			if (val >= 1000f)
			{
				return "[1E72FD]" + val + "[-]";
			}
			if (val >= 100f)
			{
				return "[48EB57]" + val + "[-]";
			}
			return "[FFFFFF]" + val + "[-]";
		}

		private string GetColorB(string val)
		{
			return string.Empty;
		}

		/// <summary>
		/// Pushes an action only when the model has a GameCommand and nothing is running, so
		/// calling it every frame starts a new action only after the previous one ends.
		/// </summary>
		public void UpdateAction()
		{
			if (!(hero == null))
			{
				GameCommand component = hero.GetComponent<GameCommand>();
				if (!(component == null) && component.getCurrentCommand() == null)
				{
					ActionCommand actionCommand = new ActionCommand();
					int clientID = info.getClientID();
					clientID += 501;
					// Adds 501, rounds down to a multiple of ten and sets the last digit to 1:
					// client id 1234 gives 1735, then 1731.
					clientID = clientID / 10 * 10 + 1;
					actionCommand.actionID = clientID;
					actionCommand.gameObj = hero;
					actionCommand.PushCommand();
				}
			}
		}

		public void resetAction()
		{
			if (!(hero == null))
			{
				SkillAction component = hero.GetComponent<SkillAction>();
				if (!(component == null))
				{
					component.stopAction();
				}
			}
		}
	}
}
