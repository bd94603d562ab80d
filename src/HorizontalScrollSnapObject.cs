/*
 * Base component for items in a horizontal snapping scroll view; its only behavior is an empty
 * virtual hook that subclasses can override.
 */
using UnityEngine;                                         
using UnityEngine.UI;                                      
                                                           
public class HorizontalScrollSnapObject : MonoBehaviour                          
{                                                                                
                                                                                 
    /// <summary>
    /// Empty by default, so an item that doesn't override it does nothing when entered.
    /// </summary>
    public virtual void OnEnter()                                                
    {                                                                            
                                                                                 
    }                                                                            
                                                           
	void Update ()                          
	{                          
                                    
	}                          
}       
