using System;
using System.Runtime;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

using Coherent.UI;
using Coherent.UI.Binding;

public class UIManager : MonoBehaviour {
    CoherentUIView m_View;
	CoherentUISystem m_System;
	static UIManager i;
	public static Coherent.UI.View v;
	Dictionary<string, System.Action> game_events = new Dictionary<string, System.Action>();
	
	void Awake() {
		i = this;
	}

	List<BoundEventHandle> boundHandles = new List<BoundEventHandle> ();
    
	void Start() {
		if (Environment.CommandLine.Contains ("-noui")) {
			this.enabled = false;
			return;
		}
		m_View = GetComponent<CoherentUIView>();
		m_View.ReceivesInput = true;
		m_View.Listener.ReadyForBindings += ReadyForBindings;
		m_View.Listener.Error += OnError;
        m_View.Listener.Draw += Draw;
        m_View.Listener.FinishLoad += Listener_FinishLoad;
	}
    void Draw(Coherent.UI.CoherentHandle handle, bool usesSharedMemory, int width, int height){

    }
    void Listener_FinishLoad(int frameId, string validatedPath, bool isMainFrame, int statusCode, HTTPHeader[] headers)
    {
        if (isMainFrame)
        {
            v.TriggerEvent("CSLoaded");
        }
    }
	void OnError(ViewError error) {
		UnityEngine.Debug.LogError(error.Error);
	}

	static bool reloaded = false;
	static PlayerEntity wiredPlayer;

	public static void reload(){
		reloaded = true;
		foreach(var handle in i.boundHandles){
			v.UnregisterFromEvent(handle);
			v.UnbindCall(handle);
		}
		i.boundHandles.Clear ();
		ItemSlot.UnregisterAllSlots ();
		i.m_View.Reload (bypassCache:true);
	}

	private System.DateTime patchTime = new System.DateTime(2014,11,13);

