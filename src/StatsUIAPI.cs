/*
 * Bridges game state and the Coherent UI view: Bind registers the handlers the UI calls to pull
 * attributes, knowledge and upgrades or to spend science XP, and the many Send methods push
 * health, ammo, codex, research and other data out as named events. Most Send methods gather their
 * data on the calling thread and hand a closure to ThreadEvents.Main, so the TriggerEvent call
 * itself runs on the main thread. The last* fields are shared by the bar-update methods to drop
 * repeated values. OnUpdate only does work when called repeatedly; it fires the sundial event each
 * time its timer expires. GetKnowledgeInfo, GetUpgradeInfo and GetItemAndRecipeInfo build the
 * tooltip layouts that several of these payloads carry.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using UnityEngine;
using Coherent.UI.Binding;

public class StatsUIAPI
{
	/// <summary>
	/// Interval between sundial refreshes in OnUpdate; it is reset each time the event fires.
	/// </summary>
	static Timer dayNightTimer = new Timer(8.75);
	
	static int currentBlock = 0;
	
	/// <summary>
	/// Last values sent for each bar (exposure, shield, health, energy). Each Send*Change method
	/// compares and stores its pair inside the main-thread callback, so the check and the store run
	/// on one thread; the pair is stored even when nothing was sent.
	/// </summary>
	static float lastExposureCurrent = 0.0f;
	static float lastExposureMax = 0.0f;
	
	static float lastShieldCurrent = 0.0f;
	static float lastShieldMax = 0.0f;
	
	static float lastHealthCurrent = 0.0f;
	static float lastHealthMax = 0.0f;
	
	static float lastEnergyCurrent = 0.0f;
	static float lastEnergyMax = 0.0f;

	/// <summary>
	/// Categories, in display order, that SendAllKnowledgeSetupInfos sends to the research screen;
	/// a category not in this list is not sent by it.
	/// </summary>
	private static KnowledgeCategory[] orderedAndVisibleCategories = 
	{
		KnowledgeCategory.BaseConstruction,
		KnowledgeCategory.Consumables,
		KnowledgeCategory.Utilities,
		KnowledgeCategory.FighterArmor,
		KnowledgeCategory.ExplorerArmor,
		KnowledgeCategory.BuilderArmor,
		KnowledgeCategory.PhaseWeapons,
		KnowledgeCategory.ProjectileWeapons,
		KnowledgeCategory.EnergyWeapons,
		KnowledgeCategory.MeleeWeapons,
		KnowledgeCategory.Companions,
		KnowledgeCategory.Transportation,
		KnowledgeCategory.Research
	};
	
	public StatsUIAPI()
	{
	}
	
	/// <summary>
	/// Maps each UI event name to its handler; the three Func handlers return data for the request,
	/// while OnScienceSpend returns nothing.
	/// </summary>
	public static void Bind()
	{
		UIManager.RegisterEvent("onRequestAttribute", new Func<string, string>(OnRequestAttribute));
		UIManager.RegisterEvent("onRequestKnowledge", new Func<string, KnowledgeInfo>(OnRequestKnowledge));
		UIManager.RegisterEvent("onRequestUpgrade", new Func<string, UpgradeInfo>(OnRequestUpgrade));
		UIManager.RegisterEvent("onScienceSpend", new Action<string>(OnScienceSpend));
	}


	private static onCallback ahc;
	
	public static void OnUpdate()
	{
		// Nothing happens until the timer expires; with no overworld the timer is not reset and
		// stays expired, so the check repeats on the next call.
		if( dayNightTimer.expired() )
		{
			if( EGame.i.getOverworld() == null )
				return;
			
			dayNightTimer.reset();
			
			// Shifts the quarter-hour count by 24 and wraps it into 0 to 95. Example: quarter hour
			// 80 gives 104, minus 96 is 8; quarter hour 10 gives 34, unchanged.
			int q = EGame.i.getOverworld().getQuarterHour() + 24;
			
			if( q >= 96 ) q -= 96;

			UIManager.v.TriggerEvent("updateSundial", q );
		}
	}
	
	public static void OnKnowledgeUnlocked( KnowledgeCategory unlocked )
	{
		// Skips silently when there is no UI view or no local player; the category is sent as its
		// enum name.
		if( UIManager.v == null )
			return;
		
		if( EGame.i.getLocalPlayer() == null )
			return;
		
		ThreadEvents.Main(new onCallback(delegate {
			
			UIManager.v.TriggerEvent("unlockCategory", unlocked + "" );
			
		}));
	}
	
	private static UpgradeInfo OnRequestUpgrade(string arg1)
	{
		return default(UpgradeInfo);
	}
	
	/// <summary>
	/// Parses the name case-insensitively; an unknown name is logged and answered with a default
	/// KnowledgeInfo, so the exception never reaches the UI.
	/// </summary>
	private static KnowledgeInfo OnRequestKnowledge(string knowledgeName)
	{
		if (EGame.i.getLocalPlayer() == null)
		{
			Debug.LogError("no local player");
			return default(KnowledgeInfo);
		}
		KnowledgeCategory value = KnowledgeCategory.Count;
		try
		{
			value = (KnowledgeCategory)(byte)Enum.Parse(typeof(KnowledgeCategory), knowledgeName, true);
		}
		catch
		{
			Debug.Log("Exception: " + knowledgeName );
			return default(KnowledgeInfo);
		}
		return GetKnowledgeInfo(value);
	}

	/// <summary>
	/// Pushes the single page to the codex, then opens the codex book when page index 6 of that one
	/// lore entry arrives.
	/// </summary>
	public static void OnCodexChange ( LoreData data, int page )
	{
		AddCodex( data.guid, data.name, page, data.pages[page].title, data.pages[page].body );
		
		
		if( page == 6 && data.guid == "LORE_ALA_9001TE" )
			ShowCodexBook("LORE_ALA_9001TE");
		
	}
	
	/// <summary>
	/// Builds the progress bar for one category: lastXP is the current rank's requirement (0 when
	/// there is none), nextXP is the next rank's requirement, and markers place the ranks returned
	/// by GetMarkedBetweenRank along that span. The main tooltip describes the next rank and its
	/// schematics, or says MAXED OUT.
	/// </summary>
	private static KnowledgeInfo GetKnowledgeInfo(KnowledgeCategory category)
	{
		KnowledgeData currentRankData = null;
		KnowledgeData nextRankData = null;
		int currentRank = 0;
		EGame.i.getLocalPlayer().Stats.research.GetCurrentRankData(category, ref currentRank, ref currentRankData, ref nextRankData);
		int currentXP = (int)EGame.i.getLocalPlayer().Stats.research.GetXP(category);
		int lastXP = 0;
		int nextXP = 0;
		ElementLayout elementLayout = new ElementLayout();
		if (currentRankData != null)
		{
			lastXP = currentRankData.xpRequirement;
		}
		if (nextRankData != null)
		{
			nextXP = nextRankData.xpRequirement;
			elementLayout.AddParagraph("NEXT RANK >> " + nextRankData.name, "categoryTitle");
			elementLayout.AddParagraph("experience " + currentXP + " / " + nextRankData.xpRequirement, "medium");
			elementLayout.AddParagraph(nextRankData.desc, null);
			string[] schematicGUIDs = nextRankData.schematicGUIDs;
			for (int i = 0; i < schematicGUIDs.Length; i++)
			{
				string schematicGUID = schematicGUIDs[i];
				Item item = new Item
				{
					TangibleGUID = schematicGUID
				};
				TangibleData.AddItemTitle(elementLayout, item, true);
			}
		}
		else
		{
			// At max rank nextXP is set to the current XP, so the bar reads full and markers
			// measure against currentXP - lastXP; for example lastXP 1000 and currentXP 1200 give
			// a span of 200.
			nextXP = currentXP;
			elementLayout.AddParagraph("MAXED OUT", null);
		}
		List<KnowledgeData> markedRanks = EGame.i.getLocalPlayer().Stats.research.GetMarkedBetweenRank(category, currentRankData);
		KnowledgeMarkerInfo[] markers = new KnowledgeMarkerInfo[markedRanks.Count];
		for (int j = 0; j < markedRanks.Count; j++)
		{
			// A marker's position is (marker XP - lastXP) / (nextXP - lastXP). For example, with
			// lastXP 100, nextXP 300 and a marker at 200, that is 100 / 200 = 50%. If nextXP
			// equals lastXP the marker sits at the end.
			float xpSpan = nextXP - lastXP;
			float markerOffset = (float)markedRanks[j].xpRequirement - (float)lastXP;
			float markerFraction = xpSpan != 0f ? markerOffset / xpSpan : 1f;
			ElementLayout markerLayout = new ElementLayout();
			markerLayout.AddParagraph("RANK " + markedRanks[j].name, "categoryTitle");
			markerLayout.AddParagraph("experience " + currentXP + " / " + markedRanks[j].xpRequirement, "medium");
			markerLayout.AddParagraph(markedRanks[j].desc, null);
			string[] schematicGUIDs = markedRanks[j].schematicGUIDs;
			for (int i = 0; i < schematicGUIDs.Length; i++)
			{
				string schematicGUID = schematicGUIDs[i];
				Item item = new Item
				{
					TangibleGUID = schematicGUID
				};
				TangibleData.AddItemTitle(markerLayout, item, true);
			}
			markers[j] = new KnowledgeMarkerInfo
			{
				percentage = markerFraction * 100f,
				tooltip = markerLayout.GetInfoObject()
			};
		}
		// Reads the rank again with GetCurrentRank, replacing the value filled in by
		// GetCurrentRankData above; this is the rank sent to the UI.
		currentRank = EGame.i.getLocalPlayer().Stats.research.GetCurrentRank(category);
		return new KnowledgeInfo
		{
			category = category.ToString(),
			currentXP = currentXP,
			nextXP = nextXP,
			lastXP = lastXP,
			rank = currentRank,
			markers = markers,
			tooltip = elementLayout.GetInfoObject()
		};
	}

	/// <summary>
	/// Returns one tooltip per level index 0 to MaxLevel - 1, whatever the player's current level,
	/// so the UI can describe every level; current comes from the player's UpgradeSet. With no
	/// local player it returns the default value.
	/// </summary>
	public static UpgradeInfo GetUpgradeInfo(PlayerUpgrade upgrade)
	{
		if (EGame.i.getLocalPlayer() == null)
		{
			return default(UpgradeInfo);
		}
		UpgradeSet upgradeSet = EGame.i.getLocalPlayer().Stats.upgradeSet;
		int currentLevel = upgradeSet.GetUpgrade(upgrade);
		ElementLayoutInfo[] tooltips = new ElementLayoutInfo[UpgradeSet.MaxLevel];
		for (int i = 0; i < tooltips.Length; i++)
		{
			ElementLayout elementLayout = new ElementLayout();
			UpgradeData upgradeData = UpgradeSet.GetUpgradeData(upgrade, i);
			elementLayout.AddParagraph(upgradeData.desc, null);
			PlayerAttributes attributes = upgradeData.attributes;
			// Only attributes with a nonzero value in this level's data are listed; the byte cast
			// walks them by underlying value 0 to COUNT - 1.
			for (int j = 0; j < PlayerAttributes.COUNT; j++)
			{
				PlayerAttribute attribute = (PlayerAttribute)(byte)j;
				if (attributes[attribute] != 0f)
				{
					elementLayout.AddAttribute(PlayerAttributes.attributeName[j] + string.Empty, attributes.Get(attribute), null);
				}
			}
			// Gift items are optional; a null gifts array adds nothing.
			if (upgradeData.gifts != null)
			{
				string[] gifts = upgradeData.gifts;
				for (int k = 0; k < gifts.Length; k++)
				{
					string tangibleGUID = gifts[k];
					Item item = new Item();
					item.TangibleGUID = tangibleGUID;
					elementLayout.AddItemTitle(item, true, false);
				}
			}
			tooltips[i] = elementLayout.GetInfoObject();
		}
		return new UpgradeInfo
		{
			upgrade = upgrade.ToString(),
			current = currentLevel,
			max = UpgradeSet.MaxLevel,
			tooltips = tooltips
		};
	}

	/// <summary>
	/// Answers with a single space, not null or an empty string, when there is no player or the
	/// name does not parse; otherwise it returns the attribute's string form from
	/// Stats.attributes.Get.
	/// </summary>
	private static string OnRequestAttribute(string attrName)
	{
		if (EGame.i.getLocalPlayer() == null)
		{
			Debug.LogError("no local player");
			return " ";
		}
		PlayerAttribute value = PlayerAttribute.Count;
		try
		{
			value = (PlayerAttribute)(byte)Enum.Parse(typeof(PlayerAttribute), attrName, true);
		}
		catch
		{
			Debug.LogError("Python: cannot parse " + attrName);
			return " ";
		}
		string result = EGame.i.getLocalPlayer().Stats.attributes.Get(value);
		return result;
	}

	public static void SendAllKnowledges()
	{
		// Sends the categories whose underlying values are 0 to 13.
		KnowledgeCategory[] array = new KnowledgeCategory[14];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (KnowledgeCategory)(byte)i;
		}
		SendKnowledgesChange(array);
	}
	
	/// <summary>
	/// Builds every info on the calling thread and sends the whole array as one updateKnowledges
	/// event; SendKnowledgeChange below instead builds its single info inside the main-thread
	/// callback.
	/// </summary>
	public static void SendKnowledgesChange(KnowledgeCategory[] categories)
	{
		KnowledgeInfo[] infos = new KnowledgeInfo[categories.Length];
		for (int i = 0; i < categories.Length; i++)
		{
			infos[i] = GetKnowledgeInfo(categories[i]);
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateKnowledges", infos);
		}));
	}
	public static void SendKnowledgeChange(KnowledgeCategory category)
	{
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateKnowledges", GetKnowledgeInfo(category));
		}));
	}
	
	/// <summary>
	/// Sends the research-screen layout: one entry per rank of each category in
	/// orderedAndVisibleCategories, in that order, holding the 1-based rank (ki + 1), the
	/// category's unlocked flag, and the item slots and schematic GUIDs of that rank.
	/// </summary>
	public static void SendAllKnowledgeSetupInfos()
	{
		var ksetups = new List<KnowledgeSetupInfo>();
		
		for( int i = 0; i < orderedAndVisibleCategories.Length; i++ )
		{
			var dataList = Research.sortedKnowledgeData[(int) (byte) orderedAndVisibleCategories[i] ];
			var itemslots = new List<ItemSlotInfo>();
			var schematics = new List<string>();
			
			for( int ki = 0; ki < dataList.Count; ki++ )
			{
				// The two lists are reused for every rank; clearing them here and copying them
				// with ToArray below gives each entry its own arrays.
				itemslots.Clear();
				schematics.Clear();
				
				for( int j = 0; j < dataList[ki].schematicGUIDs.Length; j++)
				{
					var sd = EGame.i.getDatabase().getTangible<SchematicData>( dataList[ki].schematicGUIDs[j] );
					
					// Schematic GUIDs not found in the database are skipped, so itemSlotList and
					// schemGUIDList can be shorter than schematicGUIDs but stay index-aligned with
					// each other.
					if( sd != null )
					{
						var it = new Item { TangibleGUID = sd.result };
						if( it != null )
						{
							itemslots.Add( GetItemAndRecipeInfo(it, sd, true ));
							schematics.Add( sd.guid );
						}
					}
				}
				
				
				ksetups.Add(new KnowledgeSetupInfo() {
					category = orderedAndVisibleCategories[i].ToString(),
					rank = ki + 1,
					unlocked = EGame.i.getLocalPlayer().Stats.research.UnlockedKnowledges[(int) (byte)orderedAndVisibleCategories[i]],
					unlockedCategory = dataList[ki].unlockedCategory + "",
					name = dataList[ki].name,
					iconPath = dataList[ki].icon,
					itemSlotList = itemslots.ToArray(),
					schemGUIDList = schematics.ToArray()
				});
			}
		}
		
		ThreadEvents.Main(new onCallback(delegate
		{
			KnowledgeSetupInfo[] array = ksetups.ToArray();
			UIManager.v.TriggerEvent("setupResearch", array);
		}));
	}
	
	public static void SendAllUpgrades()
	{
		// Sends every upgrade by underlying value 0 to UpgradeCount - 1.
		PlayerUpgrade[] array = new PlayerUpgrade[UpgradeSet.UpgradeCount];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (PlayerUpgrade)i;
		}
		SendUpgradesChange(array);
	}
	public static void SendUpgradesChange(PlayerUpgrade[] upgrades)
	{
		UpgradeInfo[] infos = new UpgradeInfo[upgrades.Length];
		for (int i = 0; i < infos.Length; i++)
		{
			infos[i] = GetUpgradeInfo(upgrades[i]);
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateUpgrades", infos);
		}));
	}
	public static void SendUpgradeChange(PlayerUpgrade upgrade)
	{
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateUpgrades", GetUpgradeInfo(upgrade));
		}));
	}
	/// <summary>
	/// Reads every attribute name and value on the calling thread, then on the main thread sends
	/// them as two parallel arrays and pushes the inventory size, truncated to int.
	/// </summary>
	public static void SendAllAttributes()
	{
		if (UIManager.v == null)
		{
			return;
		}
		string[] attrNames = new string[PlayerAttributes.COUNT];
		string[] newValues = new string[PlayerAttributes.COUNT];
		for (int i = 0; i < PlayerAttributes.COUNT; i++)
		{
			attrNames[i] = ((PlayerAttribute)(byte)i).ToString();
			newValues[i] = EGame.i.getLocalPlayer().Stats.attributes.Get((PlayerAttribute)(byte)i);
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateAttributes", attrNames, newValues);
			UIManager.SendCurrentInventory((int)EGame.i.getLocalPlayer().Stats.attributes[PlayerAttribute.InventorySize]);
		}));
	}
	/// <summary>
	/// attrs and newValues go out as parallel arrays, so the caller must keep them the same length
	/// and order.
	/// </summary>
	public static void SendAttributes(PlayerAttribute[] attrs, string[] newValues)
	{
		if (UIManager.v == null)
		{
			return;
		}
		string[] attrNames = new string[attrs.Length];
		for (int i = 0; i < attrNames.Length; i++)
		{
			attrNames[i] = attrs[i].ToString();
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateAttributes", attrNames, newValues);
		}));
	}
	/// <summary>
	/// Single-attribute form of updateAttributes: the name and value are sent as scalars instead of
	/// arrays.
	/// </summary>
	public static void SendAttrChange(PlayerAttribute attr, string newValue)
	{
		if (UIManager.v == null)
		{
			return;
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateAttributes", attr + string.Empty, newValue);
		}));
	}
	/// <summary>
	/// The ints are compared with the float fields, and an update goes out only when current or max
	/// changed since the last call; because the fields start at 0, a first call with 0 and 0 sends
	/// nothing.
	/// </summary>
	public static void SendHealthChange( int currentHealth, int maxHealth)
	{
		if (UIManager.v == null)
		{
			return;
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			if( currentHealth != lastHealthCurrent || maxHealth != lastHealthMax )
			UIManager.v.TriggerEvent("updateHealth", currentHealth, maxHealth);
			
			lastHealthCurrent = currentHealth;
			lastHealthMax = maxHealth;
		}));
	}
	public static void SendEnergyChange(int currentEnergy, int maxEnergy)
	{
		if (UIManager.v == null)
		{
			return;
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			if( currentEnergy != lastEnergyCurrent || maxEnergy != lastEnergyMax )
			UIManager.v.TriggerEvent("updateEnergy", currentEnergy, maxEnergy);
			
			lastEnergyCurrent = currentEnergy;
			lastEnergyMax = maxEnergy;
		}));
	}
	public static void SendShieldChange(int currentShield, int maxShield)
	{
		if (UIManager.v == null)
		{
			return;
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			
			if( currentShield != lastShieldCurrent || maxShield != lastShieldMax )
			UIManager.v.TriggerEvent("updateShield", currentShield, maxShield);
			
			lastShieldCurrent = currentShield;
			lastShieldMax = maxShield;
			
		}));
	}
	/// <summary>
	/// Same repeat check as health, but exposure is a float, so any change, however small, sends an
	/// update.
	/// </summary>
	public static void SendExposureChange(float currentExposure, float maxExposure)
	{
		if (UIManager.v == null)
		{
			return;
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			
			if( currentExposure != lastExposureCurrent || maxExposure != lastExposureMax )
			UIManager.v.TriggerEvent("updateExposure", currentExposure, maxExposure);
			
			lastExposureCurrent = currentExposure;
			lastExposureMax = maxExposure;
			
		}));
	}
	/// <summary>
	/// Flattens every saved codex page into five parallel arrays, one element per page. Example: a
	/// lore with saved pages 0 and 2 adds two elements, both carrying its GUID and name. A page
	/// index at or past the lore's page count is skipped.
	/// </summary>
	public static void SendAllCodexes()
	{
		PlayerEntity player = EGame.i.getLocalPlayer();
		
		List<string> bookGUID = new List<string>();
		List<string> bookTitle = new List<string>();
		List<int> page = new List<int>(); 
		List<string> pageTitle = new List<string> ();
		List<string> pageBody = new List<string>();
		
		foreach (LoreSave lore in player.Stats.codex.lores)
		{
			LoreData loreDatabase = EGame.i.getDatabase().getTangible<LoreData>(lore.guid);
			
			foreach (byte b in lore.pages)
			{
				if (b < 0 || (int) b >= loreDatabase.pages.Length)
					continue;
				
				bookGUID.Add( lore.guid );
				bookTitle.Add( loreDatabase.name );
				page.Add( b );
				pageTitle.Add( loreDatabase.pages[b].title );
				pageBody.Add( loreDatabase.pages[b].body );
			}
		}
		
		AddCodexes( bookGUID.ToArray(), bookTitle.ToArray(), page.ToArray(), pageTitle.ToArray(), pageBody.ToArray() );
	}
	/// <summary>
	/// Same updateCodex event as AddCodex, with arrays in place of single values; the five arrays
	/// must line up by index.
	/// </summary>
	public static void AddCodexes( string[] bookGUID, string[] bookTitle, int[] page, string[] pageTitle, string[] pageBody )
	{
		ThreadEvents.Main(new onCallback(delegate {
			UIManager.v.TriggerEvent( "updateCodex",
				bookGUID,
				bookTitle,
				page,
				pageTitle,
				pageBody
			);
		}));
	}
	public static void AddCodex( string bookGUID, string bookTitle, int page, string pageTitle, string pageBody )
	{
		ThreadEvents.Main(new onCallback(delegate {
			UIManager.v.TriggerEvent( "updateCodex",
				bookGUID,
				bookTitle,
				page,
				pageTitle,
				pageBody
			);
		}));
	}
	/// <summary>
	/// Walks the ammo types by underlying value 0 to 5; each one gets its current and max counts
	/// and a tooltip built from a one-charge sample item.
	/// </summary>
	public static void SendAllAmmo()
	{
		if (EGame.i.getLocalPlayer() == null)
		{
			return;
		}
		AmmoCache ammoCache = EGame.i.getLocalPlayer().Container.ammoCache;
		string[] ammoTypes = new string[6];
		int[] current = new int[6];
		int[] max = new int[6];
		ElementLayoutInfo[] layouts = new ElementLayoutInfo[6];
		for (int i = 0; i < 6; i++)
		{
			AmmoType ammoType = (AmmoType)(byte)i;
			ammoTypes[i] = ammoType.ToString();
			current[i] = ammoCache.GetAmmoCurrent(ammoType);
			max[i] = ammoCache.GetAmmoMax(ammoType);
			Item item = new Item();
			switch (ammoType)
			{
			case AmmoType.Bullet:
				item.Set(new Item
				{
					TangibleGUID = "WEPA_33242CB4626A4C",
					Charges = 1
				}, false);
				break;
			case AmmoType.Canister:
				item.Set(new Item
				{
					TangibleGUID = "CHEM_C9C107181A47C1CF",
					Charges = 1
				},false);
				break;
			case AmmoType.ECell:
				item.Set(new Item
				{
					TangibleGUID = "WEPA_25E71BA8126219E",
					Charges = 1
				},false);
				break;
			case AmmoType.Rocket:
				item.Set(new Item
				{
					TangibleGUID = "CHEM_5BE8394AD1B2A9C6",
					Charges = 1
				}, false);
				break;
			case AmmoType.Shell:
				item.Set(new Item
				{
					TangibleGUID = "WEPA_BD1FB93AE5A16735",
					Charges = 1
				}, false);
				break;
			case AmmoType.Phase:
				item.Set(new Item
				{
					TangibleGUID = "WEPA_33242CB4626A4C",
					Charges = 1
				}, false);
				break;
			}
			// A type with no matching case keeps the empty Item for its tooltip.
			layouts[i] = TangibleData.GetToolTip(item, true).GetInfoObject();
		}
		SendAmmoChanges(ammoTypes, current, max, layouts);
	}
	public static void SendAmmoChanges(string[] ammoTypes, int[] current, int[] max, ElementLayoutInfo[] layouts)
	{
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateAmmo",
				ammoTypes,
				current,
				max,
				layouts
			);
		}));
	}
	/// <summary>
	/// Unlike SendAllAmmo, the counts are read inside the callback, so they reflect the cache when
	/// the main thread runs it; the layout slot is sent as an empty string.
	/// </summary>
	public static void SendAmmoChange(AmmoType ammoType)
	{
		if (EGame.i.getLocalPlayer() == null)
		{
			return;
		}
		AmmoCache ammoCache = EGame.i.getLocalPlayer().Container.ammoCache;
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateAmmo",
				ammoType + string.Empty,
				ammoCache.GetAmmoCurrent(ammoType),
				ammoCache.GetAmmoMax(ammoType),
				string.Empty
			);
		}));
	}

	public static void SendClipChange(AmmoType ammoType, int clipCurrent, int clipMax)
	{
		// AmmoType.Count marks a weapon with no clip: the UI gets "none" and four zeros, and no
		// player is needed for this branch.
		if ( ammoType == AmmoType.Count )
		{
			//no clip
			ThreadEvents.Main(new onCallback(delegate
			{
				UIManager.v.TriggerEvent("updateClip",
					"none",
					0,
					0,
					0,
					0
				);
			}));
		}
		else
		{
			if (EGame.i.getLocalPlayer() == null)
			{
				return;
			}
			AmmoCache ammoCache = EGame.i.getLocalPlayer().Container.ammoCache;
			ThreadEvents.Main(new onCallback(delegate
			{
				// Sends the clip counts, then the reserve current and max for the same ammo type.
				UIManager.v.TriggerEvent("updateClip",
					ammoType + string.Empty,
					clipCurrent,
					clipMax,
					ammoCache.GetAmmoCurrent(ammoType),
					ammoCache.GetAmmoMax(ammoType)
				);
			}));
		}
	}
	public static void SendCryorods()
	{
		if (EGame.i.getLocalPlayer() == null)
		{
			return;
		}
		// Uses the player's bound pod, and falls back to the master pod when that lookup returns
		// null.
		Cryopod cryopod = EGame.i.GetPod(EGame.i.getLocalPlayer().boundPod);
		if (cryopod == null)
		{
			cryopod = EGame.i.GetMasterPod();
		}
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateCryorods", cryopod.Rods);
		}));
	}
	public static void SendKitCount(int kits)
	{
		ThreadEvents.Main(new onCallback(delegate
		{
			Debug.Log( "KITS = " + kits );
			UIManager.v.TriggerEvent("updateKits", kits);
		}));
	}
	/// <summary>
	/// Hides the HUD for the codex, then selects the book; both events go out in that order within
	/// one callback.
	/// </summary>
	public static void ShowCodexBook( string book )
	{
		Debug.Log( "SHOW CODEX: " + book );
		
		ThreadEvents.Main(new onCallback(delegate
		{			
			UIManager.v.TriggerEvent( "deactivateHud", "codex" );
			UIManager.v.TriggerEvent( "codexSelect", book );
			
		}));
	}
	/// <summary>
	/// Parses the category case-sensitively, with no fallback. When the player has science XP, it
	/// offers to spend whichever is smaller of available and needed: with 500 available and 200
	/// needed it spends 200, and with 150 available it spends all 150. The amount is fixed when the
	/// dialog opens.
	/// </summary>
	public static void OnScienceSpend(string category)
	{
		KnowledgeCategory knowledgeCat = (KnowledgeCategory)(byte) Enum.Parse (typeof(KnowledgeCategory), category);
		
		if (EGame.i.getLocalPlayer().Stats.attributes[PlayerAttribute.ScienceXP] > 0.0f)
		{
			int scienceXP = (int) EGame.i.getLocalPlayer().Stats.attributes[PlayerAttribute.ScienceXP];
			int neededXP = EGame.i.getLocalPlayer().Stats.research.GetNextRankXPRequired(knowledgeCat);
			int spendXP = scienceXP;
			if (neededXP < scienceXP)
			{
				spendXP = neededXP;
			}
			PopupDialogUI.Open(new PopupDialog
			{
				title = "Spend SciXP?",
				body = "Spend " + spendXP + " science XP to upgrade " + category + " to next knowledge level?",
				buttons = new string[]
				{
					"Yes",
					"No"
				},
				onDialogEvent = delegate(int buttonIndex)
				{
					// Button 0 is Yes. The achievement stat advances only when the rank cost was
					// below the available XP.
					if (buttonIndex == 0)
					{
						if (neededXP < scienceXP)
						{
							SteamAPI.CSteamAchievements_ProgressStat("a_science1");
						}
						EGame.i.getLocalPlayer().Stats.ConsumeScienceXP(spendXP);
						// A client sends the XP through the network layer; otherwise the XP is
						// added to research locally.
						if (gc.net.IsClient)
						{
							EGame.i.getLocalPlayer().Network.AddResearchXP(knowledgeCat, (uint)spendXP);
						}
						else
						{
							EGame.i.getLocalPlayer().Stats.research.AddXP(knowledgeCat, (uint)spendXP, true, null);
						}
					}
				}
			});
		}
	}
	public static void SendTutorialHelp(float offsetX, float offsetY, string helpText)
	{
		ThreadEvents.Main(new onCallback(delegate
		{
			UIManager.v.TriggerEvent("updateHelp",
				offsetX,
				offsetY,
				helpText
			);
		}));
	}
	/// <summary>
	/// Builds an item slot for a schematic: the item's own tooltip, retitled for reforge
	/// schematics, followed by a "requires:" heading and one line per requirement written as amount
	/// then type.
	/// </summary>
	public static ItemSlotInfo GetItemAndRecipeInfo( Item item, SchematicData schemData, bool addIcon = false )
	{
		ElementLayout tt = TangibleData.GetToolTip( item, addIcon );
		
		if( schemData.isReforge )
			tt.OverrideItemTitle("Upgrade "+item.Name,"MINI");
		
		tt.AddParagraph("requires:","medium");
		
		for (int k = 0; k < schemData.requirements.Length; k++)
		{
			tt.AddParagraph(schemData.requirements[k].amount + " " + schemData.requirements[k].type, "medium");
		}
		
		TangibleData td = item.getTangibleData( );
		
		// The target lines apply only when the item's own tangible data is a schematic with a
		// nonempty targetClass; the class "hack" gets a fixed line instead of its name.
		if( td != null )
		{
			if( td.type == "schematic" )
			{
				string target = td.GetCustomString( "targetClass" );
				int targetUpgradeSlot = td.GetCustomInt( "targetUpgradeSlot" );
				int iso = td.GetCustomInt( "iso" );
				
				if( target != "" )
				{
					if( target == "hack")
						tt.AddParagraph("Apply Custom VCH", "medium");
					else
						tt.AddParagraph("Target: " + target, "medium");
					
					// The sum only gates the block; the slot and isolation lines each still need
					// their own value to be positive.
					if( targetUpgradeSlot + iso > 0 )
					{
						if( targetUpgradeSlot > 0 )
							tt.AddParagraph("Upgrade Slot", "medium" );
						if( iso > 0 )
							tt.AddParagraph("Isolation", "medium" );
					}
				}
			}
		}
		
		return new ItemSlotInfo()
		{
			icon = TangibleData.GetItemIconInfo( item ),
			tooltip = tt.GetInfoObject()
		};
	}
}
