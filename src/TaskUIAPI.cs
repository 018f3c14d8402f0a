/*
 * Connects the task and quest UI to game state in both directions. Bind registers the handlers the
 * UI calls to abort a task or take a billboard listing. The other public methods are called with
 * game events; they turn quests, billboard listings and predefined events into plain info objects
 * and send them as named UI events. Each send goes through ThreadEvents.Main, so the UI call runs
 * on the main thread whatever thread the event came from.
 */
using System;
using UnityEngine;
using Coherent.UI;
using Coherent.UI.Binding;

public class TaskUIAPI {

    /// <summary>
    /// Holds the name, goal, conditional and complete values of the last predefined-event update.
    /// They are compared with the next update, so the UI is only told when one of them changes.
    /// </summary>
    static PredefinedEventInfo lastPEInfo;
    /// <summary>
    /// Reused for every predefined-event update and sent to the UI as it stands; only the else
    /// branch below clears its name.
    /// </summary>
    static PredefinedEventInfo peInfo = new PredefinedEventInfo();

    /// <summary>
    /// Must run before the UI raises these events; the casts pick the delegate type that decides
    /// the argument types the UI must pass.
    /// </summary>
    public static void Bind() {
        UIManager.RegisterEvent("OnTaskAbort", (Action<string>)OnTaskAbort);
        UIManager.RegisterEvent("OnBillboardTake", (Action<string, int>)OnBillboardTake);
    }

    public static void OpenTask(string taskGUID) {
        // A server has no local UI to open, so it returns without doing anything.
        if(gc.net.IsServer) return;

        ThreadEvents.Main(() => { UIManager.v.TriggerEvent("OnTaskSelected", taskGUID); }, null);
    }

    private static void OnBillboardTake(string guid, int seed) {
        if(EGame.i.getLocalPlayer() == null) return;
        // The guid and seed together name one listing, matching the pair sent in OnBillboardAdd.
        EGame.i.getLocalPlayer().Container.billboard.ClickAccept(guid, seed);
    }

    private static void OnTaskAbort(string taskGUID) {
        if(EGame.i.getLocalPlayer() == null) return;

        // Null when the local player has no active quest with this guid.
        Quest quest = EGame.i.getLocalPlayer().Stats.quests.GetActiveQuest(taskGUID);
        if(gc.net.IsClient) {
            // On a client, a quest that is missing here or whose data is not marked local goes to
            // the network as an abort request; only local quests are aborted directly.
            if((quest == null || !quest.data.local)) {
                EGame.i.getLocalPlayer().Network.AbortQuest(taskGUID);
                return;
            }
        }

        // Server and offline play reach this line, as do clients whose quest is local; an unknown
        // guid is ignored.
        if(quest == null) return;
        quest.RequestAbortQuest();
    }

    public static void OnBillboardEvent(BillboardEvent evt, QuestListingInfo info) {
        if(UIManager.v == null) return;
        if(info == null) return;

        switch(evt) {
            case BillboardEvent.Added:
                // Build tooltip
                ElementLayout tooltip = new ElementLayout();
                // Title and description depend on the seed, so the same quest can read differently
                // in two listings.
                tooltip.AddTitle(info.quest.GetTitle(info.seed));
                tooltip.AddParagraph(info.quest.GetDescription(info.seed), null);

                ListingInfo listing = new ListingInfo();
                listing.name = info.quest.GetTitle(info.seed);
                listing.desc = info.quest.GetDescription(info.seed);
                listing.timeRemaining = info.timeRemaining;
                listing.seed = info.seed;
                listing.guid = info.quest.guid;
                // The tooltip goes into the listing as its info object.
                listing.tooltip = tooltip.GetInfoObject();

                ThreadEvents.Main(() => { UIManager.v.TriggerEvent("OnBillboardAdd", listing); }, null);
                break;

            case BillboardEvent.Remove:
                // Remove and Accept send only guid and seed, which the UI uses to find the listing
                // sent by OnBillboardAdd.
                ThreadEvents.Main(() => { UIManager.v.TriggerEvent("OnBillboardRemove", info.quest.guid, info.seed); }, null);
                break;

            case BillboardEvent.Accept:
                ThreadEvents.Main(() => { UIManager.v.TriggerEvent("OnBillboardTake", info.quest.guid, info.seed); }, null);
                break;
        }
    }

