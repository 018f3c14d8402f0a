/*
 * Runs a quest that counts creatures of the goal types around the quest owner and completes once
 * the area stays empty of them. GoalSetup fills parallel arrays (names, guids, required and found
 * counts) from the quest goals. On the host, OnUpdate spawns the required creatures once, then on
 * each one-second tick rescans, sends the per-goal counts to clients, ticks down any time limit,
 * refreshes the goal text and checks for completion. Clients do no scanning: they rebuild the
 * arrays in GoalSetup and take their counts from OnReceiveMessage.
 */
using UnityEngine;
using System.IO;

[FactoryAttribute("Quests", "ClearAreaQuest")]
public class ClearAreaQuest : QuestScript
{
    string[] targetNames;
    string[] targetGUIDs;
    int[] required;

    int[] foundTargets;
    /// <summary>
    /// Seconds left on the time limit. It is -1 until GoalSetup sets it, and -100 means the quest
    /// has no limit.
    /// </summary>
    float timeLeft = -1;

    /// <summary>
    /// Set once any spawned creature is created. CheckComplete does nothing until then, so an area
    /// that starts empty cannot complete before the spawn.
    /// </summary>
    bool spawned;

    Timer updateTimer = new Timer(1.0);
    Timer spawnTimer = new Timer(5.0);

    int clearCounter;

    System.Random random = new System.Random();

    public string Time
    {
        get
        {
            // Formats timeLeft as minutes and seconds by adding it to midnight, so 75 seconds
            // gives "1:15".
            System.TimeSpan time = System.TimeSpan.FromSeconds(timeLeft);
            System.DateTime input = System.DateTime.Today.Add(time);
            return input.ToString("m:ss");
        }
    }

    public override void OnAdded(Quest quest)
    {
        spawnTimer.set(2.0f);
        GoalSetup(quest);
    }

    public override void OnLoaded(Quest quest)
    {
        //on load we remove the qwuest
        if (gc.net.IsClient)
        {
            // Clients rebuild the arrays so that later count messages from the host have somewhere
            // to land.
            GoalSetup(quest);
            return;
        }
        quest.SetState(QuestState.Failed);
        quest.markToRemove = true;
    }

    /// <summary>
    /// Only a creature whose data guid matches one of the targets counts as marked.
    /// </summary>
    public override bool OnCheckMarked(Quest quest, IEventMarker marker)
    {
        //if we have a entity its our only shot at marking it
        EoSEntity e = marker as EoSEntity;
        if (e != null && e.entityTypeID == EntityType.Creature && targetGUIDs != null)
        {
            Creature c = (Creature)e;
            if (c == null)
                return false;
            for (int i=0;i<targetGUIDs.Length;i++)
            {
                if (c.data.guid == targetGUIDs[i])
                    return true;
            }
        }
        return false;
    }

    public override void OnReceiveMessage(Quest quest, Lidgren.Network.NetIncomingMessage msg)
    {
        //we are reciving the target count update, so lets update it
        int index = msg.ReadByte();
        // GoalSetup and OnUpdate both send this layout: a goal index and then a count, each one
        // byte, so both values run from 0 to 255. The required counts from GoalSetup arrive first
        // and are replaced by live counts on the next tick.
        int count = msg.ReadByte();
        // Messages that arrive before GoalSetup, or whose index is past the goal list, are
        // dropped.
        if (foundTargets != null && index < foundTargets.Length)
        {
            foundTargets[index] = count;
            UpdateGoals(quest);
        }
    }

    public override void OnUpdate(Quest quest)
    {
        if (gc.net.IsClient)
            return;
        if (quest.State == QuestState.Complete || quest.State == QuestState.Failed)
            return;
        if (spawnTimer.expired())
        {
            // Pushes the timer far out so that in practice the spawn block runs once per quest.
            spawnTimer.set(100000);
            for (int i = 0; i < targetGUIDs.Length; i++)
            {
                for (int j = 0; j < required[i]; j++)
                {
                    // Each required creature gets its own random point 4 units from the owner.
                    // GetValidSpawn may move that point through ref, and when it returns false
                    // that creature is skipped.
                    Vector2 pos = quest.owner.pos + quest.owner.random.Direction() * 4.0f;
                    CreatureData data = EGame.i.getDatabase().getTangible<CreatureData>(targetGUIDs[i]);
                    if (data != null)
                    {
                        if (quest.owner.EOSWorld.GetValidSpawn(ref pos, data.size))
                        {
                            if (EGame.i.getCreatureFactory().Create(data, quest.owner.currentWorld, pos.x, pos.y) != null)
                                spawned = true;
                        }
                    }
                }
            }
        }
        // Counts are rebuilt from zero on every tick, so creatures that die or leave drop out. The
        // scan covers a 70 by 70 square centred on the owner, and each creature adds to the first
        // goal whose guid matches.
        if (updateTimer.expired())
        {
            //clear our counters
            for (int i = 0; i < foundTargets.Length; i++)
                foundTargets[i] = 0;
            //find all the entities in range and count them
            quest.owner.EOSWorld.getEntitiesInAreaStep(quest.owner.pos.x - 35, quest.owner.pos.y - 35, 70, 70, (Entity entity) =>
            {
                if (entity.entityTypeID != EntityType.Creature)
                    return true;
                //are they not in the type
                Creature c = (Creature)entity;
                if (c == null)
                    return true;
                //find the right id
                for (int j = 0; j < targetGUIDs.Length; j++)
                {
                    if (c.data.guid == targetGUIDs[j])
                    {
                        foundTargets[j]++;
                        return true;
                    }
                }
                return true;
            });

            //send over to client
            if (gc.net.IsServer)
            {
                for (int i = 0; i < targetGUIDs.Length; i++)
                {
                    //send the data
                    Lidgren.Network.NetOutgoingMessage outmsg = gc.net.CreateMessage();
                    outmsg.Write(Quest.ScriptMessage);
                    outmsg.Write((byte)i);
                    outmsg.Write((byte)foundTargets[i]);
                    quest.info.SendSubjectMessage(quest, false, outmsg);
                }
            }

            updateTimer.reset();

            // Ticks once per update, so timeLeft counts down in seconds. With TimeRequired 60, the
            // quest fails on the sixtieth tick unless it has been cleared.
            timeLeft--;
            UpdateGoals(quest);
            CheckComplete(quest);
            // The lower bound keeps the -100 "no limit" value from failing the quest; a quest
            // completed in this tick stays complete.
            if (timeLeft > -100 && timeLeft <= 0 && quest.State != QuestState.Complete)
            {
                quest.SetState(QuestState.Failed);
                quest.markToRemove = true;
            }
        }
    }

