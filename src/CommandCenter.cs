/*
 * Runs a placed command center: while it is in the world it plays a looping operating sound and
 * keeps a point light, shows the "Operating" or "Alert" animation depending on whether the
 * placeable is disabled, and labels itself with a name plus its whole-number middle coordinates.
 * On a client, renames made at placement or in the UI are sent over the network, and incoming
 * rename messages overwrite the name tag. The teleporter list given to the UI and the teleport
 * request both collect other command centers first, then teleporter modules, so a list index from
 * the UI picks the same destination in both. Alerts and check requests are passed on to
 * subscribers of its events.
 */
using System;
using System.Collections.Generic;
using Lidgren.Network;
using UnityEngine;

[Factory("Placeables","CommandCenter")]
public class CommandCenter : PlaceableScript
{
	/// <summary>
	/// Handle of the looping sound; null while nothing plays, which lets OnVisibleUpdate restart it
	/// once the world is loaded.
	/// </summary>
	private SoundInstance operatingLoop;

	/// <summary>
	/// Set by OnWorldReady and cleared by OnRemoved; it gates the sound restart in OnVisibleUpdate.
	/// </summary>
	private bool loaded;

	private DynamicPointLight lightSource;

	public event OnBaseAlert onAlert;

	public event onCallback onCheckUpdate;

	public CommandCenter()
	{
	}

