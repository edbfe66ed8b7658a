/*
 * Holds two weapon objects on a summoner, a default one and a summon one, and keeps only the one
 * for the requested mode visible. Init loads both through the resource manager and then shows the
 * default weapon. ChangeWeapon toggles their active state and skips either weapon that failed to
 * load.
 */
using UnityEngine;

public class SummonerWeapon : MonoBehaviour
{
    public enum eWeaponType
    {
        Default, Summon,
    }

    [SerializeField] Transform _primaryWeaponParent;
    [SerializeField] Transform _summonWeaponParent;

    GameObject _weaponDefault;
    GameObject _weaponSummon;

    public void Init(string weaponDefault, string weaponSummon)
    {
        // Each weapon goes under its configured parent transform, or under this object when that
        // field is left empty.
        _weaponDefault = GameManagerContainer.Instance.ResourceManager.LoadWeapon(weaponDefault, _primaryWeaponParent != null ? _primaryWeaponParent : transform, true, false);
        _weaponSummon = GameManagerContainer.Instance.ResourceManager.LoadWeapon(weaponSummon, _summonWeaponParent != null ? _summonWeaponParent : transform, true, false);

        ChangeWeapon(eWeaponType.Default);
    }

    public void ChangeWeapon(eWeaponType weaponType)
    {
        if (weaponType == eWeaponType.Default)
        {
            if (_weaponDefault != null)
            {
                _weaponDefault.SetActive(true);
            }

            if (_weaponSummon != null)
            {
                _weaponSummon.SetActive(false);
            }
        }
        else
        {
            if (_weaponDefault != null)
            {
                _weaponDefault.SetActive(false);
            }

            if (_weaponSummon != null)
            {
                _weaponSummon.SetActive(true);
            }
        }
    }
}
