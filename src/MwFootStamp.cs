/*
 * Reacts to footstep animation events. OnLeftFootStamp and OnRightFootStamp cast a short ray down
 * from the foot and spawn a pooled dust effect chosen by the hit physics material. For the
 * controlled player, while the walk animation weighs more than 0.4, they also play that material's
 * sound and shake the camera through TrembleManager. On low effect quality, only a generic
 * footstep sound plays. OnFootStamp just plays the attached AudioSource. Entity info and the
 * controller are found on the root object in Start, so these events rely on Start having run.
 */
using UnityEngine;


// jump 모션 전용 footStamp 코드.
// walk 의 애니 이벤트는 따로있음. 


public class MwFootStamp : MonoBehaviour {

	/* 용어 
	 * 	- 발 파티클 효과: FootStamp, footStep
			- footstamp : .... 
			- footstep : 잔잔한 파티클.(고정밀 version)
	 */
	
	public Transform leftFoot;
	public Vector3 leftFootOffset;
	
	public Transform rightFoot;
	public Vector3 rightFootOffset;
	
	int mask;
	
	MwEntityInfo entityInfo;
	PlayerMechController playerMechController;
	
	void Awake()
	{		
		// NameToLayer gives -1 for a missing layer, and -1 & 31 is 31, so a missing layer adds bit
		// 31 to the mask.
		int staticLayer = LayerMask.NameToLayer("bg static");
		int dynamicLayer = LayerMask.NameToLayer("bg dynamic");
		int defaultLayer = LayerMask.NameToLayer("Default");
		int t4mLayer = LayerMask.NameToLayer("T4MObj");
		
		
		mask = (1<<staticLayer);
		mask = mask | (1<<(dynamicLayer&31));
		mask = mask | (1<<(defaultLayer&31));
		mask = mask | (1<<(t4mLayer&31));
	}
	
	void Start()
	{
		entityInfo = transform.root.GetComponent<MwEntityInfo>();
		playerMechController = entityInfo.GetComponent<PlayerMechController>();
	}
	
	bool TestFootCast(Vector3 pos, out RaycastHit hit)
	{
		// Looks only 2 units straight down from the foot. A foot higher than that above ground
		// gets no effect, sound or shake.
		if (Physics.Raycast(pos, -Vector3.up, out hit, 2.0f, mask))
		{
			return  true;
		}
		return false;
	}
	
	// 이동시 걸음에 발맞추어 트렘블 시킨다.  (대상 :  자기 자신)
	void TrembleFootStep()
	{
		TrembleManager.instance.AddTranslateTremble(transform.position, 1.0f, 0.2f, 50,			// radius , dur, power
		                               Vector3.up, 34, 0.4f, 2,	// attn, freq f, damping
		                               100, 0);// soundRadius, sound delay
	}
	void TrembleLeftFootStep()
	{
		// translate
		TrembleManager.instance.AddTranslateTremble(transform.position, 1.0f, 0.2f, 50,			// radius , dur, power
		                               Vector3.up, 34, 0.4f, 2,	// attn, freq f, damping
		                               100, 0);// soundRadius, sound delay
		
		// rotate
		if(entityInfo.isControlPlayer && playerMechController && playerMechController.fpsMode)
		{
			Vector3 movementDir = playerMechController.MotorMovementDirection;
			// The rotational shake runs only in first-person mode for the controlled player. The
			// left foot uses the reversed movement direction and the right foot uses it as is, so
			// the view sways from side to side.
			TrembleManager.instance.AddRotateTremble(transform.position, 1.0f, 0.2f, 50,			// radius , dur, power
			                               -movementDir, 10, 25, 1,	// attn, freq f, damping
			                               0, 0);// soundRadius, sound delay
		}
	}	
	void TrembleRightFootStep()
	{
		// translate
		TrembleManager.instance.AddTranslateTremble(transform.position, 1.0f, 0.2f, 50,			// radius , dur, power
		                               Vector3.up, 34, 0.4f, 2,	// attn, freq f, damping
		                               100, 0);// soundRadius, sound delay
		
		// rotate
		if(entityInfo.isControlPlayer && playerMechController && playerMechController.fpsMode)
		{
			Vector3 movementDir = playerMechController.MotorMovementDirection;
			TrembleManager.instance.AddRotateTremble(transform.position, 1.0f, 0.2f, 50,			// radius , dur, power
			                               movementDir, 10, 25, 1,	// attn, freq f, damping
			                               0, 0);// soundRadius, sound delay
		}	
	}		
	
	// 모션 : 점프 모션시(제자리걸음 포함)
	// 사운드: 이동 사운드를 듣게 한다. (애니 이벤트 사운드 참고)
	// 호출 : 점프 모션의 애니 이벤트의 footStamp, footStamp_L, footStamp_R 로 이루어진다. 
	
	
	// footStamp : 예전 프로토 타입에 이벤트, 제자리 걸음시에만 호출되며 사운드를 위해 존재한다. 
	// 			     Audiosource 컴포넌트가 있는 경우 해당 컴포넌트 사용. 
	void OnFootStamp()
    {
		// Nothing plays unless the object has an AudioSource.
		if(audio)
		{
			audio.Play();
		}
    }
	
	// left
	void OnLeftFootStamp()
    {
		if(leftFoot==null)	return;
		
		// Low quality returns before the raycast, so in that case there is never a dust effect or
		// shake.
		if(MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
		{
			// 이펙트 없이 사운드만 재생. 
			if(animation["walk"].weight > 0.4f && entityInfo.isControlPlayer)
			{
				AudioController.Play("footStep", transform.position, null);
			}
			
			return;
		}
		
		RaycastHit hit;
		if (TestFootCast(leftFoot.position, out hit))
		{
			MaterialImpactClip miClip = MaterialImpactManager.GetFootStampEffect(hit.collider.sharedMaterial, 0);
			if (miClip != null && miClip.effect != null)
			{
				// The dust is spawned for every hit, whoever controls the mech. Sound and shake
				// further down are limited to the controlled player while walking.
				PoolManager.Pools["Effect"].Spawn(miClip.effect.transform, hit.point, Quaternion.identity);
			}
			
			
			// 사운드.
			if(animation["walk"].weight > 0.4f && entityInfo.isControlPlayer)
			{
				if(miClip!=null)
					AudioController.Play(miClip.audioClip.name, hit.point, null);
				
				TrembleLeftFootStep();
			}
			
		}
	}
	
	// right
	void OnRightFootStamp()
    {
		// Mirrors the left foot, except that the shake comes from TrembleRightFootStep.
		if(rightFoot==null)	return;
		
		if(MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
		{
			// 이펙트 없이 사운드만 재생. 
			if(animation["walk"].weight > 0.4f && entityInfo.isControlPlayer)
			{
				AudioController.Play("footStep", transform.position, null);
			}
			
			return;
		}
		
		
		RaycastHit hit;
		if (TestFootCast(rightFoot.position, out hit))
		{
			MaterialImpactClip miClip = MaterialImpactManager.GetFootStampEffect(hit.collider.sharedMaterial, 0);
			if (miClip != null && miClip.effect != null)
			{
				PoolManager.Pools["Effect"].Spawn(miClip.effect.transform, hit.point, Quaternion.identity);
			}
			
			// 사운드
			if(animation["walk"].weight > 0.4f && entityInfo.isControlPlayer)
			{
				if(miClip!=null)
					AudioController.Play(miClip.audioClip.name, hit.point, null);
				
				TrembleRightFootStep();
			}
			
		}
	}
}
