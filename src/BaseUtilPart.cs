using UnityEngine;

public class BaseUtilPart : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public virtual void Setup(Transform tr)
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