	void ReadyForBindings(int frameId, string path, bool isMainFrame){
		if (isMainFrame) {
			v = m_View.View;
			RegisterEvent("Debug", new System.Action<string, string, string, int>((type, msg, url,lineNumber) => {
				switch(type){
				case "error":
					UnityEngine.Debug.LogError("Javascript error: "+msg+" at "+url+" line number "+lineNumber);
					break;
				case "log":
					UnityEngine.Debug.Log("Javascript error: "+msg);
					break;
				default:
					break;
				}
			}));
			RegisterEvent("CSReady", new System.Action(() => ThreadEvents.Main(() => v.TriggerEvent("Initialize"))));
			RegisterEvent("Initialize", new System.Action(() => {
				EGame.i.OnUIReady();
				if(reloaded)
				{
					OnLocalPlayerReady(EGame.i.getLocalPlayer());
				}
			}));
			RegisterEvent("Exit", new System.Action(() => {
				UnityEngine.Debug.Log("Exit called from javascript context");
				UnityEngine.Application.Quit();
			}));
			RegisterEvent("ReceiveChatLine", new System.Action<string>((msg) => {
				if(!ENet.i.IsClient){// Single player
					if(msg.StartsWith(SlashCommands.prefix)){
						string output = SlashCommands.ProcessCommand(msg, EGame.i.getLocalPlayer());
						v.TriggerEvent("ReceiveChatLine", output);
					}else{
						EGame.i.getLocalPlayer().Chat.Speak(msg);
						v.TriggerEvent("ReceiveChatLine", EGame.i.getLocalPlayer().name+": "+msg);
					}
				}else{// Multiplayer
					ENet.i.chatNet.Speak(EGame.i.getLocalPlayer(), msg);
				}
			}));
			RegisterEvent("FocusTracker", new Action<string, string>((type, id) => {
				FocusType = type;
				FocusID = id;
			}));
			RegisterEvent("ConnectToServer", new Action<string>((host) => {
				int port = 1337;
				if(host.Contains(":")){
					var parts = host.Split(':');
					host = parts[0];
					if(!int.TryParse(parts[1], out port)){
						port = 1337;
					}
				}
				ENet.i.ConnectServer (host, port);
				LoadingUI.Open ();
			}));
			RegisterEvent("Cancel", new System.Action(() => {
				ENet.i.stop();
			}));
			RegisterEvent("OpenURL", new Action<string>((url)=>{
				Application.OpenURL(url);
			}));
			RegisterEvent("GetSettings", new System.Func<SettingsInfo>(() => EGame.i.getSettings().GetSettings()));
			RegisterEvent("SetSettings", new System.Action<SettingsInfo>((settings)=>{
				var es = EGame.i.getSettings();
				bool invUpdate = settings.toolbarInInventory != es.toolbarInInventory;
				es.SetSettings(settings);
				if(invUpdate && EGame.i.getLocalPlayer() != null){
					EGame.i.getLocalPlayer().Container.toolbar.ToolbarSettingsChanged(settings.toolbarInInventory);
				}
			}));
			RegisterEvent("SubmitSupportTicket", new System.Action<string, string, string>((email, title, body) => {
				var ticket = new SupportTicket();
				ticket.email = email;
				ticket.title = title;
				ticket.body = body;
				Logmister.SendTicket(ticket, response => {
				});
			}));
			RegisterEvent("EmptyTrash", new System.Action(() => EGame.i.getLocalPlayer().trashItem.Empty(returnToInventory:true)));
			RegisterEvent("Respawn", new System.Action(() => {
				EGame.i.ExitToMainMenu(!ENet.i.IsClient);
				if(ENet.i.IsClient){
					ENet.i.stop();
				}
			}));
			RegisterEvent("Patch Timer", new Func<float>(() => {
				return (float)(patchTime - System.DateTime.Now).TotalSeconds;
			}));
			RegisterEvent("RequestAllPlayerData", new System.Action(() => {
				if(EGame.i.getLocalPlayer() != null){
					StatsUIAPI.SendKitCount((int)EGame.i.getLocalPlayer().Stats.attributes[PlayerAttribute.Kits]);
					EGame.i.getLocalPlayer().Container.toolbar.RefreshSelected(EGame.i.getSettings().toolbarInInventory);
				}
				StatsUIAPI.SendAllCodexes();
				StatsUIAPI.SendAllAttributes();
				StatsUIAPI.SendAllUpgrades();
				StatsUIAPI.SendAllAmmo();
				StatsUIAPI.SendCryorods();
				StatsUIAPI.SendAllKnowledgeSetupInfos();
				StatsUIAPI.SendAllKnowledges();
				ItemClaimAPI.SendList();
				SendAllWindowPositions();
			}));
			RegisterEvent("DropItem", new Action<string>((itemSlotID) => {
				var slot = ItemSlot.GetSlot(itemSlotID);
				if(slot.Item.isEmpty()){
					return;
				}
				if(slot.SlotType == SlotType.Toolbar){
					if(!EGame.i.getSettings().toolbarInInventory){
						slot.Item.Empty (returnToInventory:true);
					}
					return;
				}
				if(slot.Item.getTangibleData().noDrop) {
					return;
				}
				Vector2 mousePosition = gc.system.WorldMousePosition;
				if(EGame.i.getLocalPlayer().EOSWorld != null) {
					// If it's a alternate world and it doesn't allow drop, return
					if(EGame.i.getLocalPlayer().EOSWorld is EdgeAlternateWorld && !(EGame.i.getLocalPlayer().EOSWorld as EdgeAlternateWorld).allowDropItems){
						return;
					}
					TerrainType mouseTile = EGame.i.getLocalPlayer().EOSWorld.GetForeground((int)mousePosition.x, (int)mousePosition.y);
					if(TileRules.IsVisible(mouseTile)) {
						return;
					}
				}
				PopupDialogUI.Open (new PopupDialog {
					title = "Drop item",
					body = "Are you sure you want to drop "+slot.Item.Name+" ("+slot.Item.Charges,
					buttons = new string[]{"Drop", "Cancel"},
					onDialogEvent = (int buttonIndex)=>{
						if(buttonIndex == 0){
							if(gc.net.IsClient){
								EGame.i.getLocalPlayer().Network.DropItem(mousePosition.x, mousePosition.y, slot.Item.Copy());
							}else{
								WorldItem.CreateWorldItem(mousePosition.x, mousePosition.y, EGame.i.getLocalPlayer().EOSWorld, slot.Item.Copy());
							}
							slot.Item.Empty(returnToInventory:true);
						}else{
							slot.RefreshIcon();
						}
					}
				});
			}));
			RegisterEvent("Inventory Max Size", new Func<int>(() => SlotInfo.inventorySlots.Length));
			RegisterEvent("Inventory Current Size", new Func<int>(() => EGame.i.getLocalPlayer() != null ? (int)EGame.i.getLocalPlayer().Stats.attributes[PlayerAttribute.InventorySize] : 0));
			RegisterEvent("SetHelmet", new System.Action(() => {
				if(EGame.i.getLocalPlayer() == null){
					return;
				}
				EGame.i.getLocalPlayer().SetHelmetVisible(!EGame.i.getLocalPlayer().showHelmet);
			}));
			RegisterEvent("ClaimItemRewards", new Action<int>((index) => {
				if(EGame.i.getLocalPlayer() == null){
					return;
				}
				EGame.i.getLocalPlayer().Container.ClaimAllRewards ();
			}));
			RegisterEvent("PlayVideo", new Action<string>((worldName) => {
				if(Application.isEditor){
					PopupDialogUI.QuickConfirm("error", "No video to play. Play from an app build to play videos", "OK", null);
					return;
				}
				string path = Application.dataPath;
				if(Application.platform == RuntimePlatform.OSXPlayer){
					path += "/Contents/Resources";
				}else if(Application.platform == RuntimePlatform.WindowsPlayer){
					path += "/Videos";
				}
				try{
					Process.Start(path+"/player.exe", "-videopath \""+(worldName ?? "").Replace("\"", "")+"\"");
					PopupDialogUI.QuickConfirm("ALERT", "Video played", "OK", null);
				}catch(Exception ex){
					UnityEngine.Debug.LogError("Error opening video: "+ex+" ... Run from .app does not work? try the test pc version instead for the time being to see the videos.");
				}
			}));
			RegisterEvent("SaveServer", new Action<string, string>((ip, servername) => {
				if(EGame.i == null || EGame.i.getSettings() == null || EGame.i.getSettings().serverSaves == null){
					return;
				}
				bool newServer = true;
				for(int i = 0; i < EGame.i.getSettings().serverSaves.Count; i++){
					if(EGame.i.getSettings().serverSaves[i].nickname == servername){
						EGame.i.getSettings().serverSaves[i].address = ip;
						newServer = false;
						break;
					}
				}
				if(newServer){
					var newSave = new ServerSave();
					newSave.address = ip;
					newSave.nickname = servername;
					EGame.i.getSettings().serverSaves.Add(newSave);
				}
				EGame.i.saveSettings();
			}));
			RegisterEvent("DiscardSave", new Action<string>((servername) => {
				if(EGame.i == null || EGame.i.getSettings() == null || EGame.i.getSettings().serverSaves == null){
					return;
				}
				List<ServerSave> removers = new List<ServerSave>();
				for(int i = 0; i < EGame.i.getSettings().serverSaves.Count; i++){
					if(EGame.i.getSettings().serverSaves[i].nickname == servername){
						removers.Add(EGame.i.getSettings().serverSaves[i]);
					}
				}
				for(int i = 0; i < removers.Count; i++){
					EGame.i.getSettings().serverSaves.Remove(removers[i]);
				}
				EGame.i.saveSettings();
			}));
			RegisterEvent("GetServerSaveList", new Func<ServerSave[]>(() => {
				if(EGame.i != null && EGame.i.getSettings().serverSaves != null){
					return EGame.i.getSettings().serverSaves.ToArray();
				}
				return null;
			}));
			RegisterEvent("QuitEditor", new System.Action(() => {
				#if UNITY_EDITOR
				UnityEditor.EditorApplication.isPlaying = false;
				#endif
			}));
			RegisterEvent("ResetEditor", new System.Action(() => {
				#if UNITY_EDITOR
				UnityEditor.EditorApplication.ExecuteMenuItem("Edit/Play");
				#endif
			}));
            RegisterEvent("UpdateQuestUIMessage", new Action<string>(OnQuestUIMessage));
			RegisterEvent("PauseGame", new System.Action(() => gc.system.SetPause(true)));
			RegisterEvent("UnpauseGame", new System.Action(() => gc.system.SetPause(false)));
			RegisterEvent("changeWindowPosition", new System.Action<string, string, string>((window, left, top) => {
				float xf = -1000f;
				float yf = -1000f;

				for(int i = 0; i < left.Length; i++){
					if(left[i] == 'p'){
						float.TryParse(left.Substring(0,i), out xf);
						break;
					}
				}
				for(int i = 0; i < top.Length; i++){
					if(top[i] == 'p'){
						float.TryParse(top.Substring(0,i), out yf);
						break;
					}
				}
				var settings = EGame.i.getSettings();
				switch(window){
					case "characterpanel":
						settings.uipos_characterpanel.x = (int)(xf*10);
						settings.uipos_characterpanel.y = (int)(yf*10);
					break;
					case "chest":
						settings.uipos_chest.x = (int)(xf*10);
						settings.uipos_chest.y = (int)(yf*10);
					break;
					case "codex":
						settings.uipos_codex.x = (int)(xf*10);
						settings.uipos_codex.y = (int)(yf*10);
					break;
					case "commandcenter":
						settings.uipos_commandcenter.x = (int)(xf*10);
						settings.uipos_commandcenter.y = (int)(yf*10);
					break;
					case "craft":
						settings.uipos_craft.x = (int)(xf*10);
						settings.uipos_craft.y = (int)(yf*10);
					break;
					case "craftresult":
						settings.uipos_craftresult.x = (int)(xf*10);
						settings.uipos_craftresult.y = (int)(yf*10);
					break;
					case "cryopod":
						settings.uipos_cryopod.x = (int)(xf*10);
						settings.uipos_cryopod.y = (int)(yf*10);
					break;
					case "knowledges":
						settings.uipos_knowledges.x = (int)(xf*10);
						settings.uipos_knowledges.y = (int)(yf*10);
					break;
					case "matrixprocessor":
						settings.uipos_matrixprocessor.x = (int)(xf*10);
						settings.uipos_matrixprocessor.y = (int)(yf*10);
					break;
					case "skiffpad":
						settings.uipos_skiffpad.x = (int)(xf*10);
						settings.uipos_skiffpad.y = (int)(yf*10);
					break;
					case "social":
						settings.uipos_social.x = (int)(xf*10);
						settings.uipos_social.y = (int)(yf*10);
					break;
					case "tasklog":
						settings.uipos_tasklog.x = (int)(xf*10);
						settings.uipos_tasklog.y = (int)(yf*10);
					break;
					case "teleporter":
						settings.uipos_teleporter.x = (int)(xf*10);
						settings.uipos_teleporter.y = (int)(yf*10);
					break;
				}
			}));

			WorldSaveUIAPI.Bind();
			AvatarSaveUIAPI.Bind();
			VehicleUIAPI.Bind();
			CraftUIAPI.Bind();
			StatsUIAPI.Bind();
			TaskUIAPI.Bind();
			StatusEffectUIAPI.Bind();
			BannerTextUIAPI.Bind();
			ItemSlot.Bind();
			ChestUIAPI.Bind();
			BurstTextUIAPI.Bind();
			PlaceableUIAPI.Bind();
			KeyMapper.Bind();
			PopupDialogUI.Bind();
			PIOSAPI.Bind();
			ConversationUIAPI.Bind();
			MapUIAPI.Bind();
			ItemClaimAPI.Bind();
			SocialUIAPI.Bind();
			PartyUIAPI.Bind();
			HackingGameUIAPI.Bind ();
		}
	}

