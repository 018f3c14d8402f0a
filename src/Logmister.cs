// Stand-in of the support-ticket service (a platform service, not part of the game): it keeps the
// tickets it is given, logs their titles and answers "ok". It sends nothing anywhere.
using System;
using System.Collections.Generic;

public static class Logmister
{
	/// <summary>The tickets sent so far, oldest first.</summary>
	public static readonly List<SupportTicket> sentTickets = new List<SupportTicket>();

	public static void SendTicket(SupportTicket ticket, Action<string> response)
	{
		lock (sentTickets)
		{
			sentTickets.Add(ticket);
		}
		UnityEngine.Debug.Log("support ticket: " + (ticket == null ? "" : ticket.title));
		if (response != null)
			response("ok");
	}
}
