/*
 * Dissolves the gravedigger's meshes once Trigger is called, playing a sound and particles a
 * single time.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Wrappers;
using UnityEngine;

public class GravediggerCorpse : MonoBehaviour
{
	SkinnedMeshRenderer[] mesh;
	public float maxTime;
	public ParticleSystem particleSys; 
	float tween = 0;
	bool done = false;

	void Start()
	{
		mesh = GetComponentsInChildren<SkinnedMeshRenderer>();
	}

	public void Trigger()
	{
		if(!done)
		{
			SoundEngine.Event("GravediggerDissolve", gameObject);
			done = true;
			if(particleSys)
				particleSys.Play();
		}
	}
	
	void Update()
	{		
		if(done)
		{
			// Goes from 0 to 1 over maxTime seconds, e.g. maxTime 2 gives 0.5 after one second,
			// and keeps rising past 1.
			tween += Time.deltaTime / maxTime;
			for (int i = 0; i < mesh.Length; i++)
			{
				mesh[i].material.SetFloat("_SliceAmount", tween);
			}
		}
	}

}