	public static void SendAllWindowPositions(){
		var settings = EGame.i.getSettings();
		float left = settings.uipos_characterpanel.x/10f;
		float top = settings.uipos_characterpanel.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "characterpanel", left, top);
		}
		left = settings.uipos_chest.x/10f;
		top = settings.uipos_chest.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "chest", left, top);
		}
		left = settings.uipos_codex.x/10f;
		top = settings.uipos_codex.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "codex", left, top);
		}
		left = settings.uipos_commandcenter.x/10f;
		top = settings.uipos_commandcenter.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "commandcenter", left, top);
		}
		left = settings.uipos_craft.x/10f;
		top = settings.uipos_craft.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "craft", left, top);
		}
		left = settings.uipos_craftresult.x/10f;
		top = settings.uipos_craftresult.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "craftresult", left, top);
		}
		left = settings.uipos_cryopod.x/10f;
		top = settings.uipos_cryopod.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "cryopod", left, top);
		}
		left = settings.uipos_knowledges.x/10f;
		top = settings.uipos_knowledges.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "knowledges", left, top);
		}
		left = settings.uipos_matrixprocessor.x/10f;
		top = settings.uipos_matrixprocessor.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "matrixprocessor", left, top);
		}
		left = settings.uipos_skiffpad.x/10f;
		top = settings.uipos_skiffpad.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "skiffpad", left, top);
		}
		left = settings.uipos_social.x/10f;
		top = settings.uipos_social.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "social", left, top);
		}
		left = settings.uipos_tasklog.x/10f;
		top = settings.uipos_tasklog.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "tasklog", left, top);
		}
		left = settings.uipos_teleporter.x/10f;
		top = settings.uipos_teleporter.y/10f;
		if(left >= 0 && top >= 0){
			v.TriggerEvent("changeWindowPosition", "teleporter", left, top);
		}
	}


	public static void UpdateInventoryFull(bool full){
		ThreadEvents.Main (() => {
			if(v != null){
				v.TriggerEvent("Inventory Is Full", full);
			}
		});
	}
	public static void PopupVideo(string name){
		ThreadEvents.Main (()=>{
			if(v != null){
				v.TriggerEvent("changeFullVideo", name);
			}
		});
	}

	public static void Connected(){
		ThreadEvents.Main (() => {
			if(v != null){
				v.TriggerEvent("ConnectToServer");
			}
		});
	}

	public static void OnDraw(){
		if(EGame.i.getMainMenuWorld() != EGame.i.currentWorld){
			BurstTextUIAPI.UpdateBurstText ();		
		}
	}

	public static void OnUpdate() {
		var view = i.m_View.View;
		if(view != null){
			float x = UnityEngine.Input.mousePosition.x / i.m_View.Width;
			float y = 1.0f - (UnityEngine.Input.mousePosition.y / i.m_View.Height);
			
			x *= i.m_View.WidthToCamWidthRatio(i.m_View.GetComponent<UnityEngine.Camera>().pixelWidth);
			y = 1.0f - ((1.0f - y) * i.m_View.HeightToCamHeightRatio(i.m_View.GetComponent<UnityEngine.Camera>().pixelHeight));

			if((x >= 0.0f) && (x <= 1.0f) && (y >= 0.0f) && (y <= 1.0f)) {
				view.IssueMouseOnUIQuery(x, y);
				view.FetchMouseOnUIQuery();
			}
		}

		MapUIAPI.UpdateView ();
		
		if(EGame.i.getMainMenuWorld() != EGame.i.currentWorld){
			if(!IsTextFieldFocused()){
				if(EGame.i.keyMapper.IsPressed("Inventory") || EGame.i.keyMapper.IsPressed("InventoryAlt")){
					v.TriggerEvent("popupPanel", "inventory");
				}
				if(EGame.i.keyMapper.IsPressed("Cryopod")){
					v.TriggerEvent("popupPanel", "cryopod");
				}
				if(EGame.i.keyMapper.IsPressed("TaskLog")){
					v.TriggerEvent("popupPanel", "tasklog");
				}
				if(EGame.i.keyMapper.IsPressed("Social")){
					v.TriggerEvent("popupPanel", "social");
				}
				if(EGame.i.keyMapper.IsPressed("Knowledge")){
					v.TriggerEvent("popupPanel", "knowledge");
				}
				if(EGame.i.keyMapper.IsPressed("Skiff")){
					v.TriggerEvent("popupPanel", "skiffpad");
				}
				if(EGame.i.keyMapper.IsPressed("OptionMenu")){
					v.TriggerEvent("popupPanel", "optionmenu");
				}
				if(EGame.i.keyMapper.IsPressed("Optimizer")){
					// Only with a local player, where its world allows it; don't allow the player to open the optimizer while moving around
					if(EGame.i.getLocalPlayer() != null
						&& !(EGame.i.getLocalPlayer().currentWorld is EdgeAlternateWorld && !(EGame.i.getLocalPlayer().currentWorld as EdgeAlternateWorld).worldData.allowPIOS)
						&& EGame.i.getLocalPlayer().vel == Vector2.zero)
						v.TriggerEvent("popupPanel", "optimizer");
				}
				if(EGame.i.keyMapper.IsPressed("Help")){
					v.TriggerEvent("popupPanel", "codex");
				}
			}
		}else{
			if(EGame.i.keyMapper.IsPressed("OptionMenu")){
				v.TriggerEvent("popupPanel", "mainmenu");
			}
		}

		PIOSAPI.OnUpdate();
		StatsUIAPI.OnUpdate ();
		HackingGameUIAPI.OnUpdate ();
	}

	public static BoundEventHandle RegisterEvent(string evtName, Delegate action) {
		var handle = i.m_View.View.BindCall(evtName, action);
		i.boundHandles.Add (handle);
		return handle;
	}

	public static void UnregisterEvent(BoundEventHandle handle) {
		i.boundHandles.Remove (handle);
		i.m_View.View.UnbindCall(handle);
	}

 
	public static bool IsMouseInUI(){
		if(i == null || i.m_View == null || i.m_View.View == null){
			return false;
		}
		return i.m_View.View.IsMouseOnView();
	}

	public static string FocusType;
	public static string FocusID ;
	
	public static bool IsTextFieldFocused(){
		return FocusType == "text" || FocusType == "textarea" || FocusType == "select";
    }
    
	public static void UpdateBossBar(string name, int currentHealth, int maxHealth){
		ThreadEvents.Main (() => {
			v.TriggerEvent("bossbar.update", new BossBarInfo{name = name, currentHealth = currentHealth, maxHealth=maxHealth});
		});
	}
	public static void ClearBossBar(){
		ThreadEvents.Main (() => {
			v.TriggerEvent("bossbar.update", new BossBarInfo());
		});
	}

	public static void SendPlaceableMessage(Placeable placeable, params object[] message){
		if(v == null)
			return;
		int placeableID = EdgeWorld.GetPointHash((ushort)placeable.area[0].x, (ushort)placeable.area[0].y);
		ThreadEvents.Main(delegate{
			v.TriggerEvent("placeable.message", placeableID, message);
		});
	}

	public static void ChatPrint(string message){
		ThreadEvents.Main (()=>{
			v.TriggerEvent("ReceiveChatLine", message);
		});
	}

	public static Vector2 cameraOffset = Vector2.zero;

	public static void UpdateCamera(float left, float top){
		cameraOffset = new Vector2(left, top);
		ThreadEvents.Main (() => {
			v.TriggerEvent("fitToScreen", left, top);
		});
	}
		
	public static void SetupLocalInventory(PlayerEntity player){
		for(int i = 0; i < player.Container.inventory.Count; i++){
			if(i < SlotInfo.inventorySlots.Length){
				GameSlot slot = SlotInfo.inventorySlots[i];
				List<ItemSlot> itemSlots = ItemSlot.GetSlots(slot);
				if(itemSlots == null)
					continue;
				var item = player.Container.inventory[i];
				foreach(var itemSlot in itemSlots){
					itemSlot.sack = player.Container.inventory;
					itemSlot.SetItem(item);
				}
				
			}else
				break;
		}
	}

	public static void SendCurrentInventory(int amount){
		if(v != null){
			v.TriggerEvent("Inventory Current Size", amount);
		}
	}

	public static void OnLocalPlayerReady(PlayerEntity player){
		if(Environment.CommandLine.Contains ("-noui")) {
			return;
		}
		SocialUIAPI.AllPlayers ();
		SetupLocalInventory(player);
		player.Container.rewards.UpdateUI ();

		for(int i = 0; i < SlotInfo.gearSlots.Length; i++){
			GameSlot slot = SlotInfo.gearSlots[i];
			List<ItemSlot> itemSlots = ItemSlot.GetSlots(slot);
			if(itemSlots == null)
				continue;
			var item = player.Container.gear[i];
			foreach(var itemSlot in itemSlots){
				itemSlot.sack = player.Container.gear;
				itemSlot.SetItem(item);
			}
			
		}

		for(int i = 0; i < SlotInfo.toolbarSlots.Length; i++){
			GameSlot slot = SlotInfo.toolbarSlots[i];
			List<ItemSlot> itemSlots = ItemSlot.GetSlots(slot);
			if(itemSlots == null)
				continue;
			var item = player.Container.toolbar[i];
			foreach(var itemSlot in itemSlots){
				itemSlot.sack = player.Container.toolbar;
				itemSlot.SetItem(item);
				itemSlot.halfAlpha = item.Charges == 0;
				itemSlot.RefreshIcon();
			}
			player.Container.toolbar.ToolbarSettingsChanged (EGame.i.getSettings().toolbarInInventory);
		}

		for(int i = 0; i < SlotInfo.craftSlots.Length; i++){
			GameSlot slot = SlotInfo.craftSlots[i];
			List<ItemSlot> itemSlots = ItemSlot.GetSlots(slot);
			if(itemSlots == null)
				continue;
			var item = player.Container.craftHopper[i];
			foreach(var itemSlot in itemSlots){
				itemSlot.sack = player.Container.craftHopper;
				itemSlot.SetItem(item);
				itemSlot.validTransfer = CraftUIAPI.ValidateSlot;
			}
			
		}
		var trash = ItemSlot.GetSlots(GameSlot.Trash);
		if(trash != null){
			foreach(var itemSlot in trash){
				itemSlot.SetItem(player.trashItem);
			}
		}
		var statuses = player.statusEffects.getAllActiveEffects();
		foreach(var status in statuses){
			StatusEffectUIAPI.AddStatusEffect(status);
		}
		StatsUIAPI.SendHealthChange (player.health, player.maxHealth);
		StatsUIAPI.SendEnergyChange (player.energy, player.maxEnergy);
		StatsUIAPI.SendShieldChange (player.shield, player.maxShield);
		foreach(var quest in player.Stats.quests.activeQuests){
			TaskUIAPI.OnQuestEvent(QuestEventType.Added, quest);
		}
		var qliArr = player.Container.billboard.GetQuestListings();
		foreach(var qli in qliArr){
			TaskUIAPI.OnBillboardEvent(BillboardEvent.Added, qli);
		}
		// The handlers go on each local player once, however often the page initializes.
		bool wire = wiredPlayer != player;
		wiredPlayer = player;
		if(wire){
			player.Stats.attributes.onChanged += delegate(PlayerAttribute attribute, float oldValue, float newValue) {
				StatsUIAPI.SendAttrChange(attribute, player.Stats.attributes.Get(attribute));
			};
			player.Stats.research.onChange += delegate(KnowledgeCategory category, uint newXPAmount, bool rankChange) {
				StatsUIAPI.SendKnowledgeChange(category);
			};
			player.Stats.upgradeSet.onUpgrade += delegate(UpgradeSet upgrades, PlayerUpgrade changed) {
				StatsUIAPI.SendUpgradeChange(changed);
			};
			player.Container.ammoCache.onAmmoChange += delegate(AmmoType ammoType, int current, int max) {
				StatsUIAPI.SendAmmoChange(ammoType);
			};
			player.statusEffects.onStatusEffectUpdated += StatusEffectUIAPI.onStatusEffectUpdated;
		}

        if(!reloaded)
		    player.Container.toolbar.SetSelectedSlot(0);

		if(wire){
			player.Stats.quests.onQuestEvent += TaskUIAPI.OnQuestEvent;
			player.Stats.codex.onChange += StatsUIAPI.OnCodexChange;
		}

		player.Container.toolbar.RefreshSelected (true);

		if(reloaded){
			ThreadEvents.Main (()=>{
				v.TriggerEvent("ReloadWorld");
			});
		}
		ThreadEvents.Main (() => {
			v.TriggerEvent("RequestAllPlayerData");
		});
	}

	public static string HexConverter(Color32 c)
	{
		return "#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
	}
	static private void OnQuestUIMessage(string msg){
		if(EGame.i.getLocalPlayer() == null)
			return;
		var questEvent = QuestGameEvent.ActivatedEntity;
		switch(msg){
            case "characterpanel":
                questEvent = QuestGameEvent.UIOpenCharacter;
			break;
            case "crafting":
                questEvent = QuestGameEvent.UIOpenCrafting;
			break;
            case "billboard":
				questEvent = QuestGameEvent.UIOpenBuilboard;
			break;
            case "knowledges":
				questEvent = QuestGameEvent.UIOpenKnowledges;
			break;
            case "zoom":
				questEvent = QuestGameEvent.UIZoomChanged;
			break;
			default:
			break;
		}
		if(questEvent == QuestGameEvent.ActivatedEntity){
			return;
		}
		if(gc.net.IsClient){
			EGame.i.getLocalPlayer().Network.SendQuestUIEvent(questEvent);
		}else{
			EGame.i.getLocalPlayer().Stats.quests.SendGameEvent (questEvent);
		}
	}
    
	public static void CloseOptionsWhilePaused(){
		v.TriggerEvent("popupPanel", "optionmenu");
	}
}
