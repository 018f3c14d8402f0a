/*
 * Keeps the lore pages a player has unlocked, grouped by lore guid, and saves and loads them with
 * a version header. UnlockLore adds a page to an existing entry or starts a new one, raises
 * onChange, and shows an "Entry Acquired" banner with a sound. Setup must supply the player first,
 * because a new entry plays its sound at the player's position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class Codex
{
    const ushort CURRENT_VERSION = 2;

    PlayerEntity player;

    public List<LoreSave> lores = new List<LoreSave>();
    double lastUnlockTime;

    public void Setup(PlayerEntity player)
    {
        this.player = player;
    }

    public event OnCodexChange onChange;

    public bool UnlockLore(LoreData data, byte page)
    {
        foreach (LoreSave save in lores)
        {
            if (save.guid == data.guid)
            {
                // A page that is already unlocked returns false before the range check and raises
                // nothing.
                if (save.pages.Contains(page))
                {
                    return false;
                }
                if (page >= data.pages.Length)
                {
                    Debug.LogError("Attempted to unlock a page outside of the pages listing: " + page + "  Pages Length: " + data.pages.Length + "  GUID: " + data.guid);
                    return false;
                }
                save.pages.Add(page);
                //if we have a function that needs calling...
                if (onChange != null)
                {
                    onChange(data, page);
                }
                // The banner shows only after 3 seconds without an unlock, and every unlock moves
                // lastUnlockTime. Unlocks at 10, 12 and 14 seconds show one banner, at 10.
                if (gc.system.Time - lastUnlockTime > 3.0f)
                {
                    BannerTextUIAPI.AddBannerPopup("Entry Acquired");
                    gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("LoreAquired"), false);
                }
                lastUnlockTime = gc.system.Time;
                return true;
            }
        }
        LoreSave newSave = new LoreSave();
        newSave.guid = data.guid;
        newSave.pages = new List<byte>(new byte[] { page });
        lores.Add(newSave);
        //if we have a function that needs calling...
        if (onChange != null)
        {
            onChange(data, page);
        }
        if (gc.system.Time - lastUnlockTime > 3.0f)
        {
            BannerTextUIAPI.AddBannerPopup("Entry Acquired");
            gc.system.sound.Play(EGame.i.getDatabase().getTangible<SoundData>("LoreAquired"), player.pos);
        }
        lastUnlockTime = gc.system.Time;
        return true;
    }


    public void Load(BinaryReader reader)
    {
        ushort version = reader.ReadUInt16();
        // A version-1 save holds nothing after the header, so loading stops there. Entries are
        // appended to lores without clearing it.
        if (version == 1)
        {
            return;
        }
        int loreCount = reader.ReadInt32();
        for (int i = 0; i < loreCount; i++)
        {
            LoreSave loreSave = new LoreSave();
            loreSave.guid = reader.ReadString();
            int count = reader.ReadByte();
            loreSave.pages = new List<byte>(count);
            for (int ip = 0; ip < count; ip++)
            {
                loreSave.pages.Add(reader.ReadByte());
            }
            lores.Add(loreSave);
        }
    }

    public void Flush(BinaryWriter writer)
    {
        writer.Write(CURRENT_VERSION);
        writer.Write(lores.Count);
        for (int i = 0; i < lores.Count; i++)
        {
            writer.Write(lores[i].guid);
            // The layout is the version, the entry count, and then for each entry the guid string,
            // a one-byte page count and the page bytes, in the same order Load reads them.
            writer.Write((byte)lores[i].pages.Count);
            for (int ip = 0; ip < lores[i].pages.Count; ip++)
            {
                writer.Write(lores[i].pages[ip]);
            }
        }
    }
}
