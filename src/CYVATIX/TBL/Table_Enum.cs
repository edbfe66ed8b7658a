/*
 * The enums that the tables store. Each is kept in a .tbl file as an Int16 and cast back on read,
 * so a member's number is what the data means: reorder nothing once tables are written. It is a
 * static class, not a namespace, so that Table_Enum.eAttType works under "using CYVATIX.TBL" and
 * the bare names work under "using static CYVATIX.TBL.Table_Enum".
 */
namespace CYVATIX.TBL
{
	public static class Table_Enum
	{
		/// <summary>
		/// A skill's attack type. _None stands for "no skill this round".
		/// </summary>
		public enum eAttType
		{
			_Charge,
			_Counter,
			_Evasion,
			_RangeCharge,
			_None,
		}

		/// <summary>
		/// An Igras's element, shown as an icon and a name only.
		/// </summary>
		public enum eAttributeType
		{
			_Fire,
			_Water,
			_Grass,
			_Earth,
			_Electric,
			_Ice,
			_Fight,
			_Poison,
			_Wind,
			_None,
		}

		/// <summary>
		/// The marked points on a model (IgrasSpecialPosition) that effects, grabs and hits use.
		/// </summary>
		public enum eIgrasSpecialPositionType
		{
			_None,
			_Root,
			_Name,
			_Stun,
			_Breast,
			_Hand_R,
			_Hand_L,
			_Foot_R,
			_Foot_L,
			_Weapon_1,
			_Weapon_2,
			_Weapon_3,
			_Temp1,
			_Temp2,
			_Temp3,
			_Temp4,
			_Temp5,
		}

		/// <summary>
		/// What an item card does in the item round; each maps to the buff of the same name.
		/// </summary>
		public enum eItemEffectType
		{
			_Hp,
			_Att,
			_Def,
			_Charge_RangeCharge,
			_Counter,
			_Evasion,
			_Double,
			_Steal,
		}

		/// <summary>
		/// Who an item acts on; any value other than _Me means the enemy.
		/// </summary>
		public enum eTargetType
		{
			_Me,
		}

		/// <summary>
		/// A map's ground, which picks the Igras's matching defence bonus.
		/// </summary>
		public enum eMapAttributeGroundType
		{
			_Jungle,
			_Swamp,
			_Flat,
			_Cave,
		}
	}
}