    void GoalSetup(Quest quest)
    {
        if (quest.data.goals == null)
        {
            Debug.Log("Invalid count of quest goals for area clearing");
            quest.SetState(QuestState.Failed);
            quest.markToRemove = true;
            return;
        }

        foundTargets = new int[quest.data.goals.Length];
        required = new int[quest.data.goals.Length];
        targetNames = new string[quest.data.goals.Length];
        targetGUIDs = new string[quest.data.goals.Length];

        int timeRequired = 0;
        // TimeRequired in the quest's custom data sets the limit. Without it, the -100 value turns
        // off both the time goal and the failure check.
        if (quest.data.customData.getInt("TimeRequired", out timeRequired))
        {
            this.timeLeft = timeRequired;
        }
        else
        {
            this.timeLeft = -100;
        }

        int totalCount = 0;
        // A goal guid that matches no creature data fails the quest and ends setup, leaving the
        // later entries unfilled.
        for (int i = 0; i < targetGUIDs.Length; i++)
        {
            CreatureData c = EGame.i.getDatabase().getTangible<CreatureData>(quest.data.goals[i].guid);
            if (c == null)
            {
                Debug.Log("Invalid Creature GUID for area clearing:"+ quest.data.goals[i].guid);
                quest.SetState(QuestState.Failed);
                quest.markToRemove = true;
                return;
            }
            required[i] = quest.data.goals[i].count;
            targetGUIDs[i] = quest.data.goals[i].guid;
            targetNames[i] = c.name;
            totalCount += required[i];

            if (gc.net.IsServer)
            {
                Lidgren.Network.NetOutgoingMessage msg = gc.net.CreateMessage();
                msg.Write(Quest.ScriptMessage);
                msg.Write((byte)i);
                msg.Write((byte)required[i]);
                quest.info.SendSubjectMessage(quest, false, msg);
            }
        }
        
        // Clients stop here and wait for count messages, while the host shows the goals at once.
        // CheckComplete returns straight away here because nothing has spawned yet.
        if (gc.net.IsClient)
            return;
        
        UpdateGoals(quest);
        CheckComplete(quest);
    }

    void UpdateGoals(Quest quest)
    {
        // Goal slots are packed. With a time limit, the time takes slot 0 and targets start at
        // slot 1; otherwise targets start at slot 0. With a limit and two goal types, slots 0, 1
        // and 2 are used.
        int indexer = 0;
        if (timeLeft > -100)
        {
            quest.SetGoalInfo(indexer, string.Format("Time Remaining: {0}",Time), true);
            indexer++;
        }
        for (int i=0;i<targetGUIDs.Length;i++)
        {
            // A target goal reads as done only when the last scan found none of that type.
            quest.SetGoalInfo(indexer, string.Format("Targets Remaining: {0} <i>{1}</i>", foundTargets[i], targetNames[i]), foundTargets[i] == 0);
            indexer++;
        }
    }

    /// <summary>
    /// If we had time spawn, we already spawned to at least 1
    /// Here we check if at least 3 consequetive updates have 0 mobs, then its been cleared
    /// </summary>
    /// <param name="quest"></param>
    void CheckComplete(Quest quest)
    {
        if (!spawned)
            return;

        bool complete = true;
        // Stops at the first goal type that still has creatures and resets the streak of empty
        // scans.
        for (int i = 0; i < targetGUIDs.Length && complete; i++)
        {
            if (foundTargets[i] > 0)
            {
                complete = false;
                clearCounter = 0;
            }
        }
        if (complete)
            clearCounter++;

        // Needs three empty scans in a row: the counter goes 1, 2, 3 and completes on the third,
        // about three seconds after the last target disappears. Any creature seen in between
        // starts the count over.
        if (complete && clearCounter > 2)
        {
            quest.SetState(QuestState.Complete);
        }
    }
}
