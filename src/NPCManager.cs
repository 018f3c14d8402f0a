/*
 * Keeps the persistent NPCs by guid, saves and restores their state and custom data, ties each to
 * an anchor placeable and runs timed ambient conversations between them. Load only buffers the
 * saved records. Ready, run afterwards, creates them in the overworld, restores their data, makes
 * sure merchant_fineous exists and spawns other NPCs whose anchor is placed. Update drives the
 * chat scheduler on chatTimer: the server picks chats and sends each line to clients as a subject
 * message, clients play it from ReceivePacket, and with no connection the line is spoken directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lidgren.Network;
using UnityEngine;

public class NPCManager : INetworkSubject
{
	private NetworkSubjectInfo _info = new NetworkSubjectInfo();

    /// <summary>
    /// Written first by Flush; Load treats 0 as no data and reads customData only from version 2
    /// on.
    /// </summary>
    private const ushort CURRENT_VERSION = 2;
    
    /// <summary>
    /// Live NPCs keyed by their NPCData guid; Flush saves exactly these, and chat speakers are
    /// looked up here.
    /// </summary>
    private Dictionary<string, NPC> activeRegisteredNPCs = new Dictionary<string, NPC>();
    /// <summary>
    /// Records read by Load, held until Ready spawns them, then cleared.
    /// </summary>
    private List<NPCInfo> savedNPCs = new List<NPCInfo>();
    /// <summary>
    /// Filled and shuffled on the first timer expiry; chatCheckIndex walks it round-robin.
    /// </summary>
    private List<NPCChatData> allChats = new List<NPCChatData>();
    private NPCChatData selectedChat = null;
    private System.Random random = new System.Random();
    /// <summary>
    /// StartNPCChats does nothing until this expires and then sets it to the wait before its next
    /// step.
    /// </summary>
    private Timer chatTimer = new Timer(30);
    /// <summary>
    /// Index of the next entry of selectedChat to play.
    /// </summary>
    private int chatStep = 0;
    /// <summary>
    /// Kept across passes, so each search resumes after the last chat it looked at.
    /// </summary>
    private int chatCheckIndex = 0;
    /// <summary>
    /// While true, only a priority 250 chat may be chosen; it turns false once merchant_fineous
    /// holds speech_fineous_renewal in its customData.
    /// </summary>
    private bool awaitingFineousRenewal = true;

    public NPCManager()
	{
		info.networkScope = NetworkScope.World;
        info.worldID = 3;

		// Registered only on the server; clients get uniqueID from the Initialize packet.
		if( gc.net.IsServer )
		{ gc.net.RegisterSubject(this); }
	}

	public NetworkSubjectInfo info
	{ get { return _info; } }

    public virtual byte SubjectTypeID
    { get { return 26; } }

    public int SubjectChannelID
    { get { return 1; } }

    /// <summary>
    /// Layout is version, ushort count, then per NPC its guid, its state index as a byte and its
    /// customData; Load must read the same order.
    /// </summary>
    public void Flush( BinaryWriter writer )
    {
        writer.Write( CURRENT_VERSION );
        writer.Write( (ushort)activeRegisteredNPCs.Count );
        foreach( NPC npc in activeRegisteredNPCs.Values )
        {
            writer.Write( npc.data.guid );
            writer.Write( (byte)npc.GetStateIndex() );
            npc.customData.Flush(writer);
        }
    }
    
    public void Load( BinaryReader reader )
    {
        // Version 0 means nothing was saved; version 1 records carry no customData, so those NPCs
        // get a new, empty CustomData.
        ushort version = reader.ReadUInt16();
        if( version == 0 )
        { return; }

        ushort count = reader.ReadUInt16();
        for( int i = 0; i < count; i++ )
        {
            string guid = reader.ReadString();
            byte state = reader.ReadByte();

            CustomData customData = new CustomData();
            if( version >= 2 )
            { customData.Load( reader ); }

            // Entries with an unknown guid or no anchor are logged and skipped after their bytes
            // were read, so the stream stays aligned for the next record.
            NPCData npcData = EGame.i.getDatabase().getTangible<NPCData>( guid );
            if( npcData == null )
            { 
                Debug.LogError("NPCManager: could not find npc with guid " + guid);
                continue;
            }

            if( npcData.anchorPlaceableGUID == string.Empty )
            {
                Debug.LogError("NPCManager: NPC with guid " + guid + " has no anchor placeable");
                continue;
            }

            savedNPCs.Add(new NPCInfo(){data = npcData, state = state, customData = customData});
        }
    }

	public void Update()
	{
		StartNPCChats();
	}

    /// <summary>
    /// Must run after Load, since it consumes savedNPCs.
    /// </summary>
    public void Ready()
    {
        EdgeOverworld overworld = EGame.i.getOverworld();
        foreach( NPCInfo info in savedNPCs )
        {
            NPC npc = EGame.i.getNPCFactory().Create( info.data, overworld, 0, 0 );
            if( npc == null )
            {
                Debug.LogError("NPCManager: failed to create npc with guid " + info.data.guid);
                continue;
            }

            // Spawned at 0,0 and then moved by AnchorNPC; the saved customData replaces the one
            // the NPC spawned with, and the state index follows.
            AnchorNPC(npc);
            npc.customData = info.customData;
            npc.SetStateIndex(info.state);
            // Add throws if the same guid appears twice in the save, because the key already
            // exists.
            activeRegisteredNPCs.Add(info.data.guid, npc);
        }

        savedNPCs.Clear();

        // When not restored from the save, Fineous is created and anchored here; the chat
        // scheduler waits on it.
        if( !activeRegisteredNPCs.ContainsKey("merchant_fineous") )
        {
            NPC npc = EGame.i.getNPCFactory().Create(EGame.i.getDatabase().getTangible<NPCData>("merchant_fineous"), overworld, 0, 0);
            RegisterNPC(npc);
        }

        // Each other NPC whose anchor stands in the overworld is spawned there.
        foreach( NPCData data in EGame.i.getDatabase().getTangibles<NPCData>() )
        {
            // Already registered guids are skipped, so restored NPCs and Fineous are not created
            // twice.
            if( !activeRegisteredNPCs.ContainsKey(data.guid) && data.anchorPlaceableGUID != string.Empty && overworld.placeableLayer.GetPlaceables(data.anchorPlaceableGUID).Count > 0 )
            { RegisterNPC( EGame.i.getNPCFactory().Create(data, overworld, 0, 0) ); }
        }
    }

    /// <summary>
    /// Uses the first overworld placeable matching the NPC's anchor guid, or the master pod's
    /// placeable when none is placed, and moves the NPC to its middle.
    /// </summary>
    private void AnchorNPC(NPC npc)
	{
        EdgeOverworld overworld = EGame.i.getOverworld();
        List<Placeable> anchors = overworld.placeableLayer.GetPlaceables( npc.data.anchorPlaceableGUID );
        Placeable anchor = null;

        if( anchors.Count == 0 )
        { anchor = EGame.i.GetMasterPod().placeable; }
        else
        { anchor = anchors[0]; }

        npc.pos = anchor.Middle;

		npc.SetAnchor(anchor);
	}

	/// <summary>
	/// Acts only on the first NPC whose anchor guid matches this placeable. If it already sits on
	/// this exact placeable it goes back to the master pod; if it has no anchor or is at the pod it
	/// takes this placeable; any other anchor is left alone. Example: an NPC at the pod gets this
	/// placeable, and a second call with the same placeable returns it to the pod. Unlike
	/// AnchorNPC, its position is not changed here.
	/// </summary>
	public void CheckAnchor(Placeable anchor)
	{
		foreach( NPC npc in activeRegisteredNPCs.Values )
		{
            if( npc.data == null )
            { continue; }

            if( npc.data.anchorPlaceableGUID != anchor.data.guid )
			{ continue; }

			if( anchor == npc.GetAnchor() )
			{
				npc.SetAnchor( EGame.i.GetMasterPod().placeable );
			}
			else if( npc.GetAnchor() == null || npc.GetAnchor() == EGame.i.GetMasterPod().placeable )
			{
				npc.SetAnchor( anchor );
			}

			break;
		}
	}

	/// <summary>
	/// A second NPC with an already registered guid is ignored, so it is neither anchored nor
	/// saved.
	/// </summary>
	public void RegisterNPC( NPC npc )
	{
		if( !activeRegisteredNPCs.ContainsKey( npc.data.guid ) )
		{
			activeRegisteredNPCs.Add( npc.data.guid, npc );
			AnchorNPC( npc );
		}
	}

	/// <summary>
	/// Only drops it from saving and chat lookup; the entity stays in its world.
	/// </summary>
	public void UnregisterNPC( NPC npc )
	{
		if( activeRegisteredNPCs.ContainsKey( npc.data.guid ) )
		{ activeRegisteredNPCs.Remove( npc.data.guid ); }
	}

	public NPC GetRegisteredNPCByGUID( string npcGUID )
	{
		if( !activeRegisteredNPCs.ContainsKey(npcGUID) )
		{ return null; }

		return activeRegisteredNPCs[npcGUID];
	}

	public void CreatePacket( SubjectEvent eventType, NetworkEvent evt )
	{
		if( eventType == SubjectEvent.Initialize )
		{
			evt.message.Write(info.uniqueID);
		}
	}

	public void ReceivePacket( SubjectEvent eventType, NetworkEvent evt )
	{
		if( eventType == SubjectEvent.Initialize )
		{
			// After Initialize the Message check below returns, so no event byte is read.
			info.uniqueID = evt.message.ReadUInt16();
		}

		if( eventType != SubjectEvent.Message )
		{ return; }

		// Field order matches what DoSingleChat writes: event byte, chat uint, npc ushort, step
		// byte.
		NPCMANAGEREVENT evtType = (NPCMANAGEREVENT) evt.message.ReadByte();
		switch( evtType )
		{
			case NPCMANAGEREVENT.NPCChat:
			uint chatId = evt.message.ReadUInt32();
			ushort npcId = evt.message.ReadUInt16();
			byte step = evt.message.ReadByte();

			// The fields are read either way, but only a client plays the line.
			if( gc.net.IsClient )
			{ DoSingleChat( chatId, npcId, step ); }
			break;
		}
	}

	public void OnDisconnected()
	{
	}

	/// <summary>
	/// Runs one step each time chatTimer expires. The first expiry only loads and shuffles the
	/// chats. With no chat selected, it either waits for Fineous's renewal chat or searches for the
	/// next ready chat. The selected chat's line at chatStep is then played and the timer set to
	/// that line's delay; after the last line the chat is cleared with a 60 wait, and a pass that
	/// selects nothing waits 120.
	/// </summary>
	private void StartNPCChats()
	{
		if( !chatTimer.expired() )
		{ return; }
		
		// If the database has no chats, this branch runs again on each expiry, every 5.
		if( allChats.Count == 0 )
		{
			allChats = EGame.i.getDatabase().getTangibles<NPCChatData>();
			allChats.Shuffle();
			chatTimer.set(5);
			return;
		}

        if( selectedChat == null )
        {
            // Without Fineous registered nothing happens. Until its renewal flag exists, the first
            // priority 250 chat in the shuffled list is selected; the return leaves the timer
            // expired, so it starts on the next Update.
            if( awaitingFineousRenewal )
            {
                NPC fineousNPC = EGame.i.getOverworld().npcManager.GetRegisteredNPCByGUID("merchant_fineous");
                if( fineousNPC == null )
                { return; }

                if( fineousNPC.customData._data.ContainsKey("speech_fineous_renewal") )
                {
                    // Later passes use the normal search below; this pass still returns.
                    awaitingFineousRenewal = false;
                }
                else
                {
                    for( int i = 0; i < allChats.Count; i++ )
			        {
                        if( allChats[i].priority == 250 )
                        {
                            selectedChat = allChats[i];
                            chatStep = 0;
                            break;
                        }
                    }
                }

                return;
            }
            else
            {
			    // Looks at each chat at most once per pass, starting at chatCheckIndex and
			    // wrapping to 0. Priority 250 chats are skipped, and so are chats still in their
			    // repeat wait: with lastSpokenTime 1000 and repeatTime 300, a chat is skipped
			    // until now reaches 1300 seconds.
			    for( int i = 0; i < allChats.Count; i++ )
			    {
				    if( chatCheckIndex >= allChats.Count )
				    { chatCheckIndex = 0; }

                    if( allChats[chatCheckIndex].priority == 250 )
                    {
                        ++chatCheckIndex;
                        continue;
                    }

				    // The ticks divided by TicksPerSecond give whole seconds, so lastSpokenTime
				    // and repeatTime are both in seconds.
				    if( allChats[chatCheckIndex].lastSpokenTime + allChats[chatCheckIndex].repeatTime > DateTime.Now.Ticks / TimeSpan.TicksPerSecond )
				    {
					    ++chatCheckIndex;
					    continue;
				    }
				
				    // A check script must evaluate to true. False ends the whole pass with a 5
				    // wait instead of trying the next chat, while a script error is only logged
				    // and the chat is played.
				    if( allChats[chatCheckIndex].check != string.Empty )
				    {
                        try
                        {
                            if( !EGame.i.javaEngine.Evaluate<bool>(allChats[chatCheckIndex].check + ";") )
                            { ++chatCheckIndex; chatTimer.set(5); return; }
                        }
                        catch( Jurassic.JavaScriptException e )
                        {
                            Debug.LogError("Error evaluating chat " + allChats[chatCheckIndex].guid + ": " + e.ToString() + "\nCheck: " + allChats[chatCheckIndex].check);
                        }
				    }
			
				    selectedChat = allChats[chatCheckIndex];
				    // Stamped on selection, which starts its repeat wait.
				    allChats[chatCheckIndex].lastSpokenTime = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
				
				    chatCheckIndex++;
				    chatStep = 0;
				    break;
			    }
            }
		}

		if( selectedChat != null )
		{
			if( chatStep >= selectedChat.entries.Length )
			{
				selectedChat = null;
				chatTimer.set(60);
				return;
			}

			ChatEntry entry = selectedChat.entries[chatStep];

			NPC speaker = GetRegisteredNPCByGUID( entry.speakerGUID );
			// An unregistered speaker is skipped without a message, but the step still advances
			// with that entry's delay.
			if( speaker != null )
			{
				if( gc.net.IsServer )
				{
					// chatStep is sent as a byte, so steps past 255 wrap.
					DoSingleChat( selectedChat.uniqueID, speaker.info.uniqueID, (byte)chatStep );
				}

				if( !gc.net.IsConnected )
				{
					// With no connection nothing reaches a client, so the line is spoken here.
					speaker.Chat.Speak( entry.speakerLine );
				}
			}

			chatStep++; // next chat line
			chatTimer.set(entry.delay);
		}
		else
		{
			chatTimer.set(120);
		}
	}

	/// <summary>
	/// On the server, writes the chat step into a subject message sent through info. On a client,
	/// it looks up the chat by id and the speaker by network subject id and speaks the line,
	/// ignoring an unknown chat, an out-of-range step or a missing speaker.
	/// </summary>
	private void DoSingleChat( uint chatId, ushort npcId, byte step )
	{
		if( gc.net.IsServer )
		{
			NetOutgoingMessage outmsg = gc.net.CreateMessage(PacketTypes.Subject);
			outmsg.Write((byte)NPCMANAGEREVENT.NPCChat);
			outmsg.Write(chatId);
			outmsg.Write(npcId);
			outmsg.Write(step);
			
			info.SendSubjectMessage( this, true, outmsg );
		}
		else
		{
			NPCChatData chat = EGame.i.getDatabase().getTangible<NPCChatData>(chatId);
			if( chat == null || step >= chat.entries.Length )
			{ return; }

			ChatEntry entry = chat.entries[step];
			NPC speaker = (NPC)ENet.i.GetNetworkSubject( npcId );
			if( speaker == null )
			{ return; }

			speaker.Chat.Speak( entry.speakerLine );
		}
	}
}
