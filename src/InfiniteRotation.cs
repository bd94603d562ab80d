/*
 * Spins this object continuously around its local axes, at a rate set per axis in the inspector.
 */
using UnityEngine;                              
                                                
public class InfiniteRotation: MonoBehaviour                              
{                                               
        	     
	public Vector3 rotationAngle;
                                                
	void Start ()                          
	{                          
		                                        
	}                          
                                                
	// Update is called once per frame          
	void LateUpdate ()                          
	{                          
		// rotationAngle is in degrees per second, scaled by frame time; for example (0, 0, 90)
		// turns a quarter circle each second whatever the frame rate.
		transform.localEulerAngles += Time.deltaTime * rotationAngle;                              
	}                          
}       
