/*
 * Bridges to the Android side: Awake caches Unity's current activity, GetRegistrationId and
 * Destroy call Java methods of the same names on it, and SetRegistrationId stores a non-empty id
 * in RegId.
 */
using UnityEngine;

public class GCMManager : MonoBehaviour
{
	private AndroidJavaObject	m_curActivity;
	private string	m_regId = string.Empty;
	
	public string RegId
	{
		get { return m_regId; }
		set { m_regId = value; }
	}
	
	public static GCMManager Instance = null;
	
	// Use this for initialization
	void Awake () 
	{
		// Only the first component to wake becomes Instance; later ones are not registered but
		// still fetch the activity.
		if(Instance == null)
			Instance = this;
		
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			m_curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	void OnDestroy()
	{
		if(Instance == this)
			Instance = null;
	}
	
	public void GetRegistrationId()
	{
		if (m_curActivity != null)
		{
			m_curActivity.Call("GetRegistrationId");
		}
	}
	
	public void SetRegistrationId(string arg)
	{
		// An empty string is ignored, so an id stored earlier is kept.
		if(arg != string.Empty)
		{
			RegId = arg;
		}
	}
	
	public void Destroy()
	{
		if (m_curActivity != null)
		{
			m_curActivity.Call("Destroy");
		}
	}
}
