/// <summary>Raised by a Codex when a lore page is unlocked.</summary>
public delegate void OnCodexChange(LoreData data, int page);