    public static void OnPredefinedEventUpdate(PredefinedEvent evt) {
        ThreadEvents.Main(() => {
            // Only events in the local player's current world are shown; any other event, or none,
            // falls through to clearing the panel.
            if(evt != null && EGame.i.getLocalPlayer() != null && evt.world == EGame.i.getLocalPlayer().EOSWorld) {
                
                // Calculate Event position
                Vector2 pePos = new Vector2(evt.GetPosition().x + evt.GetSize().x / 2, evt.GetPosition().y + evt.GetSize().y / 2);

                // Determine distance
                float distance = (pePos - EGame.i.getLocalPlayer().pos).magnitude;

                peInfo.name = evt.data.name;
                peInfo.goal = evt.GetGoal();
                peInfo.conditional = evt.GetConditional();
                // Distance is sent along with the rest but is left out of the change check below,
                // so a change in distance alone never triggers an update.
                peInfo.distance = distance;
                peInfo.complete = evt.IsComplete();

                if(lastPEInfo.name != peInfo.name || lastPEInfo.goal != peInfo.goal ||
                   lastPEInfo.conditional != peInfo.conditional || lastPEInfo.complete != peInfo.complete) {

                    UIManager.v.TriggerEvent("OnPEInfoChange", peInfo);
                }

            } else {
                // The empty info is sent once, when the panel last showed an event; repeated calls
                // with no event send nothing.
                peInfo.name = null;
                if(lastPEInfo.name != null) {
                    UIManager.v.TriggerEvent("OnPEInfoChange", new PredefinedEventInfo()); // send empty value
                }
            }

            // Runs on both branches, so the next update is compared against what was just handled.
            lastPEInfo.name = peInfo.name;
            lastPEInfo.goal = peInfo.goal;
            lastPEInfo.conditional = peInfo.conditional;
            lastPEInfo.complete = peInfo.complete;
            
        }, null);
    }

    public static void OnQuestEvent(QuestEventType type, Quest quest) {

        if(quest == null) return;
        if(quest.data == null) return;

        // Built on the calling thread before the switch, so the UI gets the quest as it stood when
        // the event fired.
        TaskInfo task = new TaskInfo();
        task.guid = quest.data.guid;
        task.title = quest.data.GetTitle(quest.seed);
        task.desc = quest.data.GetDescription(quest.seed);
        task.rewards = quest.data.rewards;
        task.state = quest.State.ToString();
        task.abortable = quest.data.abortable;
        // Always eight goal slots; a goal without text gets null text and still carries its
        // completion flag.
        task.goals = new GoalInfo[8];

        // Build Goal info //
        for(int i = 0; i < 8; i++) {
            if(quest.GetGoalText(i) != null) {
                // Each goal gets its own seed: quest seed 100 with goal 2 gives 100 + 2 * 7331 =
                // 14762, so the wording stays the same for a given quest seed.
                task.goals[i].text = SynonymGenerator.Process(quest.GetGoalText(i), quest.seed + i * 7331);
            } else {
                task.goals[i].text = null;
            }
            task.goals[i].complete = quest.GetGoalComplete(i);
        }

        ThreadEvents.Main(() => {
            switch(type) {
                case QuestEventType.Added:
                    UIManager.v.TriggerEvent("OnTaskAdded", task);
                    if(EGame.i.getLocalPlayer() != null) {
                        // The sound plays at the local player's position, and only when there is a
                        // local player.
                        gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("SndQuestAdded"), EGame.i.getLocalPlayer().pos);
                    }
                    break;

                case QuestEventType.Update:
                    UIManager.v.TriggerEvent("OnTaskUpdate", task);
                    break;

                case QuestEventType.Complete:
                    // The && is evaluated before ||: the reward banner shows when the quest has a
                    // non-empty reward list, or when its behaviour is "dialogue" whatever its
                    // rewards.
                    if(quest.data.rewards != null && quest.data.rewards.Length > 0 || quest.data.behaviour == "dialogue") {
                        BannerTextUIAPI.AddInfoBannerText("Task Complete! Reward(s) Available.");
                    } else {
                        BannerTextUIAPI.AddInfoBannerText("Task Complete!");
                    }
                    UIManager.v.TriggerEvent("OnTaskCompleted", task);
                    break;

                case QuestEventType.Abort:
                    // The UI gets the same OnTaskCompleted event for an abort as for a completion;
                    // only the sound tells a failure from an abort.
                    UIManager.v.TriggerEvent("OnTaskCompleted", task);
                    if(EGame.i.getLocalPlayer() != null) {
                        if(quest.State == QuestState.Failed) {
                            gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("SndQuestFailed"), EGame.i.getLocalPlayer().pos);
                        } else {
                            gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("SndQuestAborted"), EGame.i.getLocalPlayer().pos);
                        }
                    }
                    break;
            }
        }, null);

    }
}