	public override void OnPlaced(PlayerEntity placer)
	{
		this.operatingLoop = gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(((CommandCenterData)base.placeable.data).loopSound), base.placeable.GetPosition());
		this.operatingLoop.loop = true;
		// The int casts truncate, so a data name "Base" with middle (120.7, 45.2) gives the tag
		// "Base : [120, 45]".
		base.placeable.NameTag = String.Concat(new object[] { base.placeable.data.name, " : [", (int)base.placeable.Middle.x, ", ", (int)base.placeable.Middle.y, "]" });
		if (gc.net.IsClient)
		{
			NetOutgoingMessage netOutgoingMessage = gc.net.CreateMessage();
			// Rename messages are a type byte followed by the tag string, the order
			// OnReceiveMessage reads them back in.
			netOutgoingMessage.Write((byte)CommandCenterMessage.CC_MSG_RENAME);
			netOutgoingMessage.Write(base.placeable.NameTag);
			base.placeable.SendMessage(netOutgoingMessage, false);
		}
		// OnPlaced and OnWorldReady can both run, and this guard stops a second light being
		// created.
		if (this.lightSource == null)
		{
			this.lightSource = base.placeable.world.nLighting.CreatePointLight(base.placeable.Middle, 10f, 0.8f);
		}
	}

	public override void OnRemoved()
	{
		// Clearing the flag stops OnVisibleUpdate from starting the sound again after removal.
		this.loaded = false;
		if (this.operatingLoop != null)
		{
			this.operatingLoop.Stop();
			this.operatingLoop = null;
		}
		if (this.lightSource != null)
		{
			this.lightSource.Remove();
			this.lightSource = null;
		}
	}

	public override void OnWorldReady()
	{
		this.loaded = true;
		if (this.lightSource == null)
		{
			this.lightSource = base.placeable.world.nLighting.CreatePointLight(base.placeable.Middle, 10f, 0.8f);
		}
	}

	public override void OnVisibleUpdate()
	{
		if (!base.placeable.IsDisabled)
		{
			base.placeable.currentAnimation = base.placeable.animations["Operating"];
		}
		else
		{
			base.placeable.currentAnimation = base.placeable.animations["Alert"];
		}
		// Starts the loop again when the handle is null and the world is ready, so the sound comes
		// back after removal and a later OnWorldReady.
		if (this.loaded && this.operatingLoop == null)
		{
			this.operatingLoop = gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>(((CommandCenterData)base.placeable.data).loopSound), base.placeable.GetPosition());
			this.operatingLoop.loop = true;
		}
	}

	public void OnCheck()
	{
		if (this.onCheckUpdate != null)
		{
			this.onCheckUpdate();
		}
	}

	public override void OnAlert(BaseAlertType alert, int x, int y)
	{
		if (this.onAlert != null)
		{
			this.onAlert(alert, x, y);
		}
	}

	public override bool CanActivate()
	{
		return true;
	}

	public override void OnActivate(PlayerEntity activator)
	{
		// Only the local player, holding a valid station for this data's guid, opens the UI, and
		// only while the placeable is not disabled.
		if (activator != EGame.i.getLocalPlayer())
		{
			return;
		}
		if (!EGame.i.getLocalPlayer().checkStationValid(base.placeable.data.guid))
		{
			return;
		}
		if (!base.placeable.IsDisabled)
		{
			UIManager.SendPlaceableMessage(base.placeable, new object[] { "CLIENT_ACCESS_COMMAND_CENTER" });
		}
	}

	public override void OnPlayerExit(PlayerEntity player)
	{
		if (player != EGame.i.getLocalPlayer())
		{
			return;
		}
		// Leaving closes both the generic UI and the command center panel for the local player.
		UIManager.SendPlaceableMessage(base.placeable, new object[] { "UI_CLOSE" });
		UIManager.SendPlaceableMessage(base.placeable, new object[] { "CLIENT_CLOSE_COMMAND_CENTER" });
	}

	public override void OnGUIMessage(string message)
	{
		string value = string.Empty;
		// A rename-prefixed client message carries a destination index: the text after the prefix
		// is kept and the message is rewritten into the teleport case, so
		// "CLIENT_RENAME_COMMAND_CENTER|2" warps to entry 2.
		if (message.StartsWith("CLIENT_RENAME_COMMAND_CENTER|"))
		{
			value = message.Replace("CLIENT_RENAME_COMMAND_CENTER|", string.Empty);
			message = "CLIENT_TELEPORT_TO_LOCATION";
		}
		if (message.StartsWith("UI_RENAME_COMMAND_CENTER|"))
		{
			string newName = message.Replace("UI_RENAME_COMMAND_CENTER|", string.Empty);
			base.placeable.NameTag = String.Concat(new object[] { newName, " : [", (int)base.placeable.Middle.x, ", ", (int)base.placeable.Middle.y, "]" });
			Debug.Log("Command center name tag : " + base.placeable.NameTag);
			if (gc.net.IsClient)
			{
				NetOutgoingMessage netOutgoingMessage = gc.net.CreateMessage();
				netOutgoingMessage.Write((byte)CommandCenterMessage.CC_MSG_RENAME);
				netOutgoingMessage.Write(base.placeable.NameTag);
				base.placeable.SendMessage(netOutgoingMessage, true);
			}
			return;
		}
		// Messages with other names fall through the switch and do nothing.
		switch (message)
		{
		case "CLIENT_RELOAD_TELEPORTER_LIST":
		{
			UIManager.SendPlaceableMessage(base.placeable, new object[] { "CLIENT_RELOAD_TELEPORTER_LIST", this.GetTeleporters() });
			break;
		}
		case "CLIENT_TELEPORT_TO_LOCATION":
		{
			// The index comes from the value taken in the rewrite branch above.
			int destinationIndex = int.Parse(value);
			List<Placeable> commandCenters = EGame.i.GetUniversalPlaceables().GetPlaceables("CommandCenter");
			List<Placeable> teleporterModules = EGame.i.GetUniversalPlaceables().GetPlaceables("Teleporter_Module");
			// Built in the same order as GetTeleporters, skipping this placeable, so the index
			// matches the id shown in the UI.
			List<Placeable> list = new List<Placeable>();
			if (commandCenters != null)
			{
				for (int i = 0; i < commandCenters.Count; i++)
				{
					if (commandCenters[i].UniqueID != base.placeable.UniqueID)
					{
						list.Add(commandCenters[i]);
					}
				}
			}
			if (teleporterModules != null)
			{
				for (int j = 0; j < teleporterModules.Count; j++)
				{
					if (teleporterModules[j].UniqueID != base.placeable.UniqueID)
					{
						list.Add(teleporterModules[j]);
					}
				}
			}
			// An index past the end of the list does nothing.
			if (destinationIndex >= list.Count)
			{
				break;
			}
			EGame.i.WarpEntity(list[destinationIndex].Middle, EGame.i.getLocalPlayer(), EGame.i.getOverworld(), false, true);
			break;
		}
		}
	}

	public override void OnReceiveMessage(NetIncomingMessage msg)
	{
		// The first byte picks the message kind; any kind other than a rename is left unread.
		CommandCenterMessage commandCenterMessage = (CommandCenterMessage)msg.ReadByte();
		if (commandCenterMessage == CommandCenterMessage.CC_MSG_RENAME)
		{
			base.placeable.NameTag = msg.ReadString();
		}
	}

	public override bool IsUniversalPlaceable()
	{
		return true;
	}

	/// <summary>
	/// Ids run from 0 in list order: two other command centers and one module give ids 0 and 1 to
	/// the centers and 2 to the module, which are the indices used for teleporting.
	/// </summary>
	private TeleportInfo[] GetTeleporters()
	{
		int nextID = 0;
		List<Placeable> commandCenters = EGame.i.GetUniversalPlaceables().GetPlaceables("CommandCenter");
		List<Placeable> teleporterModules = EGame.i.GetUniversalPlaceables().GetPlaceables("Teleporter_Module");
		List<TeleportInfo> list = new List<TeleportInfo>();
		if (commandCenters != null)
		{
			for (int i = 0; i < commandCenters.Count; i++)
			{
				if (commandCenters[i].UniqueID != base.placeable.UniqueID)
				{
					TeleportInfo teleportInfo = default(TeleportInfo);
					teleportInfo.id = nextID++;
					teleportInfo.name = commandCenters[i].NameTag;
					teleportInfo.posX = commandCenters[i].Middle.x;
					teleportInfo.posY = commandCenters[i].Middle.y;
					list.Add(teleportInfo);
				}
			}
		}
		if (teleporterModules != null)
		{
			for (int j = 0; j < teleporterModules.Count; j++)
			{
				if (teleporterModules[j].UniqueID != base.placeable.UniqueID)
				{
					TeleportInfo teleportInfo = default(TeleportInfo);
					teleportInfo.id = nextID++;
					teleportInfo.name = teleporterModules[j].NameTag;
					teleportInfo.posX = teleporterModules[j].Middle.x;
					teleportInfo.posY = teleporterModules[j].Middle.y;
					list.Add(teleportInfo);
				}
			}
		}
		return list.ToArray();
	}

	public override string GetHoverText()
	{
		return base.placeable.NameTag;
	}
}
