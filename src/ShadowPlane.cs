/*
 * Keeps a shadow plane, the first child of this object, resting on the ground under it by
 * raycasting straight down from 100 units above. This happens once at Start, or every frame unless
 * run_only_once is set. AddMark adds a player-specific mark prefab beside this object.
 */
using UnityEngine;

public class ShadowPlane : MonoBehaviour
{
    public bool         run_only_once;

    GameObject          shadow_plane; 
	
	// Use this for initialization
	void Start ()
    {
        name = "shadow";

        // Expects at least one child; the first child is the plane that is moved.
        shadow_plane = transform.GetChild(0).gameObject;

        UpdateShadowPos();
    }
	
	void Update ()
    {
        if (run_only_once == false)
        {
            UpdateShadowPos();
        }
	}

    void UpdateShadowPos()
    {
        RaycastHit hit;

        Ray ray = new Ray(transform.position + Vector3.up * 100f, -Vector3.up);
        if (Physics.Raycast(ray, out hit))
        {
            // Lifted 0.01 units above the hit point. If nothing is hit, the plane keeps its last
            // position.
            shadow_plane.transform.position = hit.point + Vector3.up * 0.01f;
        } 
    }

    public void AddMark(GlobalDefines.ePlayerType type)
    {
        if(type == GlobalDefines.ePlayerType._1)
        {
            // The mark is added to the parent, not to this object. Every type other than _1 gets
            // the second mark.
            NGUITools.AddChild(transform.parent.gameObject, PrefabLoader.GetPrefab("ShadowMark1"));
        }
        else
        {
            NGUITools.AddChild(transform.parent.gameObject, PrefabLoader.GetPrefab("ShadowMark2"));
        }
    }
}
