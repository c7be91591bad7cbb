using UnityEngine;
using System;
using System.Collections;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.GraphicsMessages;

/// <summary>
/// Keeps the offset between server and device clock, refreshed hourly, on focus gain and on
/// request.
/// </summary>
public class ServerTime : MonoSingleton<ServerTime> 
{
	private DateTime m_lastLocalTime;
	private DateTime m_lastServerTime;
	private bool m_hasServerTime = false;
	private float m_checkInterval = 3600; // in seconds

	public TimeSpan TimeDifference
	{
		// Server time is converted to local so both sides share a kind; e.g. server 12:00:10 local
		// against device 12:00:00 gives +10 s. Until the server has answered, the device's clock
		// stands.
		get {	return m_hasServerTime ? LastServerTime.ToLocalTime() - LastLocalTime : TimeSpan.Zero; }
	}
	
	public DateTime LastLocalTime
	{
		get { return m_lastLocalTime; }
	}
	
	public DateTime LocalTimeBasedOnServer
    {
        get { return m_lastServerTime.ToLocalTime(); }
    }
	
	public DateTime LastServerTime
	{
		get { return m_lastServerTime; }
	}
	
	public bool HasServerTime
	{
		get { return m_hasServerTime; }
	}

	protected override void Awake()
	{
		base.Awake();

        MessageSystem.Register<FocusGained>(message => {
            MonoSingleton<BrainCloudHelper>.Instance.GetBrainCloudTime(BrainCloudTimeCallback, true);
        });

        StartCoroutine (CheckForServerTimeLoop ());
	}

	/// <summary>
	/// Measures against the estimated server now, so a 10 s offset shortens the wait by 10 s.
	/// </summary>
	public TimeSpan TimeUntil(DateTime time)
	{
		return time - (DateTime.Now + this.TimeDifference);
	}

    public void UpdateServerTime(Action<bool, DateTime> callback)
    {
        MonoSingleton<BrainCloudHelper>.Instance.GetBrainCloudTime(delegate(bool success, DateTime time)
        {
            BrainCloudTimeCallback(success, time);
            callback(success, time);
        }, false);
    }

    IEnumerator CheckForServerTimeLoop()
	{
		while( true )
		{
			MonoSingleton<BrainCloudHelper>.Instance.GetBrainCloudTime(BrainCloudTimeCallback, true);
			
			// Realtime wait, so pausing or scaling game time does not delay the hourly refresh.
			yield return new WaitForSecondsRealtime(m_checkInterval);
		}
	}

    /// <summary>
    /// Failures keep the previous pair, so the offset stays at its last good value.
    /// </summary>
    void BrainCloudTimeCallback(bool succes, DateTime dateTime)
    {
        if (succes)
        {
            m_lastServerTime = dateTime;
            m_lastLocalTime = DateTime.Now;
			m_hasServerTime = true;
			Debug.Log( "ServerTime: TimeDifference - " + TimeDifference.ToString()  + " - " + TimeDifference.TotalSeconds);
        }
    }
}
