/*
 * Freezes a skinned model into static meshes at Start: each SkinnedMeshRenderer's current pose is
 * baked into a new Mesh shown by a fresh child object with a MeshRenderer, the source objects are
 * deactivated, and the Animator is turned off. The baked meshes belong to this component and are
 * destroyed in OnDestroy.
 */
using UnityEngine;

public class SkinnedMeshBaker : MonoBehaviour
{
	private SkinnedMeshRenderer[] skinnedMeshes;
	private Mesh[] bakedMeshes;

	// Use this for initialization
	void Start ()
	{
		bakeMeshes();
	}
	
	void OnDestroy()
	{
		if(bakedMeshes != null)
		{
			for (int i = 0; i < bakedMeshes.Length; i++) 
			{
				if(bakedMeshes[i] != null)
				{
					Destroy(bakedMeshes[i]);
				}
			}
		}
	}


	private void bakeMeshes()
	{
		skinnedMeshes = GetComponentsInChildren<SkinnedMeshRenderer>();
		bakedMeshes = new Mesh[skinnedMeshes.Length];

		for (int i = 0; i < skinnedMeshes.Length; i++) 
		{
			bakedMeshes[i] = new Mesh();
			skinnedMeshes[i].BakeMesh(bakedMeshes[i]);

			GameObject newMesh = new GameObject("_bakedMesh");
			newMesh.transform.SetParent(this.transform);
			newMesh.transform.position = skinnedMeshes[i].transform.position;
			newMesh.transform.rotation = skinnedMeshes[i].transform.rotation;
			newMesh.transform.localScale = skinnedMeshes[i].transform.localScale;

			MeshFilter newMeshFilter = newMesh.AddComponent<MeshFilter>();

			MeshRenderer newMeshRender = newMesh.AddComponent<MeshRenderer>();


			newMeshRender.sharedMaterial = skinnedMeshes[i].sharedMaterial;

			newMeshFilter.mesh = bakedMeshes[i];

			skinnedMeshes[i].gameObject.SetActive(false);
			skinnedMeshes[i].enabled = false;
		}

		// New children are appended after the originals, so child 0 is still an original child; it
		// is hidden only if named Armature.
		Transform armature = transform.GetChild(0);

		if(armature != null)
		{
			if(armature.gameObject.name == "Armature")
			{
				armature.gameObject.SetActive(false);
			}
		}

		Animator animComp = GetComponent<Animator>();

		if(animComp != null)
		{
			animComp.enabled = false;
		}
	}
}
