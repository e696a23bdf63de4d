/*
 * Produces camera shake offsets. Tremble runs one decaying sine wave, AtomTremble ties it to a
 * world position, a weight and a falloff range, and TrembleManager keeps a list of them. Each
 * frame TrembleManager advances every shake, scales it by the camera's distance from the source,
 * and sums it into translateResult or rotateResult for other code to read. A shake is dropped from
 * the list once its wave ends.
 */
using UnityEngine;
using System.Collections.Generic;

// saving intermediate result
public class Tremble
{
	private Vector3 m_trembleDir;
	private float m_trembleHertz;
	private float m_trembleSize;
	/// <summary>
	/// Current phase in radians; the wave ends after m_trembleNum half-cycles, at m_trembleNum *
	/// PI.
	/// </summary>
	private float m_trembleRad;
	private float m_trembleSlow;
	private float m_trembleSizeChanger;
	private int m_trembleNum;
	private int m_curTrembleNum;
	private bool m_isTremble;

	public Tremble()
	{
		m_isTremble = false;
	}
	
	public void StartTremble(Vector3 dir, float hertz = 90, float size = 1.5f, int num = 10, float trembleSlow = 0, float trembleSizeChanger = 0)
	{
		m_trembleDir = dir;
		m_trembleHertz = hertz;
		m_trembleSize = size;
		m_trembleNum = num;
		m_trembleSlow = trembleSlow;
		m_trembleSizeChanger = trembleSizeChanger;

		m_curTrembleNum = 0;
		m_trembleRad = 0;
		m_isTremble = true;
	}
	
	public void EndTremble()
	{
		m_isTremble = false;
	}
	
	public bool IsTremble()
	{
		return m_isTremble;
	}

	public Vector3 Update(float elapsedTime)
	{
		Vector3 result = Vector3.zero;

		if (m_isTremble)
		{
			float rad_unit = Mathf.PI;
			m_trembleRad += elapsedTime * m_trembleHertz;
			// The phase is clamped so the final frame sits exactly on the end point; with the
			// defaults (90 rad/s, 10 half-cycles) that is 10*PI, about 0.35 s at constant speed.
			if (m_trembleRad > m_trembleNum * rad_unit)
			{
				m_trembleRad = m_trembleNum * rad_unit;
			}
			
			float amount = Mathf.Sin(m_trembleRad) * m_trembleSize;
			// Amplitude falls by trembleSizeChanger per second and frequency by trembleSlow per
			// second, floored at 0 and 1, so the wave can fade and stretch but never reverse.
			m_trembleSize -= m_trembleSizeChanger * elapsedTime;
			if (m_trembleSize < 0)
				m_trembleSize = 0;
			
			Vector3 trembleResult = m_trembleDir * amount;
			
			
			m_trembleHertz -= elapsedTime * m_trembleSlow;
			m_trembleHertz = Mathf.Max(m_trembleHertz, 1);
			
			// Counts the half-cycles completed so far.
			m_curTrembleNum = (int)(m_trembleRad / rad_unit);
			
			float end_rad = m_trembleNum * rad_unit;
			// Approximately catches the clamped case, where float error could leave the phase a
			// hair under the end; the reset allows StartTremble to reuse the instance.
			if (m_trembleRad > end_rad || Mathf.Approximately(m_trembleRad, end_rad))
			{
				m_isTremble = false;
				m_trembleRad = 0;
				m_curTrembleNum = 0;
			}

			result = trembleResult;
		}

		return result;
	}
}

/// <summary>
/// One shake source: where it happened, its weight th, the falloff bias, its range (-1 for none)
/// and whether it adds to translation or rotation.
/// </summary>
class AtomTremble
{
	public enum TrembleType
	{
		TRANSLATE,
		ROTATE,
	}

	public Vector3 pos;
	public float th;
	public float bias;
	public float maxDistance;
	public Tremble tremble;
	public TrembleType type;
	
	public AtomTremble(Vector3 pos, float th, float bias, float maxDistance, Tremble tremble, TrembleType type)
	{
		this.pos = pos;
		this.th = th;
		this.maxDistance = maxDistance;
		this.tremble = tremble;
		this.type = type;
		this.bias = bias;
	}
}

public class TrembleManager : MonoBehaviour
{
	private List<AtomTremble> trembleList = new List<AtomTremble>();

	// outside variable;
	[HideInInspector]
	public Vector3 translateResult = new Vector3(0.0f, 0.0f, 0.0f);
	[HideInInspector]
	public Vector3 rotateResult = new Vector3(0.0f, 0.0f, 0.0f);
	[HideInInspector]
	public Transform cameraTransform;
	public Camera mainCamera;
	public float scale = 1.0f;

	private static TrembleManager mInst;

	// static singleton property
	public static TrembleManager instance
	{
		get
		{
			// Reuses a TrembleManager already in the scene, and otherwise creates one on a new
			// object that survives scene loads.
			if (mInst == null)
			{
				mInst = FindObjectOfType(typeof(TrembleManager)) as TrembleManager;

				// object doesn't exist
				if (mInst == null)
				{
					GameObject obj = new GameObject("_TrembleManager");
					DontDestroyOnLoad(obj);
					mInst = obj.AddComponent<TrembleManager>();
				}
			}
			return mInst;
		}
	}

