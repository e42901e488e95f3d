/*
 * Places six camera transforms around level regen points. SetCameraPosition puts enemy views at
 * regen points 1 to 3 and ally views at points 4 to 6. Each view gets a per-slot height and
 * rotation, and allies use the mirrored rotation. Enabling the view also messages every
 * NcParticleSystem in the scene.
 */
using UnityEngine;

public class PVPCharacterView : MonoBehaviour {
	[SerializeField]
	Transform[] 	_transAllyCharacter;
	[SerializeField]
	Transform[] 	_transEnemyCharacter;
	
	[SerializeField]
	float[] 	_moveUpFromTarget;
	[SerializeField]
	float[] 	_rotateFromTarget;
	
	public void Awake()
	{
	}
	
	private void OnEnable()
	{
		// Each time this view is enabled, AddRenderEventCall is sent to every NcParticleSystem
		// found in the scene.
		foreach(NcParticleSystem sys in Object.FindObjectsOfType<NcParticleSystem>())
			sys.SendMessage("AddRenderEventCall");
	}
	
	public void SetCameraPosition()
	{
		if(LevelRoundData.instance == null)
			return;
		
		// Each of the four arrays needs at least three entries. Slot i uses regen point i+1 for
		// the enemy and i+4 for the ally, with the same height and the opposite rotation.
		for(int i = 0 ; i < 3 ; i++)
		{
			TransformCamera(_transEnemyCharacter[i], LevelRoundData.instance.GetRegenPoint(i + 1).transform, _moveUpFromTarget[i], _rotateFromTarget[i]);
			TransformCamera(_transAllyCharacter[i], LevelRoundData.instance.GetRegenPoint(i + 4).transform, _moveUpFromTarget[i], -_rotateFromTarget[i]);
		}
		
	}
	
	private void TransformCamera(Transform camera, Transform target, float moveUpFromTarget, float rotateFromTarget)
	{
		// The camera starts 2 units in front of the target and faces it. It is then shifted by
		// moveUpFromTarget along its own y axis and rotated by rotateFromTarget degrees. For
		// example, a rotation of 10 for an enemy slot becomes -10 for the matching ally.
		camera.position = target.position + target.forward * 2f;
		camera.LookAt(target);
		camera.Translate(0f, moveUpFromTarget, 0f);
		camera.Rotate(camera.transform.up, rotateFromTarget);
	}
}
