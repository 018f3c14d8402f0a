/// <summary>Raised by a StatusEffectContainer when one of its effects changes.</summary>
public delegate void OnStatusEffectUpdated(object effect);
