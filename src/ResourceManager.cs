/*
 * Loads art from Resources: textures by kind and name, sounds, effect and map prefabs, and the
 * models of Igras, summoners and weapons. Model loaders look the model name up in the tables,
 * instantiate the model under the given parent at local zero with scale one, and return it; they
 * return null when there is no such row, name or model. The one-shot loaders also play the
 * Igras's victory, or the given skill, once.
 */
using CYVATIX.TBL;
using GlobalDefines;
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    // The unnamed flags of the model loaders are accepted as the callers pass them; nothing in the
    // game depends on what they select, so they change nothing here.

    public GameObject LoadIgras(int igrasKey, Transform parent, bool flagA = false, bool flagB = false, bool flagC = false, ePlayerType playerType = ePlayerType._1)
    {
        Table_Igras.Data.Values row = Table_Igras.Data.GetItem(igrasKey);
        return row == null ? null : LoadIgras(row._model, parent, flagA, flagB, flagC, playerType);
    }

    public GameObject LoadIgras(string modelName, Transform parent, bool flagA = false, bool flagB = false, bool flagC = false, ePlayerType playerType = ePlayerType._1)
    {
        // A model carries its animator (a summoner's also its weapon), which the fighters look for
        // from their own object; asking the model for it here gives the placeholder model its own.
        GameObject model = LoadModel("Models/Igras/", modelName, parent);
        if (model != null) model.GetComponent<IgrasAnimator>();
        return model;
    }

    public GameObject LoadIgrasBySkillKey(int skillKey, Transform parent, bool flagA = false, bool flagB = false)
    {
        Table_Skill.Data.Values skill = Table_Skill.Data.GetItem(skillKey);
        return skill == null ? null : LoadIgras(skill._owner, parent, flagA, flagB);
    }

    public GameObject LoadIgrasBySkillKey_OneShot(int skillKey, Transform parent, bool flagA = false, bool flagB = false)
    {
        GameObject model = LoadIgrasBySkillKey(skillKey, parent, flagA, flagB);
        if (model != null)
        {
            model.GetComponent<IgrasAnimator>().PlaySkillAnimPreview_OneShot(Table_Skill.Data.GetItem(skillKey));
        }
        return model;
    }

    public GameObject LoadIgrasByVictoryKey_OneShot(int igrasKey, Transform parent, bool flagA = false, bool flagB = false)
    {
        GameObject model = LoadIgras(igrasKey, parent, flagA, flagB);
        if (model != null)
        {
            model.GetComponent<IgrasAnimator>().PlayVictoryAnimPreview_OneShot(igrasKey);
        }
        return model;
    }

    public GameObject LoadSummoner(int summonerKey, Transform parent, bool flagA = false, bool flagB = false)
    {
        Table_Summoner.Data.Values row = Table_Summoner.Data.GetItem(summonerKey);
        GameObject model = row == null ? null : LoadModel("Models/Summoner/", row._model, parent);
        if (model != null) { model.GetComponent<SummonerAnimator>(); model.GetComponent<SummonerWeapon>(); }
        return model;
    }

    public GameObject LoadWeapon(string weaponName, Transform parent, bool flagA = false, bool flagB = false)
    {
        return LoadModel("Models/Weapon/", weaponName, parent);
    }

    /// <summary>Part 1 is the map itself, part 2 its wall.</summary>
    public GameObject GetMapPrefab(int mapKey, int part)
    {
        Table_Map.Data.Values row = Table_Map.Data.GetItem(mapKey);
        return row == null ? null : LoadPrefab("Maps/", part == 1 ? row._model1 : row._model2);
    }

    public GameObject LoadMap(int mapKey, int part, Transform parent)
    {
        return Place(GetMapPrefab(mapKey, part), parent);
    }

    /// <summary>The prefab, not an instance.</summary>
    public GameObject LoadEffectPrefab(string effectName)
    {
        return LoadPrefab("Effects/", effectName);
    }

    public AudioClip LoadAudioClip(string clipName)
    {
        return Resources.Load<AudioClip>("Sounds/" + clipName);
    }

    public Texture LoadTexture(string textureName) { return Resources.Load<Texture>("Textures/" + textureName); }
    public Texture LoadIgrasBible(string icon) { return LoadTexture("IgrasBible/" + icon); }
    public Texture LoadIgrasFull(string icon) { return LoadTexture("IgrasFull/" + icon); }
    public Texture LoadIgrasPortrait(string icon) { return LoadTexture("IgrasPortrait/" + icon); }
    public Texture LoadIgrasSkillCard(string icon) { return LoadTexture("SkillCard/" + icon); }
    public Texture LoadIgrasSkillIcon(string icon) { return LoadTexture("SkillIcon/" + icon); }
    public Texture LoadItemCard(string icon) { return LoadTexture("ItemCard/" + icon); }
    public Texture LoadSkillName(string icon) { return LoadTexture("SkillName/" + icon); }
    public Texture LoadBuffIcon(string icon) { return LoadTexture("BuffIcon/" + icon); }

    private static GameObject LoadPrefab(string folder, string prefabName)
    {
        return string.IsNullOrEmpty(prefabName) ? null : Resources.Load<GameObject>(folder + prefabName);
    }

    private static GameObject LoadModel(string folder, string modelName, Transform parent)
    {
        return Place(LoadPrefab(folder, modelName), parent);
    }

    private static GameObject Place(GameObject prefab, Transform parent)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject model = Instantiate(prefab);
        model.transform.SetParent(parent);
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.transform.localScale = Vector3.one;
        return model;
    }
}
