/*
 * Maps each special-position enum value to a Transform set in the Inspector, so other code can ask
 * where a named spot on this creature is, such as where the name and health display or the stun
 * mark sits. Both lookups share the same switch table: GetSpecialPos returns a world position, and
 * GetSpecialTransform returns the Transform itself. When the value has no case, or its field was
 * left empty, both fall back to this component's own transform, so callers always get something
 * usable.
 */
using UnityEngine;

public class IgrasSpecialPosition : MonoBehaviour
{
#region 멤버변수

#pragma warning disable 0649
    /// <summary>
    /// _root and the five _temp slots have no label; they are simply what _Root and _Temp1 to
    /// _Temp5 resolve to. Any slot may stay unassigned, which sends lookups for it to the fallback.
    /// </summary>
    [SerializeField] private Transform _root;
    [SerializeField] private Transform _name;          // 이름 체력 표시 위치
    [SerializeField] private Transform _stun;          // 스턴 표시 위치
    [SerializeField] private Transform _breast;        // 가슴 위치
    [SerializeField] private Transform _handLeft;      // 왼손 위치
    [SerializeField] private Transform _handRight;     // 오른손 위치
    [SerializeField] private Transform _footLeft;      // 왼 발
    [SerializeField] private Transform _footRight;     // 오른 발
    /// <summary>
    /// Weapon slots 1 to 3 answer _Weapon_1 to _Weapon_3 in both switches.
    /// </summary>
    [SerializeField] private Transform _weapon_1;
    [SerializeField] private Transform _weapon_2;
    [SerializeField] private Transform _weapon_3;
    [SerializeField] private Transform _temp_1;
    [SerializeField] private Transform _temp_2;
    [SerializeField] private Transform _temp_3;
    [SerializeField] private Transform _temp_4;
    [SerializeField] private Transform _temp_5;
#pragma warning restore 0649

#endregion

#region 메서드

    /// <summary>
    /// The position is read at call time, so it reflects the bone's current pose. The returned
    /// Vector3 is a copy and does not follow later motion; use GetSpecialTransform to track a
    /// moving spot.
    /// </summary>
    public Vector3 GetSpecialPos(CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType posType)
    {
        Transform result = null;

        switch (posType)
        {
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Root:      { result = _root; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Name:      { result = _name; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Stun:      { result = _stun; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Breast:    { result = _breast; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Hand_R:    { result = _handRight; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Hand_L:    { result = _handLeft; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Foot_R:    { result = _footRight; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Foot_L:    { result = _footLeft; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Weapon_1:  { result = _weapon_1; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Weapon_2:  { result = _weapon_2; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Weapon_3:  { result = _weapon_3; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp1:     { result = _temp_1; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp2:     { result = _temp_2; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp3:     { result = _temp_3; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp4:     { result = _temp_4; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp5:     { result = _temp_5; } break;
        // Any enum value without a case leaves result null and takes the fallback below.
        default: break;
        }

        // Unity's overloaded null check also treats a destroyed Transform as null, so a slot whose
        // object was destroyed falls back to this object's position as well.
        return result != null ? result.position : transform.position;
    }

    //위치 위주로 Transform 이 필요해서 추가
    public Transform GetSpecialTransform(CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType posType)
    {
        // Uses the same mapping as GetSpecialPos. A new enum case must be added to both switches,
        // or the position and the Transform lookups will resolve to different spots.
        Transform result = null;

        switch (posType)
        {
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Root:      { result = _root; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Name:      { result = _name; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Stun:      { result = _stun; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Breast:    { result = _breast; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Hand_R:    { result = _handRight; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Hand_L:    { result = _handLeft; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Foot_R:    { result = _footRight; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Foot_L:    { result = _footLeft; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Weapon_1:  { result = _weapon_1; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Weapon_2:  { result = _weapon_2; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Weapon_3:  { result = _weapon_3; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp1:     { result = _temp_1; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp2:     { result = _temp_2; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp3:     { result = _temp_3; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp4:     { result = _temp_4; } break;
        case CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Temp5:     { result = _temp_5; } break;
        default: break;
        }

        // While this component exists, the result is never null; the fallback is this GameObject's
        // own transform.
        return result != null ? result : transform;
    }

#endregion
}
