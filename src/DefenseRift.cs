/*
 * Runs a defense rift. On the server, OnCreate spawns the platform named in the rift's custom data
 * near the rift point and links it back to the rift, then listens to its entity events; if any
 * step fails, the rift is removed. Players found near the platform, or who activate it, get the
 * rift quest and regular goal updates. Players who stray beyond twice the range from both the rift
 * and the platform fail and are dropped. A murdered platform fails all quests; any other kill
 * completes them.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using Jurassic;

using f=CleverLocalize.Lookup;

[Factory( "Rifts", "Defense" )]
public class DefenseRift : RiftBehaviour
{
    private DefensePlatform platform;
    /// <summary>
    /// Set on the murdered event, so a later kill event completes nothing.
    /// </summary>
    private bool murdered = false;
	private Vector2 centerV2;

    public int finaleCreatures      = -1;

    /// <summary>
    /// Participants, filled by the periodic search and OnPlatformActivated and pruned in OnUpdate.
    /// </summary>
    private List<PlayerEntity> activePlayers = new List<PlayerEntity>();
	private Timer playerSearchTimer = new Timer(5);
    private Timer updateTimer       = new Timer(1);
    private string questGUID        = String.Empty;
    
	public override void OnCreate()
	{
        Debug.Log( f.S.A.get( "296A70F7" ) + this.rift.riftData.guid + f.S.A.get( "3B9FC0B0" ) +this.rift.Point.x + f.S.A.get( "298C1FA9" ) + this.rift.Point.y );
        this.rift.lockTiles = false;
        this.rift.ShowCircle = false;
        
		// Set before the client check, so clients also have the centre.
		centerV2.x = this.rift.Point.x;
		centerV2.y = this.rift.Point.y;


        if( gc.net.IsClient ) return;



        string platformGUID = string.Empty;
        if(this.rift.riftData.customData.getString(f.S.A.get( "B580A6C8" ), out platformGUID, string.Empty ))
        {
            // The platform is created 2.5 along x and 3.5 along y from the rift point.
            Creature creature = EGame.i.getCreatureFactory().Create( 
                EGame.i.getDatabase().getTangible<CreatureData>(platformGUID), this.rift.world, 
                this.rift.Point.x-2.5f, this.rift.Point.y-3.5f, false);
            
            // The rift removes itself if creation fails, if the creature is not a DefensePlatform,
            // or if no platform GUID is configured.
            if(creature == null)
            {
                this.rift.Remove(false);
                return;
            }
            
            platform = creature.script as DefensePlatform;
            
            if(platform == null)
            {
                this.rift.Remove(false);
                return;
            }

            // Must happen before the platform can be activated, since DefensePlatform.Start uses
            // it.
            platform.rift = this.rift;
            
            creature.onEntityEvent += defense_onEntityEvent;
        }
        else
        {
            this.rift.Remove(false);
        }

        this.rift.riftData.customData.getString(f.S.A.get( "A08400BB" ), out questGUID, f.S.A.get( "F9EC275B" ) );
    }
    /// <summary>
    /// The platform is killed along with the rift.
    /// </summary>
    public override void OnRemove()
    {
        base.OnRemove();
        if(this.platform != null)
        {
            platform.scriptedEntity.kill();
        }
    }

    bool defense_onEntityEvent( Entity entity, EntityEvent evt, object parameter )
    {
        if( gc.net.IsClient ) return true;

        if( evt == EntityEvent.murdered )
        {
            // Murder removes the rift with false and fails every participant's quest; an ordinary
            // kill completes them first and then removes the rift with true.
            this.rift.Remove(false);
            murdered = true;
            for( int i = 0; i < activePlayers.Count; i++ )
            {
                Quest quest = activePlayers[i].Stats.quests.GetActiveQuest( questGUID );
                if(quest != null)
                {
                    ((RiftQuest)quest.script).UpdateRiftState(this.rift, quest, QuestState.Failed);
                }
            }
        }
        else if( evt == EntityEvent.kill && !murdered)
        {
            for( int i = 0; i < activePlayers.Count; i++ )
            {
                Quest quest = activePlayers[i].Stats.quests.GetActiveQuest( questGUID );
                if(quest != null)
                {
                    ((RiftQuest)quest.script).UpdateRiftState(this.rift, quest, QuestState.Complete);
                }
            }
            this.rift.Remove(true);
        }

        return true;
    } 
 





	

	public override void OnUpdate()
    {
        base.OnUpdate();
        
        if( gc.net.IsClient ) return;

        // The server pass below runs at most once per updateTimer period.
        if(!updateTimer.expired()) return;
        updateTimer.reset();
		// The search needs its own timer to have expired and phase 2; the timer is reset only when
		// both hold, so it fires as soon as phase 2 begins.
		if(playerSearchTimer.expired()&&this.GetPhase()==2)
		{
			
	        playerSearchTimer.reset();
			

			// Buffer of 16; only the first count entries returned are read.
			Entity[] entities   = new Entity[16];
			var count           = this.rift.world.getEntitiesInRange( platform.scriptedEntity.pos, 
				this.rift.Range, null, ref entities );
			for (var i = 0; i < count; i++)
			{
				if( entities[i].entityTypeID == EntityType.Player )
				{
					var player = (PlayerEntity)entities[i];

					if(!activePlayers.Contains(player))
						activePlayers.Add( player );
				}
			}
		}
		// Removals are applied after the loop, so the index walk over activePlayers is not
		// disturbed.
		List<PlayerEntity>remove = new List<PlayerEntity>();
        for( int i = 0; i < activePlayers.Count; i++ )
        {
            Quest quest = activePlayers[i].Stats.quests.GetActiveQuest(questGUID);
			// A player is dropped only when farther than twice the range from both the centre and
			// the platform. With range 20, a player 45 from the centre but 30 from the platform
			// stays.
			if( Vector2.Distance( activePlayers[i].pos, centerV2 ) > this.rift.Range * 2 && Vector2.Distance( activePlayers[i].pos, platform.scriptedEntity.pos ) > this.rift.Range * 2 )
			{
				remove.Add(activePlayers[i]);
				// Quests already completed are not marked failed.
				if(quest != null && quest.State != QuestState.Complete)
				{
					((RiftQuest)quest.script).UpdateRiftState(this.rift, quest, QuestState.Failed);
				}
                continue;
			}
            // A missing quest is added and read back; if it still cannot be found, no goals are
            // updated.
            if(quest==null)
            {
                activePlayers[i].Stats.quests.AddQuest(questGUID,0);

                quest = activePlayers[i].Stats.quests.GetActiveQuest(questGUID);
            }

            if(quest!=null)
            {
                ((RiftQuest)quest.script).RiftSetup(this.rift, quest);
                ((RiftQuest)quest.script).UpdateRiftState(this.rift, quest, QuestState.Active);
                // Before phase 2, goal 0 shows one text and goal 1 is blank; from phase 2, goal 1
                // shows a label followed by rift.Time.
                if( this.rift.Phase < 2 )
                {
                    ((RiftQuest)quest.script).UpdateRiftGoal(this.rift, quest, 0, f.S.A.get( "68C52A7B" ), false );
                    ((RiftQuest)quest.script).UpdateRiftGoal(this.rift, quest, 1, String.Empty, false );
                }
                else
                {
                    ((RiftQuest)quest.script).UpdateRiftGoal(this.rift, quest, 0, f.S.A.get( "D740EB7C" ), false );
                    ((RiftQuest)quest.script).UpdateRiftGoal(this.rift, quest, 1, f.S.A.get( "2962C3AE" ) + this.rift.Time, false );
                }
            }
        }
		for(int i = 0; i < remove.Count; i++)
			activePlayers.Remove(remove[i]);
		
	}

	/// <summary>
	/// Called by DefensePlatform.OnActivated after its Start has already called rift.SetPhase(2).
	/// It registers the player and, below phase 2, sets phase 2 with the full max lifetime.
	/// </summary>
	public void OnPlatformActivated( PlayerEntity player )
	{
		// add that player
		if( !activePlayers.Contains(player) )
			activePlayers.Add(player);

		// ensure we're going
		if( this.GetPhase() < 2 )
		{
			//when you hit the platform, start (long enough to beat the waves, max time)
			this.rift.SetPhase(2);
			this.rift.SetTimeLeft( rift.riftData.maxLifetime );
		}
	}
}
