/*
 * Plain holder of a Url with two BELRENEXAction callbacks, one of them named for percentage
 * progress.
 */
using UnityEngine;

using ObriTro;

public class ClassList {
	
	public string Url { get; set; }
	public BELRENEXAction ClassCallBack { get; set; }
	public BELRENEXAction ClassPercentageCallBack { get; set; }


}
