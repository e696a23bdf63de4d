/*
 * Static helpers shared by many scenes. The only state is the NGUI touch-ID list, which lives for
 * the app domain and is shared by every caller. The rest covers easing and remapping math,
 * messages and input switches for every object tagged Player, and recursive walks over transforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MwUtil : MonoBehaviour {
	public MwUtil()
	{
	}

	//===================================================================================
	// TouchManager에 이미 옮겼지만 NGUI에서도 사용하기 위해서 여기에 코드를 남긴다
	//===================================================================================
	static List<int> mNGUIUsingTouchIDs = new List<int>();

	/// <summary>
	/// Duplicates are ignored, so one RemoveNGUITouchID fully releases an ID.
	/// </summary>
	public static void AddNGUITouchID (int id) {
		if( !mNGUIUsingTouchIDs.Contains(id) )
			mNGUIUsingTouchIDs.Add(id);
	}

	public static void RemoveNGUITouchID (int id) {
		mNGUIUsingTouchIDs.Remove(id);
	}

	public static void ClearNGUITouchIDs(){
		mNGUIUsingTouchIDs.Clear();
	}

	public static bool IsNGUIUsingTouchID (int id)
	{
		return mNGUIUsingTouchIDs.Contains(id);
	}

	public static bool IsNGUIProcessingTouch ()
	{
		return mNGUIUsingTouchIDs.Count > 0;
	}


	/// <summary>
	/// Moves v toward target by at most speed and snaps to target once within reach. Target 0, v
	/// 0.5 and speed 0.3 give 0.2, and the next call gives 0.
	/// </summary>
	public static float Approach(float target, float v, float speed) {
		float diff = target - v;

		if (diff > speed) {
			v += speed;
		}
		else if (diff < -speed) {
			v -= speed;
		}
		else {
			v = target;
		}
		
		return v;
	}
	
	/// <summary>
	/// Maps val linearly from the range A..B to C..D without clamping, and needs A to differ from
	/// B. For example, 5 in 0..10 maps to 150 in 100..200.
	/// </summary>
	public static float RemapVal(float val, float A, float B, float C, float D)
	{ 
		return C + (D - C) * (val - A) / (B - A);
	}
	
	/// <summary>
	/// Prefers the mech's lowJoint, then the collider's bounds center, then the transform position.
	/// </summary>
	public static Vector3 MechCenterPos(Transform obj)
	{
		MechMotor mechMotor = obj.GetComponent<MechMotor>();
		Vector3 center;
		
		if (mechMotor && mechMotor.lowJoint)
		{
			center = mechMotor.lowJoint.position;
		}
		else if (obj.collider)
		{
			center = obj.collider.bounds.center;
		}
		else
		{
			center = obj.transform.position;
		}
		
		return center;
	}
	
	public static void AllMechEntityWeaponActivate()
	{
		GameObject[] playerArray = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in playerArray)
		{
			// DontRequireReceiver lets Player objects without a handler skip the message without
			// an error.
			player.SendMessage("OnFirstWeaponActivate", 0.1f, SendMessageOptions.DontRequireReceiver);
		}

	}
	
	public static void AllMechEntityTurnOn()
	{
		GameObject[] playerArray = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in playerArray) 
		{
			player.SendMessage("OnTurnOnMechInGame", 0.1f, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Only active objects are found by tag, so inactive mechs are left unchanged.
	/// </summary>
	public static void AllMechEntityInputEnable(bool en, bool navAgentSetting = true)
	{
		GameObject[] playerArray = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in playerArray)
		{
			MechEntityInputEnable(player, en, navAgentSetting);
		}
	}
	
	
	/// <summary>
	/// Each component is optional. Movement is zeroed and firing is ended even when enabling. With
	/// navAgentSetting false, navigation components keep their state.
	/// </summary>
	public static void MechEntityInputEnable(GameObject obj, bool en, bool navAgentSetting = true)
	{
		BaseMotor mechMotor = obj.GetComponent<BaseMotor>();
		if(mechMotor)
		{
			mechMotor.movementDirection = Vector3.zero;
		}
		
		AISearchTarget aiSearch = obj.GetComponent<AISearchTarget>();
		if(aiSearch)
		{
			aiSearch.enableSearch = en;
		}
		
		if (navAgentSetting)
		{
			NavController nc = obj.GetComponent<NavController>();
			if(nc)
			{
				nc.enabled = en;
			}
			
			NavMeshAgent agent = obj.GetComponent<NavMeshAgent>();
			if(agent)
			{
				agent.enabled = en;
			}
		}
		
		PlayerMechController player = obj.GetComponent<PlayerMechController>();
		if(player)
		{
			player.enableInput = en;
		}
		
		BaseWeaponController bwc = obj.GetComponent<BaseWeaponController>();
		if(bwc)
		{
			bwc.EndFire();
			bwc.enableInput = en;
		}
		
	}
	

	/// <summary>
	/// Depth first, matching by substring and including curTransform itself. Results are appended
	/// to transformSet, which is never cleared.
	/// </summary>
	public static void FindAllTransform(Transform curTransform, string name, ref List<Transform> transformSet)
	{
		if (curTransform.name.Contains(name) == true) {
			transformSet.Add(curTransform);
		}
		
		foreach (Transform child in curTransform) {
			FindAllTransform(child, name, ref transformSet);
		}
	}	
	
	/// <summary>
	/// Setting parent keeps the world pose by rewriting local values. Restoring the saved local
	/// values makes the child keep its old offsets relative to the new parent.
	/// </summary>
	public static void AttachKeepLocal(Transform parent, Transform child)
	{
		Vector3 v = child.transform.localPosition;
		Quaternion q = child.transform.localRotation;
		Vector3 s = child.transform.localScale;
		child.transform.parent = parent;
		child.transform.localPosition = v;
		child.transform.localRotation = q;
		child.transform.localScale = s;
	}
	
	
	/// <summary>
	/// Depth first with exact names, testing each child before its subtree. curTransform itself is
	/// never matched, and null means no match.
	/// </summary>
	public static Transform FindChildRecursive(Transform curTransform, string name)
	{
		foreach (Transform child in curTransform)
		{
			if(child.name == name) 
				return child;
			
			Transform subChild = FindChildRecursive(child, name); 
			if(subChild != null) 
				return subChild;
		}
		return null;
	}
	
	public static void SetLayerRecursively(Transform tr, int newLayer)
	{
		if (tr == null)
		{
			return;
		}

		tr.gameObject.layer = newLayer;

		foreach (Transform child in tr)
		{
			if (child == null)
			{
				continue;
			}
			SetLayerRecursively(child, newLayer);
		}
	}
	
	/// <summary>
	/// Children are copied first, because reparenting or destroying while enumerating tr would
	/// change the list being walked. In the deferred case they are unparented so that tr has no
	/// children at once, even though Destroy only acts at frame end.
	/// </summary>
	public static void DestroyAllChildren(Transform tr, bool bImmediate = false)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in tr)
		{
			list.Add(child);
		}
		if (bImmediate)
		{
			list.ForEach( (child) => {	DestroyImmediate((child as Transform).gameObject); } );
		}
		else
		{
			list.ForEach( (child) => {	(child as Transform).parent = null; Destroy((child as Transform).gameObject); } );
		}
	}
	
	/// <summary>
	/// With biasAmt 0.25, k = -ln 0.25 × 1.4427 ≈ 2, so x becomes x² and 0.5 maps to 0.25. biasAmt
	/// 0.5 gives k ≈ 1, which leaves x nearly unchanged.
	/// </summary>
	public static float Bias(float x, float biasAmt) 
	{
	    float k = 0f;

	    k = Mathf.Log(biasAmt)*-1.4427f;
	    return Mathf.Pow( x, k);
	}
	
	/// <summary>
	/// Raises x to 1/k, undoing Bias for the same biasAmt.
	/// </summary>
	public static float BiasInverse(float x, float biasAmt) 
	{
	    float k = Mathf.Log(biasAmt)*-1.4427f;

	    return Mathf.Pow( x, 1f/k);
	}
	
	/// <summary>
	/// Applies Bias mirrored on each half of 0..1 with 1 - biasAmt, so 0.5 maps to 0.5. For
	/// example, x 0.25 with biasAmt 0.75 gives 0.5 × Bias(0.5, 0.25) = 0.125.
	/// </summary>
	public static float Gain(float x, float biasAmt) 
	{
	    if (x < 0.5) 
	        return 0.5f * MwUtil.Bias(2f*x, 1f-biasAmt);
	    else 
	        return 1f - 0.5f * MwUtil.Bias(2f-2f*x, 1f-biasAmt);
	}

	/// <summary>
	/// Projects vPoint onto segment AB and clamps the result to the ends. A (0,0,0), B (10,0,0) and
	/// P (4,3,0) give (4,0,0). When A equals B, t is 0 and A is returned.
	/// </summary>
	public static Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint) 
	{
		Vector3 vVector1 = vPoint - vA;
		Vector3 vVector2 = (vB - vA).normalized;
		
		float d = Vector3.Distance(vA, vB);
		float t = Vector3.Dot(vVector2, vVector1);

		if (t <= 0) 
			return vA;
		
		if (t >= d) 
			return vB;
		
		Vector3 vVector3 = vVector2 * t;
		
		Vector3 vClosestPoint = vA + vVector3;
		return vClosestPoint;
	}
	
	/// <summary>
	/// If any skinned meshes exist, mesh filters are ignored. The boxes merge in each mesh's own
	/// local space without transforms. With neither kind present, the result is a zero-size box at
	/// the origin.
	/// </summary>
	public static Bounds RecursiveMeshBB(GameObject go, bool bFindInactive = false)
	{
		Renderer[] renderers =	go.GetComponentsInChildren<SkinnedMeshRenderer>(bFindInactive);
		if (renderers.Length > 0)
		{
			Bounds bounds = (renderers[0] as SkinnedMeshRenderer).sharedMesh.bounds;
			for (int i = 1; i < renderers.Length; ++i)
			{
				bounds.Encapsulate((renderers[i] as SkinnedMeshRenderer).sharedMesh.bounds);
			}
			return bounds;
		}

		MeshFilter[] filters =	go.GetComponentsInChildren<MeshFilter>(bFindInactive);
		if (filters.Length > 0)
		{
			Bounds bounds = (filters[0] as MeshFilter).mesh.bounds;
			for (int i = 1; i < filters.Length; ++i)
			{
				bounds.Encapsulate((filters[i] as MeshFilter).mesh.bounds);
			}
			return bounds;
		}

		return new Bounds();
	}
	
	/// <summary>
	/// Does nothing until passed to StartCoroutine.
	/// </summary>
	public static IEnumerator WaitThenCallback(float time, System.Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}
	
	public static void AllMeshShadowCasterOnOff(Transform curTransform, bool isShadowCast)
	{
		if(curTransform.renderer)
		{
			curTransform.renderer.castShadows = isShadowCast;
		}
		
		foreach (Transform child in curTransform)
		{
			AllMeshShadowCasterOnOff(child, isShadowCast);
		}
	}
	
	/// <summary>
	/// A name containing exceptKeyword skips that whole subtree, not only that node.
	/// </summary>
	public static void AllMeshRenererOnOff(Transform curTransform, bool onnoff, string exceptKeyword)
	{
		if(curTransform.name.Contains(exceptKeyword))
			return;
		
		if(curTransform.renderer)
		{
			curTransform.renderer.enabled = onnoff;
		}
		
		foreach (Transform child in curTransform)
		{
			AllMeshRenererOnOff(child, onnoff, exceptKeyword);
		}
	}
}
