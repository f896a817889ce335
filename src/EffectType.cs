/// <summary>
/// Pooled effect kinds. Each names its prefab under Effect/ (EffectObject.CreateEffectObject) and is
/// parsed by name from the unit table. EffectObjectPool steps from AttackAura up to MAX, so the
/// pooled kinds stay together between them; None is the "no effect" value and the default.
/// </summary>
public enum EffectType
{
	None = 0,
	AttackAura,
	DefenseAura,
	ItemAura,
	WindStorm,
	TombStoneEffect,
	DamageEffect,
	HitEffect,
	WorldMapBombEffect,
	MAX
}
