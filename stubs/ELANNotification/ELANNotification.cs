// Stand-in for the local-notification plugin: a notification is not shown by a device; send() and cancel() record it in Scheduled and Cancelled, which the host and tests read.
using System;
using System.Collections.Generic;

public class ELANNotification
{
	/// <summary>Notifications sent and not cancelled, in the order they were sent.</summary>
	public static readonly List<ELANNotification> Scheduled = new List<ELANNotification>();

	/// <summary>Every cancelled notification that was scheduled, in the order of cancelling.</summary>
	public static readonly List<ELANNotification> Cancelled = new List<ELANNotification>();

	public string title;
	public string message;
	public bool useSound;
	public bool useVibration;

	public DateTime fireDate { get; private set; }

	public void setFireDate(DateTime date)
	{
		fireDate = date;
	}

	public void send()
	{
		if(!Scheduled.Contains(this))
		{
			Scheduled.Add(this);
		}
	}

	public void cancel()
	{
		if(Scheduled.Remove(this))
		{
			Cancelled.Add(this);
		}
	}
}
