/*
 * Forwards an action id to WebMediator.DoTapjoy and logs any exception as a warning instead of
 * letting it propagate.
 */
using UnityEngine;

public class TapjoyManager{

    public static void DoTapjoy(string action_id){	
        try
		{
			WebMediator.DoTapjoy(action_id);
		}
		catch (System.Exception e) 
		{
			Debug.LogWarning(e.ToString());
		}
	}
}
