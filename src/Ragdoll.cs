/*
 * Poses and launches a ragdoll: on enable it records every child transform's local position and
 * world rotation, CopyRagdollFromCharacterAndActivate copies a character's pose bone by bone,
 * detaches the ragdoll and pushes its first rigidbody, and SetBonesToDefault restores the recorded
 * pose and clears velocities.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour {

	Rigidbody[] bones;
	Transform[] t_bones;
	Vector3[] bonesDefaultPosition;
	Quaternion[] bonesDefaultRotation;

	Vector3 pushDirection = new Vector3(0, 0, -1);
	float pushForce = 50;
	void Awake()
	{
		bones = GetComponentsInChildren<Rigidbody>();
		t_bones = GetComponentsInChildren<Transform>();
		// Turns off collisions between layers 9 and 10 for the whole scene.
		Physics.IgnoreLayerCollision(9, 10);
	}

	void OnEnable()
	{
		bonesDefaultPosition = new Vector3[t_bones.Length];
		bonesDefaultRotation = new Quaternion[t_bones.Length];

		for(int i = 0; i < t_bones.Length; i++)
		{
			bonesDefaultPosition[i] = t_bones[i].localPosition;
			bonesDefaultRotation[i] = t_bones[i].rotation;
		}
	}

	void CopyPositionFromSameCharacter (Transform[] from)
	{
		// Bones are matched by index, so both hierarchies need the same transforms in the same
		// order; GetComponentsInChildren includes the root itself.
		if (from.Length != t_bones.Length)
		{
			Debug.LogWarning ("Trying to copy character position to the wrong mesh!!!");
			return;
		}

		for (int i = 0; i < from.Length; i++)
		{
			t_bones [i].position = from [i].position;
			t_bones [i].rotation = from [i].rotation;
		}
	}

	public void CopyRagdollFromCharacterAndActivate (Transform originalCharacter, Vector3 force = new Vector3 ())
	{
		transform.position = originalCharacter.position;
		CopyPositionFromSameCharacter(originalCharacter.GetComponentsInChildren<Transform>());
        transform.parent = null;
		bones[0].AddForce(force, ForceMode.Impulse);
	}

	public void SetBonesToDefault()
	{
		for(int i = 0; i < t_bones.Length; i++)
		{
			t_bones[i].localPosition = bonesDefaultPosition[i];
			t_bones[i].rotation = bonesDefaultRotation[i];
			if (i < bones.Length)
			{
				bones[i].velocity = Vector3.zero;
				bones[i].angularVelocity = Vector3.zero;
			}
		}
	}
}
