/*
 * Turns one player's keyboard, mouse and key-mapper input into actions each frame through Update,
 * while Lock, Unlock and IsLocked expose the flag that freezes control behind the loading screen.
 * On clients, Update first probes whether the area around the player is ready through GetChunk,
 * and locks or unlocks control as that changes. It then handles use and activation, zoom, tool
 * triggers with network button messages, toolbar and kit keys, platform drops, and finally
 * walking, jumping and the jetpack. Several early returns cut the frame short, so the order of
 * sections decides which input is still read while mounted, locked or typing.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonEOS;

public class PlayerControl
{
	/// <summary>
	/// Update's use check compares a squared distance with the literal 25, which is the square of
	/// this value.
	/// </summary>
	public const float MAX_ACTIVATE_DISTANCE = 5f;

	/// <summary>
	/// Set while the loading screen holds the player; Update then skips movement and tools and
	/// makes the player ignore physics.
	/// </summary>
	private bool locked;

	/// <summary>
	/// True from jetpack activation until Jump is no longer held, so DeactivatePack is called once
	/// per activation.
	/// </summary>
	private bool packActivated;

	/// <summary>
	/// Result of the latest probe in Update; true means at least one probed point is still treated
	/// as loading.
	/// </summary>
	private bool chunkLoading;

	private PlayerEntity player;

	/// <summary>
	/// Game time of the last PrimaryKit trigger; 0 means none yet and disables the 0.5 s debounce.
	/// </summary>
	private double lastTriggerTime;

	/// <summary>
	/// Whether Jump was held in the previous frame, used to cut a jump short when it is released.
	/// </summary>
	private bool wasJumping;

	private bool controllerAim;

	/// <summary>
	/// Seconds left in which a jump is still allowed after leaving the ground; refilled to 1 on
	/// each frame the player stands.
	/// </summary>
	private float remainingGraceJump;

	/// <summary>
	/// Starts true so the first failed requirement check shows the warning banner; after that the
	/// banner appears only on a change from met to unmet.
	/// </summary>
	private bool metRequirements = true;

	private Timer loadTimer = new Timer(1.0);

	/// <summary>
	/// Update uses its own player argument for most work, while GetChunk and Unlock use the player
	/// stored here.
	/// </summary>
	public PlayerControl(PlayerEntity player)
	{
		this.player = player;
	}

	public bool IsLocked()
	{
		return this.locked;
	}

	public void Lock()
	{
		this.locked = true;
	}

	public void Unlock()
	{
		// Clears velocity so motion from before the lock does not carry over once control resumes.
		this.player.vel = Vector2.zero;
		this.locked = false;
	}

	/// <summary>
	/// Returns true when the point is to be treated as still loading: always in world 1, and
	/// otherwise when no net chunk is found there or it is not ready. Points below coordinate 1 or
	/// past the world's size return false, so probes off the map never block the player.
	/// </summary>
	private bool GetChunk(float x, float y)
	{
		if (player.currentWorld.worldID == 1 || EGame.i.getCurrentWorld() == null || EGame.i.getCurrentWorld().worldID == 1) 
        {
			return true;
		}
		if (x < 1f || y < 1f) 
        {
			return false;
		}
		// Width and height are divided as integers before the float compare: with width 1000 the
		// limit is 15, so x = 970 (15.16) counts as outside.
		if (x / 64f > (float)(player.currentWorld.width / 64) || y / 64f > (float)(player.currentWorld.height / 64))
        {
			return false;
		}
		WorldNetChunk worldNetChunk = null;
		ENet.i.getWorldNetChunk(x, y, player.currentWorld.worldID, out worldNetChunk);
		return worldNetChunk == null || !worldNetChunk.chunkReady;
	}

	public void Update(PlayerEntity player, ref bool didJump)
	{
		// Readiness is checked only on clients. Up to nine points are probed, the player's
		// position and the eight around it 32 units away, stopping at the first one still loading.
		if (gc.net.IsClient) 
        {
			float checkDistance = 32f;
			this.chunkLoading = this.GetChunk(player.pos.x, player.pos.y);
			if (!this.chunkLoading) 
            {
				this.chunkLoading = this.GetChunk(player.pos.x + checkDistance, player.pos.y + checkDistance);
			}
			if (!this.chunkLoading) 
            {
				this.chunkLoading = this.GetChunk(player.pos.x + checkDistance, player.pos.y);
			}
			if (!this.chunkLoading) 
            {
				this.chunkLoading = this.GetChunk(player.pos.x, player.pos.y + checkDistance);
			}
			if (!this.chunkLoading)
            {
				this.chunkLoading = this.GetChunk(player.pos.x - checkDistance, player.pos.y + checkDistance);
			}
			if (!this.chunkLoading) 
            {
				this.chunkLoading = this.GetChunk(player.pos.x - checkDistance, player.pos.y);
			}
			if (!this.chunkLoading)
            {
				this.chunkLoading = this.GetChunk(player.pos.x, player.pos.y - checkDistance);
			}
			if (!this.chunkLoading) 
            {
				this.chunkLoading = this.GetChunk(player.pos.x - checkDistance, player.pos.y - checkDistance);
			}
			if (!this.chunkLoading) 
            {
				this.chunkLoading = this.GetChunk(player.pos.x + checkDistance, player.pos.y - checkDistance);
			}
			// Entering the loading state logs the lock, loading and chunk flags, opens the loading
			// screen and locks control.
			if (!this.IsLocked() && !LoadingUI.Loading && this.chunkLoading) 
            {
				Debug.Log(string.Concat(new object[]
				{
					"\u0001\u0011?\u0017\u0014\u0004\u0011+V9\v\u001c\u000b\u001b.V\u0004\u00175\r\u001d\u0015\u000e1\u0014QUV\u0005",
					this.IsLocked(),
					"\0013\u0010\u0013\r\u0017\u001b\u000b.\b\0V\u0006\u001c\u000e\u001c*W",
					LoadingUI.Loading,
					"\0013\u0010\u0013\r\u0017\u001b\u000b.V\u0007\u000b\u0011\u000b#W",
					this.chunkLoading,
					"\0013\0117\u000f\u0012\0173W7\t\0162"
				}));
				LoadingUI.Open();
				LoadingUI.InfoText = "\u0001\f\r\u0013\0117\u000f\u0012\0173\r\\V\0164\u000201)\u001b2U7\u000f\u0012\0179O\u0018\0302\u001b\0360\b-";
				this.Lock();
			}
			// Once every probe is ready, the screen closes and Unlock zeroes velocity.
			if (this.IsLocked() || LoadingUI.Loading) 
            {
				if (!this.chunkLoading) 
                {
					Debug.Log(string.Concat(new object[]
				    {
						"\u0001\u0011?\u0017\u0014\u0004\u0011+V9\v\u001c\u000b\u001b.V\u0004\u00175\r\u001d\u0015\u000e1\u0014QUV\u0005",
						this.IsLocked(),
						"\0013\u0010\u0013\r\u0017\u001b\u000b.\b\0V\u0006\u001c\u000e\u001c*W",
						LoadingUI.Loading,
						"\0013\u0010\u0013\r\u0017\u001b\u000b.V\u0007\u000b\u0011\u000b#W",
						this.chunkLoading,
						"\0013\u0004\u0014I\u001c\u0012-\fH\u0017\r3\u001d<-\u0003\u0007\u001c"
					}));
					LoadingUI.Close();
					this.Unlock();
				}
			}
			// In world 1 the flag stays forced on, and the loading screen is reopened whenever it
			// is not showing.
			if (EGame.i.currentWorld.worldID == 1)
            {
				this.chunkLoading = true;
				if (!LoadingUI.Loading && this.chunkLoading) 
                {
					LoadingUI.Open();
				}
			}
		}
		// Use fires on a right-button release or the Use key, and only while the cursor is outside
		// the UI.
		if (Input.GetMouseButtonUp(1) || EGame.i.keyMapper.IsPressed("Use"))
        {
			if (!UIManager.IsMouseInUI())
            {
				Vector2 targetPosition = player.GetTargetPosition();
				Vector2 offset = player.pos - targetPosition;
				// Since 25 is 5 squared, the target must be within 5 units. A selected EoSEntity
				// takes priority; otherwise the placeable on the target tile is activated, and
				// either action is sent over the network on clients.
				if (offset.sqrMagnitude < 25f) 
                {
					bool activated = false;
					if (player.Selector.selectedEntity != null && player.Selector.selectedEntity is EoSEntity)
					{                        
						EoSEntity eosEntity = (EoSEntity)player.Selector.selectedEntity;
						eosEntity.Activate(player);
						activated = true;
						if (gc.net.IsClient) 
						{
							player.Network.ActivateEntity(eosEntity);
						}
					}
					if (!activated) 
					{
						Placeable placeable = player.EOSWorld.placeableLayer.GetPlaceable(new Point((int)targetPosition.x, (int)targetPosition.y));						
						if (placeable != null) 
						{
							placeable.Activate(player);
							if (gc.net.IsClient) 
							{
								player.Network.ActivatePlaceable((ushort)targetPosition.x, (ushort)targetPosition.y);
							}
						}
					}
				}
                else if (player.Selector.selectedEntity != null)
				{
					// Out of range, a banner names the selected entity, or else the placeable
					// under the target if it could be activated.
					BannerTextUIAPI.AddCenterBannerText("Too far from " + player.Selector.selectedEntity.name + ".", "gui/icon_item_missing");
				}
                else
				{
					Placeable farPlaceable = player.EOSWorld.placeableLayer.GetPlaceable(new Point((int)targetPosition.x, (int)targetPosition.y));
					if (farPlaceable != null && farPlaceable.CanActivate())
					{
						BannerTextUIAPI.AddCenterBannerText("Too far from " + farPlaceable.data.name + ".", "gui/icon_item_missing");
					}
				}
			}
		}
		if (EGame.i.keyMapper.IsHeld("ZoomIn"))
        {
			// Zoom moves by tick times zoomSpeed / 5 for each frame the key is held, clamped to
			// 10..22; with tick 0.02 and zoomSpeed 5, each frame adds 0.02.
			gc.system.zoom = Mathf.Clamp(gc.system.zoom + gc.system.tick * EGame.i.getSettings().zoomSpeed / 5f, 10f, 22f);
			PIOSAPI.ClosePlaceablePIOS();
		}
		if (EGame.i.keyMapper.IsHeld("ZoomOut")) 
        {
			gc.system.zoom = Mathf.Clamp(gc.system.zoom - gc.system.tick * EGame.i.getSettings().zoomSpeed / 5f, 10f, 22f);
			PIOSAPI.ClosePlaceablePIOS();
		}
		// The returns below decide what else runs: passengers without tool use stop here, mounted
		// players hand control to the mount, and a locked or loading player is frozen by ignoring
		// physics.
		if (player.passengerIn != null && !player.allowTool) 
        {
			return;
		}
		if (player.mounted != null)
        {
			player.mounted.UpdateControls();
			return;
		}
		if (this.IsLocked() || LoadingUI.Loading) 
        {
			player.ignorePhysics = true;
			return;
		}
		// Physics is restored only when the player is not a passenger, which leaves any passenger
		// setting in place.
		if (player.passengerIn == null)
        {
			player.ignorePhysics = false;
		}
		Tool activeTool = player.Container.getActiveTool();
		if (!UIManager.IsMouseInUI()) 
        {
			if (activeTool != null) 
            {
				// Every meta stat the tool lists must be held by the container; the loop stops at
				// the first missing one.
				string[] metaStats = activeTool.GetMetaStats();
				bool hasRequirements = true;
				if (metaStats != null)
				{
					for (int i = 0; i < metaStats.Length; i++)
					{
						if (!player.Container.HasMetaStat(metaStats[i])) 
						{
							if (this.metRequirements) 
							{
								BannerTextUIAPI.AddWarningBannerText("You have not completed the colony requirements.");
							}
							hasRequirements = false;
							break;
						}
					}
				}
				this.metRequirements = hasRequirements;
				if (!this.metRequirements) 
                {
					// While requirements are unmet, a (false, false) button state is sent each
					// frame on clients and no trigger input is read.
					if (gc.net.IsClient) 
                    {
						player.Network.SendButtonState(false, false);
					}
				}
                else
				{
					// Trigger flags follow the held buttons. The network messages below fire on
					// edges, with the first argument true for the right/Use button and the second
					// true on release.
					player.LeftTriggerDown = (Input.GetMouseButton(0) || EGame.i.keyMapper.IsHeld("Swing"));
					player.RightTriggerDown = (Input.GetMouseButton(1) || EGame.i.keyMapper.IsHeld("Use"));
					if (Input.GetMouseButtonDown(0) || EGame.i.keyMapper.IsPressed("Swing")) 
					{
						activeTool.OnMouseDown();
						if (gc.net.IsClient) 
						{
							player.Network.SendButtonState(false, false);
						}
					}
					if (Input.GetMouseButtonDown(1) || EGame.i.keyMapper.IsPressed("Use")) 
					{
						if (gc.net.IsClient) 
						{
							player.Network.SendButtonState(true, false);
						}
					}
					if (Input.GetMouseButtonUp(0) || EGame.i.keyMapper.IsReleased("Swing")) 
					{
						activeTool.OnMouseUp();
						if (gc.net.IsClient) 
						{
							player.Network.SendButtonState(false, true);
						}
					}
					if (Input.GetMouseButtonUp(1) || EGame.i.keyMapper.IsReleased("Use")) 
					{
						if (gc.net.IsClient) 
						{
							player.Network.SendButtonState(true, true);
						}
					}
				}
			}
		}
        else
		{
			// With the cursor over the UI, any held trigger is released so the tool does not keep
			// firing; both triggers call OnMouseUp.
			if (player.LeftTriggerDown) 
			{
				player.LeftTriggerDown = false;
				if (activeTool != null) 
				{
					activeTool.OnMouseUp();
				}
				if (gc.net.IsClient) 
				{
					player.Network.SendButtonState(false, true);
				}
			}
			if (player.RightTriggerDown)
			{
				player.RightTriggerDown = false;
				if (activeTool != null) 
				{
					activeTool.OnMouseUp();
				}
				if (gc.net.IsClient) 
				{
					player.Network.SendButtonState(true, true);
				}
			}
		}
		if (player.passengerIn == null) 
        {
			// Holding this item zeroes velocity, turns off physics and lets W, A, S and D move the
			// player directly by 0.5 units per frame, or 5 with Left Shift. Smaller y is up, so W
			// subtracts.
			if (player.Container.GetHeldItem().TangibleGUID == "tan_voidboy")
            {
				player.vel = Vector2.zero;
				player.ignorePhysics = true;
			}
			// A focused text field ends the frame here, so typed keys do not move the player,
			// switch tools or trigger kits.
			if (UIManager.IsTextFieldFocused()) 
            {
				return;
			}
			if (player.Container.GetHeldItem().TangibleGUID == "tan_voidboy") 
            {
				if (Input.GetKey(KeyCode.W)) 
                {
					player.pos.y -= 0.5f * ((!Input.GetKey(KeyCode.LeftShift)) ? 1 : 10);
				}
				if (Input.GetKey(KeyCode.S)) 
                {
					player.pos.y += 0.5f * ((!Input.GetKey(KeyCode.LeftShift)) ? 1 : 10);
				}
				if (Input.GetKey(KeyCode.A)) 
                {
					player.pos.x -= 0.5f * ((!Input.GetKey(KeyCode.LeftShift)) ? 1 : 10);
				}
				if (Input.GetKey(KeyCode.D))
                {
					player.pos.x += 0.5f * ((!Input.GetKey(KeyCode.LeftShift)) ? 1 : 10);
				}
			}
		}
		if (EGame.i.keyMapper.IsReleased("PrimaryKit") && !UIManager.IsMouseInUI())
		{
			List<Placeable> occupying = player.occupyingPlaceables;
			// The list is locked while it is iterated. Once a placeable triggers, lastTriggerTime
			// is set, so later entries within 0.5 s are logged as ignored rather than triggered.
			lock (occupying) 
			{
				if (player.occupyingPlaceables.Count > 0)
                {
					for (int j = 0; j < player.occupyingPlaceables.Count; j++)
	                {
						Placeable occupyingPlaceable = player.occupyingPlaceables[j];
						if (this.lastTriggerTime != 0.0 && this.lastTriggerTime + 0.5 > gc.system.Time)
						{
							Debug.Log("\tIgnored trigger");
						}
	                    else if (occupyingPlaceable != null) 
	                    {
							this.lastTriggerTime = gc.system.Time;
							occupyingPlaceable.Trigger(player);
							if (gc.net.IsClient) 
	                        {
								// The placeable is identified on the network by the first tile of
								// its area, cast to ushort.
								player.Network.TriggerPlaceable((ushort)occupyingPlaceable.area[0].x, (ushort)occupyingPlaceable.area[0].y);
							}
						}
					}
				}
			}
		}
		if (EGame.i.keyMapper.IsReleased("NextTool") || (UnityEngine.Input.GetAxis("Mouse ScrollWheel") > 0f && !UIManager.IsMouseInUI())) 
        {
			// reverseToolbar swaps the shift direction. Scroll up and NextTool share one branch,
			// scroll down and PreviousTool the other, and the click sound plays only for the local
			// player.
			if (EGame.i.getSettings().reverseToolbar) 
            {
				player.Container.toolbar.ShiftRight();
			}
            else
			{
				player.Container.toolbar.ShiftLeft();
			}
			if (player == EGame.i.getLocalPlayer()) 
            {
				gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("sound_itemclick_02"), player.pos);
			}
		}
		if (EGame.i.keyMapper.IsReleased("PreviousTool") || (UnityEngine.Input.GetAxis("Mouse ScrollWheel") < 0f && !UIManager.IsMouseInUI()))
        {
			if (EGame.i.getSettings().reverseToolbar) 
            {
				player.Container.toolbar.ShiftLeft();
			}
            else
            {
				player.Container.toolbar.ShiftRight();
			}
			if (player == EGame.i.getLocalPlayer()) 
            {
				gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("sound_itemclick_02"), player.pos);
			}
		}
		// Each toolbar key selects the slot with its own index.
		for (int slot = 0; slot < KeyActions.ToolbarKeys.Length; slot++)
		{
			string toolbarGameKey = KeyActions.ToolbarKeys[slot];
			if (EGame.i.keyMapper.IsPressed(toolbarGameKey)) 
			{
				player.Container.toolbar.SetSelectedSlot(slot);
				if (player == EGame.i.getLocalPlayer()) 
				{
					gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("sound_itemclick_02"), player.pos);
				}
			}
		}
		for (int kit = 0; kit < KeyActions.ActionKeys.Length; kit++) 
		{
			if (EGame.i.keyMapper.IsPressed(KeyActions.ActionKeys[kit]))
			{
				// The kit index is sent to the network before the local action set triggers it.
				if (gc.net.IsClient) 
				{
					player.Network.ActivateKit(kit);
				}
				player.Container.actionSet.Trigger(kit);
			}
		}
		if (EGame.i.keyMapper.IsPressed("DebugEnable")) 
		{
			EGame.i.showBaseGrid = !EGame.i.showBaseGrid;
		}
		if (EGame.i.keyMapper.IsPressed("ReloadTools")) 
		{
			player.Reload();
		}
		// Dropping through needs all three tiles in the row below the feet, under the centre and
		// both edges, to be empty (0) or platforms; with pos.y 10 and size.y 2 that row is 12. The
		// 0.2 nudge moves the player down past the platform.
		if (EGame.i.keyMapper.IsReleased("DropThroughPlatform") && player.standing) 
		{
			TerrainType footCenter = player.EOSWorld.GetForeground((int)player.pos.x, Mathf.CeilToInt(player.pos.y + player.size.y));
			TerrainType footLeft = player.EOSWorld.GetForeground((int)(player.pos.x - player.size.x / 2f), Mathf.CeilToInt(player.pos.y + player.size.y));
			TerrainType footRight = player.EOSWorld.GetForeground((int)(player.pos.x + player.size.x / 2f), Mathf.CeilToInt(player.pos.y + player.size.y));
			bool canDropCenter = footCenter == 0 || TileRules.IsPlatform(footCenter);
			bool canDropLeft = footLeft == 0 || TileRules.IsPlatform(footLeft);
			bool canDropRight = footRight == 0 || TileRules.IsPlatform(footRight);
			if (canDropCenter && canDropLeft && canDropRight) 
			{
				player.OnJump();
				player.pos.y = player.pos.y + 0.2f;
			}
		}
		if (EGame.i.keyMapper.IsPressed("Retrieve")) 
        {
			Vector2 targetPosition = player.GetTargetPosition();
			Placeable placeable = player.EOSWorld.placeableLayer.GetPlaceable(new Point((int)targetPosition.x, (int)targetPosition.y));
			if (placeable != null)
			{
				player.PlaceableManpulator.TargetPlaceable(placeable);
			}
		}
		// The counter falls by the frame time and is refilled while standing, so a jump is still
		// allowed for up to one second after walking off an edge.
		this.remainingGraceJump -= Time.deltaTime;
		if (player.standing) 
        {
			this.remainingGraceJump = 1f;
		}
		// Movement input is ignored while the player is a passenger, being pulled by the grapple,
		// has movement controls disabled, or is in knockback.
		if (player.passengerIn == null && player.grappleState != GrapplingStates.Pulling && !player.ignoreMovementControls && player.knockBackDirection == Vector2.zero)
		{
			// Horizontal speed is set, not added, from the Speed attribute. The guards stop
			// walking past x 1 on the left and width - 2 on the right, and with no input the
			// player stops.
			if (EGame.i.keyMapper.IsHeld("Left") && player.pos.x > 1f) 
            {
				player.vel.x = -player.Stats.attributes[PlayerAttribute.Speed];
			}
            else if (EGame.i.keyMapper.IsHeld("Right") && player.pos.x < player.currentWorld.width - 2)
			{
				player.vel.x = player.Stats.attributes[PlayerAttribute.Speed];
			}
			else
			{
				player.vel.x = 0f;
			}
			// For one second after lastRemnantTime, remnant velocity is lerped toward zero with t
			// = elapsed / 9 (half a second in, it loses about 5.6% that frame) and added to vel.x.
			// Landing, or dropping below 0.5, clears it and resets maxVel.x to 10.
			if (gc.system.Time - player.lastRemnantTime < 1.0)
            {
				player.remnantVelocity = Vector2.Lerp(player.remnantVelocity, Vector2.zero, (float)((gc.system.Time - player.lastRemnantTime) / 9.0));
				player.vel.x = player.vel.x + player.remnantVelocity.x;
				if (player.standing || Mathf.Abs(player.remnantVelocity.x) < 0.5f) 
                {
					player.lastRemnantTime = 0.0;
					player.remnantVelocity = Vector2.zero;
					player.maxVel.x = 10f;
				}
			}
			if (EGame.i.keyMapper.IsPressed("Jump"))
            {
				// Negative y is upward. Jumping zeroes the grace time so it cannot be spent again
				// in the air.
				if (player.standing || this.remainingGraceJump > 0f) 
                {
					player.vel.y = -player.Stats.attributes[PlayerAttribute.Jump];
					player.OnJump();
					didJump = true;
					this.remainingGraceJump = 0f;
				}
			}
			// Releasing Jump while still rising halves the upward speed, so short presses give
			// shorter hops.
			if (this.wasJumping && EGame.i.keyMapper.IsReleased("Jump") && player.vel.y < 0f) 
            {
				player.vel.y = player.vel.y * 0.5f;
				didJump = false;
			}
			this.wasJumping = EGame.i.keyMapper.IsHeld("Jump");
			// A Jump press in the air that did not start a jump turns on the jetpack, if the world
			// allows jetpacks or is null and gear slot 0 holds something.
			if (!player.standing && !didJump && EGame.i.keyMapper.IsPressed("Jump")) 
            {
				if (player.EOSWorld == null || player.EOSWorld.allowJetpacks) 
				{
					if (!player.Container.gear[0].isEmpty())
					{
						player.Stats.ActivatePack();
						this.packActivated = true;
					}
				}
			}
            // The pack stays on only while Jump is held.
            if (this.packActivated && !EGame.i.keyMapper.IsHeld("Jump")) 
            {
				player.Stats.DeactivatePack();
				this.packActivated = false;
			}
			// Facing is kept when standing still and flips to the left while moving left.
			if (player.vel.x != 0f) 
            {
				player.flip = player.vel.x < 0f;
			}
		}
	}
}
