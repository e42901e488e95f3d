/*
 * Show spawns the left and right effect prefabs on their anchors on the "2D Effect 1" layer. After
 * `delay` seconds it destroys every spawned effect and sends eventMethod to eventReciver. If Show
 * runs twice within the delay, the first timer destroys both sets and the message is sent twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DisappearEffectEventReceiver : MonoBehaviour {
	public GameObject prefabLeftEffect;
	public GameObject leftAnchor;
	public GameObject prefabRightEffect;
	public GameObject rightAnchor;

	public GameObject eventReciver;
	public string	  eventMethod;
	public float	  delay			= 0.5f;
	List< GameObject > effectList = new List< GameObject >();
	
	public void Show() {		
		AddEffect(prefabLeftEffect,  leftAnchor );  
		AddEffect(prefabRightEffect, rightAnchor );
		
		StartCoroutine(Run());
	}
	
	private void AddEffect(GameObject prefab, GameObject parent) {
		GameObject effect = Instantiate(prefab) as GameObject;
		effect.layer = LayerMask.NameToLayer("2D Effect 1");
		// Local position, rotation and scale are set after parenting so the effect sits exactly on
		// its anchor.
		effect.transform.parent = parent.transform;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f);
		effectList.Add(effect);
	}
	
	IEnumerator Run() {
		yield return new WaitForSeconds(delay);
		foreach( GameObject obj in effectList )
		{
			Destroy( obj );
		}
		effectList.Clear();
		eventReciver.SendMessage(eventMethod, SendMessageOptions.DontRequireReceiver);
	}
}
