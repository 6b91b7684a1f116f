/*
 * JsonObject helpers for reading server replies. A reply's status is its "_c" field, with 200
 * meaning success, and StandardErrorHandler shows the matching localized error in a system-layer
 * modal box.
 */
using UnityEngine;
using SimpleJson;

public static class ErrorCodeExtension
{
    public static bool IsError(this SimpleJson.JsonObject data){
        if (data == null) {
            return true;
        }
        int errorCode = data.GetErrorCode();
        return errorCode != 200;
    }
	
	public static int GetErrorCode(this SimpleJson.JsonObject data)
	{
		// Null yields -2000; a missing or non-numeric "_c" counts as 200, so replies without a
		// code are treated as success.
		if (data == null) {
			return -2000;
		}
		object code;
		if (!data.TryGetValue("_c", out code)) {
			return 200;
		}
		try{
			int result = System.Convert.ToInt32(code);
			return result;
		}catch{
			return 200;
		}
	}
	
	/// <summary>
	/// Returns true when an error message was shown, so the caller should stop, and false when it
	/// may use the data; the message key is ERR_ plus the code, e.g. ERR_500.
	/// </summary>
	public static bool StandardErrorHandler(this SimpleJson.JsonObject data, System.Action onOK = null)
    {
		if (data == null) {
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_-2000"), string.Empty
				, UIWidget.Pivot.Center
				, onOK, 0, E_ModalLayer.System);
			return true;
		}
        if (data.IsError()) {
            int errorCode = data.GetErrorCode();
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_"+errorCode), string.Empty
                                               , UIWidget.Pivot.Center
                                               , onOK, 0, E_ModalLayer.System);
            return true;
        }
        return false;
    }
	
	public static int TryGetInt(this SimpleJson.JsonObject data,string key,int defaultValue){
		if (data == null) {
			return defaultValue;
		}
		object id;
		int result = defaultValue;
		if (data.TryGetValue(key, out id)) {
			// A value that cannot be converted logs a warning and falls back to defaultValue; a
			// missing key returns it silently.
			try{
				result = System.Convert.ToInt32(id);
			}catch(System.Exception e){
				Debug.LogWarning("Get int from JsonObject error: "+key+" "+e);
				result = defaultValue;
			}
		}
		return result;
	}
	
	public static uint TryGetUInt(this SimpleJson.JsonObject data,string key,uint defaultValue){
		if (data == null) {
			return defaultValue;
		}
		object id;
		uint result = defaultValue;
		if (data.TryGetValue(key, out id)) {
			try{
				// Negative or too-large numbers overflow ToUInt32 and also fall back to
				// defaultValue.
				result = System.Convert.ToUInt32(id);
			}catch(System.Exception e){
				Debug.LogWarning("Get uint from JsonObject error: "+key+" "+e);
				result = defaultValue;
			}
		}
		return result;
	}
}
