/*
 * When a "return" echo arrives while the parent page is shown, runs the method named in function
 * on UI.FPI, passing that page. The method is looked up once, in Awake.
 */
using System;
using System.Reflection;
using UnityEngine;

public class UIReactionReturn : MonoBehaviour 
{
	UIPage page;
	public string function;
	MethodInfo SF;
	UnityEngine.Object fpi;
	
	void Awake()
	{
		fpi = UI.FPI;
		
		SF = fpi.GetType().GetMethod(function);
		
		Master.caller.ListenEcho("return", OnReturn);
        page = GetComponentInParent<UIPage>();
	}
	
	bool OnReturn()
	{
		if(!page.isShown)
		{
			// Returning false means this page did not handle the return.
			return false;
		}
		
		if(SF != null) { CallFunction(); }
		return true;
	}
	
	void CallFunction()
    {
        SF.Invoke(fpi, new UIItem[] { page });
    }
}
