/*
 * Turns the object toward cameraToLookAt, or toward Camera.main when none is assigned, on Awake
 * and on every frame. After LookAt it rewrites the local Euler angles, negating X and adding 180
 * to Y, and sets any axis whose IsBind flag is on to zero.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public Camera cameraToLookAt;
	public bool fourceCameraRot;
	public bool IsBindX;
	public bool IsBindY;
	public bool IsBindZ;
	
	void Awake()
	{
		calcBillboard();
	}
	
	void Update()
	{
		calcBillboard();
	}
	
	public virtual void calcBillboard()
	{
		Camera main = null;
		if(cameraToLookAt != null) {
			main = cameraToLookAt;
		} else {
			main = Camera.main;
		}
		
		Transform base_transform = main.transform;
		Transform my_transform = transform;
		my_transform.LookAt(base_transform, base_transform.up);
		
		Vector3 vec = my_transform.localEulerAngles;
			float x = IsBindX ? 0.0f : -vec.x;
			float y = IsBindY ? 0.0f : 180.0f + vec.y;
			float z = IsBindZ ? 0.0f : vec.z;
		my_transform.localEulerAngles = new Vector3(x,y,z);
	}
}
