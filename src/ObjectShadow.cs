/*
 * Builds a shadow copy of this object's mesh at startup. It takes the first SkinnedMeshRenderer
 * found in the hierarchy, or a MeshRenderer if there is none, and clones that renderer's
 * GameObject. The clone is parented onto the original with an identity local transform and given
 * the shadow material loaded from Resources. SetCastShadow separately switches real shadow casting
 * on the skinned renderer.
 */
using UnityEngine;

public class ObjectShadow : MonoBehaviour
{
    private SkinnedMeshRenderer smr;
    private MeshRenderer mr;

    private RenderTexture       rt;
    private Camera              render_texture_camera;
	// Use this for initialization
	void Start ()
    {
        smr = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        mr = gameObject.GetComponentInChildren<MeshRenderer>();

        // With neither kind of renderer, no shadow is built and smr stays null, so SetCastShadow
        // later logs an error.
        if (smr == null && mr == null)
            return;

        //그림자 복제 생성
        GameObject shadow = Object.Instantiate((smr!=null)?smr.gameObject:mr.gameObject);
        shadow.name = "Shadow";
        // Removes any ObjectShadow copied along with the GameObject, so the clone does not run
        // this setup again.
        Destroy(shadow.GetComponent<ObjectShadow>());
        shadow.transform.SetParent((smr != null) ? smr.gameObject.transform : mr.gameObject.transform);

        //부모는 몸체와 똑같이
        shadow.transform.localScale = Vector3.one;
        shadow.transform.localPosition = Vector3.zero;
        shadow.transform.localRotation = Quaternion.identity;

        //재질 교체 
        if (smr != null)
            shadow.GetComponent<SkinnedMeshRenderer>().sharedMaterial = Resources.Load("ShaderShadow/Material/ShaderShadow") as Material;

        else
            shadow.GetComponent<MeshRenderer>().sharedMaterial = Resources.Load("ShaderShadow/Material/ShaderShadow") as Material;

    }

    // Update is called once per frame
    void Update ()
    {
	
	}

    /// <summary>
    /// Only acts on the skinned renderer; an object found with just a MeshRenderer takes the error
    /// branch.
    /// </summary>
    public void SetCastShadow(bool cast)
    {
        if (smr)
        {
            smr.shadowCastingMode = cast? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
        }
        else
        {
            Debug.LogError("NO MESH RENDERER");
        }
    }
}