	public void AddTranslateTremble(Vector3 pos, float th, float bias, float maxDistance, Vector3 amount, float hertz = 90, float size = 1.5f, int num = 10, float trembleSlow = 0, float trembleSizeChanger = 0)
	{
		if (cameraTransform)
		{
			// A shake whose source is farther than maxDistance from the camera is never added; -1
			// or a missing camera skips this test.
			if (maxDistance != -1 && (pos - cameraTransform.position).sqrMagnitude > maxDistance * maxDistance)
			{
				return;
			}
		}

		Tremble tremble = new Tremble();
		tremble.StartTremble(amount, hertz, size, num, trembleSlow, trembleSizeChanger);

		AtomTremble atomTremble = new AtomTremble(pos, th, bias, maxDistance, tremble, AtomTremble.TrembleType.TRANSLATE);
		trembleList.Add(atomTremble);
	}

	public void AddRotateTremble(Vector3 pos, float th, float bias, float maxDistance, Vector3 amount, float hertz = 90, float size = 1.5f, int num = 10, float trembleSlow = 0, float trembleSizeChanger = 0)
	{
		if (cameraTransform)
		{
			if (maxDistance != -1 && (pos - cameraTransform.position).sqrMagnitude > maxDistance * maxDistance)
			{
				return;
			}
		}

		Tremble tremble = new Tremble();
		tremble.StartTremble(amount, hertz, size, num, trembleSlow, trembleSizeChanger);
		
		AtomTremble atomTremble = new AtomTremble(pos, th, bias, maxDistance, tremble, AtomTremble.TrembleType.ROTATE);
		trembleList.Add(atomTremble);
	}

	public void AddExplosion(Vector3 pos, float th, float maxDistance, float bias = 0.5f)
	{
		// Pairs a vertical translate shake with a rotate shake about a random axis inside the unit
		// sphere.
		AddTranslateTremble(pos, th, bias, maxDistance, Vector3.up, /* hertz */ 34f, /* size */ 1.3f, /* num */ 4, /* slow */ 100f, /* change */ 1f);
		AddRotateTremble(pos, th, bias, maxDistance, Random.insideUnitSphere, /* hertz */ 50f, /* size */ 3f, /* num */ 12, /* slow */ 40f, /* change */ 2f);
	}

	public void AddWeaponFireTest(Vector3 pos, float th, float maxDistance, float bias = 0.5f)
	{
		AddTranslateTremble(pos, th, bias, maxDistance, Vector3.up * 0.1f, /* hertz */ 50f, /* size */ 1f, /* num */ 2, /* slow */ 100f, /* change */ 1f);
		AddRotateTremble(pos, th, bias, maxDistance, Random.insideUnitSphere * 0.2f, /* hertz */ 70f, /* size */ 2f, /* num */ 4, /* slow */ 40f, /* change */ 2f);
	}
	
	void Awake()
	{
		if (Camera.main)
		{
			cameraTransform = Camera.main.transform;
		}
	}

	void OnDestroy()
	{
		if (mInst == this)
		{
			mInst = null;
		}
	}
	
	void Start ()
	{	
	}

	public void RemoveAllTremble()
	{
		trembleList.Clear();
	}
	
	void Update()
	{
		if (trembleList.Count == 0)
		{
			// With no shakes, translation eases back toward zero, while rotateResult keeps its
			// last value.
			translateResult = Vector3.Lerp(translateResult, Vector3.zero, Time.deltaTime);
		}
		else
		{
			translateResult = Vector3.zero;
			rotateResult = Vector3.zero;

			foreach(AtomTremble atomTremble in trembleList)
			{
				Vector3 result = atomTremble.tremble.Update(Time.deltaTime);

				float distMultiplier;
				// Out-of-range shakes are skipped only after their Update, so their waves keep
				// advancing and still expire.
				if (atomTremble.maxDistance != -1 && cameraTransform != null)
				{
					float dist = Vector3.Distance(atomTremble.pos, cameraTransform.position);
					if (dist > atomTremble.maxDistance)
					{
						continue;
					}
					// Linear falloff before the bias: maxDistance 20 and distance 5 give 1 - 0.25
					// = 0.75.
					distMultiplier = dist / atomTremble.maxDistance;
					distMultiplier = 1 - Mathf.Clamp(distMultiplier, 0, 1);
					distMultiplier = MwUtil.Bias(distMultiplier, atomTremble.bias);
				}
				else
				{
					distMultiplier = 1f;
				}

				if (atomTremble.type == AtomTremble.TrembleType.TRANSLATE)
				{
					translateResult += result * distMultiplier * atomTremble.th;
				}
				else if (atomTremble.type == AtomTremble.TrembleType.ROTATE)
				{
					rotateResult += result * distMultiplier * atomTremble.th;
				}
			}
			translateResult *= scale;
			rotateResult *= scale;

			// Finished shakes are removed after the loop, since the list cannot change during
			// foreach.
			trembleList.RemoveAll(t => !t.tremble.IsTremble());
		}
	}
}
