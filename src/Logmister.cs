// Stand-in of the support-ticket service (a platform service, not part of the game): it logs the
// titles of the tickets it is given and answers "ok". It sends nothing anywhere.
using System;

public static class Logmister
{
	public static void SendTicket(SupportTicket ticket, Action<string> response)
	{
		UnityEngine.Debug.Log("support ticket: " + (ticket == null ? "" : ticket.title));
		if (response != null)
			response("ok");
	}
}
