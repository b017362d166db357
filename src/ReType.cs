/*
 * On start, finds a class and its method by name, creates an instance and calls the method with 10
 * through reflection.
 */
using UnityEngine;
using System.Reflection;
using System;

public class ReType : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		string method="exec";
		string className="ChildClass";
		
		Type type = Type.GetType (className);  
		
		MethodInfo mi = type.GetMethod (method);
		
		object md = System.Activator.CreateInstance (type);
		
		object[] args = new object[]{10};
		
		mi.Invoke (md, args);
	}
	

}
public class ChildClass  {

	
	public void exec(int i){
		
		
		// Called with 10 from ReType, this logs "i:20".
		i+=10;
		Debug.Log("i:"+i);
	}
}
